using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Stubs;
using Stubs.Server;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TelbeRel.Tests;

/// <summary>A fresh office server (seed state) and a phone running the app with an empty data folder.</summary>
public sealed class TestPhone : IDisposable
{
    static readonly string Url;
    static readonly string Data = Path.Combine(Path.GetTempPath(), "telberel-tests-" + Environment.ProcessId);
    static WebApplication server;
    public static readonly HttpClient Http = new HttpClient();
    public Phone Phone { get; private set; }

    static TestPhone()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("PROJECT_URL", Url + "/app/api/");
    }

    public TestPhone()
    {
        Phone.Current?.Shutdown();
        StopServer();
        StartServer();
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Boot();
    }

    /// <summary>Stops the office server, so the app's calls fail as when it cannot be reached.</summary>
    public static void StopServer() => server?.StopAsync().Wait();

    /// <summary>Starts the office server again, with the seed state.</summary>
    public static void StartServer()
    {
        server = OfficeServer.Create(Url);
        server.StartAsync().Wait();
    }

    /// <summary>Every thread of the app, the phone's UI thread included, writes decimals with a comma (until Dispose).</summary>
    public static void CommaDecimals() => System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("de-DE");

    /// <summary>The app's process-wide state, as a new process would have it.</summary>
    static void ResetApp()
    {
        var utility = typeof(LoginActivity).Assembly.GetType("TelbeRel.Utility");
        void Set(string field, object value) => utility.GetField(field).SetValue(null, value);
        foreach (var f in new[] { "distance", "lat1", "lon1" }) Set(f, 0d);
        foreach (var f in new[] { "Total_Scanned", "Scanned_Count" }) Set(f, 0);
        foreach (var f in new[] { "picture1Name", "picture2Name", "picture3Name", "picture4Name" }) Set(f, null);
        foreach (var f in new[] { "geofenceEntryDateTime", "geofenceExitDateTime", "dataOnDateTime", "dataOffDateTime", "clockInDateTime" }) Set(f, DateTime.MinValue);
        Set("cordinatesdata", "");
        Set("SiteReport", false);
        ((System.Collections.IList)utility.GetField("deductSecs").GetValue(null)).Clear();
        ((System.Collections.IList)utility.GetField("eventsList").GetValue(null)).Clear();
        (DashboardActivity.Service, DashboardActivity.Bound) = (null, false);
    }

    /// <summary>Starts the phone again on the same data folder, as after a restart (a new process).</summary>
    public void Boot()
    {
        Phone.Current?.Shutdown();
        if (Phone.Current != null) ResetApp();
        Phone = Phone.Boot(typeof(LoginActivity).Assembly, Data);
        Phone.WaitQuiet();
    }

    public string PersonalFolder => Path.Combine(Data, "Documents");
    public string Do(string command) => Phone.Execute(command);
    public string Screen => Phone.Screen();
    public string TopName => Phone.Invoke(() => Phone.Top?.GetType().Name);
    public string Text(string id) => Phone.Invoke(() => (Phone.Find(id) as Android.Widget.TextView)?.Text);
    public bool Shown(string id) => Phone.Invoke(() => Phone.Find(id)?.Visibility == Android.Views.ViewStates.Visible);
    public string LastToast { get { lock (Phone.Toasts) return Phone.Toasts.LastOrDefault(); } }
    public bool Toasted(string text) => Phone.WaitFor(() => { lock (Phone.Toasts) return Phone.Toasts.Contains(text); }, 10);
    public bool WaitFor(Func<bool> condition, double seconds = 10) => Phone.WaitFor(condition, seconds);
    public bool WaitForScreen(string name, double seconds = 10) => Phone.WaitFor(() => Phone.Top?.GetType().Name == name, seconds);
    public string Pref(string key) => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(null).GetString(key, "");

    public static JObject State() => JObject.Parse(Http.GetStringAsync(Url + "/state").Result);
    public static string Post(string path, string json) =>
        Http.PutAsync(Url + path, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

    /// <summary>The login job as a user does it: agree, project PIN, then username and password.</summary>
    public void LogIn(string user = "super1", string password = "pass1", string expect = "DashboardActivity")
    {
        Do("dialog I Agree");
        Do("type txtPin 1234");
        Do("click btnSubmit");
        Assert.True(WaitFor(() => Shown("txtUsername")), Screen);
        Do("type txtUsername " + user);
        Do("type txtPassword " + password);
        Do("click btnSubmit");
        Assert.True(WaitForScreen(expect), Screen);
    }

    /// <summary>Clocks in by location at the seed's Harbour Plaza (or the given point) from the Dashboard.</summary>
    public void ClockIn(string lat = "43.6426", string lng = "-79.3871")
    {
        Do($"gps {lat} {lng}");
        Do("click btnLocationAttendance");
        Assert.True(WaitForScreen("MileageActivity"), Screen);
        Do("click btnClockIn");
        Assert.True(WaitFor(() => Pref("loginStatus") == "in"), Screen);
        Assert.True(WaitForScreen("DashboardActivity"), Screen);
    }

    /// <summary>Opens the patrol schedule's site list from the Dashboard.</summary>
    public void OpenSites()
    {
        Do("click btnPetrolingSchedule");
        Assert.True(WaitForScreen("PetroleumSitesActivity"), Screen);
        Assert.True(WaitFor(() => Phone.Find("btn_check_in", 0) != null), Screen);
    }

    /// <summary>Checks in at the site of the given row (the phone must be at that site).</summary>
    public void CheckIn(int row)
    {
        Do($"click btn_check_in row {row}");
        Assert.True(WaitFor(() => Phone.Find("btn_done", row)?.Visibility == Android.Views.ViewStates.Visible), Screen);
    }

    /// <summary>Picks Complain or Guard Tour from a checked-in site's action menu.</summary>
    public void SiteMenu(int row, string title)
    {
        Do($"click btnAction row {row}");
        Do("menu " + title);
    }

    /// <summary>Writes a small JPEG picture for the phone's camera.</summary>
    public static string Jpeg(int width = 640, int height = 480)
    {
        string file = Path.Combine(Path.GetTempPath(), $"telberel-{width}x{height}.jpg");
        using var bitmap = new SkiaSharp.SKBitmap(width, height);
        bitmap.Erase(SkiaSharp.SKColors.SteelBlue);
        using var data = SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 80);
        File.WriteAllBytes(file, data.ToArray());
        return file;
    }

    public void Dispose()
    {
        Phone.Shutdown();
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null;
    }
}
