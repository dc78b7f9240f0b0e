/*
 * Drives the app end to end through TestPhone: each test starts from a fresh phone and office
 * server, acts through text commands such as "click", "type", "gps", "geofence" and "broadcast",
 * then checks toasts, screens, shared preferences and the server's /state JSON. Calls the app made
 * to the office are read from state["logs"] by action name, and Firebase writes are read from the
 * database tree under client1's employee 1. Tests run one at a time because they share one data
 * folder, one server and the app's static state.
 */
using Newtonsoft.Json.Linq;
using TelbeRel.Fragments;

namespace TelbeRel.Tests;

/// <summary>Agreements, push reply, on-demand location, geofence, debug screen and time picker (GAPS 3.3 jobs 1, 7-10).</summary>
public class ServiceTests
{
    /// <summary>
    /// Null when the office logged no call of that action, which the tests use to prove nothing was
    /// sent; otherwise the logged bodies, iterated in arrival order.
    /// </summary>
    static JToken Log(string name) => TestPhone.State()["logs"]?[name];
    /// <summary>
    /// SelectToken gives null until the phone has written the record, so callers index it with ?[
    /// while polling.
    /// </summary>
    static JToken Employee() => TestPhone.State().SelectToken("database.clients.client1.employees.1");

    [Fact]
    public void SignsPendingAgreementThenOpensDashboard()
    {
        using var t = new TestPhone();
        t.LogIn("super2", "pass2", "SupervisorAgreementActivity");
        // Polls until the agreement text is on screen before trying to sign.
        Assert.True(t.WaitFor(() => t.Text("txtAgreement").StartsWith("I agree to follow")), t.Screen);
        // Signing with an empty signature is refused with a toast and leaves the seed agreement's
        // signature empty on the server.
        t.Do("click btnSign");
        Assert.True(t.Toasted("Please sign the agreement"));
        Assert.Equal("", (string)TestPhone.State()["agreements"][0]["signature"]);
        t.Do("type txtSignature Alex Supervisor");
        t.Do("click btnSign");
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        Assert.Equal("Alex Supervisor", (string)TestPhone.State()["agreements"][0]["signature"]);
    }

    [Fact]
    public void RepliesToPushNotificationWithSiteAndSupervisor()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.ClockIn();
        // Starts the reply screen by its action with a MessageText extra, which the screen shows
        // in txtNotification.
        t.Do("action .Activities.PushNotificationReplyActivity MessageText=Hello");
        Assert.True(t.WaitForScreen("PushNotificationReplyActivity"), t.Screen);
        Assert.Equal("Hello", t.Text("txtNotification"));
        // An empty reply is rejected on the phone: a toast, and no save_push_notification_reply
        // call reaches the office.
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Please enter a valid reply!"));
        Assert.Null(Log("save_push_notification_reply"));
        t.Do("type txtReply On my way");
        // With the server down the submit fails, and the screen must bring back btnSubmit and hide
        // pbLoader so the user can retry.
        TestPhone.StopServer();
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("An error occurred, please try again later"));
        Assert.True(t.Shown("btnSubmit") && !t.Shown("pbLoader"), t.Screen);
        // StartServer rebuilds the seed state, so the logs are empty again and Single below sees
        // only the retried reply.
        TestPhone.StartServer();
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Reply saved successfully"));
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        var reply = Log("save_push_notification_reply").Single();
        // Site 1 and guard 1 come from the clock-in at the seed site and the super1 login.
        Assert.Equal(("On my way", "1", "1"), ((string)reply["message"], (string)reply["site_id"], (string)reply["guard_id"]));
        Assert.DoesNotContain("Please clock-in first to continue!", t.Phone.Toasts);
    }

    [Fact]
    public void ReplyBeforeClockInWarnsButStillSends()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.Do("action .Activities.PushNotificationReplyActivity");
        Assert.True(t.Toasted("Please clock-in first to continue!"));
        // Without a MessageText extra the text may be empty or null, so both are treated as "".
        Assert.Equal("", t.Text("txtNotification") ?? "");
        t.Do("type txtReply Noted");
        t.Do("click btnSubmit");
        Assert.True(t.WaitFor(() => Log("save_push_notification_reply") != null), t.Screen);
        // The reply is still sent, with an empty site_id because no site was clocked in.
        Assert.Equal("", (string)Log("save_push_notification_reply")[0]["site_id"]);
    }

    [Fact]
    public void ReplyRefusedByTheOfficeStaysOpen()
    {
        using var t = new TestPhone();
        // The failed login leaves no known supervisor, so the office refuses the reply and the
        // screen must stay on top with its button shown.
        t.LogIn("super1", "wrong", "LoginActivity");
        Assert.True(t.Toasted("Incorrect username or password"));
        t.Do("action .Activities.PushNotificationReplyActivity");
        t.Do("type txtReply Noted");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Unknown supervisor"));
        Assert.True(t.Shown("btnSubmit") && t.TopName == "PushNotificationReplyActivity", t.Screen);
    }

    /// <summary>Logs in, lets the Dashboard fetch the Firebase settings, then reboots the phone's listener.</summary>
    static void BootWithListener(TestPhone t)
    {
        t.LogIn();
        // The BOOT_COMPLETED broadcast is sent only after the Dashboard has stored these settings.
        Assert.True(t.WaitFor(() => t.Pref("FirebaseUrl") != "" && t.Pref("ForebaseClientKey") == "client1"), t.Screen);
        t.Do("broadcast BOOT_COMPLETED");
    }

    /// <summary>
    /// Sends a PUT of the JSON string "stamp" to the employee's realtimeRequestedTimestamp; each
    /// new value is a fresh location request.
    /// </summary>
    static void Request(string stamp) =>
        TestPhone.Post("/firebase/clients/client1/employees/1/realtimeRequestedTimestamp.json", "\"" + stamp + "\"");

    [Fact]
    public void OnDemandRequestUploadsPhoneLocationAndBattery()
    {
        using var t = new TestPhone();
        // Battery is set before boot and must come back as "57" in the upload.
        t.Do("battery 57");
        BootWithListener(t);
        // A phone whose language writes decimals with a comma.
        TestPhone.CommaDecimals();
        // No location known yet: the app waits for the first fix.
        Request("2026-01-01 10:00:00");
        // The request waits 3 seconds with no fix; the upload must follow the first fix instead of
        // being dropped.
        t.Do("wait 3");
        t.Do("gps 43.65 -79.38");
        // Under the comma culture "43.65" must still be written with a point, as must the
        // longitude checked below.
        Assert.True(t.WaitFor(() => (string)Employee()?["lat"] == "43.65"), TestPhone.State()["database"].ToString());
        var e = Employee();
        Assert.Equal(("-79.38", "57"), ((string)e["lng"], (string)e["battery"]));
        Assert.True(DateTime.TryParse((string)e["coordinatesUpdatedTimestamp"], out _), e.ToString());
        // The answered request field is expected to be gone from the record.
        Assert.Null(e["realtimeRequestedTimestamp"]);
        // A new fix then a second request must upload 43.66, so the listener keeps answering after
        // the first request.
        t.Do("gps 43.66 -79.39");
        Request("2026-01-01 10:05:00");
        Assert.True(t.WaitFor(() => (string)Employee()?["lat"] == "43.66"), TestPhone.State()["database"].ToString());
    }

    [Fact]
    public void OnDemandRequestWithGpsOffUploadsZeros()
    {
        using var t = new TestPhone();
        BootWithListener(t);
        t.Do("gps off");
        Request("2026-01-01 11:00:00");
        Assert.True(t.WaitFor(() => Employee()?["lat"] != null), TestPhone.State()["database"].ToString());
        Assert.Equal(("0", "0"), ((string)Employee()["lat"], (string)Employee()["lng"]));
    }

    [Fact]
    public void GeofenceExitThenEnterLogsMinutesAndReportsLocationChange()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.ClockIn();
        // A phone whose language writes decimals with a comma.
        TestPhone.CommaDecimals();
        // Exiting while clocked in stores "exit" and posts the shift-timer-stopped notification.
        t.Do("geofence exit 43.65 -79.40");
        Assert.True(t.WaitFor(() => t.Pref("geofence") == "exit"), t.Screen);
        Assert.Contains(t.Phone.Notifications, n => n.EndsWith("SHIFT TIMER STOPPED, Jobsite location changed, Go back to your site"));
        // About 2 seconds outside, so the deductSecs preference must hold 2 to 60 seconds of time
        // away.
        t.Do("wait 2");
        t.Do("geofence enter 43.6426 -79.3871");
        Assert.True(t.WaitFor(() => t.Pref("geofence") == "enter"), t.Screen);
        Assert.InRange(int.Parse(t.Pref("deductSecs")), 2, 60);
        Assert.True(t.WaitFor(() => Log("location_change")?.Count() == 2), t.Screen);
        var log = Log("location_change");
        Assert.Equal(new[] { "Exit", "Enter" }, log.Select(l => (string)l["message"]));
        Assert.All(log, l => Assert.Equal(("1", "1"), ((string)l["guard_id"], (string)l["site_id"])));
        // The exit point is logged with a point decimal despite the comma culture.
        Assert.Equal("43.65", (string)log[0]["latitude"]);
    }

    [Fact]
    public void GeofenceEnterWithoutExitOrLoginLogsNothing()
    {
        using var t = new TestPhone();
        // Without a login the geofence preference still changes, but nothing is deducted, notified
        // or logged.
        t.Do("geofence enter 43.6426 -79.3871");
        Assert.True(t.WaitFor(() => t.Pref("geofence") == "enter"), t.Screen);
        t.Do("geofence exit 43.65 -79.40");
        Assert.True(t.WaitFor(() => t.Pref("geofence") == "exit"), t.Screen);
        Assert.Equal("", t.Pref("deductSecs"));
        Assert.Empty(t.Phone.Notifications);
        Assert.Null(Log("location_change"));
    }

    [Fact]
    public void DebugScreenShowsStateAndReportDashboardIsEmpty()
    {
        using var t = new TestPhone();
        t.LogIn();
        // Taken a second early so a clock-in time shown without fractions of a second still falls
        // in range.
        var before = DateTime.Now.AddSeconds(-1);
        t.ClockIn();
        t.Do("geofence exit 43.65 -79.40");
        Assert.True(t.WaitFor(() => t.Pref("geofence") == "exit"), t.Screen);
        t.Do("start DebugActivity");
        Assert.True(t.WaitForScreen("DebugActivity"), t.Screen);
        var lines = t.Text("lblMessage").Split(Environment.NewLine);
        Assert.Equal(new[] { "Login Status: in", "GPS: " + t.Pref("gps"), "Geofence: exit", "Data: " + t.Pref("data") }, lines[..4]);
        // The fifth line's label is cut off by its length before the time is parsed.
        Assert.InRange(DateTime.Parse(lines[4]["ClockIn Datetime: ".Length..]), before, DateTime.Now);
        t.Do("start ReportDashboardActivity");
        Assert.True(t.WaitForScreen("ReportDashboardActivity"), t.Screen);
        // The screen dump holds only the header line, so the report dashboard shows no widgets.
        Assert.Equal("== ReportDashboardActivity", t.Screen.Trim());
    }

    [Fact]
    public void TimePickerPassesPickedTimeOnToday()
    {
        DateTime picked = default;
        // OnTimeSet is called directly with no picker view; 14 and 30 must reach the callback as
        // 14:30 today.
        TimePickerFragment.NewInstance(time => picked = time).OnTimeSet(null, 14, 30);
        Assert.Equal(DateTime.Today.AddHours(14).AddMinutes(30), picked);
    }
}
