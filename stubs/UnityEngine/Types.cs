// Stand-in for the Unity engine (plain, not the engine): values, camera, screen, time, input,
// application, sound and the attributes that the project's scripts use.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        public static bool operator !=(Rect a, Rect b) => !(a == b);
        public override bool Equals(object o) => o is Rect r && r == this;
        public override int GetHashCode() => (x, y, width, height).GetHashCode();
        public override string ToString() => $"(x:{x:0.##}, y:{y:0.##}, width:{width:0.##}, height:{height:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    /// <summary>An orthographic camera looking down z from its position; main is the first active one.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Any active camera qualifies, and the first in creation order is taken; Unity takes the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public float GetScreenWidth() => rect.width * Screen.width;
        public float GetScreenHeight() => rect.height * Screen.height;

        // World units per pixel: the view's height is twice orthographicSize.
        float Unit => 2 * orthographicSize / GetScreenHeight();

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(rect.x * Screen.width + GetScreenWidth() / 2 + (p.x - c.x) / Unit,
                rect.y * Screen.height + GetScreenHeight() / 2 + (p.y - c.y) / Unit, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - rect.x * Screen.width - GetScreenWidth() / 2) * Unit,
                c.y + (p.y - rect.y * Screen.height - GetScreenHeight() / 2) * Unit, c.z + p.z);
        }

        internal override string Describe() => "camera rect " + rect + " size " + orthographicSize;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 30 frames a second, where Unity measures the real time since the last frame.
        /// </summary>
        public static float deltaTime => 1f / 30;
    }

    public class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public class AsyncOperation
    {
    }

    public static class Application
    {
        public static void Quit() => Engine.Say("quit");
        public static void OpenURL(string url) => Engine.Say("open " + url);

        public static AsyncOperation LoadLevelAsync(int level)
        {
            // The level loads at the end of the current Step, and the returned operation carries
            // no progress.
            Engine.LoadLevelLater(level);
            return new AsyncOperation();
        }

        /// <summary>VR_PERSISTENT_PATH, else a folder in the user's local application data; made when missing.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("VR_PERSISTENT_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VRAppList")).FullName;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Engine.Say("sound " + clip.name);
    }

    public class Animation : Component
    {
        public void Play() => Engine.Say("animation " + gameObject.name);
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored; Unity adds the required component when the script is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
