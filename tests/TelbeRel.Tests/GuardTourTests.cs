/*
 * Tests the guard tour: the checkpoint list opened from a site's menu, scanning checkpoint tags,
 * writing a tag, and a scan while logged out. OpenTour brings a fresh phone to the list. Scan taps
 * a row, presents a tag payload and waits for the result screen. Scans reads the server's scans
 * for the first site of the first schedule, so each result is checked on both the phone and the
 * server. Rows are counted as children of btnLayout, where a scanned checkpoint gains a following
 * "Scanned At:" line that pushes later checkpoints down one child.
 */
using Newtonsoft.Json.Linq;

namespace TelbeRel.Tests;

public class GuardTourTests
{
    /// <summary>Text of child N of the checkpoint list (a checkpoint button or its "Scanned At:" line).</summary>
    static string Row(TestPhone t, int n) => t.Phone.Invoke(() => (t.Phone.Find("btnLayout", n) as Android.Widget.TextView)?.Text);

    /// <summary>Logged in, clocked in and checked in at Harbour Plaza, on its Guard Tour list.</summary>
    static TestPhone OpenTour()
    {
        // The phone is returned undisposed; each caller takes it with using.
        var t = new TestPhone();
        t.LogIn(); t.ClockIn(); t.OpenSites(); t.CheckIn(0);
        t.SiteMenu(0, "Guard Tour");
        // Waiting for child 1 waits until both checkpoints are laid out.
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 1) != null), t.Screen);
        return t;
    }

    /// <summary>
    /// Read again on every call, so counts reflect the latest scan.
    /// </summary>
    static JArray Scans() => (JArray)TestPhone.State()["schedules"][0]["patrol_sites"][0]["scans"];

    /// <summary>Taps child N of the list, holds a tag with the payload, and waits for the result.</summary>
    static void Scan(TestPhone t, int row, string payload)
    {
        t.Do($"click btnLayout row {row}");
        Assert.True(t.WaitForScreen("GuardTourTagScanActivity"), t.Screen);
        t.Do("nfc " + payload);
        Assert.True(t.WaitForScreen("DisplayGuardTourTagActivity") && t.WaitFor(() => t.Shown("lblResult")), t.Screen);
    }

    [Fact]
    public void ListsCheckpointsAndOpensTheScanScreen()
    {
        using var t = OpenTour();
        Assert.Equal("Harbour Plaza", t.Text("lblSiteName"));
        // There are only two checkpoints, so child 2 is null.
        Assert.Equal(new[] { "Front Gate", "Loading Dock", null }, new[] { Row(t, 0), Row(t, 1), Row(t, 2) });
        t.Do("click btnLayout row 1");
        Assert.True(t.WaitForScreen("GuardTourTagScanActivity"), t.Screen);
        Assert.Equal("Loading Dock", t.Text("lblLocationName"));
        Assert.Equal("Rear loading dock", t.Text("lblLocationDetails"));
        // Opening a checkpoint stores the tag it expects in the nfcTag preference; for Loading
        // Dock that is GT-1002.
        Assert.Equal("GT-1002", t.Pref("nfcTag"));
        t.Do("back");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 1) == "Loading Dock"), t.Screen);
    }

    [Fact]
    public void ValidTagIsMarkedScannedAndTheLastCompletesTheTour()
    {
        using var t = OpenTour();
        // Set before the scan, so the lat check shows the value is sent with a dot.
        TestPhone.CommaDecimals();
        Scan(t, 0, "GT-1001");
        Assert.Equal("Your location scan was successful", t.Text("lblResult"));
        Assert.True(t.Shown("imgGreenTick"));
        var scan = Assert.Single(Scans());
        Assert.Equal(("1001", "43.6426"), ((string)scan["patrol_location_id"], (string)scan["lat"]));
        Assert.Equal("nfc", (string)scan["scanned_by"]);
        // Only one of two checkpoints is scanned, so the tour is not yet Completed.
        Assert.NotEqual("Completed", t.Pref("TagStatus"));

        t.Do("click btnClose");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 2) != null), t.Screen);
        // The "Scanned At:" line carries the server's scanned_at and sits right after Front Gate,
        // which moves Loading Dock to child 2.
        Assert.Equal(new[] { "Front Gate", "Scanned At:" + scan["scanned_at"], "Loading Dock" }, new[] { Row(t, 0), Row(t, 1), Row(t, 2) });

        // A scanned checkpoint is refused; the list stays.
        t.Do("click btnLayout row 0");
        Assert.True(t.Toasted("Location Already Scanned"));
        Assert.Equal("DashboardGuardTourActivity", t.TopName);

        // Started again before the last scan, the list counts the scans made before.
        t.Boot();
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);
        t.Do("gps 43.6426 -79.3871");
        t.OpenSites();
        t.SiteMenu(0, "Guard Tour");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 2) != null), t.Screen);
        Scan(t, 2, "GT-1002");
        Assert.Equal("Your location scan was successful", t.Text("lblResult"));
        // Both scans are kept, and the second one completes the tour.
        Assert.Equal(2, Scans().Count);
        Assert.Equal("Completed", t.Pref("TagStatus"));
    }

    [Fact]
    public void WrongTagShowsInvalidAndIsNotSent()
    {
        using var t = OpenTour();
        // GT-1002 belongs to Loading Dock, so presenting it at Front Gate's row is refused.
        Scan(t, 0, "GT-1002");
        Assert.Equal("Invalid NFC tag", t.Text("lblResult"));
        Assert.True(t.Shown("imgRedTick"));
        Assert.False(t.Shown("imgGreenTick"));
        Assert.Empty(Scans());
        t.Do("click btnClose");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 1) == "Loading Dock"), t.Screen);

        // The office cannot be reached: the scan and then the list end their loading and tell the user.
        t.Do("click btnLayout row 0");
        // The server stops after the scan screen opens and before the tag is read, so the scan's
        // own request fails.
        TestPhone.StopServer();
        t.Do("nfc GT-1001");
        Assert.True(t.WaitForScreen("DisplayGuardTourTagActivity") && t.WaitFor(() => !t.Shown("pbLoading") && t.LastToast.Contains("Connection refused")), t.Screen);
        t.Do("click btnClose");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => !t.Shown("pbLoading") && t.LastToast == "An error occurred, please try again later"), t.Screen);
    }

    [Fact]
    public void WriteNfcWritesThePickedCheckpointsTagWhichAScanAccepts()
    {
        using var t = new TestPhone();
        t.LogIn(); t.ClockIn();
        t.Do("click btnWriteNFC");
        Assert.True(t.WaitForScreen("NFCWriteOptionsActivity") && t.WaitFor(() => Row(t, 1) == "Loading Dock"), t.Screen);
        t.Do("nfc blank");
        // A blank tag presented before any checkpoint is picked is not written.
        Assert.DoesNotContain("[nfc] written", t.Phone.Log);     // nothing picked yet
        t.Do("click btnLayout row 1");
        t.Do("nfc blank");
        Assert.True(t.Toasted("Tag written successfully"));
        // The written payload ends with the picked checkpoint's tag, GT-1002.
        Assert.Contains("[nfc] written: application/vnd.xamarin.dalnetixgt GT-1002", t.Phone.Log);
        t.Do("click btnBackToMain");
        Assert.True(t.WaitForScreen("DashboardActivity"), t.Screen);

        t.OpenSites(); t.CheckIn(0);
        t.SiteMenu(0, "Guard Tour");
        Assert.True(t.WaitForScreen("DashboardGuardTourActivity") && t.WaitFor(() => Row(t, 1) != null), t.Screen);
        Scan(t, 1, "GT-1002");
        Assert.Equal("Your location scan was successful", t.Text("lblResult"));
        // A scan of the tag just written is recorded for location 1002.
        Assert.Equal("1002", (string)Assert.Single(Scans())["patrol_location_id"]);
    }

    [Fact]
    public void TagScannedWhileLoggedOutGoesToLogin()
    {
        using var t = new TestPhone();
        // Accepts the first-start dialog without logging in.
        t.Do("dialog I Agree");
        t.Do("nfc GT-1001");
        Assert.True(t.Toasted("Please login to continue"));
        Assert.True(t.WaitForScreen("LoginActivity"), t.Screen);
        Assert.Empty(Scans());
    }
}
