/*
 * Shows the sites returned by the "sites" web service for the stored supervisor and patrol
 * schedule as a list of names. OnCreate binds an AssignSiteAdapter to the tableItems list and then
 * calls AccessList. AccessList makes the request on a worker thread and hands each returned JSON
 * object to UpdateUI on the UI thread. UpdateUI appends a row to tableItems and records the site's
 * id and name in the shared Global.assignsitesdict under the row's position, so position n in the
 * list and key n in the dictionary describe the same site. A progress spinner is visible while the
 * request runs.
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
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Android.App.ActionBar;
using static Android.Icu.Text.CaseMap;
using TelbeRel.Classes;
using Android.Content;

namespace TelbeRel
{
    [Activity(Label = "AssignSiteActivity", ScreenOrientation = ScreenOrientation.Portrait)]

    public class AssignSiteActivity : Activity
    {
        ListView lvItems = null;
        AssignSiteAdapter adapter;
        /// <summary>
        /// The same list object is handed to the adapter in OnCreate; UpdateUI fills it one row at
        /// a time.
        /// </summary>
        List<AssignSiteItems> tableItems;
        ProgressBar pbLoader;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the layout resource
            SetContentView(Resource.Layout.activity_assignsite);

            pbLoader = FindViewById<ProgressBar>(Resource.Id.progress);

            lvItems = FindViewById<ListView>(Resource.Id.lstsites);

            tableItems = new List<AssignSiteItems>();
            adapter = new AssignSiteAdapter(this, tableItems);

            lvItems.Adapter = adapter;
            lvItems.ItemClick += LvItems_ItemClick;
            // Runs after the adapter is attached, so rows added by UpdateUI appear as they arrive.
            AccessList();
        }

        /// <summary>
        /// The service call runs on a worker thread; a failed call or a bad JSON reply is caught
        /// inside the task, which hides the spinner and shows an error.
        /// </summary>
        private void AccessList()
        {
            try
            {
                // Emptied synchronously here, so entries from an earlier load are gone even before
                // the reply arrives.
                Global.assignsitesdict.Clear();

                // The returned task is neither kept nor awaited; OnCreate returns at once while
                // the request continues.
                _ = Task.Run(() =>
                {
                    // The spinner can only be changed on the UI thread, so the worker posts the
                    // change.
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Visible;
                    });
                    
                    try
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                        parameters["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");


                        string finalUrl = Utility.GetPreferences("wsspURL") + "sites";
                        string result = Utility.RunWS(finalUrl, parameters);
                    
                        // Anything that is not a JSON array of objects throws here or on the Count
                        // check below, and ends up in the catch that shows the generic error.
                        var jsonObjects = JsonConvert.DeserializeObject<List<JObject>>(result);
                        tableItems.Clear();

                        // An empty array ends the load with a short message and leaves the list
                        // empty.
                        if (jsonObjects.Count == 0)
                        {

                            RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = ViewStates.Gone;

                                Toast.MakeText(this, "No Record Found", ToastLength.Short).Show();
                            });

                            return;
                        }

                        RunOnUiThread(() =>
                        {
                            // Cleared again right before refilling, because keys start from 0 on
                            // every load and Dictionary.Add throws on a key that is already
                            // present.
                            Global.assignsitesdict.Clear();

                            foreach (var obj in jsonObjects)
                            {
                                // The row's position is the count of rows already added, so a
                                // skipped reply object leaves no gap in the keys.
                                UpdateUI(tableItems.Count, obj);
                            }
                            pbLoader.Visibility = ViewStates.Gone;
                        });
                    }
                    catch (Exception)
                    {
                        RunOnUiThread(() =>
                        {
                            pbLoader.Visibility = ViewStates.Gone;
                            Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                        });
                    }

                });
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }

        private void LvItems_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
          
        }

        /// <summary>
        /// Returns false and asks the guard to clock in when no "siteName" preference is stored;
        /// returns true otherwise.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(Utility.GetPreferences("siteName")))
            {
                Toast.MakeText(this, "Please clock-in first to continue!", ToastLength.Short).Show();
                return false;
            }


            return true;
        }

        /// <summary>
        /// Builds one row from a reply object. Example: with two rows already listed, an object
        /// with site_id "17" and site_name "North Gate" is stored under key 2 and becomes the third
        /// row, headed "North Gate".
        /// </summary>
        private void UpdateUI(int i, JObject obj)
        {
            try
            {


                var item = new AssignSiteItems();
                var asitems = new AssignSite();

                // A missing "site_id" or "site_name" field throws here, the row is skipped and the
                // error is toasted; the caller then gives the next row this row's index.
                asitems.siteID = obj["site_id"].ToString();
                asitems.siteName = obj["site_name"].ToString();
                // Add throws if key i is already taken, which also skips this row; the clears in
                // AccessList keep keys unique within one load.
                Global.assignsitesdict.Add(i, asitems);

                item.Heading = obj["site_name"].ToString();
                tableItems.Add(item);
                adapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
            }
        }
    }
}
