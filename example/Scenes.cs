// The start's engine part: builds the two levels in code as the scenes hold them, registers them with the
// engine stand-in, and carries out the typed commands that stand in for taps, drags and keys.
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// The main level's manager, which Command drives; BuildLogo sets it to null, so a command
    /// typed while the logo level is up throws a NullReferenceException, which the start's loop
    /// prints.
    /// </summary>
    public static MainManager main;

    /// <summary>
    /// Must run before Engine.LoadLevel, which looks a level up by its number: 0 builds the logo
    /// scene, 1 builds the main one.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterLevel(0, BuildLogo);
        Engine.RegisterLevel(1, BuildMain);
    }

    /// <summary>
    /// A null parent makes a root object. The active flag sets only the object's own state, so a
    /// child made active stays off the screen and out of the player loop while any of its parents
    /// is inactive.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static UILabel Label(GameObject parent, string name, string text = "", bool active = true)
    {
        UILabel label = Make(name, parent, active).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(GameObject parent, string name, string spriteName, bool active = true)
    {
        UISprite sprite = Make(name, parent, active).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    static void BuildLogo()
    {
        // LoadLevel has already removed the earlier level's objects before it calls this, so the
        // old manager is dropped here rather than left for commands to reach.
        main = null;
        logo l = Make("logo", null).AddComponent<logo>();
        l.cam = Make("Camera", null).AddComponent<Camera>();
        l.uis = Make("uis", null);
        Sprite(l.uis, "logo_image", "logo");
        l.audioSourceAll = l.gameObject.AddComponent<AudioSource>();
        l.logoClip = new AudioClip { name = "logo" };
        l.isNotObbTestMode = true;
    }

    /// <summary>
    /// Builds one app row with the parts item_list refers to. The loading bar, category,
    /// description and installed button start hidden, and only big rows get a description sprite;
    /// the others leave sprite_des null.
    /// </summary>
    static item_list Item(GameObject parent, string name, bool big)
    {
        item_list item = Make(name, parent).AddComponent<item_list>();
        item.icon = Make("icon", item.gameObject).AddComponent<UITexture>();
        item.appname = Label(item.gameObject, "name");
        item.sprite_bar = Sprite(item.gameObject, "loading_bar", "ui_loading", false);
        item.sprite_cate = Sprite(item.gameObject, "cate", "", false);
        item.sprite_des = big ? Sprite(item.gameObject, "des", "", false) : null;
        item.downBTN = Label(item.gameObject, "download", "Download").gameObject;
        item.downOkBTN = Label(item.gameObject, "installed", "Installed", false).gameObject;
        return item;
    }

    /// <summary>
    /// Returns the page, which starts hidden; the scroll view, grid and panel go out to the caller.
    /// Each of the seven rows carries a cUIScrollListBase, which is what the panel's Init links, so
    /// these seven rows are reused for a list of any length.
    /// </summary>
    static GameObject List(GameObject uiroot, string name, out UIScrollView scrollView, out UIGrid grid, out UIDraggablePanel2 panel)
    {
        GameObject page = Make("page_" + name, uiroot, false);
        scrollView = Make("scroll_" + name, page).AddComponent<UIScrollView>();
        panel = scrollView.gameObject.AddComponent<UIDraggablePanel2>();
        panel.itemHeight = 160;
        // With itemHeight 160, the panel's Layout puts row i at y = 380 - 160 * i, so row 3 stands
        // at -100.
        panel.transform.position = new Vector3(0, 380, 0);
        grid = Make("grid_" + name, scrollView.gameObject).AddComponent<UIGrid>();
        for (int i = 0; i < 7; i++)
        {
            item_list row = Item(grid.gameObject, "row" + i, false);
            row.number_label = Label(row.gameObject, "rank");
            row.gameObject.AddComponent<cUIScrollListBase>();
        }
        return page;
    }

    static void BuildMain()
    {
        GameObject uiroot = Make("UI Root", null);
        Camera uiCamera = Make("UI Camera", uiroot).AddComponent<Camera>();
        main = Make("MainManager", null).AddComponent<MainManager>();
        main.uiroot = uiroot;
        main.audioSourceAll = main.gameObject.AddComponent<AudioSource>();
        main.logoClip = new AudioClip { name = "logo" };
        main.texture_empty = new Texture2D(1, 1) { name = "empty" };

        GameObject menuButton = Sprite(uiroot, "menu_button", "ui_menu").gameObject;
        main.obj_main = Make("page_main", uiroot);
        main.main_Big1 = Item(main.obj_main, "big1", true);
        main.main_1 = Item(main.obj_main, "item1", false);
        main.main_2 = Item(main.obj_main, "item2", false);
        main.main_Big2 = Item(main.obj_main, "big2", true);
        main.main_3 = Item(main.obj_main, "item3", false);
        main.main_4 = Item(main.obj_main, "item4", false);
        // The out arguments fill each list's fields on the manager directly.
        main.obj_list_New = List(uiroot, "New", out main.scrollview_list_New, out main.uigrid_New, out main.draggablePanel_New);
        main.obj_list_All = List(uiroot, "All", out main.scrollview_list_All, out main.uigrid_All, out main.draggablePanel_All);

        main.obj_menupopup = Make("menu", uiroot);
        main.menuTween = main.obj_menupopup.AddComponent<TweenPosition>();
        Label(main.obj_menupopup, "menu_home", "Home");
        Label(main.obj_menupopup, "menu_new", "New");
        Label(main.obj_menupopup, "menu_all", "All");

        main.Dig_ExitPop = Make("exit_popup", uiroot, false);
        Sprite(main.Dig_ExitPop, "exit_bg", "ui_popup").gameObject.AddComponent<TweenAlpha>();
        Label(main.Dig_ExitPop, "exit_text", "Press Back again to quit").gameObject.AddComponent<TweenAlpha>();

        main.GO_Oldver = Make("update_popup", uiroot, false);
        main.label_oldver = Label(main.GO_Oldver, "update_message");
        Label(main.GO_Oldver, "update_button", "Update");

        main.loadingPanel = Sprite(uiroot, "loading", "ui_loading").gameObject;
        main.obj_logo = Sprite(uiroot, "logo", "logo", false).gameObject;
        main.ani_logo = main.obj_logo.AddComponent<Animation>();

        BGSizeScale scale = uiroot.AddComponent<BGSizeScale>();
        scale.w = 1920;
        scale.h = 1080;
        scale.camera = uiCamera;
        scale.uipos_upleft = new[] { menuButton, Make("list_topleft", uiroot) };
        scale.uipos_downright = new[] { Make("list_bottomright", uiroot) };

        UIViewport viewport = Make("List Camera", uiroot).AddComponent<UIViewport>();
        viewport.gameObject.AddComponent<Camera>();
        viewport.sourceCamera = uiCamera;
        // Index 1 is the list_topleft marker, because index 0 is the menu button. The viewport and
        // the scale share the same corner markers.
        viewport.topLeft = scale.uipos_upleft[1].transform;
        viewport.bottomRight = scale.uipos_downright[0].transform;

        // The scene's event once the level has loaded.
        main.LogoStart();
    }

    public const string Help = "commands: menu, home, new, all, update, download <app>, drag <rows>, back, wait <seconds>, screen";

    /// <summary>Carries out one typed command and steps a frame; returns what to print, or null.</summary>
    public static string Command(string line)
    {
        // Split with a count of 2 keeps everything after the first space as one argument, so an
        // app name with spaces reaches download whole. A command that needs an argument but has
        // none throws IndexOutOfRangeException on words[1].
        string[] words = line.Trim().Split(' ', 2);
        switch (words[0])
        {
            case "menu": main.menuTap(); break;
            case "home": main.menu_Home(); break;
            case "new": main.menu_New(); break;
            case "all": main.menu_All(); break;
            case "update": main.gotoplaystore(); break;
            case "download":
                // Only rows in active parts of the hierarchy are searched, because inactive
                // children give no components. First throws when no shown row's name label equals
                // the argument.
                main.uiroot.GetComponentsInChildren<item_list>().First(i => i.appname.text == words[1]).linkDown();
                break;
            case "drag":
                // Up by some rows, as a finger drags the shown list's scroll view.
                UIDraggablePanel2 panel = main.curCate == 1 ? main.draggablePanel_New : main.draggablePanel_All;
                // position is a plain field, so its y changes in place. For example, drag 2 raises
                // the panel by 320, and the panel's LateUpdate in the Step below moves rows to the
                // other end.
                panel.transform.position.y += float.Parse(words[1]) * panel.itemHeight;
                break;
            case "back": Engine.Press(KeyCode.Escape); break;
            // Returns before the shared Step, since Run already steps round(seconds * 30) frames;
            // 0.5 gives 15.
            case "wait": Engine.Run(float.Parse(words[1])); return null;
            // screen, like an unknown word, steps no frame, so looking does not advance the game.
            case "screen": return Engine.ScreenText();
            default: return Help;
        }
        // One frame lets Update and LateUpdate react. A key from back is seen only during this
        // frame, because Step clears it at the end.
        Engine.Step();
        return null;
    }
}
