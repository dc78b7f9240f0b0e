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
        server?.StopAsync().Wait();
        server = OfficeServer.Create(Url);
        server.StartAsync().Wait();
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Boot();
    }

    /// <summary>Starts the phone again on the same data folder, as after a restart.</summary>
    public void Boot()
    {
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
        Do("type txtUsername " + user);
        Do("type txtPassword " + password);
        Do("click btnSubmit");
        Assert.True(WaitForScreen(expect), Screen);
    }

    public void Dispose() => Phone.Shutdown();
}
