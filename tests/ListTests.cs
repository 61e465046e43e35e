using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ListTests
{
    /// <summary>
    /// The expected full order of the New list, ten apps; tests compare a window of it with the
    /// rows in view.
    /// </summary>
    static readonly string[] NewOrder = { "Deep Forest", "Space Station", "Dino Park", "City Tour", "Zen Garden", "Roller Coaster", "Haunted House", "Moon Walk", "Sky Racer", "Ocean Dive" };
    /// <summary>
    /// The expected full order of the All list, also ten apps.
    /// </summary>
    static readonly string[] HitOrder = { "Sky Racer", "Roller Coaster", "City Tour", "Haunted House", "Ocean Dive", "Zen Garden", "Moon Walk", "Dino Park", "Space Station", "Deep Forest" };

    [Fact]
    public void New_list_puts_the_new_apps_first_then_the_newest()
    {
        MainManager main = Levels.MainLevel();
        Scenes.Command("new");
        // Assert.Equal on sequences also checks length, so exactly seven rows are in view, not all
        // ten.
        Assert.Equal(NewOrder.Take(7), Levels.Shown(main.draggablePanel_New));
        item_list[] rows = main.draggablePanel_New.GetComponentsInChildren<item_list>().OrderBy(i => i.index).ToArray();
        // Rows are numbered from 1 in list order.
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, rows.Select(r => r.number_label.text));
        // Only the first, second, third and sixth of these apps show a category badge.
        Assert.Equal(new[] { true, true, true, false, false, true, false }, rows.Select(r => r.sprite_cate.gameObject.activeSelf));
    }

    [Fact]
    public void All_list_goes_by_hits_and_keeps_its_order_after_New()
    {
        MainManager main = Levels.MainLevel();
        Scenes.Command("all");
        Assert.Equal(HitOrder.Take(7), Levels.Shown(main.draggablePanel_All));
        Scenes.Command("new");
        // After a visit to All, the head of the New list is expected to differ from a fresh
        // NewOrder, while the All list reads the same when it is shown again.
        Assert.Equal(new[] { "Dino Park", "Space Station", "Deep Forest", "City Tour" }, Levels.Shown(main.draggablePanel_New).Take(4));
        Scenes.Command("all");
        Assert.Equal(HitOrder.Take(7), Levels.Shown(main.draggablePanel_All));
    }

    [Fact]
    public void Dragging_reuses_the_rows_for_later_apps_and_back()
    {
        MainManager main = Levels.MainLevel();
        Scenes.Command("new");
        // The row objects are kept here so the test can later show that dragging reuses them
        // rather than making new ones.
        GameObject[] rowObjects = main.draggablePanel_New.GetComponentsInChildren<item_list>().Select(i => i.gameObject).ToArray();
        Scenes.Command("drag 2");
        // A drag of 2 moves the window to entries 2 to 8.
        Assert.Equal(NewOrder.Skip(2).Take(7), Levels.Shown(main.draggablePanel_New));
        Scenes.Command("drag 5");
        // A further drag of 5 would start at entry 7 and leave three rows, yet the window stops at
        // entries 3 to 9, the last seven.
        Assert.Equal(NewOrder.Skip(3), Levels.Shown(main.draggablePanel_New));
        item_list last = main.draggablePanel_New.GetComponentsInChildren<item_list>().First(i => i.index == 9);
        // The row for entry 9 sits at 380 + 7 * 160 - 9 * 160 = 60.
        Assert.Equal(380 + 7 * 160 - 9 * 160, last.transform.position.y);
        // Both lists are ordered by name, so only the set of objects matters, not their order
        // among the children.
        Assert.Equal(rowObjects.OrderBy(o => o.name), main.draggablePanel_New.GetComponentsInChildren<item_list>().Select(i => i.gameObject).OrderBy(o => o.name));
        Scenes.Command("drag -7");
        // Dragging back by 7 returns the window to the top.
        Assert.Equal(NewOrder.Take(7), Levels.Shown(main.draggablePanel_New));
    }

    [Fact]
    public void Rows_past_the_count_are_hidden()
    {
        MainManager main = Levels.MainLevel();
        // The All list object is switched on before Init fills its panel.
        main.obj_list_All.SetActive(true);
        // Init gets three entries and a callback that names each row after its index.
        main.draggablePanel_All.Init(3, (item, index) => item.Target.GetComponent<item_list>().appname.text = "app" + index);
        // Only three names come back, so the rows past the count don't show up in Shown.
        Assert.Equal(new[] { "app0", "app1", "app2" }, Levels.Shown(main.draggablePanel_All));
    }

    [Fact]
    public void Row_shows_its_badges_and_Download_or_Installed()
    {
        MainManager main = Levels.MainLevel();
        Assert.Equal(("ui_new", "ui_editors_choices"), (main.main_Big1.sprite_cate.spriteName, main.main_Big1.sprite_des.spriteName));
        Assert.Equal(("ui_best", "ui_popular_apps"), (main.main_Big2.sprite_cate.spriteName, main.main_Big2.sprite_des.spriteName));
        Assert.False(main.main_2.sprite_cate.gameObject.activeSelf);
        // Big1 is not in VR_INSTALLED_PACKAGES, so it offers Download; Big2 is Sky Racer, whose
        // com.example.skyracer is in that list, so it shows Installed.
        Assert.True(main.main_Big1.downBTN.activeSelf && !main.main_Big1.downOkBTN.activeSelf);
        Assert.True(!main.main_Big2.downBTN.activeSelf && main.main_Big2.downOkBTN.activeSelf);
    }

    [Fact]
    public void Icons_come_bundled_cached_or_downloaded()
    {
        Texture2D cached = new Texture2D(2, 2);
        // The level runs for zero seconds, so the list data has not arrived when the cached icon
        // file is written.
        MainManager main = Levels.MainLevel(0);
        // A 2-pixel-wide texture goes into the cache as sky_racer.png before any icon is looked
        // up.
        File.WriteAllBytes(Path.Combine(Levels.Cache, "sky_racer.png"), cached.EncodeToPNG());
        while (!main.isDataSetting) Engine.Step();
        // One more step after the data is set lets the rows start on their icons.
        Engine.Step();
        // Deep Forest's download has not finished yet, so its row shows texture_empty and its
        // loading bar.
        Assert.Same(main.texture_empty, main.main_1.icon.mainTexture);
        Assert.True(main.main_1.sprite_bar.active);
        Engine.Run(1);
        Assert.False(main.main_1.sprite_bar.active);
        // Ocean Dive comes bundled, so its texture carries the bundled resource name.
        Assert.Equal("vricons/ocean_dive", main.main_3.icon.mainTexture.name);
        // Sky Racer's icon is the 2-wide file placed in the cache above.
        Assert.Equal(2, main.main_Big2.icon.mainTexture.width);
        Assert.Equal((8, "deep_forest.png"), (main.main_1.icon.mainTexture.width, main.main_1.icon.mainTexture.name));
        Assert.True(File.Exists(Path.Combine(Levels.Cache, "deep_forest.png")));

        // A name with ../ is downloaded and shown under its last part, but nothing is written
        // outside the cache folder.
        main.main_1.Setting(-1, item_list.LISTTYPE.MAINLIST, main, 99, "Outside", "../space_station.png", "com.example.outside");
        Engine.Run(1);
        Assert.Equal("space_station.png", main.main_1.icon.mainTexture.name);
        Assert.False(File.Exists(Path.Combine(Levels.Cache, "..", "space_station.png")));

        // A name the server lacks leaves the empty texture and the bar in place and writes no
        // file.
        main.main_1.Setting(-1, item_list.LISTTYPE.MAINLIST, main, 98, "Missing", "missing.png", "com.example.missing");
        Engine.Run(1);
        Assert.Same(main.texture_empty, main.main_1.icon.mainTexture);
        Assert.True(main.main_1.sprite_bar.active);
        Assert.False(File.Exists(Path.Combine(Levels.Cache, "missing.png")));

        // The row is set again while its download is running: the later Ocean Dive wins on screen,
        // yet the Moon Walk file still lands in the cache.
        main.main_1.Setting(-1, item_list.LISTTYPE.MAINLIST, main, 97, "Moon Walk", "moon_walk.png", "com.example.moonwalk");
        Engine.Step();
        main.main_1.Setting(-1, item_list.LISTTYPE.MAINLIST, main, 96, "Ocean Dive", "ocean_dive.png", "com.example.oceandive");
        Engine.Run(1);
        Assert.Equal("vricons/ocean_dive", main.main_1.icon.mainTexture.name);
        Assert.True(File.Exists(Path.Combine(Levels.Cache, "moon_walk.png")));
    }

    [Fact]
    public void Download_counts_on_the_server_and_opens_the_store_or_the_app()
    {
        MainManager main = Levels.MainLevel();
        // The hit count is read before the download so the reload can check that it went up by
        // one.
        int hits = main.vrDatas.First(d => d.Name == "Deep Forest").hit;
        Scenes.Command("download Deep Forest");
        Assert.Contains("open market://details?id=com.example.deepforest", Engine.Said);
        Scenes.Command("download Sky Racer");
        // Sky Racer is installed, so Download launches it instead of opening the store.
        Assert.Contains("launch com.example.skyracer", Engine.Said);
        Assert.DoesNotContain("open market://details?id=com.example.skyracer", Engine.Said);
        // A new main level fetches the list again, so this count comes from the server.
        main = Levels.MainLevel(1);
        Assert.Equal(hits + 1, main.vrDatas.First(d => d.Name == "Deep Forest").hit);
    }
}
