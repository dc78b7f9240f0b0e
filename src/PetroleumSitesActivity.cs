/*
 * Shows the sites assigned under the patrol schedule. OnCreate binds a SiteAdapter to the
 * tableItems list, and AccessList fills that list from the assigned_sites web service. The request
 * runs on a worker thread, and every view change, including the refill of tableItems and
 * Global.dict, is posted back to the UI thread. Global.dict and tableItems hold the same Site
 * objects at the same positions, so they are cleared and refilled together.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelbeRel.Classes;
using TelbeRel.Classes.AccessSites;

namespace TelbeRel
{
    /// <summary>
    /// Lists the sites of the supervisor's patrol schedule, each row with its check-in or on-site
    /// buttons, and opens the assign and reorder screens, which both come back here.
    /// </summary>
    [Activity(Label = "PetroleumSitesActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PetroleumSitesActivity : Activity
    {
        ListView lvSites = null;
        SiteAdapter adapter;
        /// <summary>
        /// The adapter was given this list once in OnCreate, so the list is cleared and refilled in
        /// place rather than replaced.
        /// </summary>
        List<Site> tableItems;
        ProgressBar pbLoader;
        Button btnAssignSite;
        Button btnReOrder;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_petroleumsites);

            // Also shown and hidden by SiteCheckinButtonClickListener through FindViewById.
            pbLoader = FindViewById<ProgressBar>(Resource.Id.progressbar_loading);
            lvSites = FindViewById<ListView>(Resource.Id.lstPatrolSites);

            btnAssignSite = FindViewById<Button>(Resource.Id.btnAssignSite);
            btnAssignSite.Click += BtnAssignSite_Click;
            btnReOrder = FindViewById<Button>(Resource.Id.btnReOrder);
            btnReOrder.Click += BtnReOrder_Click;

            tableItems = new List<Site>();
            adapter = new SiteAdapter(this, tableItems);
            lvSites.Adapter = adapter;

            AccessList();
        }

        /// <summary>
        /// Loads assigned_sites; row i of the list is Global.dict[i], which the row listeners read.
        /// </summary>
        private void AccessList()
        {
            try
            {
                // The map is cleared here as well as in the UI callback. Entries from an earlier
                // load are therefore gone while the request is pending, and stay gone if it fails.
                Global.dict.Clear();

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                parameters["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");

                // Every failure inside the worker is handled by its own catch. The outer catch
                // below only covers the steps before the task starts.
                _ = Task.Run(() =>
                {
                    // This is posted rather than set directly because the lambda runs on a pool
                    // thread, and Android views may only be touched on the UI thread.
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Visible;
                    });
                    try
                    {
                        string finalUrl = Utility.GetPreferences("wsspURL") + "assigned_sites";
                        string result = Utility.RunWS(finalUrl, parameters);
                        var jsonObjects = JsonConvert.DeserializeObject<List<JObject>>(result);

                        RunOnUiThread(() =>
                        {
                            Global.dict.Clear();
                            tableItems.Clear();

                            // i is the row position. The first site goes under Global.dict key 0
                            // and is also tableItems[0], the second goes under key 1, and so on.
                            int i = 0;
                            foreach (var obj in jsonObjects)
                            {
                                Site site = new Site();
                                // JValue.ToString gives an empty string for a JSON null, and a
                                // JSON true becomes the text True. A missing key, however, makes
                                // the indexer return null and ToString throw.
                                site.siteID = obj["site_id"].ToString();
                                site.patrolsiteID = obj["patrol_site_id"].ToString();
                                site.siteName = obj["site_name"].ToString();
                                site.siteAddress = obj["site_address"].ToString();
                                site.siteLatitude = obj["latitude"].ToString();
                                site.siteLongitude = obj["longitude"].ToString();
                                site.siteRadius = obj["radius"].ToString();
                                site.petrolCompletedStatus = obj["completed"].ToString();
                                site.checkedAt = obj["checked_at"].ToString();
                                site.site_sos = obj["sos"].ToString();
                                site.checkin_datetime = obj["checkin_datetime"].ToString();
                                site.sos_message = obj["sos_message"].ToString();
                                site.reportrequired = obj["report_required"].ToString();

                                Global.dict.Add(i, site);
                                tableItems.Add(site);
                                i++;
                            }
                            adapter.NotifyDataSetChanged();
                            pbLoader.Visibility = ViewStates.Gone;

                            // An empty result still clears the list and hides the loader, so this
                            // toast is the only sign that nothing came back.
                            if (jsonObjects.Count == 0)
                            {
                                Toast.MakeText(this, "No Record Found", ToastLength.Short).Show();
                            }
                        });
                    }
                    catch (Exception)
                    {
                        RunOnUiThread(() =>
                        {
                            pbLoader.Visibility = ViewStates.Gone;
                            ShowAlert("An error occurred, please try again later");
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// AssignSiteButtonClickListener reopens this screen after an assignment, so this one is
        /// finished to avoid a duplicate on the back stack.
        /// </summary>
        private void BtnAssignSite_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(AssignSiteActivity));
            Finish();
        }

        /// <summary>
        /// ReOrderActivity reopens this screen after Done, so this one is finished as well.
        /// </summary>
        private void BtnReOrder_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(ReOrderActivity));
            Finish();
        }

        private void ShowAlert(string msg)
        {
            // The dialog has no buttons, so Back or a tap outside it dismisses it.
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }
}
