/*
 * Checks the flow of the logo level and the main level: when the logo sound plays and the main
 * level loads, Back on the logo, the loading panel and logo while the list arrives, a failed
 * request and its retry, the old-version popup, the menu and the banner during page switches, and
 * the two-step Back before quitting. MainManager.AppVersion is static, so tests that change it set
 * it back to 1.1.
 */
using UnityEngine;
using Xunit;

public class MainTests
{
    [Fact]
    public void Logo_plays_its_sound_then_loads_the_main_level()
    {
        // This call is used only for its fresh cache, its environment and its cleared Engine.Said
        // before the logo level loads.
        Levels.MainLevel(0);
        Engine.LoadLevel(0);
        Engine.Run(0.6f);
        Assert.Equal(960, Camera.main.orthographicSize);
        // The logo sound comes between 0.6 and 0.8 seconds in.
        Assert.DoesNotContain("sound logo", Engine.Said);
        Engine.Run(0.2f);
        Assert.Contains("sound logo", Engine.Said);
        // The main level is not up at 0.8 seconds but is there after another 2.1.
        Assert.Null(Scenes.main);
        Engine.Run(2.1f);
        Assert.NotNull(Scenes.main);
    }

    [Fact]
    public void Back_on_the_logo_quits()
    {
        Levels.MainLevel(0);
        Engine.LoadLevel(0);
        Engine.Step();
        // One Escape on the logo level is enough to quit.
        Engine.Press(KeyCode.Escape);
        Engine.Step();
        Assert.Contains("quit", Engine.Said);
    }

    [Fact]
    public void Main_level_shows_the_list_once_the_logo_is_gone()
    {
        MainManager main = Levels.MainLevel(1);
        // After one second the data is set while the loading panel and the logo still show; both
        // are gone within the next two seconds.
        Assert.True(main.isDataSetting);
        Assert.True(main.loadingPanel.activeSelf);
        Assert.True(main.obj_logo);
        Engine.Run(2);
        Assert.False(main.obj_logo);
        Assert.False(main.loadingPanel.activeSelf);
        // MainLevel cleared Said, so these two are all that was said, in this order.
        Assert.Equal(new[] { "animation logo", "sound logo" }, Engine.Said);
        Assert.Equal("Roller Coaster", main.main_Big1.appname.text);
        Assert.Equal("Sky Racer", main.main_Big2.appname.text);
        Assert.Equal(new[] { "Deep Forest", "Haunted House", "Ocean Dive", "Space Station" },
            new[] { main.main_1.appname.text, main.main_2.appname.text, main.main_3.appname.text, main.main_4.appname.text });
    }

    [Fact]
    public void A_failed_list_request_says_so_and_tries_again()
    {
        // The test expects this version to make the server answer 500; it is put back right after
        // loading so that the retry succeeds.
        MainManager.AppVersion = "beta";
        MainManager main = Levels.MainLevel(1);
        MainManager.AppVersion = "1.1";
        Assert.Contains("message Error: 500 Internal Server Error", Engine.Said);
        Assert.False(main.isDataSetting);
        Engine.Run(3);
        // Within three seconds a retry succeeds and the loading panel goes.
        Assert.True(main.isDataSetting);
        Assert.False(main.loadingPanel.activeSelf);
    }

    [Fact]
    public void Old_version_shows_the_update_popup_whose_button_opens_the_store()
    {
        Levels.MainLevel();
        Scenes.Command("update");
        // With the current version the update command opens nothing.
        Assert.DoesNotContain("open market://details?id=com.example.VRAppList", Engine.Said);
        MainManager.AppVersion = "0.9";
        try
        {
            MainManager main = Levels.MainLevel();
            Assert.True(main.GO_Oldver.activeSelf);
            Assert.Equal("A new version is out. Please update the app.", main.label_oldver.text);
            Assert.True(main.loadingPanel.activeSelf);
            Scenes.Command("update");
            Assert.Contains("open market://details?id=com.example.VRAppList", Engine.Said);
        }
        finally
        {
            // The static version is restored even when an assertion fails, so later tests see 1.1.
            MainManager.AppVersion = "1.1";
        }
    }

    [Fact]
    public void Menu_opens_and_closes_and_a_page_switch_hides_the_banner_for_a_second()
    {
        MainManager main = Levels.MainLevel();
        Assert.True(AdMobPlugin.bannerShown);
        Scenes.Command("menu");
        Assert.Equal(AnimationOrTween.Direction.Forward, main.menuTween.direction);
        Scenes.Command("home");
        Assert.Equal(AnimationOrTween.Direction.Reverse, main.menuTween.direction);
        Assert.True(AdMobPlugin.bannerShown);
        foreach (string page in new[] { "new", "all", "home" })
        {
            Scenes.Command(page);
            // Each page switch hides the banner; it is still hidden at 0.9 seconds and back by
            // 1.0.
            Assert.False(AdMobPlugin.bannerShown);
            Engine.Run(0.9f);
            Assert.False(AdMobPlugin.bannerShown);
            Engine.Run(0.1f);
            Assert.True(AdMobPlugin.bannerShown);
        }
        // The loop ends on home, so the main page shows and both lists are hidden.
        Assert.True(main.obj_main.activeSelf);
        Assert.False(main.obj_list_New.activeSelf || main.obj_list_All.activeSelf);
    }

    [Fact]
    public void Back_asks_again_before_it_quits()
    {
        MainManager main = Levels.MainLevel(1);
        // Back one second in, while the logo still shows, does not open the exit popup.
        Scenes.Command("back");
        Assert.False(main.Dig_ExitPop.activeSelf);
        Engine.Run(2);
        Scenes.Command("back");
        TweenAlpha[] tweens = main.Dig_ExitPop.GetComponentsInChildren<TweenAlpha>();
        Assert.Equal(2, tweens.Length);
        // The popup's two alpha tweens run forward to show it and then reverse on their own within
        // two seconds.
        Assert.All(tweens, t => Assert.Equal(AnimationOrTween.Direction.Forward, t.direction));
        Engine.Run(2);
        Assert.All(tweens, t => Assert.Equal(AnimationOrTween.Direction.Reverse, t.direction));
        Scenes.Command("back");
        // One Back after the popup has faded does not quit; a second one straight after does.
        Assert.DoesNotContain("quit", Engine.Said);
        Scenes.Command("back");
        Assert.Contains("quit", Engine.Said);
    }
}
