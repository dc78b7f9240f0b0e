/*
 * Tests the Complain screens of a checked-in site: the infraction list, adding, editing with the
 * filled form, form checks, and deletion with confirmation. OpenList brings a fresh phone to
 * Harbour Plaza's list and waits for its first row. Row reads one row's three texts, Infractions
 * reads the server's records, and Alerted searches the phone log for dialogs. The server starts
 * with two infractions, one for site 1 and one for site 2, so a count of 2 means nothing was added
 * or removed.
 */
using Newtonsoft.Json.Linq;

namespace TelbeRel.Tests;

public class InfractionTests
{
    /// <summary>Guard, infraction and date of list row N, or null when there is no such row.</summary>
    static string[] Row(TestPhone t, int n) => t.Phone.Invoke(() => t.Phone.Find("infraction_heading", n) == null ? null
        : new[] { "infraction_heading", "infraction_text", "infraction_date" }.Select(id => ((Android.Widget.TextView)t.Phone.Find(id, n)).Text).ToArray());

    /// <summary>Logged in, clocked in and checked in at Harbour Plaza, on its Complain list.</summary>
    static TestPhone OpenList()
    {
        // The phone is returned undisposed; callers take it with using.
        var t = new TestPhone();
        t.LogIn(); t.ClockIn(); t.OpenSites(); t.CheckIn(0);
        t.SiteMenu(0, "Complain");
        Assert.True(t.WaitForScreen("InfractionListActivity") && t.WaitFor(() => Row(t, 0) != null), t.Screen);
        return t;
    }

    static JArray Infractions() => (JArray)TestPhone.State()["infractions"];

    /// <summary>Whether a dialog with this message was shown (ShowAlert's dialogs have no title or buttons).</summary>
    static bool Alerted(TestPhone t, string message) => t.Phone.Log.Split('\n').Any(l => l.StartsWith("[dialog]") && l.Contains(message));

    static void Submit(TestPhone t, string expectScreen)
    {
        t.Do("click btnSubmit");
        Assert.True(t.WaitForScreen(expectScreen), t.Screen);
    }

    [Fact]
    public void ListsTheSitesInfractions()
    {
        using var t = OpenList();
        Assert.Equal(new[] { "John Guard", "Late arrival", "2026-12-01" }, Row(t, 0));
        // Only the site's own infraction is listed, so row 1 is null.
        Assert.Null(Row(t, 1));   // site 2's infraction is not listed
    }

    [Fact]
    public void AddSavesTheInfractionAndListsIt()
    {
        using var t = OpenList();
        t.Do("click btnAddInfraction");
        Assert.True(t.WaitForScreen("AddInfractionActivity"), t.Screen);
        Assert.Equal("Add Infraction", t.Text("lblLabel"));
        // Spinner item 4 ends up as guard 504 on the server.
        t.Do("select sItemGuardName 4");   // the second John Guard
        t.Do("type txtInfraction Sleeping on duty");
        t.Do("type txtComents Found asleep at the gate");
        Submit(t, "InfractionListActivity");
        Assert.True(t.Toasted("Infraction saved successfully"));
        Assert.True(t.WaitFor(() => Row(t, 1) != null), t.Screen);
        var added = (JObject)Infractions().Single(i => (string)i["infraction"] == "Sleeping on duty");
        // The list shows the date the server stored for the new record.
        Assert.Equal(new[] { "John Guard", "Sleeping on duty", (string)added["date"] }, Row(t, 1));
        // The record is tied to site 1 and to patrol site 101, Harbour Plaza's visit.
        Assert.Equal(new[] { "504", "1", "101", "Found asleep at the gate" },
            new[] { "guard_id", "site_id", "patrol_site_id", "comments" }.Select(k => (string)added[k]));
    }

    [Fact]
    public void FormRefusesMissingGuardInfractionOrComments()
    {
        using var t = OpenList();
        t.Do("click btnAddInfraction");
        Assert.True(t.WaitForScreen("AddInfractionActivity"), t.Screen);
        t.Do("type txtInfraction Sleeping");
        t.Do("type txtComents Asleep");
        t.Do("click btnSubmit");
        // Each refusal is an alert, and the form stays open.
        Assert.True(Alerted(t, "Please Select Guard From Dropdown"));
        t.Do("select sItemGuardName 1");
        // Typing nothing after the id empties the field.
        t.Do("type txtInfraction ");
        t.Do("click btnSubmit");
        Assert.True(Alerted(t, "Please Enter Infraction First"));
        t.Do("type txtInfraction Sleeping");
        t.Do("type txtComents ");
        t.Do("click btnSubmit");
        Assert.True(Alerted(t, "Please Enter Comments First"));
        Assert.Equal("AddInfractionActivity", t.TopName);
        // The refusals leave the submit button enabled and send no request, so the server still
        // holds two infractions.
        Assert.True(t.Phone.Invoke(() => t.Phone.Find("btnSubmit").Enabled));
        Assert.Equal(2, Infractions().Count);
        t.Do("type txtComents Asleep");
        TestPhone.StopServer();
        t.Do("click btnSubmit");
        Assert.True(t.WaitFor(() => Alerted(t, "An error occurred, please try again later")), t.Screen);
        // After the failed request the button is enabled again and the progress bar is hidden, so
        // the user can retry.
        Assert.True(t.Phone.Invoke(() => t.Phone.Find("btnSubmit").Enabled) && !t.Shown("progressbar"), t.Screen);
    }

    [Fact]
    public void EditOpensTheFilledFormAndSavingChangesTheRow()
    {
        using var t = OpenList();
        t.Do("click button_edit_infraction row 0");
        Assert.True(t.WaitForScreen("AddInfractionActivity"), t.Screen);
        Assert.Equal("Edit Infraction", t.Text("lblLabel"));
        Assert.Equal("Late arrival", t.Text("txtInfraction"));
        Assert.Equal("Arrived 20 minutes late", t.Text("txtComents"));
        // The spinner preselects the infraction's current guard.
        Assert.Equal("John Guard", t.Phone.Invoke(() => ((Android.Widget.Spinner)t.Phone.Find("sItemGuardName")).SelectedItem?.ToString()));
        t.Do("select sItemGuardName 3");
        t.Do("type txtInfraction Very late");
        Submit(t, "InfractionListActivity");
        Assert.True(t.Toasted("Infraction updated successfully"));
        // Waits on the guard name, because the list shows the change only after the update
        // returns.
        Assert.True(t.WaitFor(() => Row(t, 0)?[0] == "Lee Guard"), t.Screen);
        Assert.Equal(new[] { "Lee Guard", "Very late", "2026-12-01" }, Row(t, 0));
        Assert.Null(Row(t, 1));
        var inf = (JObject)Infractions().Single(i => (string)i["infraction_id"] == "1");
        // Item 3 is guard 503, Lee Guard. The untouched comments keep their old text.
        Assert.Equal(new[] { "503", "Very late", "Arrived 20 minutes late" }, new[] { "guard_id", "infraction", "comments" }.Select(k => (string)inf[k]));
        // Editing updates the record in place and does not add one.
        Assert.Equal(2, Infractions().Count);
    }

    [Fact]
    public void DeleteAsksThenRemovesTheInfraction()
    {
        using var t = OpenList();
        t.Do("click button_delete_infraction row 0");
        // The confirmation appears in the screen dump as a [dialog] line.
        Assert.Contains("[dialog] Are you sure you want to Delete Record?", t.Screen);
        t.Do("dialog Cancel");
        Assert.Equal(2, Infractions().Count);
        TestPhone.StopServer();
        t.Do("click button_delete_infraction row 0");
        t.Do("dialog Delete");
        // With the server stopped, confirming the delete only toasts the error.
        Assert.True(t.Toasted("An error occurred, please try again later"));
        TestPhone.StartServer();
        t.Do("click button_delete_infraction row 0");
        t.Do("dialog Delete");
        Assert.True(t.Toasted("Infraction removed successfully"));
        // Removing the only row empties the list, and the empty list toasts No Record Found.
        Assert.True(t.Toasted("No Record Found"));
        Assert.Null(Row(t, 0));
        Assert.DoesNotContain(Infractions(), i => (string)i["infraction_id"] == "1");
    }
}
