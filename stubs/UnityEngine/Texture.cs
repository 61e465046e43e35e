// Stand-in for the Unity engine (plain, not the engine): textures held as RGBA pixels, PNG through
// StbImageSharp and StbImageWriteSharp, and Resources.Load from the app's bundled Resources folder.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // Four bytes a pixel, RGBA, row by row.
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            data = new byte[width * height * 4];
        }

        /// <summary>
        /// format and mipmap are ignored: every texture holds four bytes a pixel and no mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[width * height];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color(data[4 * i] / 255f, data[4 * i + 1] / 255f, data[4 * i + 2] / 255f, data[4 * i + 3] / 255f);
            }
            return colors;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    Color c = colors[row * blockWidth + col];
                    int i = 4 * ((y + row) * width + x + col);
                    data[i] = (byte)Math.Round(c.r * 255);
                    data[i + 1] = (byte)Math.Round(c.g * 255);
                    data[i + 2] = (byte)Math.Round(c.b * 255);
                    data[i + 3] = (byte)Math.Round(c.a * 255);
                }
            }
        }

        /// <summary>
        /// Empty here, because the pixels live only in the array; Unity uploads them to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }

        public bool LoadImage(byte[] bytes)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                data = image.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class Resources
    {
        /// <summary>Loads path.png from the Resources folder beside the program, named by path; null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            Texture2D texture = new Texture2D(0, 0) { name = path };
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }
    }
}
