/*
 * Shows one app as a list row or home tile. Setting fills in its name, badges and install state,
 * and the next Update loads its icon. The icon is taken from bundled resources first, then from a
 * copy cached under persistentDataPath, and last from the server, where the download is saved to
 * the cache. For list rows, how the icon was found is recorded in MainManager's listImgSetting
 * array at the row index. Tapping calls linkDown, which reports the tap to the server and then
 * opens the store page or launches the installed app.
 */
using UnityEngine;
using System.Collections;

public class item_list : MonoBehaviour {

    /// <summary>
    /// Decides which of MainManager's listImgSetting arrays a load result goes into.
    /// </summary>
    LISTTYPE listType;
    public UITexture icon;
    public UILabel number_label;
    public int number;
    public UILabel appname;
    public bool isview;
    public MainManager main;
    /// <summary>
    /// The row's position in its list, or -1 for home tiles, which write no listImgSetting entry.
    /// </summary>
    public int index;
    public bool isSet = false;
    public string icon_url;
    public UISprite sprite_bar;

    public enum CATE
    {
        CATE_NO,CATE_NEW,CATE_BEST
    }
    CATE cate;

    public enum DES
    {
        DES_NO,DES_EDITOR,DES_POPULAR
    }
    DES des;

    public UISprite sprite_cate;
    public UISprite sprite_des;
    string url;

    /// <summary>
    /// isImgSet means an icon texture is showing; isImgSetting means a load has started for the
    /// current Setting. Setting clears both.
    /// </summary>
    public bool isImgSet = false;
    public bool isImgSetting = false;
    bool isInstalled = false;

    public GameObject downBTN;
    public GameObject downOkBTN;

    public enum LISTTYPE
    {
        NEWLIST, ALLLIST, MAINLIST
    }

    #region Image Funcs
    /// <summary>
    /// Looks up the name with its ".png" part removed: "foo.png" becomes "vricons/foo". A match
    /// stores 1 for this row.
    /// </summary>
    void LoadImg(string fileName)
    {
        string[] temp = SplitByString(fileName, ".png");
        Texture tex = Resources.Load("vricons/" + temp[0], typeof(Texture)) as Texture;
        if (tex != null)
        {
            icon.mainTexture = tex;
            isImgSet = true;
            if (listType == LISTTYPE.NEWLIST)
            {
                main.listImgSetting_New[index] = 1;
            }
            else if (listType == LISTTYPE.ALLLIST)
            {
                main.listImgSetting_All[index] = 1;
            }

        }
        else
        {
            // With no bundled icon, an existing cached file is read. Otherwise the placeholder
            // shows while the download runs; a null path, from a name that resolves outside the
            // cache folder, also leads to the download.
            string st = LocalImgPath(fileName);
            if (st == null || System.IO.File.Exists(st) == false)
            {
                icon.mainTexture = main.texture_empty;
                StartCoroutine(LoadImageSimpleAsync(fileName));
            }
            else
            {
                LoadLocalImgData(fileName);
            }
        }
    }

    /// <summary>
    /// Fetches the file from the server by its name and copies it into an ARGB32 texture only to
    /// encode PNG bytes, which go to the cache path when that path is valid. On a failed download
    /// nothing changes, and because isImgSetting stays set, no new load starts until Setting runs
    /// again.
    /// </summary>
    private IEnumerator LoadImageSimpleAsync(string path)

    {
        string str = "http://applist.example/VR/";
        string originPath = path;
        path = str + path;

        WWW www = new WWW(path);
        yield return www;

        // Each read of www.texture makes a new texture, so it is read once.
        Texture2D texture = www.error == null ? www.texture : null;
        if (texture)
        {
            //save
            print("save success");
            // The copy exists only for encoding and is destroyed; the downloaded texture is the
            // one that may be shown.
            Texture2D newTexture = new Texture2D(texture.width, texture.height,TextureFormat.ARGB32,false);
            newTexture.SetPixels(0, 0, texture.width, texture.height, texture.GetPixels());
            newTexture.Apply();
            
            byte[] bytes = newTexture.EncodeToPNG();
            Destroy(newTexture);
            Debug.Log(bytes);
            string savePath = LocalImgPath(originPath);
            if (savePath != null)
            {
                System.IO.File.WriteAllBytes(savePath, bytes);
            }

            // The row may have been given another app while this downloaded.
            if (originPath == icon_url)
            {
                icon.mainTexture = texture;
                isImgSet = true;
            }
            else
            {
                Destroy(texture);
            }
        }
    }

    /// <summary>
    /// LoadImage sizes the zero-sized texture from the cached bytes. An empty file leaves the
    /// placeholder in place with isImgSet false; a successful load records 2 for a list row.
    /// </summary>
    private void LoadLocalImgData(string fileName)
    {
        string str = LocalImgPath(fileName);
        if (str == null)
        {
            return;
        }
        Texture2D newTexture = null;
        byte[] fileData = System.IO.File.ReadAllBytes(str); //이미저 데이터를 읽어들여 바이트 배열에 넣습니다.

        if (fileData.Length > 0)
        {
            newTexture = new Texture2D(0, 0);
            newTexture.LoadImage(fileData); //바이트 배열을 새로 만든 텍스쳐에 넣습니다/
            icon.mainTexture = newTexture; //장치내에 저장된 이미지로 텍스쳐를 교체합니다.
            isImgSet = true;

            if (listType == LISTTYPE.NEWLIST)
            {
                main.listImgSetting_New[index] = 2;
            }
            else if (listType == LISTTYPE.ALLLIST)
            {
                main.listImgSetting_All[index] = 2;
            }
        }
    }

    /// <summary>
    /// Resolves the name under persistentDataPath and returns null unless the result lies inside
    /// that folder: "../x.png" gives null, while "x.png" gives the folder path followed by x.png.
    /// </summary>
    private string LocalImgPath(string fileName)
    {
        string basePath = System.IO.Path.GetFullPath(Application.persistentDataPath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
        string fullPath = System.IO.Path.GetFullPath(Application.persistentDataPath + "/" + fileName);
        if (!fullPath.StartsWith(basePath + System.IO.Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
        {
            return null;
        }
        return fullPath;
    }

    /// <summary>
    /// Splits on every non-overlapping occurrence of split and returns one more piece than there
    /// were matches. For "a.pngb.png" and ".png" it finds offsets 1 and 6 and returns "a", "b" and
    /// ""; with no match it returns the whole string.
    /// </summary>
    public string[] SplitByString(string oStr, string split)
    {
        int cnt = 0;
        int index = 0;
        // A non-empty split can match at most once per character, so Length+1 slots are enough.
        int[] sign = new int[oStr.Length + 1];

        while (index < oStr.Length)
        {
            int tempIndex = oStr.IndexOf(split, index);
            if (tempIndex != -1)
            {
                sign[cnt++] = tempIndex;

                index = tempIndex + split.Length;
            }
            else
            {
                index = oStr.Length;
            }
        }

        string[] str = new string[cnt + 1];
        if (cnt == 0)
        {
            str[0] = oStr;
        }
        else
        {
            // After the decrement, cnt indexes the last match; the middle pieces lie between
            // consecutive matches.
            cnt--;
            str[0] = oStr.Substring(0, sign[0]);
            for (int i = 0; i < cnt; i++)
            {
                str[i + 1] = oStr.Substring(sign[i] + split.Length, (sign[i + 1] - sign[i]) - split.Length);
            }
            str[cnt + 1] = oStr.Substring(sign[cnt] + split.Length);
        }
        return str;
    }

    #endregion

    /// <summary>
    /// MainManager calls this for home tiles and from the list callbacks for each row. It replaces
    /// all display state and clears the icon flags, so Update loads the icon for the new app.
    /// </summary>
    public void Setting(int _index, LISTTYPE _type, MainManager _main, int _number, string _appname, string _icon_url, string marketurl, CATE _cate = CATE.CATE_NO, DES _des = DES.DES_NO)
    {
        main = _main;
        index = _index;
        listType = _type;
        number = _number;
        if (number_label != null)
        {
            // Shows the 1-based position; home tiles pass -1.
            number_label.text = (_index + 1).ToString();
        }
        appname.text = _appname;
        icon_url = _icon_url;
        url = marketurl;

        cate = _cate;
        des = _des;
        
        if (sprite_cate != null)
        {
            if (cate == CATE.CATE_NO)
            {
                sprite_cate.gameObject.SetActive(false);
            }
            else if (cate == CATE.CATE_NEW)
            {
                sprite_cate.gameObject.SetActive(true);
                sprite_cate.spriteName = "ui_new";
            }
            else if (cate == CATE.CATE_BEST)
            {
                sprite_cate.gameObject.SetActive(true);
                sprite_cate.spriteName = "ui_best";
            }
        }
        if (sprite_des != null)
        {
            if (des == DES.DES_NO)
            {
                sprite_des.gameObject.SetActive(false);
            }
            else if (des == DES.DES_EDITOR)
            {
                sprite_des.gameObject.SetActive(true);
                sprite_des.spriteName = "ui_editors_choices";
            }
            else if (des == DES.DES_POPULAR)
            {
                sprite_des.gameObject.SetActive(true);
                sprite_des.spriteName = "ui_popular_apps";
            }
        }

        // marketurl is compared with installed package names; an installed app swaps the download
        // button for the open button. downOkBTN is touched only when downBTN is set, so the two
        // must be assigned together.
        if (main.installedApp.Contains(marketurl))
        {
            isInstalled = true;
            if (downBTN != null)
            {
                downBTN.SetActive(false);
                downOkBTN.SetActive(true);
            }
        }
        else
        {
            isInstalled = false;
            if (downBTN != null)
            {
                downBTN.SetActive(true);
                downOkBTN.SetActive(false);
            }
        }

        isImgSet = false;
        isImgSetting = false;
        isSet = true;
    }

    // Use this for initialization
    void Start()
    {
    }

    void LateUpdate()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing before the first Setting. While the icon is visible but unset, the progress
        // bar shows and is redrawn each frame; a single load per Setting then starts, guarded by
        // isImgSetting.
        if (isSet == false)
        {
            return;
        }

        //보기지정
        if (isImgSet == false && icon.isVisible == true)
        {
            sprite_bar.active = true;
            sprite_bar.Invalidate(false);
        }
        else
        {
            if (sprite_bar.active == true)
            {
                sprite_bar.active = false;
            }
        }

        if (isSet && isImgSet == false && isImgSetting == false)
        {
            isImgSetting = true;
            LoadImg(icon_url);
        }
        else if (isSet && index == -1 && isImgSet == false && isImgSetting == false)
        {
            isImgSetting = true;
            LoadImg(icon_url);
        }
    }

    /// <summary>
    /// Reports the tap first. An app that is not installed opens its store page; an installed one
    /// is launched through its launch intent.
    /// </summary>
    public void linkDown()
    {
        saveCount();
        if(isInstalled == false)
        {
            Application.OpenURL("market://details?id=" + url);
        }
        else
        {
            AndroidAppStart();
        }
    }

    void AndroidAppStart()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", url);
        currentActivity.Call("startActivity", intent);
    }
    #region download
    void saveCount()
    {
        StartCoroutine(saveCountData());
    }

    /// <summary>
    /// Posts the package name with select=SaveCountData; the reply is not read.
    /// </summary>
    IEnumerator saveCountData()
    {
        string dataurl = "http://applist.example/VR/VRAppListManager.php";
        WWWForm form = new WWWForm();
        form.AddField("select", "SaveCountData");
        form.AddField("link", url);
        WWW www = new WWW(dataurl, form);
        yield return www;
        if (www.error == null)
        {
        }
    }
    #endregion
}
