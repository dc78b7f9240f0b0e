/*
 * One button opens a confirmation dialog. Its Log Out action does all the work on the UI thread,
 * and Cancel only closes the dialog.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;

namespace TelbeRel
{
    /// <summary>
    /// Dashboard's Logout: after confirmation it resets the distance state, detaches the Firebase
    /// location listener, clears every preference and opens login.
    /// </summary>
    [Activity(Label = "SettingsActivity")]
    public class SettingsActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Settings);

            Button btnLogout = FindViewById<Button>(Resource.Id.btnLogout);
            btnLogout.Click += BtnLogout_Click;
        }

        private void BtnLogout_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("Are you sure you want to Log Out?");
            builder.SetPositiveButton("Log Out", (senderAlert, args) =>
            {
                // Utility's fields are static and last as long as the process, so they are reset
                // here by hand alongside the preference wipe.
                Utility.distance = 0;
                Utility.lat1 = 0;
                Utility.lon1 = 0;

                Utility.cordinatesdata = "";

                Utility.StrtAlarm = false;
                Utility.Notify = true;
                Utility.outside = false;

                // The listener exists only once the Firebase settings were fetched.
                if (!string.IsNullOrEmpty(Utility.GetPreferences("FirebaseUrl")))
                {
                    // This must run before ClearAllPreferences, because its check reads
                    // FirebaseUrl from the preferences that are about to be wiped.
                    Utility.LocationListener.RemoveLocationListener();
                }

                Utility.ClearAllPreferences();
                Toast.MakeText(this, "Logged Out successfully!", ToastLength.Short).Show();
                // This activity is not finished, so it stays on the back stack beneath login.
                StartActivity(typeof(LoginActivity));
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
            });
            Dialog dialog = builder.Create();
            dialog.Show();
        }
    }
}
