// Stand-in for the app list server behind http://applist.example/VR/ (a small working replacement, not
// that server): the list, download counts and icons, from the data folder, on 127.0.0.1 only.
// Settings: --Port (5080), --MinVersion (1.0), --Data (the data folder beside the program).

AppListServer.Create(args).Run();

public static class AppListServer
{
    public static WebApplication Create(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        IConfiguration config = builder.Configuration;
        string data = config["Data"] ?? Path.Combine(AppContext.BaseDirectory, "data");
        Version minVersion = Version.Parse(config["MinVersion"] ?? "1.0");
        // One record an app: Number#Name#imgUrl#marketurl#NewImg#hit#recommender.
        List<string[]> apps = File.ReadAllLines(Path.Combine(data, "apps.txt")).Where(l => l.Length > 0).Select(l => l.Split('#')).ToList();

        WebApplication app = builder.Build();
        app.Urls.Add("http://127.0.0.1:" + (config["Port"] ?? "5080"));
        app.MapPost("/VR/VRAppListManager.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (apps)
            {
                if (form["select"] == "SaveCountData")
                {
                    foreach (string[] a in apps.Where(a => a[3] == form["link"]))
                    {
                        a[5] = (int.Parse(a[5]) + 1).ToString();
                    }
                    return "1";
                }
                if (Version.Parse(form["version"]) < minVersion)
                {
                    return "-100@A new version is out. Please update the app.";
                }
                return string.Concat(apps.Select(a => string.Join("#", a) + "&"));
            }
        });
        app.MapGet("/{**path}", (string path) =>
        {
            string file = Path.Combine(data, "icons", Path.GetFileName(path));
            return File.Exists(file) ? Results.File(file, "image/png") : Results.NotFound();
        });
        return app;
    }
}
