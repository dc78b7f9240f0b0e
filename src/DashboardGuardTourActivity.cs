/*
 * Loads the patrol locations for the stored site from the "patrol_scan_locations" web service and
 * shows one button per location, green or red by scan state, with a "Scanned At" caption under
 * scanned ones. The request runs on a background task, and each button and caption is posted to
 * the UI thread in list order. The load also resets the shared counters Utility.Total_Scanned and
 * Utility.Scanned_Count, which the tag screen later uses to mark the tour completed. Tapping an
 * unscanned location closes this screen and opens GuardTourTagScanActivity with that location and
 * both site IDs.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Other screens can start this one by this action name. NoHistory leaves no back-stack entry,
    /// so other screens come back here by starting it again with fresh extras, as
    /// DisplayGuardTourTagActivity does.
    /// </summary>
    [IntentFilter(new[] { ".Activities.GuardTourDashboardActivity" }, Categories = new string[] { Intent.CategoryDefault })]
    [Activity(
        NoHistory = true,
        ScreenOrientation = ScreenOrientation.Portrait,
         Label = "@string/app_name"
    )]
    public class DashboardGuardTourActivity : Activity
    {
        private LinearLayout btnLayout;
        private TextView lblTime;
        private TextView lblLoading;
        private ProgressBar pbLoading;
        // These come from the intent extras and are sent as site_id and patrol_site_id. They stay
        // null when an extra is absent or fails to parse, and the load still runs with them.
        private string sid, psid;
        bool timeExists = true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.DashboardGuardTour);

            // Redirect when no clock-in site is stored; this screen closes and requests nothing.
            if (string.IsNullOrEmpty(Utility.GetPreferences("siteID")))
            {
                Toast.MakeText(this, "Please clock-in first to use Guard Tour System", ToastLength.Long).Show();
                StartActivity(typeof(DashboardActivity));
                Finish();
                return;
            }

            btnLayout = FindViewById<LinearLayout>(Resource.Id.btnLayout);
            pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            // The spinner stays visible until the background load ends, whether it succeeds or
            // fails.
            pbLoading.Visibility = ViewStates.Visible;
            TextView lblSiteName = FindViewById<TextView>(Resource.Id.lblSiteName);
            lblSiteName.Text = Utility.GetPreferences("siteName");
            lblLoading = FindViewById<TextView>(Resource.Id.lblLoading);

            if (Intent.HasExtra("SiteID"))
            {
                try
                {
                    // Extras arrive JSON-encoded: an extra holding "\"A1\"" decodes to A1, and one
                    // holding null decodes to null. Button_Click encodes them the same way, so the
                    // values round-trip.
                    sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
                }
                catch (Exception f)
                {
                    Toast.MakeText(this, f.ToString(), ToastLength.Long).Show();
                }
            }
            if (Intent.HasExtra("PatrolSiteID"))
            {
                try
                {
                    psid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("PatrolSiteID"));
                }
                catch (Exception f)
                {
                    Toast.MakeText(this, f.ToString(), ToastLength.Long).Show();
                }
            }
            // Called once per creation; resuming the screen does not reload the list.
            FillLocations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Shows the spinner again on resume only while the list is still loading; the end of
            // the FillLocations run from OnCreate hides it and the loading label.
            if (lblLoading.Visibility == ViewStates.Visible)
                pbLoading.Visibility = ViewStates.Visible;
        }

        private void FillLocations()
        {
            // This try guards building the request; the background task below catches its own
            // failures, hides the spinner and shows an error.
            try
            {
                // The task captures this dictionary, so it carries the sid and psid values as they
                // were when the load started.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "guard_id", Utility.GetPreferences("supervisorID") },
                    { "site_id", sid },
                    { "patrol_site_id", psid }
                };

                // Clearing first keeps a reload from stacking a second set of buttons under the
                // first.
                btnLayout.RemoveAllViews();

                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        string url = Utility.GetPreferences("wsspURL") + "patrol_scan_locations";
                        string results = Utility.RunWS(url, parameters);
                        // The reply must be a JSON array of objects. Any other shape throws here
                        // and ends in the error toast with an empty list.
                        List<JObject> resultsList = JsonConvert.DeserializeObject<List<JObject>>(results);
                        // Total_Scanned is taken as the count of all returned locations, scanned or
                        // not, and Scanned_Count as those the list already shows as scanned;
                        // DisplayGuardTourTagActivity compares the two to decide completion.
                        Utility.Total_Scanned = resultsList.Count;
                        // The count restarts at zero on every load, so it reflects only this
                        // reply.
                        Utility.Scanned_Count = 0;
                        // With no locations there is nothing to scan, so the tour is marked
                        // completed right away.
                        if (resultsList.Count == 0)
                        {
                            Utility.SetPreferences("TagStatus", "Completed");
                        }

                        foreach (JObject location in resultsList)
                        {
                            Button btn = new Button(this);
                            // Every location needs all the keys read below. A missing key throws
                            // and stops the loop, leaving only the buttons already posted,
                            // followed by the error toast.
                            btn.Text = location["patrol_location_name"].ToString();
                            TextView textt = new TextView(this);
                            // A location counts as scanned only when both tag_scanned and
                            // scanned_at are non-empty. Only these raise Scanned_Count and get a
                            // caption.
                            if (!string.IsNullOrEmpty(location["tag_scanned"].ToString()) && !string.IsNullOrEmpty(location["scanned_at"].ToString()))
                            {
                                btn.SetBackgroundResource(Resource.Drawable.GTLocationSideScanned);
                                Utility.Scanned_Count++;
                                textt.Text = "Scanned At:" + location["scanned_at"].ToString();
                                textt.SetTextColor(Android.Graphics.Color.LightGray);
                            }
                            else
                            {
                                btn.SetBackgroundResource(Resource.Drawable.GTLocationSideNotScanned);
                            }

                            // SetMargins takes pixels, so the 10-pixel gap above and below each
                            // button varies in size with screen density.
                            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                            layoutParams.SetMargins(0, 10, 0, 10);
                            btn.LayoutParameters = layoutParams;
                            btn.SetTextColor(Android.Graphics.Color.White);
                            btn.Click += Button_Click;
                            // Keeping a copy of the fields on the button's Tag lets Button_Click
                            // act without looking the location up again.
                            Location loc = new Location();
                            loc.id = location["patrol_location_id"].ToString();
                            loc.name = location["patrol_location_name"].ToString();
                            loc.details = location["details"].ToString();
                            loc.picture = location["picture"].ToString();
                            loc.nfcTag = location["nfc_tag"].ToString();
                            loc.tagscanned = location["tag_scanned"].ToString();
                            loc.scannedat = location["scanned_at"].ToString();

                            btn.Tag = loc;

                            // Each posted action captures this iteration's location, button and
                            // caption. Posts run in order, so every caption lands directly under
                            // its own button.
                            RunOnUiThread(() =>
                            {
                                btnLayout.AddView(btn);
                                if (!string.IsNullOrEmpty(location["tag_scanned"].ToString()) && !string.IsNullOrEmpty(location["scanned_at"].ToString()))
                                    btnLayout.AddView(textt);
                            });
                        }
                        // Posted after every AddView, so the spinner hides only once all the
                        // buttons have been queued.
                        RunOnUiThread(() =>
                        {
                            pbLoading.Visibility = ViewStates.Gone;
                            lblLoading.Visibility = ViewStates.Gone;
                        });
                    }
                    catch (Exception)
                    {
                        // Any failure in the request or the parsing ends here: the loading UI is
                        // cleared and only a generic message is shown.
                        RunOnUiThread(() =>
                        {
                            pbLoading.Visibility = ViewStates.Gone;
                            lblLoading.Visibility = ViewStates.Gone;
                            Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                        });
                    }
                });
            }
            catch (Exception) { } 
        }

        // Blocks locations that are already scanned and hands any other location to the scan
        // screen.
        void Button_Click(object sender, EventArgs e)
        {
            // Find which button was pressed
            Button button = (Button)sender;
            Location tagValue = (Location)button.Tag;
            // Only scannedat is checked here, so a location with a scan time but no tag value is
            // still refused.
            if (!string.IsNullOrEmpty(tagValue.scannedat.ToString()))
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Location Already Scanned", ToastLength.Short).Show();
                });
            }
            else
            {
                Intent intent = new Intent(this, typeof(GuardTourTagScanActivity));
                // The location travels as JSON. sid and psid are re-encoded exactly as OnCreate
                // decodes them.
                intent.PutExtra("LocationData", Newtonsoft.Json.JsonConvert.SerializeObject(tagValue));
                intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
                // Finishing first means the new screen replaces this one instead of stacking on
                // it.
                Finish();
                StartActivity(intent);
            }
        }
    }
}
