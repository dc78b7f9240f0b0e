/*
 * Tests the patrol schedule's visits from the site list to check-out: listing, assigning,
 * reordering, checking in with recorded points, questions with pictures, the site report, and the
 * conditions for checking out. AtSites gives each test a fresh phone, clocked in at a chosen
 * position and opened on the site list. Assertions compare the screen with the server's visits.
 * The row helpers address a view by id and row and give null or false when the row is absent.
 * Server failures are made with StopServer and checked through Ended, which waits for a loader to
 * hide alongside a given toast.
 */
using Newtonsoft.Json.Linq;

namespace TelbeRel.Tests;

/// <summary>Job 4: the patrol schedule's sites, from the list to the check-out.</summary>
public class PatrolTests
{
    /// <summary>The server's visits of schedule 10, in order.</summary>
    static JArray Visits() => (JArray)TestPhone.State()["schedules"][0]["patrol_sites"];

    /// <summary>
    /// First throws when no visit has that id.
    /// </summary>
    static JToken Visit(string id) => Visits().First(v => (string)v["patrol_site_id"] == id);

    /// <summary>
    /// The defaults are the Harbour Plaza position; one test passes Maple Mall's instead. The phone
    /// is returned undisposed, and callers take it with using.
    /// </summary>
    static TestPhone AtSites(string lat = "43.6426", string lng = "-79.3871")
    {
        var t = new TestPhone();
        t.LogIn();
        t.ClockIn(lat, lng);
        t.OpenSites();
        return t;
    }

    static void On(TestPhone t, string screen) => Assert.True(t.WaitForScreen(screen), t.Screen);

    /// <summary>
    /// Reads at most five rows and stops at the first missing one, so a list of three sites gives
    /// three names.
    /// </summary>
    static string[] Names(TestPhone t) => Enumerable.Range(0, 5).Select(r => Txt(t, "user_siteName", r)).TakeWhile(n => n != null).ToArray();

    static string Txt(TestPhone t, string id, int row) => t.Phone.Invoke(() => (t.Phone.Find(id, row) as Android.Widget.TextView)?.Text);

    static bool Shown(TestPhone t, string id, int row) => t.Phone.Invoke(() => t.Phone.Find(id, row)?.Visibility == Android.Views.ViewStates.Visible);

    const string Error = "An error occurred, please try again later";

    /// <summary>The screen's loader gets hidden with the given toast.</summary>
    static void Ended(TestPhone t, string loader, string toast) =>
        Assert.True(t.WaitFor(() => !t.Shown(loader) && t.LastToast == toast), t.Screen);

    /// <summary>Continue on a checked-in row: the questions and their answer boxes.</summary>
    static void OpenQuestions(TestPhone t, int row, int questions)
    {
        t.Do($"click btn_done row {row}");
        // Each question takes two children, its text and its answer box. The last answer box of n
        // questions is therefore child 2n-1: child 3 for two questions.
        Assert.True(t.WaitFor(() => t.Phone.Find("questionsLayout", 2 * questions - 1) != null), t.Screen);
    }

    /// <summary>Answers every question and submits: the check-out screen.</summary>
    static void AnswerAll(TestPhone t, int row, int questions)
    {
        OpenQuestions(t, row, questions);
        // Answer boxes sit at the odd children 1, 3 and so on; box k gets the text "answer k".
        for (int k = 0; k < questions; k++) t.Do($"type questionsLayout row {2 * k + 1} answer {k}");
        t.Do("click btnSubmit");
        On(t, "CheckoutSiteActivity");
    }

    [Fact]
    public void ListsTheScheduleSites()
    {
        using var t = AtSites();
        Assert.Equal(new[] { "Harbour Plaza", "Maple Mall", "River Depot" }, Names(t));
        Assert.Equal("Waiting for check-in", Txt(t, "tw_waiting", 0));
        // Visit 103, River Depot, cannot be checked in yet, so its row shows the server's check-in
        // time.
        Assert.Equal("Check-in after " + Visit("103")["checkin_datetime"], Txt(t, "tw_waiting", 2));
        // Row 1 is not checked in: its check-in button shows and its continue button is hidden.
        Assert.True(Shown(t, "btn_check_in", 1) && !Shown(t, "btn_done", 1));
    }

    [Fact]
    public void AssignsTheUnassignedSite()
    {
        using var t = AtSites();
        t.Do("click btnAssignSite");
        Assert.True(t.WaitFor(() => t.Phone.Find("btnSiteAssign", 0) != null), t.Screen);
        // North Yard is the only unassigned site.
        Assert.Equal(new[] { "North Yard" }, Names(t));
        t.Do("click btnSiteAssign row 0");
        Assert.True(t.Toasted("Site assigned successfully"));
        On(t, "PetroleumSitesActivity");
        Assert.True(t.WaitFor(() => Names(t).Length == 4 && Names(t)[3] == "North Yard"), t.Screen);
        // The assigned site is added as the fourth visit, with site_id 4.
        Assert.Equal("4", (string)Visits()[3]["site_id"]);
        TestPhone.StopServer();
        t.Do("click btnAssignSite");
        // With the server stopped, opening the assign list ends with the error toast.
        Ended(t, "progress", Error);
    }

    [Fact]
    public void ReordersSitesByDragging()
    {
        using var t = AtSites();
        t.Do("click btnReOrder");
        On(t, "ReOrderActivity");
        // Dragging row 2 to row 0 puts River Depot first, so the server order becomes 103, 101,
        // 102.
        t.Do("drag resourceReorderRecyclerView 2 0");
        t.Do("click btnDone");
        Assert.True(t.Toasted("Sites sorted successfully"));
        Assert.Equal(new[] { "103", "101", "102" }, Visits().Select(v => (string)v["patrol_site_id"]));
        On(t, "PetroleumSitesActivity");
        Assert.True(t.WaitFor(() => Names(t).SequenceEqual(new[] { "River Depot", "Harbour Plaza", "Maple Mall" })), t.Screen);
        TestPhone.StopServer();
        t.Do("click btnReOrder");
        t.Do("click btnDone");
        // With the server stopped, neither the list nor the sort request succeeds, and the loader
        // ends with the error.
        Ended(t, "pbLoader", Error);
        TestPhone.StartServer();
        t.Do("click btnDone");                              // the list did not load: an empty order
        Ended(t, "pbLoader", "No patrol sites to sort");
    }

    [Fact]
    public void ChecksInAndUploadsTheRecordedPoints()
    {
        using var t = AtSites();
        // Two positions are recorded before the check-in; the uploaded points include the second
        // one.
        t.Do("gps 43.6428 -79.3873");
        t.Do("gps 43.6430 -79.3875");
        t.CheckIn(0);
        Assert.True(t.Toasted("Checked in successfully"));
        Assert.True(!Shown(t, "btn_check_in", 0) && Shown(t, "buttonSMSCheck", 0) && Shown(t, "btnAction", 0));
        Assert.Equal("in", t.Pref("checkinStatus"));
        // The points reach the server some time after the check-in, so the test waits until at
        // least two have arrived.
        Assert.True(t.WaitFor(() => Visit("101")["coordinates"].Count() >= 2), Visit("101").ToString());
        var visit = Visit("101");
        Assert.NotEqual("", (string)visit["checked_at"]);
        // The last position, 43.6430, is sent as "43.643".
        Assert.Equal("43.643", (string)visit["checkin_lat"]);
        Assert.Contains("43.643,-79.3875", visit["coordinates"].Values<string>());
    }

    [Fact]
    public void RefusesCheckInBeforeTheSiteCheckInTime()
    {
        using var t = AtSites();
        t.Do("click btn_check_in row 2");
        Assert.True(t.Toasted("You are not allowed to check-in at this time"));
        Assert.True(Shown(t, "btn_check_in", 2) && !Shown(t, "btn_done", 2));
        // The refused check-in sends nothing, so checked_at stays empty.
        Assert.Equal("", (string)Visit("103")["checked_at"]);
    }

    [Fact]
    public void AnswersQuestionsWithTwoPicturesThenOpensCheckOut()
    {
        using var t = AtSites();
        t.CheckIn(0);
        OpenQuestions(t, 0, 2);
        t.Do("type questionsLayout row 1 All locked");
        t.Do("type questionsLayout row 3 None");
        t.Do("click btnAttachPictures");
        var jpeg = TestPhone.Jpeg();
        foreach (var n in new[] { 1, 2 })
        {
            t.Do($"click btnPicture{n}");
            t.Do("camera " + jpeg);
        }
        // (.|\n)* lets the match span lines, so the imgView1 bitmap must appear before the
        // imgView2 bitmap.
        Assert.Matches("imgView1 \\[bitmap(.|\\n)*imgView2 \\[bitmap", t.Screen);
        Assert.DoesNotContain("imgView3 [bitmap", t.Screen);
        t.Do("click btnPicture1");
        // The first back leaves the camera without a new picture, and the second leaves the
        // picture screen.
        t.Do("back");                                       // a retake left in the camera
        t.Do("back");
        // Opened again while the UI thread is busy: each slot shows its own picture, and both are kept.
        t.Phone.Invoke(() => t.Phone.Find("btnAttachPictures").PerformClick());
        // The posted sleep keeps the UI thread busy for 500 ms while the picture screen opens
        // again; show reads it after that.
        t.Phone.Post(() => Thread.Sleep(500));
        Assert.Matches("imgView1 \\[bitmap(.|\\n)*imgView2 \\[bitmap", t.Do("show"));
        t.Do("back");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Answers saved successfully"));
        On(t, "CheckoutSiteActivity");

        var answers = (JArray)Visit("101")["answers"];
        Assert.Equal(new[] { "All locked", "None" }, answers.Select(a => (string)a["answer"]));
        // The second answer carries both photo file names, joined by a comma.
        Assert.Matches(@"^photo_[0-9a-f-]+\.jpg,photo_[0-9a-f-]+\.jpg$", (string)answers[1]["photos"]);
        // Each named photo exists under Pictures/lorbevel, beside the personal folder.
        Assert.All(((string)answers[1]["photos"]).Split(','), p => Assert.True(File.Exists(Path.Combine(t.PersonalFolder, "../Pictures/lorbevel", p))));
    }

    [Fact]
    public void QuestionsRefuseAnEmptyAnswer()
    {
        using var t = AtSites();
        t.CheckIn(0);
        OpenQuestions(t, 0, 2);
        t.Do("type questionsLayout row 1 All locked");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Please answer all questions"));
        Assert.Equal("PetrolingSiteQuestionsActivity", t.TopName);
        // The refused submit sends no answers, so the server's answers stay JSON null.
        Assert.Equal(JTokenType.Null, Visit("101")["answers"].Type);
    }

    [Fact]
    public void SubmitsTheSiteReport()
    {
        using var t = AtSites();
        t.CheckIn(0);
        t.Do("click buttonSMSCheck row 0");
        On(t, "AddReportActivity");
        t.Do("click btnSubmitReport");
        // An empty report is refused.
        Assert.True(t.Toasted("Please enter your report"));
        t.Do("type txtReport Back gate light is out");
        t.Do("click btnSubmitReport");
        Assert.True(t.Toasted("Report submitted successfully"));
        On(t, "PetroleumSitesActivity");
        Assert.Equal("Back gate light is out", (string)Visit("101")["report"]);
    }

    [Fact]
    public void CheckOutWaitsForTheRequiredReportThenTheTagScans()
    {
        using var t = AtSites();
        t.CheckIn(0);
        AnswerAll(t, 0, 2);
        t.Do("click btnsign");
        // Check-out first requires the site report.
        Assert.True(t.Toasted("Please Submit Your Report Before Checkout From Site"));
        t.Do("back");
        // Back returns to the site list, where the report button must show again.
        Assert.True(t.WaitFor(() => Shown(t, "buttonSMSCheck", 0)), t.Screen);
        t.Do("click buttonSMSCheck row 0");
        t.Do("type txtReport All quiet");
        t.Do("click btnSubmitReport");
        On(t, "PetroleumSitesActivity");
        AnswerAll(t, 0, 2);
        t.Do("click btnsign");
        Assert.True(t.Toasted("Please Complete Your Tag Scans First And Try Again"));
        // The missing tag scans keep the app on the check-out screen, and the visit stays not
        // completed ("0").
        Assert.Equal(("CheckoutSiteActivity", "0"), (t.TopName, (string)Visit("101")["completed"]));
    }

    [Fact]
    public void ChecksOutAfterTheTagScanAndShowsTheSiteDone()
    {
        using var t = AtSites("43.6532", "-79.3832");
        // Set before the check-in, so the latitude checks below show values sent with a dot.
        TestPhone.CommaDecimals();
        t.CheckIn(1);
        t.SiteMenu(1, "Guard Tour");
        Assert.True(t.WaitFor(() => t.Phone.Find("btnLayout", 0) != null), t.Screen);
        t.Do("click btnLayout row 0");
        t.Do("nfc GT-2001");
        Assert.True(t.WaitFor(() => t.Text("lblResult") == "Your location scan was successful"), t.Screen);
        t.Do("click btnClose");
        t.Do("back");
        On(t, "PetroleumSitesActivity");
        AnswerAll(t, 1, 1);
        t.Do("click btnsign");
        Assert.True(t.Toasted("Checked out successfully"));
        On(t, "PetroleumSitesActivity");
        Assert.True(t.WaitFor(() => Txt(t, "tw_waiting", 1) == "Completed"), t.Screen);
        Assert.False(Shown(t, "btn_done", 1));
        // The visit is completed ("1"), and its check-in and check-out latitudes both read
        // "43.6532" with a dot.
        Assert.Equal(("1", "43.6532", "43.6532"), ((string)Visit("102")["completed"], (string)Visit("102")["checkin_lat"], (string)Visit("102")["checkout_lat"]));
        // Checking out sets checkinStatus back to "out".
        Assert.Equal("out", t.Pref("checkinStatus"));
    }
}
