using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's levels against the app list server stand-in, started here once.
static class Levels
{
    static Levels()
    {
        var server = AppListServer.Create(new[] { "--Port", "0", "--Logging:LogLevel:Default", "Warning" });
        server.StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
        Scenes.Register();
    }

    public static string Cache;

    /// <summary>Loads the main level with a new cache folder and runs it until the logo is gone.</summary>
    public static MainManager MainLevel(float seconds = 4)
    {
        Cache = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("VR_PERSISTENT_PATH", Cache);
        Environment.SetEnvironmentVariable("VR_INSTALLED_PACKAGES", "com.example.skyracer");
        Engine.Said.Clear();
        Engine.LoadLevel(1);
        Engine.Run(seconds);
        return Scenes.main;
    }

    public static void Load(Action build)
    {
        Engine.RegisterLevel(9, build);
        Engine.LoadLevel(9);
        Engine.Step();
    }

    /// <summary>The names on the shown rows, in list order.</summary>
    public static string[] Shown(UIDraggablePanel2 panel) => panel.GetComponentsInChildren<item_list>().OrderBy(i => i.index).Select(i => i.appname.text).ToArray();
}
