/*
 * Lets a guard check out of a patrol site. OnCreate reads the site id, patrol site id, report
 * status and SOS value from JSON-encoded intent extras. It then starts GetTagLocations, which
 * fetches the site's scan locations in the background and marks the "TagStatus" preference
 * Completed when no scans are outstanding. A checkout tap is debounced and refused while a
 * required report is pending or scans are incomplete. Otherwise FetchLocation gets a GPS fix and
 * CheckoutSite posts it. A successful reply resets the shared Utility patrol state and returns to
 * PetroleumSitesActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TelbeRel
{
    [Activity(Label = "CheckoutSiteActivity")]
    public class CheckoutSiteActivity : Activity
    {
        Button btnCheckOut;
        /// <summary>
        /// These four values come from intent extras and stay null when an extra is absent or
        /// cannot be parsed; sid, psid and sos are sent to the server as they are, and rpt gates
        /// checkout.
        /// </summary>
        string sid = null;
        string psid = null;
        string sos = null;
        string rpt = null;
        /// <summary>
        /// Uptime in milliseconds of the last accepted checkout tap, used to drop repeated taps.
        /// </summary>
        private long LastButtonClickTime = 0;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_checkoutsite);
            LastButtonClickTime = 0;
            btnCheckOut = FindViewById<Button>(Resource.Id.btnsign);
            btnCheckOut.Click += btnCheckOut_Click;

            if (Intent.HasExtra("SiteID"))
            {
                try
                {
                    // Each extra is read as JSON, so it is deserialized rather than used directly;
                    // text that is not valid JSON fails to parse and the exception is shown in a
                    // toast.
                    sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }

            if (Intent.HasExtra("PatrolSiteID"))
            {
                try
                {
                    psid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("PatrolSiteID"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }

            if (Intent.HasExtra("ReportStatus"))
            {
                try
                {
                    rpt = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("ReportStatus"));
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }

            if (Intent.HasExtra("SiteSOS"))
            {
                try
                {
                    sos = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteSOS"));
                   
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }
                // Runs once per activity creation; the status it sets is read later by
                // btnCheckOut_Click.
                GetTagLocations();
        }

        /// <summary>
        /// Marks "TagStatus" as Completed when the site has no scan locations or the scanned count
        /// already equals the total. The work runs in the background, so a checkout tap made before
        /// it ends reads the old status; a failed request shows an error.
        /// </summary>
        private void GetTagLocations()
        {
            try
            {
                // The parameters are built before the task starts, so sid and psid must already
                // have been read from the intent.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                parameters["site_id"] = sid;
                parameters["patrol_site_id"] = psid;
                _ = Task.Run(() =>
                {
                    try
                    {
                        string finalUrl = Utility.GetPreferences("wsspURL") + "patrol_scan_locations";
                        string result = Utility.RunWS(finalUrl, parameters);
                        var jsonObjects = JsonConvert.DeserializeObject<List<JObject>>(result);
                        // Stores the number of scan locations as the total, which is compared
                        // below with the guard's count in Utility.Scanned_Count.
                        Utility.Total_Scanned = jsonObjects.Count;


                        if(jsonObjects.Count == 0)
                        {
                            Utility.SetPreferences("TagStatus", "Completed");
                        }

                        if(Utility.Scanned_Count == Utility.Total_Scanned)
                        {
                            Utility.SetPreferences("TagStatus", "Completed");
                        }
                    }
                    catch (Exception)
                    {
                        // Dialogs can only be shown on the UI thread, so the worker posts the
                        // alert.
                        RunOnUiThread(() =>
                        {
                            ShowAlert("An error occurred, please try again later");
                        });
                    }
                });
            }
            catch(Exception ex)
            {

            }
        }

        private void btnCheckOut_Click(object sender, EventArgs e)
        {
            // Ignores taps within 2000 ms of the last accepted one. Example: after a tap accepted
            // at 10000, a tap at 11500 is dropped and one at 12100 goes through. ElapsedRealtime
            // counts from boot and does not change when the wall clock is changed.
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000)
            {
                return;
            }
            LastButtonClickTime = SystemClock.ElapsedRealtime();

            // When the report status is "1", checkout is blocked while Utility.SiteReport is true.
            if (rpt == "1" && Utility.SiteReport)
            {
                Toast.MakeText(this, "Please Submit Your Report Before Checkout From Site", ToastLength.Short).Show();
                return;
            }

            #region Check Whether Tag Scan is Done
            // Any value other than Completed, including an empty one, blocks checkout.
            string tagstatus = Utility.GetPreferences("TagStatus");

            if (tagstatus == "Completed")
            {
                FetchLocation();
                return;
            }

            RunOnUiThread(() =>
            {
                Toast.MakeText(this, "Please Complete Your Tag Scans First And Try Again", ToastLength.Short).Show();
            });
            #endregion
        }

        /// <summary>
        /// Sends the checkout with the fix from FetchLocation. The request and parsing run on a
        /// worker thread, and every UI change is posted back with RunOnUiThread.
        /// </summary>
        private void CheckoutSite(string latitude, string longitude)
        {
            try
            {
                string locationType = string.Empty;
                string finalResult = string.Empty;

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                parameters["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");
                parameters["patrol_site_id"] = psid;
                parameters["lat"] = latitude;
                parameters["lng"] = longitude;
                parameters["site_id"] = sid;
                parameters["sos"] = sos;
                _ = Task.Run(() => {
                try
                {
                    string finalUrl = Utility.GetPreferences("wsspURL") + "site_check_out";
                    finalResult = Utility.RunWS(finalUrl, parameters);
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(finalResult);

                    // Both "msg" and "status" must be present; a missing field throws and shows
                    // the generic alert instead of the server's message.
                    string message = jsonObject["msg"].ToString();
                    // Only the exact text "False" counts as a refusal; any other status value is
                    // treated as success.
                    if (jsonObject["status"].ToString() != "False")
                    {
                        RunOnUiThread(() =>
                        {
                            // Resets the check-in state, the stored coordinates, the scan
                            // counters, the tag status and the StrtAlarm, Notify and outside
                            // flags, so the next site starts from zero.
                            Utility.SetPreferences("checkinStatus", "out");
                            Utility.lat1 = 0;
                            Utility.lon1 = 0;
                            Utility.Total_Scanned = 0;
                            Utility.Scanned_Count =  0;
                            Utility.SetPreferences("TagStatus", "");
                            Utility.StrtAlarm = false;
                            Utility.Notify = true;
                            Utility.outside = false;
                            // Posted from the UI thread, so the toast runs at once, before the
                            // next activity starts.
                            RunOnUiThread(() =>
                            {
                                Toast.MakeText(this, message, ToastLength.Short).Show();
                            });

                            StartActivity(typeof(PetroleumSitesActivity));
                            Finish();
                        });
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, message, ToastLength.Short).Show();
                        });
                    }
                }
                catch (Exception ex)
                {
                    RunOnUiThread(() =>
                    {
                        ShowAlert("An error occurred, please try again later");
                    });
                }
                });
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                });
            }
        }

        /// <summary>
        /// Declared async void so it can await the position from the click handler; because no
        /// caller can observe an exception, all exceptions are caught here.
        /// </summary>
        private async void FetchLocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 90;

                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        try
                        {
                            #region Get Current Location

                            // Waits at most 10 seconds for a fix; a timeout or failure shows the
                            // location message and does not check out.
                            TimeSpan ts = TimeSpan.FromSeconds(10);
                            var position = await locator.GetPositionAsync(ts);
                            #endregion

                            // Invariant culture keeps a dot as the decimal separator, so a device
                            // whose locale uses commas still sends 51.5 rather than 51,5.
                            CheckoutSite(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture));

                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(this, "Your location could not be determined, please try again", ToastLength.Short).Show();
                        }
                        return;
                    }
                    else
                        Utility.DisplayMessage(this, "Please turn on your mobile phone's GPS to continue.");
                }
                else
                    Utility.DisplayMessage(this, "This device does not have any GPS or enough permissions to use it.");

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Replaces the default back behaviour: instead of calling the base method, it opens
        /// PetroleumSitesActivity and finishes this screen from a worker thread.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                _ = Task.Run(() =>
                {
                    Intent intent = new Intent(this, typeof(PetroleumSitesActivity));

                    this.StartActivity(intent);
                    this.Finish();
                });
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Builds a dialog with a message and no buttons; callers on worker threads post to the UI
        /// thread first.
        /// </summary>
        private void ShowAlert(string msg)
        {
            var alert = new Android.App.AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }
}
