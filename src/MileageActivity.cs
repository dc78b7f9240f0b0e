/*
 * Lets the supervisor clock in to or out of a shift using the device's GPS position. Both buttons
 * go through FetchLocation, which checks that geolocation is available and enabled, waits for one
 * fix, and hands invariant-culture coordinates to ClockIn or ClockOut. Those build the request and
 * pass a success callback to Send, which posts to the endpoint off the UI thread. On a True status
 * Send runs the callback and closes the screen. The callbacks update the shared Utility state and
 * the loginStatus, siteID and siteName preferences, which this screen shows the next time it
 * opens.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TelbeRel
{
    /// <summary>
    /// Clocks the supervisor in at the site that holds the current GPS position, and clocks out
    /// again. NFCMileageActivity derives from it and clocks in with a tapped site tag instead.
    /// </summary>
    [Activity(Label = "MileageActivity")]
    public class MileageActivity : Activity
    {
        /// <summary>
        /// Protected so NFCMileageActivity can show lblTapTag while it waits for a tag.
        /// </summary>
        protected TextView lblClockStatus;
        protected TextView lblTapTag;

        /// <summary>
        /// The site tag read by NFCMileageActivity; null for a clock in by location only.
        /// </summary>
        protected string nfcTag = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Mileage);

            lblClockStatus = FindViewById<TextView>(Resource.Id.lblClockStatus);
            lblTapTag = FindViewById<TextView>(Resource.Id.lblTapTag);

            Button btnClockIn = FindViewById<Button>(Resource.Id.btnClockIn);
            btnClockIn.Click += BtnClockIn_Click;

            Button btnClockOut = FindViewById<Button>(Resource.Id.btnClockOut);
            btnClockOut.Click += BtnClockOut_Click;

            // loginStatus becomes "in" only after a successful ClockIn and is set to "out" by
            // ClockOut; siteName is the site the server matched.
            if (Utility.GetPreferences("loginStatus") == "in")
            {
                lblClockStatus.Text = "Clocked in at " + Utility.GetPreferences("siteName");
            }
            else
            {
                lblClockStatus.Text = "Clocked out";
            }
        }

        /// <summary>
        /// Virtual so NFCMileageActivity can wait for a tag instead of fetching the position at
        /// once.
        /// </summary>
        protected virtual void BtnClockIn_Click(object sender, EventArgs e)
        {
            FetchLocation(true);
        }

        private void BtnClockOut_Click(object sender, EventArgs e)
        {
            FetchLocation(false);
        }

        /// <summary>
        /// Sends clock_in; on success restarts the shift timers, starts the shift's distance at the
        /// clock-in position, and stores the site the server matched, which the rest of the app
        /// reads as clocked in.
        /// </summary>
        private void ClockIn(string latitude, string longitude)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            parameters["lat"] = latitude;
            parameters["lng"] = longitude;
            // The tag is sent only when it is set; otherwise the request carries just the guard id
            // and the coordinates.
            if (nfcTag != null)
            {
                parameters["tag"] = nfcTag;
            }
            Send("clock_in", parameters, jsonObject =>
            {
                Utility.InitializeTimer();
                Utility.SetClockInDateTime(DateTime.Now);
                Utility.distance = 0;
                // Parsed with the invariant culture to match how FetchLocation formatted the
                // coordinates, so "45.5" reads back as 45.5 even on a locale that uses a decimal
                // comma.
                Utility.lat1 = Convert.ToDouble(latitude, CultureInfo.InvariantCulture);
                Utility.lon1 = Convert.ToDouble(longitude, CultureInfo.InvariantCulture);
                // Emptied along with the in-memory distance so the new shift starts from nothing.
                Utility.SetPreferences("DistCalculation", "");
                Utility.SetPreferences("loginStatus", "in");
                Utility.SetPreferences("siteID", jsonObject["site_id"].ToString());
                Utility.SetPreferences("siteName", jsonObject["site_name"].ToString());
            });
        }

        /// <summary>
        /// Sends clock_out with the distance covered; on success clears the clocked-in site.
        /// </summary>
        private void ClockOut(string latitude, string longitude)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            // The site stored at clock in.
            parameters["site_id"] = Utility.GetPreferences("siteID");
            parameters["lat"] = latitude;
            parameters["lng"] = longitude;
            // The invariant culture keeps a dot as the decimal separator, so 12.5 is sent as
            // "12.5" on every device locale.
            parameters["distance_covered"] = Utility.distance.ToString(CultureInfo.InvariantCulture);
            Send("clock_out", parameters, jsonObject =>
            {
                Utility.SetPreferences("loginStatus", "out");
                Utility.SetPreferences("siteID", "");
                Utility.SetPreferences("siteName", "");
            });
        }

        /// <summary>
        /// Posts to the endpoint in the background and shows the server's message; on a "True"
        /// status runs onSuccess on the UI thread and goes back to the Dashboard.
        /// </summary>
        private void Send(string endpoint, Dictionary<string, string> parameters, Action<JObject> onSuccess)
        {
            _ = Task.Run(() =>
            {
                try
                {
                    string finalResult = Utility.RunWS(Utility.GetPreferences("wsspURL") + endpoint, parameters);
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(finalResult);

                    string message = jsonObject["msg"].ToString();
                    // Only the exact string "True" counts; any other status shows the message and
                    // leaves the screen open for another try.
                    bool success = jsonObject["status"].ToString() == "True";
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, message, ToastLength.Short).Show();
                        if (success)
                        {
                            // The callback runs before Finish, so the preferences are stored
                            // before the screen closes.
                            onSuccess(jsonObject);
                            Finish();
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Network failures and replies without msg or status end here; nothing is
                    // stored.
                    RunOnUiThread(() =>
                    {
                        ShowAlert("An error occurred, please try again later");
                    });
                }
            });
        }

        /// <summary>
        /// Gets the current position, then clocks in or out with it.
        /// </summary>
        protected async void FetchLocation(bool clockIn)
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // Plugin.Geolocator takes DesiredAccuracy in metres.
                locator.DesiredAccuracy = 90;

                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        try
                        {
                            // Waits at most 10 seconds for a fix; a timeout or any other error
                            // goes to the catch below with a retry message.
                            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                            if (clockIn)
                            {
                                ClockIn(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                ClockOut(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(this, "Your location could not be determined, please try again", ToastLength.Short).Show();
                        }
                    }
                    else
                        Utility.DisplayMessage(this, "Please turn on your mobile phone's GPS to continue.");
                }
                else
                    Utility.DisplayMessage(this, "This device does not have any GPS or enough permissions to use it.");
            }
            catch (Exception ex)
            {
                // Catches failures from the availability checks themselves and shows the raw
                // exception text.
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }

        private void ShowAlert(string msg)
        {
            var alert = new Android.App.AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }
}
