/*
 * Runs the app's single screen. After a timed logo sequence it fetches an app catalogue from a
 * server, fills six fixed home tiles and builds two scrolling lists on first visit, and a
 * slide-out menu switches between them. Start collects the installed Android package names before
 * requesting data, because every tile's Setting checks them. The data load and the logo timer run
 * independently, and the loading panel is hidden only once both have finished. The ad banner is
 * hidden on every view change and shown again a second later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainManager : MonoBehaviour 
{
    //ui
    public static string AppVersion = "1.1";
    public GameObject obj_main;
    public GameObject obj_list_New;
	public GameObject obj_list_All;
    public GameObject obj_menupopup;
    public GameObject obj_logo;
    public UIScrollView scrollview_list_New;
	public UIScrollView scrollview_list_All;
    public UIGrid uigrid_New;
    public UIGrid uigrid_All;
    public UIDraggablePanel2 draggablePanel_New;
    public UIDraggablePanel2 draggablePanel_All;
    public GameObject prefab_item;
    public GameObject prefab_item_reuse;
    public GameObject uiroot;
    /// <summary>
    /// Holds every catalogue record; mainSet and both list builders sort it in place, so its order
    /// depends on which of them ran last.
    /// </summary>
    public List<VRData> vrDatas = new List<VRData>();
    /// <summary>
    /// Built once by setList_New: New-tagged records first, then all the others in descending
    /// index.
    /// </summary>
    public List<VRData> vrDatas_new = new List<VRData>();
    public List<item_list> vrItems_New = new List<item_list>();
    public List<item_list> vrItems_All = new List<item_list>();
    /// <summary>
    /// Sized to the record count when a list is built; item_list writes 1 at a row's index for a
    /// bundled icon and 2 for a cached file.
    /// </summary>
    public int[] listImgSetting_New;
    public int[] listImgSetting_All;

    //logo
    int startCNT = -1;
    private float startTime;
    public AudioSource audioSourceAll;
    public AudioClip logoClip;
    public Animation ani_logo;
    public TweenPosition menuTween;

    //ETC
    public GameObject loadingPanel;

    //level_main
    public item_list main_Big1;
    public item_list main_1;
    public item_list main_2;
    public item_list main_Big2;
    public item_list main_3;
    public item_list main_4;

    //etc
    public class VRData
    {
        public int index;
        public int Number;
        public string Name;
        public string imgUrl;
        public string marketurl;
        public string NewImg;
        public int hit;
        public int recommender;

        /// <summary>
        /// index is the record's position in the server reply; hit and recommender arrive as
        /// strings and are parsed here, so non-numeric text throws.
        /// </summary>
        public VRData(int _index, int _Number, string _Name, string _imgUrl, string _marketurl, string _NewImg, string _hit, string _recommender)
        {
            index = _index;
            Number = _Number;
            Name = _Name;
            imgUrl = _imgUrl;
            marketurl = _marketurl;
            NewImg = _NewImg;
            hit = int.Parse(_hit);
            recommender = int.Parse(_recommender);
        }
    }

    /// <summary>
    /// Orders by hit, highest first: hits 50 and 20 give -1, so 50 comes first.
    /// </summary>
    public class Sort_VRData_hit : IComparer<VRData>
    {
        public int Compare(VRData x, VRData y)
        {
            if (x.hit > y.hit)
            {
                return -1;
            }
            else if (x.hit < y.hit)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Orders by index, highest first, which is the reverse of reply order.
    /// </summary>
    public class Sort_VRData_index : IComparer<VRData>
    {
        public int Compare(VRData x, VRData y)
        {
            if (x.index > y.index)
            {
                return -1;
            }
            else if (x.index < y.index)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Orders by index, lowest first, which is reply order.
    /// </summary>
    public class Sort_VRData_index_Reverse : IComparer<VRData>
    {
        public int Compare(VRData x, VRData y)
        {
            if (x.index < y.index)
            {
                return -1;
            }
            else if (x.index > y.index)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Orders by recommender, lowest first; mainSet uses it to pick the small home tiles.
    /// </summary>
    public class Sort_VRData_recommender : IComparer<VRData>
    {
        public int Compare(VRData x, VRData y)
        {
            if (x.recommender < y.recommender)
            {
                return -1;
            }
            else if (x.recommender > y.recommender)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Negating CompareTo reverses name order, so "B" sorts before "A".
    /// </summary>
    public class Sort_VRData_Name : IComparer<VRData>
    {
        public int Compare(VRData x, VRData y)
        {
            return x.Name.CompareTo(y.Name) * -1;
        }
    }
    
    /// <summary>
    /// 0 is home, 1 the New list, 2 the All list; the menu handlers switch views only when it
    /// changes.
    /// </summary>
    public int curCate = 0;
    public bool isDataSetting = false;
    public int curViewIndex_New;
	public int curViewIndex_All;

    public GameObject Dig_ExitPop;
    /// <summary>
    /// Set by the first Escape; a second Escape while exitTime is still positive quits.
    /// </summary>
    bool isExit = false;
    float exitTime;
    /// <summary>
    /// Seconds left before Update shows the banner again; zero or less means no show is pending.
    /// </summary>
    float tabTime=0;

    public Texture texture_empty;
    
    bool isMenuOpen;

    public GameObject GO_Oldver;
    public UILabel label_oldver;
    bool isOldVersion = false;

    #region Functions
    /// <summary>
    /// Hides the banner and arms a one-second countdown, so each view change hides it only briefly.
    /// </summary>
    void admobHide()
    {
        tabTime = 1.0f;
        AdMobPlugin.HideBannerView();
    }

    void admobView()
    {
        tabTime = 0;
        AdMobPlugin.ShowBannerView();
    }

    /// <summary>
    /// Starts the logo animation and moves startCNT from -1 to 0. startCNT then goes 0 (waiting for
    /// the sound), 1 (waiting to remove the logo) and 2 (done); until it reaches 2, Escape is
    /// ignored and the loading panel stays.
    /// </summary>
    public void LogoStart()
    {
        ani_logo.Play();
        startTime = Time.time;
        startCNT = 0;
    }

    void Awake()
    {
        obj_logo.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        vrDatas = new List<VRData>();
        vrDatas_new = new List<VRData>();
        vrItems_New = new List<item_list>();
        vrItems_All = new List<item_list>();
        // Installed packages must be known before LoadText, because mainSet calls
        // item_list.Setting, which looks each record up in installedApp.
        installedApp = new List<string>();
        AndroidAppCheck();

        LoadText();
    }

    /// <summary>
    /// Called both from the logo timer and from the data load; whichever finishes second passes the
    /// check and hides the panel.
    /// </summary>
    void LoadingDelete()
    {
        if (startCNT == 2 && isDataSetting == true)
        {
            loadingPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Opening plays the tween forward; closing plays it in reverse.
    /// </summary>
    public void menuTap()
    {
        if (isMenuOpen == true)
        {
            isMenuOpen = false;
            menuTween.PlayReverse();
        }
        else
        {
            isMenuOpen = true;
            menuTween.Play();
        }
    }

    /// <summary>
    /// Every menu handler ends by toggling the menu through menuTap, even when the chosen view is
    /// already showing.
    /// </summary>
    public void menu_Home()
    {
        if (curCate != 0)
        {
            obj_main.SetActive(true);
            obj_list_New.SetActive(false);
			obj_list_All.SetActive(false);
            curCate = 0;
            admobHide();
        }
        menuTap();
    }

    public void menu_New()
    {
        if (curCate != 1)
        {
            obj_main.SetActive(false);
            obj_list_New.SetActive(true);
			obj_list_All.SetActive(false);
            curCate = 1;
            // Builds the New list on its first visit; later visits reuse it.
            setList_New();
            admobHide();
        }
        menuTap();
    }

    public void menu_All()
    {
        if (curCate != 2)
        {
            obj_main.SetActive(false);
			obj_list_All.SetActive(true);
            obj_list_New.SetActive(false);
            curCate = 2;
			setList_All();
            admobHide();
        }
        menuTap();
    }

    /// <summary>
    /// Records tagged big1 and big2 fill the two large tiles; if several records carry the same
    /// tag, the last one wins. The rest go to main_1 through main_4 in ascending recommender order.
    /// With fewer than four remaining records, some small tiles keep their earlier content.
    /// </summary>
    void mainSet()
    {
        for (int i = 0; i < vrDatas.Count; i++)
        {
            if (vrDatas[i].NewImg.Equals("big1"))
            {
                main_Big1.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, item_list.CATE.CATE_NEW, item_list.DES.DES_EDITOR);
                print(vrDatas[i].Name);
            }
            if (vrDatas[i].NewImg.Equals("big2"))
            {
                main_Big2.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, item_list.CATE.CATE_BEST, item_list.DES.DES_POPULAR);
            }
        }
        // Sorting the shared list in place also changes the order that setList_New's first pass
        // sees.
        vrDatas.Sort(new Sort_VRData_recommender());
        int j = 0;
        for (int i = 0; i < vrDatas.Count; i++)
        {
            // Matches by Number, so an app shown in a large tile does not appear again among the
            // small ones.
            if (vrDatas[i].Number == main_Big1.number)
            {
                continue;
            }
            if (vrDatas[i].Number == main_Big2.number)
            {
                continue;
            }
            item_list.CATE cate = item_list.CATE.CATE_NO;
            if (vrDatas[i].NewImg.Equals("New"))
            {
                cate = item_list.CATE.CATE_NEW;
            }
            if (j == 0)
            {
                main_1.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, cate);
                j = 1;
            }
            else if (j == 1)
            {
                main_2.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, cate);
                j = 2;
            }
            else if (j == 2)
            {
                main_3.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, cate);
                j = 3;
            }
            else if (j == 3)
            {
                main_4.Setting(-1, item_list.LISTTYPE.MAINLIST, this, vrDatas[i].Number, vrDatas[i].Name, vrDatas[i].imgUrl, vrDatas[i].marketurl, cate);
                j = 4;
            }
            // j counts filled small tiles; the loop stops at four.
            if (j == 4)
            {
                break;
            }
        }
    }

    

    void setList_New()
    {
        // Runs only while vrDatas_new is empty, which stays true if no records were loaded.
        if (vrDatas_new.Count == 0)
        {
            listImgSetting_New = new int[vrDatas.Count];
            int cnt2 = 0;
            for (int i = 0; i < vrDatas.Count; i++)
            {
                // The first pass keeps vrDatas' current order for New-tagged records; that order
                // was set by mainSet or setList_All.
                if (vrDatas[i].NewImg.Equals("New"))
                {
                    vrDatas_new.Add(vrDatas[i]);
                    cnt2++;
                }
            }
            // The second pass appends untagged records in descending index. For indexes 0 to 3
            // with only 2 tagged, the list becomes 2, 3, 1, 0.
            vrDatas.Sort(new Sort_VRData_index());
            for (int i = 0; i < vrDatas.Count; i++)
            {
                if (vrDatas[i].NewImg.Equals("New") == false)
                {
                    vrDatas_new.Add(vrDatas[i]);
                    cnt2++;
                }
            }
            // The callback receives a UIListItem and a row index into vrDatas_new; big1 and big2
            // records get the New badge too.
            draggablePanel_New.Init(vrDatas_new.Count, (UIListItem item, int index) =>
            {
                item_list.CATE cate = item_list.CATE.CATE_NO;
                item_list vrItem = item.Target.GetComponent<item_list>();
                if (vrDatas_new[index].NewImg.Equals("New") || vrDatas_new[index].NewImg.Equals("big1") || vrDatas_new[index].NewImg.Equals("big2"))
                {
                    cate = item_list.CATE.CATE_NEW;
                }
                vrItem.Setting(index, item_list.LISTTYPE.NEWLIST, this, vrDatas_new[index].Number, vrDatas_new[index].Name, vrDatas_new[index].imgUrl, vrDatas_new[index].marketurl, cate);
            });
        }
    }

    void setList_All()
    {
        if (vrItems_All.Count == 0)
        {   
            // Sorts by hits, highest first. The callback reads vrDatas when a row is filled, so
            // rows follow whatever order vrDatas has at that moment.
            vrDatas.Sort(new Sort_VRData_hit());
            listImgSetting_All = new int[vrDatas.Count];

            draggablePanel_All.Init(vrDatas.Count, (UIListItem item, int index) =>
            {
                item_list.CATE cate = item_list.CATE.CATE_NO;
                item_list vrItem = item.Target.GetComponent<item_list>();
                if (vrDatas[index].NewImg.Equals("New") || vrDatas[index].NewImg.Equals("big1") || vrDatas[index].NewImg.Equals("big2"))
                {
                    cate = item_list.CATE.CATE_NEW;
                }
                vrItem.Setting(index, item_list.LISTTYPE.ALLLIST, this, vrDatas[index].Number, vrDatas[index].Name, vrDatas[index].imgUrl, vrDatas[index].marketurl, cate);
            });
        }
    }

    /// <summary>
    /// Each frame advances the logo sequence, handles the double-Escape exit and counts down the
    /// banner delay, in that order.
    /// </summary>
    void Update()
    {
        if (startCNT == 0)
        {
            // The sound plays 0.7 seconds after LogoStart. Two seconds after that the logo is
            // destroyed, so the panel can disappear about 2.7 seconds in.
            if (Time.time - startTime > 0.7f)
            {
                startTime = Time.time;
                startCNT = 1;

                audioSourceAll.PlayOneShot(logoClip);
            }
        }
        else if (startCNT == 1)
        {
            if (Time.time - startTime > 2)
            {
                startCNT = 2;
                Destroy(obj_logo);

                GC.Collect();
                LoadingDelete();
                admobHide();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape) && startCNT == 2)
        {
            // A second Escape within the window quits; the first one shows the exit popup and
            // fades it in.
            if (isExit)
            {
                print("exit");
                Application.Quit();
            }
            else
            {
                print("exitReady");
                isExit = true;
                exitTime = 2;

                Dig_ExitPop.SetActive(true);
                TweenAlpha[] tweenA = Dig_ExitPop.GetComponentsInChildren<TweenAlpha>();
                foreach (TweenAlpha ta in tweenA)
                {
                    ta.Play();
                }
            }
        }
        if (isExit)
        {
            // When the two-second window runs out, the popup's alpha tweens play in reverse to
            // fade it out, and the next Escape starts over.
            exitTime -= Time.deltaTime;
            if (exitTime <= 0)
            {
                isExit = false;
                Dig_ExitPop.SetActive(true);
                TweenAlpha[] tweenA = Dig_ExitPop.GetComponentsInChildren<TweenAlpha>();
                foreach (TweenAlpha ta in tweenA)
                {
                    ta.PlayReverse();
                }
            }
        }

        // Calls admobView once, one second after the latest admobHide.
        if (tabTime > 0)
        {
            tabTime -= Time.deltaTime;
            if (tabTime <= 0)
            {
                admobView();
            }
        }
    }

    //TEXT
    void LoadText()
    {
        // Each call starts a new request coroutine; the error path calls it again to retry.
        StartCoroutine(LoadTextData(0));
    }

    /// <summary>
    /// Posts the request with the app version. In the reply, records are separated by '&amp;' and
    /// fields by '#'.
    /// </summary>
    IEnumerator LoadTextData(int type)
    {
        string url = "http://applist.example/VR/VRAppListManager.php";
        WWWForm form = new WWWForm();
        form.AddField("select", "LoadData");
        form.AddField("type", type);

        form.AddField("version", AppVersion);
        
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            // A first '@' field of "-100" switches to old-version mode: the second field becomes
            // the message, the notice is shown and gotoplaystore is enabled.
            string[] wwwtemp = www.text.Split('@');
            if (wwwtemp[0].Equals("-100"))
            {
                label_oldver.text = wwwtemp[1];
                isOldVersion = true;
                GO_Oldver.SetActive(true);
            }
            else
            {
                // The piece after the last '&' is dropped, so "a&b&" yields two records.
                string[] temp = www.text.Split('&');
                print(www.text);
                int DataCnt = temp.Length - 1;

                vrDatas.Clear();
                
                for (int i = 0; i < DataCnt; i++)
                {
                    string[] datastr = temp[i].Split('#');
                    // Fields in order are Number, Name, icon file, market id (compared with
                    // installed package names), tag, hits and recommender; each record's index is
                    // its position i.
                    vrDatas.Add(new VRData(i, int.Parse(datastr[0]), datastr[1], datastr[2],datastr[3],datastr[4],datastr[5],datastr[6]));
                }

                // Home tiles are filled before isDataSetting is set, and LoadingDelete may then
                // hide the panel.
                mainSet();
                
                isDataSetting = true;
                LoadingDelete();
            }
        }
        else
        {
            // On a network error a native message shows the error, and three seconds later a fresh
            // request starts; this repeats until one succeeds.
            new MobileNativeMessage("Error", www.error);
            yield return new WaitForSeconds(3);
            LoadText();
        }
    }

    /// <summary>
    /// YES quits and NO only logs. In every case a native message then names the result, for
    /// example "NO button pressed".
    /// </summary>
    void OnDialogClose(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.YES:
                // yes/ok button pressed
                Debug.Log("Yes button pressed");
                Application.Quit();
                break;
            case MNDialogResult.NO:
                // no button pressed
                Debug.Log("No button pressed");
                break;
        }
        new MobileNativeMessage("Result", result.ToString() + " button pressed");
    }

    /// <summary>
    /// Opens the store page only after the server has reported an outdated version.
    /// </summary>
    public void gotoplaystore()
    {
        if (isOldVersion == true)
        {
            Application.OpenURL("market://details?id=com.example.VRAppList");
            print("go");
        }
    }

    public List<string> installedApp;

    /// <summary>
    /// Reads every installed package name through JNI from Android's PackageManager; 1 is
    /// PackageManager.GET_ACTIVITIES. Each Java item is disposed once its name has been read.
    /// </summary>
    void AndroidAppCheck()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic <AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        int GET_ACTIVITIES = 1;
        
        AndroidJavaObject mPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", GET_ACTIVITIES);   
        for(int nIdx=0;nIdx<mPackages.Call<int>("size");++nIdx)
        {
            AndroidJavaObject item = mPackages.Call<AndroidJavaObject>("get", nIdx);
            installedApp.Add(item.Get<string>("packageName"));
            item.Dispose();
        }
    }
    #endregion
}
