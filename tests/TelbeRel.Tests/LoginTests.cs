/*
 * Tests login: the project PIN, then the username and password, prefilled credentials on a later
 * start, going back to the PIN, and the refusals. After a successful login the first test opens
 * the app's SQLite file in the personal folder directly and checks two of its tables.
 */
using Microsoft.Data.Sqlite;

namespace TelbeRel.Tests;

public class LoginTests
{
    [Fact]
    public void LogsInWithProjectPinThenCredentials()
    {
        using var t = new TestPhone();
        Assert.Contains("[dialog] Use Your Location", t.Screen);
        t.LogIn();
        Assert.True(t.Shown("btnSOS"));
        Assert.Equal("1", t.Pref("supervisorID"));
        Assert.EndsWith("/wssp/", t.Pref("wsspURL"));

        using (var db = new SqliteConnection("Data Source=" + Path.Combine(t.PersonalFolder, "lorbevel.db3")))
        {
            db.Open();
            var cmd = db.CreateCommand();
            // group_concat joins the matching names with commas. Both tables give two parts, and
            // one table gives one part. With none, the null becomes an empty string, which is
            // still one part.
            cmd.CommandText = "SELECT group_concat(name) FROM sqlite_master WHERE type = 'table' AND name IN ('Reports', 'LGNotification')";
            Assert.Equal(2, cmd.ExecuteScalar().ToString().Split(',').Length);
        }
    }

    [Fact]
    public void LaterStartPrefillsCredentialsAndReenterPinGoesBackToPin()
    {
        using var t = new TestPhone();
        t.LogIn();
        t.Phone.Shutdown();
        // After a shutdown and a fresh boot, the login screen fills in the saved username and
        // password.
        t.Boot();
        Assert.Equal("super1", t.Text("txtUsername"));
        Assert.Equal("pass1", t.Text("txtPassword"));
        t.Do("click lblReenterPin");
        // Going back to the PIN asks for a logout and clears the stored pin.
        t.Do("dialog Log Out");
        Assert.True(t.WaitFor(() => t.Shown("txtPin")), t.Screen);
        Assert.False(t.Shown("txtUsername"));
        Assert.Equal("", t.Pref("pin"));
    }

    [Fact]
    public void RefusesEmptyPinWrongPinAndWrongPassword()
    {
        using var t = new TestPhone();
        t.Do("dialog I Agree");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Pin cannot be left blanked!"));
        // A project request answered with neither 200 nor 422 (here a 404) ends the wait with a message.
        var projectUrl = typeof(LoginActivity).Assembly.GetType("TelbeRel.Utility").GetField("PROJECT_URL");
        var url = projectUrl.GetValue(null);
        projectUrl.SetValue(null, url + "wrong/");
        t.Do("type txtPin 1234");
        t.Do("click btnSubmit");
        // The URL is put back right after the click, so the later PIN attempts use the real
        // address.
        projectUrl.SetValue(null, url);
        Assert.True(t.WaitFor(() => t.Screen.Contains("An error occurred, please try again later")), t.Screen);
        // The progress holder must be hidden once the error is shown.
        Assert.False(t.Shown("progressBarHolder"));
        t.Do("type txtPin 9999");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Invalid project pin"));
        Assert.True(t.Shown("txtPin"));
        // The right PIN followed by a wrong password is refused, and the app stays on
        // LoginActivity.
        t.Do("type txtPin 1234");
        t.Do("click btnSubmit");
        t.Do("type txtUsername super1");
        t.Do("type txtPassword wrong");
        t.Do("click btnSubmit");
        Assert.True(t.Toasted("Incorrect username or password"));
        Assert.Equal("LoginActivity", t.TopName);
    }
}
