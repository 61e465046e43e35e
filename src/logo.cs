/*
 * Runs a standalone logo scene: it scales the UI to a 1920 by 1080 reference and plays a sound
 * after 0.7 seconds. About two seconds later it loads scene 1 in the background when
 * isNotObbTestMode is set. Escape quits at any time, and the screen is kept awake every frame.
 */
using UnityEngine;

public class logo : MonoBehaviour
{
    int startCNT;
    private float startTime;
    float bgWidth;
    float bgHeight;
    public Camera cam;

    public bool isNotObbTestMode;
    public AudioSource audioSourceAll;
    public AudioClip logoClip;

    public GameObject uis;

    void OnDestroy()
    {
        logoClip = null;
        System.GC.Collect();
    }

    void Awake()
    {
        startCNT = 10;
    }

    // Use this for initialization
    void Start()
    {
        // All three axes use the width ratio; a 1280-wide screen gives 0.667 for x, y and z.
        bgWidth = (float)Screen.width / 1920;
        bgHeight = (float)Screen.height / 1080;

        uis.transform.localScale = new Vector3(bgWidth, bgWidth, bgWidth);

        startTime = Time.time;
        startCNT = 100;

        // Integer division, giving half the screen width in pixels.
        cam.orthographicSize = Screen.width/2;
        System.GC.Collect();
    }

    AsyncOperation async;
    // Update is called once per frame
    void Update()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // States run 100, 10, 0, 102. State 10 waits only for the next frame in which time has
        // advanced, and 102 does nothing further.
        if (startCNT == 100)
        {
            if (Time.time - startTime > 0.7f)
            {
                startTime = Time.time;
                startCNT = 10;

                audioSourceAll.PlayOneShot(logoClip);
            }
        }
        else if (startCNT == 10)
        {
            if (Time.time - startTime > 0)
            {
                startTime = Time.time;
                startCNT = 0;
            }
        }
        else if (startCNT == 0)
        {
            if (Time.time - startTime > 2)
            {
                startTime = Time.time;
                startCNT = 102;

                if (isNotObbTestMode)
                {
                    async = Application.LoadLevelAsync(1);
                }
            }
        }
    }
}
