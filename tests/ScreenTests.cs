/*
 * Checks screen fitting and a string helper: BGSizeScale's scale, camera size, corner anchors and
 * backgrounds, UIViewport's camera rect, and item_list.SplitByString. Each scene is built inside
 * Levels.Load, which registers the builder as level 9, loads it and steps once. Screen size is
 * static, so tests that change it put back 1920 by 1080 in finally.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void BGSizeScale_scales_by_the_screen_and_anchors_to_its_corners()
    {
        // The screen is twice the 720 by 1280 design in both directions, so the scale is 2.
        Screen.width = 1440;
        Screen.height = 2560;
        try
        {
            BGSizeScale scale = null;
            GameObject upright = null;
            Levels.Load(() =>
            {
                scale = new GameObject("root").AddComponent<BGSizeScale>();
                scale.w = 720;
                scale.h = 1280;
                scale.camera = new GameObject("camera").AddComponent<Camera>();
                upright = new GameObject("upright");
                scale.uipos_upright = new[] { upright };
            });
            Assert.Equal((2f, 2f), (scale.transform.localScale.x, scale.transform.localScale.y));
            // The camera size is half the screen height: 2560 / 2 = 1280.
            Assert.Equal(1280, scale.camera.orthographicSize);
            // The upright anchor goes to (720, 1280), half the screen width and half its height.
            Assert.Equal((720f, 1280f), (upright.transform.position.x, upright.transform.position.y));
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    [Fact]
    public void BGSizeScale_scales_nullGO_in_place_of_itself_and_fits_the_height_when_neither_fill_nor_wide()
    {
        BGSizeScale scale = null;
        Levels.Load(() =>
        {
            scale = new GameObject("root").AddComponent<BGSizeScale>();
            scale.w = 960;
            scale.h = 270;
            // At 1920 by 1080 the ratios are 1920 / 960 = 2 and 1080 / 270 = 4; with neither fill
            // nor wide set, the height ratio 4 is the one used.
            scale.fill = scale.wide = false;
            scale.nullGO = new GameObject("null");
            new GameObject("camera").AddComponent<Camera>();
        });
        // The root stays at 1 because nullGO takes the scale in its place.
        Assert.Equal(1, scale.transform.localScale.x);
        Assert.Equal((4f, 4f), (scale.nullGO.transform.localScale.x, scale.nullGO.transform.localScale.y));
    }

    [Fact]
    public void BGSizeScale_fills_the_screen_with_its_backgrounds()
    {
        BGSizeScale scale = null;
        GameObject bg = null;
        Levels.Load(() =>
        {
            scale = new GameObject("root").AddComponent<BGSizeScale>();
            scale.w = 960;
            scale.h = 270;
            scale.isAutoPerfectAndBgs = true;
            bg = new GameObject("bg");
            scale.bgs = new[] { bg };
            new GameObject("camera").AddComponent<Camera>();
        });
        // The root takes the width ratio, 1920 / 960 = 2.
        Assert.Equal((2f, 2f), (scale.transform.localScale.x, scale.transform.localScale.y));
        // (1, 2) is the width and height ratios (2, 4) divided by the root's scale of 2.
        Assert.Equal((1f, 2f), (bg.transform.localScale.x, bg.transform.localScale.y));
    }

    [Fact]
    public void UIViewport_sets_its_camera_from_its_corners()
    {
        // On a 1000-pixel square screen seen through the source camera at size 500, x and y from
        // -500 to 500 span the whole screen.
        Screen.width = Screen.height = 1000;
        try
        {
            Camera camera = null;
            Levels.Load(() =>
            {
                Camera source = new GameObject("source").AddComponent<Camera>();
                source.orthographicSize = 500;
                UIViewport viewport = new GameObject("viewport").AddComponent<UIViewport>();
                camera = viewport.gameObject.AddComponent<Camera>();
                viewport.topLeft = new GameObject("topLeft").transform;
                viewport.topLeft.position = new Vector3(-400, 0, 0);
                viewport.bottomRight = new GameObject("bottomRight").transform;
                viewport.bottomRight.position = new Vector3(0, -400, 0);
            });
            // The corners map to pixels 100 to 500 on each axis, which gives x and y of 0.1 and a
            // width and height of 0.4.
            Assert.Equal(new Rect(0.1f, 0.1f, 0.4f, 0.4f), camera.rect);
            // The size is compared to three decimal places.
            Assert.Equal(0.4f, camera.orthographicSize, 3);
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    [Fact]
    public void SplitByString_splits_by_a_string()
    {
        item_list item = new GameObject("item").AddComponent<item_list>();
        // A separator at the end leaves an empty last piece.
        Assert.Equal(new[] { "ocean_dive", "" }, item.SplitByString("ocean_dive.png", ".png"));
        Assert.Equal(new[] { "a", "b", "c" }, item.SplitByString("a--b--c", "--"));
        // Without the separator, the whole string comes back as one piece.
        Assert.Equal(new[] { "abc" }, item.SplitByString("abc", "--"));
    }
}
