// Stand-ins for the ad plug-in (AdMobPlugin keeps whether the banner shows), the native message box
// (MobileNativeMessage says its text) and UnionAssets' CEvent (an empty class): plain, not the services.
using UnityEngine;

public static class AdMobPlugin
{
    public static bool bannerShown;

    public static void HideBannerView() => bannerShown = false;

    public static void ShowBannerView() => bannerShown = true;
}

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message)
    {
        Engine.Say("message " + title + ": " + message);
    }
}

namespace UnionAssets.FLE
{
    public class CEvent
    {
    }
}
