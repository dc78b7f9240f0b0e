/*
 * Shows a read-only summary of stored state on one screen: the login status, GPS, geofence and
 * data preferences, plus the clock-in time, one per line.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using Environment = System.Environment;

namespace TelbeRel
{
    [Activity(Label = "DebugActivity")]
    public class DebugActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Debug);

            TextView message = FindViewById<TextView>(Resource.Id.lblMessage);
            // Values are read once in OnCreate, so the text does not update while the screen stays
            // open.
            message.Text =
                "Login Status: " + Utility.GetPreferences("loginStatus") + Environment.NewLine +
                "GPS: " + Utility.GetPreferences("gps") + Environment.NewLine +
                "Geofence: " + Utility.GetPreferences("geofence") + Environment.NewLine +
                "Data: " + Utility.GetPreferences("data") + Environment.NewLine +
                "ClockIn Datetime: " + Utility.GetClockInDateTime().ToString();
        }
    }
}
