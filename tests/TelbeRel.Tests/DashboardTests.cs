/*
 * Drives the app's dashboard through TestPhone and checks both the phone's stored preferences and
 * the test server's state. It covers the server settings saved at login, SOS, the clock-in gate on
 * schedules and tag writing, clocking in and out by location or by NFC site tag, the distance
 * counted while clocked in, and logout. Each test builds its own TestPhone in a using block and
 * logs in first, so every test starts from a fresh phone. Super1 and LastClock read the server
 * state again on each call, so a check made after an action sees what that action sent.
 */
using Newtonsoft.Json.Linq;

namespace TelbeRel.Tests;

public class DashboardTests
{
    /// <summary>
    /// Read from TestPhone.State on every call; the cast throws if the first supervisors entry is
    /// not a JSON object.
    /// </summary>
    static JObject Super1() => (JObject)TestPhone.State()["supervisors"][0];
    /// <summary>
    /// The newest clock record of that supervisor, or null when it has none.
    /// </summary>
    static JToken LastClock() => Super1()["clocks"].Last;

    [Fact]
    public void DashboardStoresServerSettingsOnce()
    {
        using var t = new TestPhone();
        t.LogIn();
        // The settings arrive some time after login, so the test waits until every one of them is
        // non-empty before comparing values; on failure the current screen is the message.
        Assert.True(t.WaitFor(() => t.Pref("fcmToken") != "" && t.Pref("ftpHost") != "" && t.Pref("petrolScheduleID") != ""
            && t.Pref("timezone") != "" && t.Pref("ForebaseClientKey") != ""), t.Screen);
        Assert.EndsWith("/firebase", t.Pref("FirebaseUrl"));
        Assert.Equal("demo-project", t.Pref("FirebaseProjectId"));
        Assert.Equal("1:100000000001:android:0000000000000001", t.Pref("FirebaseAppId"));
        Assert.Equal("America/Toronto", t.Pref("timezone"));
        Assert.Equal("client1", t.Pref("ForebaseClientKey"));
        Assert.Equal("10", t.Pref("petrolScheduleID"));
        Assert.Equal("127.0.0.1|ftpuser|ftppass", $"{t.Pref("ftpHost")}|{t.Pref("ftpUsername")}|{t.Pref("ftpPassword")}");
        // The phone's push token must equal the one the server holds for the supervisor, which
        // shows it was sent up and not only stored.
        Assert.Equal(t.Pref("fcmToken"), (string)Super1()["fcm_token"]);
    }

    [Fact]
    public void SosIsSentAndLoggedByTheServer()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.Do("click btnSOS");
        Assert.True(t.Toasted("SOS Send Successfully"), t.Screen);
        var sos = (JArray)TestPhone.State()["sos_log"];
        // One tap gives exactly one server log entry, and it is for guard 1.
        Assert.Single(sos);
        Assert.Equal("1", (string)sos[0]["guard_id"]);
    }

    [Fact]
    public void ScheduleAndWriteNfcWantClockInFirst()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.Do("click btnPetrolingSchedule");
        Assert.True(t.Toasted("Please clock-in first to view Patroling Schedules"), t.Screen);
        t.Do("click btnWriteNFC");
        Assert.True(t.Toasted("Please clock-in first to view Guard Tour System"), t.Screen);
        // Without a clock-in both buttons only toast, so the dashboard stays on top.
        Assert.Equal("DashboardActivity", t.TopName);
    }

    [Fact]
    public void ClocksInAndOutByLocation()
    {
        using var t = new TestPhone();
        t.LogIn();
        // After a restart, both attendance buttons tapped as the Dashboard opens, before its service is bound.
        t.Boot();
        // Invoke runs on the UI thread, and the two Posts queue the clicks behind the activity
        // start, so both land while the Dashboard is still opening. Both attendance screens must
        // open in click order: NFC ends on top and back uncovers MileageActivity.
        t.Phone.Invoke(() =>
        {
            Android.App.Application.Context.StartActivity(typeof(DashboardActivity));
            t.Phone.Post(() => t.Phone.Find("btnLocationAttendance").PerformClick());
            t.Phone.Post(() => t.Phone.Find("btnAttendance").PerformClick());
        });
        Assert.True(t.WaitForScreen("NFCMileageActivity"), t.Screen);
        t.Do("back");
        Assert.Equal("MileageActivity", t.TopName);
        t.Do("back");
        // A phone whose language writes decimals with a comma still sends them with a dot.
        TestPhone.CommaDecimals();
        t.ClockIn();
        Assert.True(t.Toasted("Clocked in successfully"));
        Assert.Equal("1|Harbour Plaza", t.Pref("siteID") + "|" + t.Pref("siteName"));
        // The latitude reaches the server as "43.6426" with a dot, even though CommaDecimals was
        // set just before.
        Assert.Equal("1|43.6426", (string)LastClock()["site_id"] + "|" + LastClock()["lat"]);

        t.Do("click btnLocationAttendance");
        Assert.True(t.WaitForScreen("MileageActivity"), t.Screen);
        Assert.Equal("Clocked in at Harbour Plaza", t.Text("lblClockStatus"));
        t.Do("click btnClockOut");
        Assert.True(t.Toasted("Clocked out successfully"), t.Screen);
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        // Clocking out sets loginStatus to "out" and empties both site preferences, so the joined
        // string is "out||".
        Assert.Equal("out||", $"{t.Pref("loginStatus")}|{t.Pref("siteID")}|{t.Pref("siteName")}");
        Assert.NotEqual("", (string)LastClock()["clocked_out_at"]);
        Assert.Equal("-79.3871", (string)LastClock()["out_lng"]);
    }

    [Fact]
    public void LocationClockInRefusedAwayFromSitesOrWithGpsOff()
    {
        using var t = new TestPhone();
        t.LogIn();
        // This position is away from every site, so the location clock-in must be refused.
        t.Do("gps 43.5 -79.6");
        t.Do("click btnLocationAttendance");
        Assert.True(t.WaitForScreen("MileageActivity"), t.Screen);
        Assert.Equal("Clocked out", t.Text("lblClockStatus"));
        t.Do("click btnClockIn");
        Assert.True(t.Toasted("You are not at any site location"), t.Screen);
        Assert.Equal("MileageActivity", t.TopName);
        Assert.Equal("", t.Pref("loginStatus"));
        // A refusal leaves loginStatus empty and sends no clock record.
        Assert.Empty(Super1()["clocks"]);

        t.Do("back");
        t.Do("gps off");
        t.Do("click btnLocationAttendance");
        // With GPS off the dashboard shows a prompt and does not open the location screen.
        Assert.Contains("Please turn on your mobile phone's GPS to continue.", t.Screen);
        Assert.Equal("DashboardActivity", t.TopName);
    }

    [Fact]
    public void ClocksInByNfcSiteTagOnly()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.Do("gps 43.5 -79.6");
        t.Do("click btnAttendance");
        Assert.True(t.WaitForScreen("NFCMileageActivity"), t.Screen);
        t.Do("click btnClockIn");
        Assert.True(t.Shown("lblTapTag"));
        // GT-1001 is a guard tour checkpoint tag, not a site tag, so the NFC clock-in refuses it.
        t.Do("nfc GT-1001");
        Assert.True(t.Toasted("Invalid site tag"), t.Screen);
        Assert.Equal("", t.Pref("loginStatus"));
        t.Do("nfc SITE-2");
        Assert.True(t.Toasted("Clocked in successfully"), t.Screen);
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        // SITE-2 clocks in at site 2, Maple Mall.
        Assert.Equal("in|2|Maple Mall", $"{t.Pref("loginStatus")}|{t.Pref("siteID")}|{t.Pref("siteName")}");
        Assert.Equal("SITE-2", (string)LastClock()["tag"]);
        // The Dashboard asks for location updates once clocked in; the walk counts from the clock-in.
        Assert.True(t.WaitFor(() => Utils.RequestingLocationUpdates(null)), t.Screen);
        t.Do("gps 43.51 -79.6");
        // From the clock-in at 43.5 to 43.51 is 0.01 degree of latitude, about 1.11 km, so the
        // count starts at the clock-in position.
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "1.11Km"), t.Screen);
    }

    [Fact]
    public void DistanceGrowsWhileClockedInAndIsSentOnClockOut()
    {
        using var t = new TestPhone();
        t.LogIn();
        // What is walked before the clock-in is not the shift's.
        t.Do("click btnLocationAttendance");
        // This position is taken before clocking in. The later readings of 0Km and then 0.11Km
        // show that the leg from 43.68 to 43.6426, about 4 km, is not counted.
        t.Do("gps 43.68 -79.3871");
        t.Do("back");
        t.ClockIn();
        // Left with back and opened again, the Dashboard hears each network change once.
        t.Do("back");
        t.Do("start LoginActivity");
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "0Km"), t.Screen);
        t.Do("gps 43.6426 -79.3871");
        t.Do("gps 43.6436 -79.3871");
        // Each step is 0.001 degree of latitude, about 0.11 km, so the total reads 0.11 and then
        // 0.22.
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "0.11Km"), t.Screen);
        t.Do("gps 43.6446 -79.3871");
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "0.22Km"), t.Screen);

        t.Do("network off");
        t.Do("network on");
        // GetEventsList is found by reflection on the type TelbeRel.Utility in the app's assembly
        // and invoked as a static method with no arguments.
        var events = (string)typeof(LoginActivity).Assembly.GetType("TelbeRel.Utility").GetMethod("GetEventsList").Invoke(null, null);
        Assert.Contains("Mobile Data Turned Off", events);
        Assert.Contains("Mobile Data Turned On", events);
        Assert.Equal("on", t.Pref("data"));
        // The list is locked while it is read. Single shows the stop notice was raised once, even
        // though the dashboard was opened twice.
        lock (t.Phone.Notifications) Assert.Single(t.Phone.Notifications, n => n.Contains("Distance Calculation STOPPED"));
        Assert.NotEqual("", t.Pref("deductSecs"));

        t.Do("click btnLocationAttendance");
        t.Do("click btnClockOut");
        Assert.True(t.WaitFor(() => t.Pref("loginStatus") == "out"), t.Screen);
        // The network toggle does not change the distance: the 0.22 shown is what is sent at
        // clock-out.
        Assert.Equal("0.22", (string)LastClock()["distance_covered"]);
    }

    [Fact]
    public void DistanceWalkedWithDataOffIsRestoredAfterRestart()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.ClockIn();
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "0Km"), t.Screen);
        // The two readings taken with data off walk from 43.6426 to 44.6426, one degree of
        // latitude. The expected 111.16Km shows that walk survives the restart.
        t.Do("network off");
        t.Do("gps 44.1426 -79.3871");
        t.Do("gps 44.6426 -79.3871");
        t.Boot();
        t.Do("network on");
        t.Do("wait 3");
        // This repeats the last position, so it adds no distance.
        t.Do("gps 44.6426 -79.3871");
        Assert.True(t.WaitFor(() => t.Text("txtDistance") == "111.16Km"), t.Screen);
    }

    [Fact]
    public void LogoutAsksThenClearsEverythingBackToPin()
    {
        using var t = new TestPhone();
        t.LogIn();
        Assert.True(t.WaitFor(() => t.Pref("FirebaseUrl") != ""));
        // The dashboard's logout button only opens settings. The confirming question comes from
        // the settings screen's own logout button.
        t.Do("click btnLogout");
        Assert.True(t.WaitForScreen("SettingsActivity"), t.Screen);
        t.Do("click btnLogout");
        Assert.Contains("Are you sure you want to Log Out?", t.Screen);
        t.Do("dialog Cancel");
        // Cancel keeps the login.
        Assert.Equal("1", t.Pref("supervisorID"));
        t.Do("click btnLogout");
        t.Do("dialog Log Out");
        Assert.True(t.Toasted("Logged Out successfully!"), t.Screen);
        Assert.True(t.WaitForScreen("LoginActivity"), t.Screen);
        Assert.True(t.WaitFor(() => t.Shown("txtPin")), t.Screen);
        // All three preferences are emptied, so joined with bars they give "||".
        Assert.Equal("||", $"{t.Pref("supervisorID")}|{t.Pref("pin")}|{t.Pref("FirebaseUrl")}");
    }
}
