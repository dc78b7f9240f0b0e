/*
 * Handles a guard tapping an NFC tag of the app's own MIME type. It reads the tag text, gets a GPS
 * fix, then calls GuardTourClockIn, which checks the tag against the stored "nfcTag" preference
 * and, if online, posts the scan to the "scan_location" web service. A successful scan raises
 * Utility.Scanned_Count and marks the tour completed once that count reaches
 * Utility.Total_Scanned. The close button and the GPS failure paths rebuild the dashboard intent
 * from stored preferences and return there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Nfc;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System.Text;

namespace TelbeRel
{
    /// <summary>
    /// Android opens this screen when an NDEF tag with this exact MIME type is discovered.
    /// NoHistory drops it from the back stack once the user leaves.
    /// </summary>
    [Android.App.IntentFilter(
       new[] { NfcAdapter.ActionNdefDiscovered },
        DataMimeType = "application/vnd.xamarin.dalnetixgt",
        Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [Activity(
        NoHistory = true)]
    public class DisplayGuardTourTagActivity : Android.App.Activity
    {
        ImageView imgGreenTick, imgRedTick;
        ProgressBar pbLoading;
        TextView txtResult;
        // Holds the ASCII text of the first record of the first NDEF message. GuardTourClockIn
        // compares it with the stored tag and also sends it.
        string nfcTag;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.DisplayGuardTourTag);

            // Without an intent, the screen shows only its layout, with no views bound and no scan
            // started.
            if (this.Intent == null)
            {
                return;
            }

            // A null type becomes empty, so any launch that is not a tag simply fails the check
            // below.
            var nfcTagAction = this.Intent.Type ?? string.Empty;

            imgGreenTick = FindViewById<ImageView>(Resource.Id.imgGreenTick);
            imgRedTick = FindViewById<ImageView>(Resource.Id.imgRedTick);
            imgGreenTick.Visibility = ViewStates.Gone;
            imgRedTick.Visibility = ViewStates.Gone;

            txtResult = FindViewById<TextView>(Resource.Id.lblResult);
            pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);

            Button btnClose = FindViewById<Button>(Resource.Id.btnClose);
            btnClose.Click += BtnClose_Click;

            // Any other type leaves the screen idle: no tag is read and no request is made.
            if ("application/vnd.xamarin.dalnetixgt".Equals(nfcTagAction))
            {
                // An empty supervisorID is treated as logged out, and the guard is sent to the
                // login screen.
                if (Utility.GetPreferences("supervisorID").Length > 0)
                {
                    // Only the first message and its first record are read. Any further records on
                    // the tag are ignored.
                    Android.OS.IParcelable[] rawMessage = this.Intent.GetParcelableArrayExtra(Android.Nfc.NfcAdapter.ExtraNdefMessages);
                    NdefMessage ndefMessage = (NdefMessage)rawMessage[0];
                    NdefRecord nfcRecord = ndefMessage.GetRecords()[0];
                    nfcTag = Encoding.ASCII.GetString(nfcRecord.GetPayload());
                    FetchLocation();
                }
                else
                {
                    Toast.MakeText(this, "Please login to continue", ToastLength.Short).Show();
                    StartActivity(typeof(LoginActivity));
                }
            }
        }

        // The IDs come from preferences, not from any intent. They are JSON-encoded the way
        // DashboardGuardTourActivity decodes them.
        private void BtnClose_Click(object sender, EventArgs e)
        {
            string sid = Utility.GetPreferences("siteID");
            string psid = Utility.GetPreferences("Patrol_siteID");
            Intent intent = new Intent(this, typeof(DashboardGuardTourActivity));
            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
            intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
            Finish();
            StartActivity(intent);
        }

        private void GuardTourClockIn(string lat, string lng, string nfcTag)
        {
            string finalResult;
            // The check is an exact, case-sensitive match against the field this.nfcTag, so a
            // payload that differs only in case or spacing counts as invalid.
            if (this.nfcTag.Equals(Utility.GetPreferences("nfcTag")))
            {
                if (IsOnline())
                {
                    // The try sits inside the task, so a failed call, a reply that is not JSON
                    // or one without msg/status ends the spinner and is shown.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            string guardId = Utility.GetPreferences("supervisorID");
                            string siteId = Utility.GetPreferences("siteID");

                            // Every ID is taken from preferences, so "patrolLocationId" and
                            // "Patrol_siteID" must already be set before the tag is tapped.
                            Dictionary<string, string> parameters = new Dictionary<string, string>
                            {
                                { "guard_id", guardId },
                                { "site_id", siteId },
                                { "patrol_site_id", Utility.GetPreferences("Patrol_siteID") },
                                { "patrol_location_id", Utility.GetPreferences("patrolLocationId") },
                                { "lat", lat },
                                { "lng", lng },
                                { "tag", this.nfcTag },
                                { "scanned_by", "nfc" }
                            };
                            string url = Utility.GetPreferences("wsspURL") + "scan_location";
                            finalResult = Utility.RunWS(url, parameters);

                            JObject results = JsonConvert.DeserializeObject<JObject>(finalResult);
                            string msg = results["msg"].ToString();
                            string status = results["status"].ToString();

                            RunOnUiThread(() =>
                            {
                                // Only the exact string "True" counts as success. Any other status
                                // shows the server's msg.
                                if (status == "True")
                                {
                                    pbLoading.Visibility = ViewStates.Gone;
                                    txtResult.Visibility = ViewStates.Visible;
                                    imgGreenTick.Visibility = ViewStates.Visible;
                                    txtResult.Text = "Your location scan was successful";
                                    // Completion needs Scanned_Count, which the last list load
                                    // set to the locations already scanned, to reach that
                                    // load's Total_Scanned.
                                    Utility.Scanned_Count++;
                                    // For example, a load with 3 locations, 2 of them already
                                    // scanned, gives 3 and 2. This successful scan raises the
                                    // count to 3, and the tour is completed.
                                    if (Utility.Total_Scanned == Utility.Scanned_Count)
                                    {
                                        Utility.SetPreferences("TagStatus", "Completed");
                                    }
                                }
                                else
                                {
                                    pbLoading.Visibility = ViewStates.Gone;
                                    Utility.DisplayMessage(this, msg);
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            RunOnUiThread(() =>
                            {
                                pbLoading.Visibility = ViewStates.Gone;
                                Toast.MakeText(this, e.ToString(), ToastLength.Long).Show();
                            });
                        }
                    });
                }
                else
                {
                    // Offline, nothing is sent, and the scan is not counted.
                    pbLoading.Visibility = ViewStates.Gone;
                    Utility.DisplayMessage(this, "Please check your internet connection and try again");
                }
            }
            else
            {
                // A wrong tag stops here. The GPS fix already taken is discarded and no request is
                // made.
                pbLoading.Visibility = ViewStates.Gone;
                txtResult.Visibility = ViewStates.Visible;
                imgRedTick.Visibility = ViewStates.Visible;
                txtResult.Text = "Invalid NFC tag";
            }
        }

        // async void on the activity, so code after the await resumes on the UI thread, and the
        // catch can touch views directly. A position is always fetched before the tag is checked.
        private async void FetchLocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // The plugin's DesiredAccuracy is measured in metres.
                locator.DesiredAccuracy = 90;
                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        try
                        {
                            // Waits at most ten seconds. A timeout or a denied request lands in
                            // the catch below.
                            var positionresults = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                            var position = positionresults;

                            // With the invariant culture, the decimal point is always ".", for
                            // example "3.5" rather than "3,5" on comma locales.
                            GuardTourClockIn(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture), nfcTag);
                        }
                        catch (Exception)
                        {
                            pbLoading.Visibility = ViewStates.Gone;
                            Toast.MakeText(this, "Your location could not be determined, please try again", ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "Please turn on your mobile phone's GPS to continue.", ToastLength.Long).Show();
                        });

                        // With GPS switched off, the guard is returned to the dashboard with the
                        // stored IDs, the same as pressing the close button.
                        string sid = Utility.GetPreferences("siteID");
                        string psid = Utility.GetPreferences("Patrol_siteID");
                        Intent intent = new Intent(this, typeof(DashboardGuardTourActivity));
                        intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                        intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
                        Finish();
                        StartActivity(intent);
                    }
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "This device does not have any GPS or enough permissions to use it.", ToastLength.Long).Show();
                    });
                    string sid = Utility.GetPreferences("siteID");
                    string psid = Utility.GetPreferences("Patrol_siteID");
                    Intent intent = new Intent(this, typeof(DashboardGuardTourActivity));
                    intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                    intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
                    Finish();
                    StartActivity(intent);
                }
            }
            catch (Exception fetchLocationException)
            {
                // Catches anything else thrown before or around the GPS checks and shows the full
                // exception text.
                Toast.MakeText(this, fetchLocationException.ToString(), ToastLength.Long).Show();
            }
        }

        // True only when an active network exists and reports itself connected. This does not show
        // that the web service can be reached.
        public bool IsOnline()
        {
            ConnectivityManager myconnection = (ConnectivityManager)GetSystemService(ConnectivityService);
            return (myconnection.ActiveNetworkInfo != null && myconnection.ActiveNetworkInfo.IsConnected);
        }

    }
}
