/*
 * Defines click listeners for buttons in list rows. Each listener keeps its activity and row
 * position, ignores repeat clicks inside a time window measured with SystemClock.ElapsedRealtime,
 * and reads the row's data from a Global dictionary by position. The site action listener stores
 * the site IDs in preferences and opens a popup that starts either the infraction list or the
 * guard tour, passing the IDs as JSON. The assign listener posts guard, schedule and site to
 * assign_site on a background task, then shows the reply on the UI thread and restarts
 * PetroleumSitesActivity. The infraction listener passes the selected Infraction as JSON to
 * AddInfractionActivity.
 */
using Android.App;
using Android.Content;
using Android.Views;
using System;
using System.Collections.Generic;

using Android.Widget;
using Newtonsoft.Json;
using Android.Locations;

using System.Net.Http;
using Newtonsoft.Json.Linq;

using System.Threading.Tasks;
using Android.OS;

namespace TelbeRel.Classes.ListViewButtonClick
{
    class ActionButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        Activity activity;
        int position;
        AccessSites.SiteAdapter siteadapter;

        /// <summary>
        /// Holds the elapsed realtime, in milliseconds, of the last accepted click. Starting at 0
        /// lets the first click through once the device has been up for more than 2 seconds.
        /// </summary>
        private long LastButtonClickTime = 0;

        public ActionButtonClickListener(Activity activity, int id, AccessSites.SiteAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.siteadapter = avd;
            this.LastButtonClickTime = 0;
        }

        public void OnClick(View v)
        {
            // ElapsedRealtime keeps counting during sleep and ignores wall-clock changes. Example:
            // clicks at 10,000 and 11,500 ms; the second is ignored because 1,500 < 2,000.
            if (SystemClock.ElapsedRealtime() - this.LastButtonClickTime < 2000)
            { return; }
            this.LastButtonClickTime = SystemClock.ElapsedRealtime();

            // The Dictionary indexer throws KeyNotFoundException if Global.dict has no entry for
            // this position, so the dictionary must be filled with keys that match adapter
            // positions.
            var sid = Global.dict[this.position].siteID;
            var psid = Global.dict[this.position].patrolsiteID;
            // Preferences are written before the menu opens, so they hold this site even if the
            // menu is dismissed without a choice.
            Utility.SetPreferences("siteID", sid);
            Utility.SetPreferences("Patrol_siteID", psid);


            PopupMenu popupMenu = new PopupMenu(this.activity, v);
            popupMenu.Inflate(Resource.Menu.action_menu_supervisor);
            popupMenu.MenuItemClick += (s1, arg1) =>
            {
                // Items are matched by their displayed title, so renaming a title in
                // action_menu_supervisor stops its branch from running.
                if (arg1.Item.TitleFormatted.ToString() == "Complain")
                {
                    Intent intent = new Intent(this.activity, typeof(InfractionListActivity));
                    // IDs are JSON-encoded, so the ID 12 arrives as the text "\"12\"" and the
                    // receiving activity must deserialize it.
                    intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                    intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));

                    this.activity.StartActivity(intent);
                }

                if (arg1.Item.TitleFormatted.ToString() == "Guard Tour")
                {

                    Intent intent = new Intent(this.activity, typeof(DashboardGuardTourActivity));
                    intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                    intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));

                    this.activity.StartActivity(intent);
                }
            };
            popupMenu.DismissEvent += (s2, arg2) =>
            {
                Console.WriteLine("menu dismissed");
            };
            popupMenu.Show();
        }
    }

    class AssignSiteButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        Activity activity;
        int position;
        AssignSiteAdapter assignsiteadapter;
        private long LastButtonClickTime = 0;

        public AssignSiteButtonClickListener(Activity activity, int id, AssignSiteAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.assignsiteadapter = avd;
            this.LastButtonClickTime = 0;
        }

        public void OnClick(View v)
        {
            // The 5000 ms window means a second tap within 5 seconds cannot send another
            // assign_site request.
            if (SystemClock.ElapsedRealtime() - this.LastButtonClickTime < 5000)
            { return; }
            this.LastButtonClickTime = SystemClock.ElapsedRealtime();

            // Throws KeyNotFoundException if assignsitesdict has no key for this position.
            var sid = Global.assignsitesdict[this.position].siteID;

            try
            {
                var result = string.Empty;
                var finalResult = string.Empty;

                var parameters = new Dictionary<string, string>();
                parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                parameters["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");
                parameters["site_id"] = sid;

                // RunWS runs off the UI thread, and every UI call afterwards goes through
                // RunOnUiThread. The outer catch covers only the steps before Task.Run returns.
                System.Threading.Tasks.Task ReturnChecked = System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        var serverAPIURL = Utility.GetPreferences("wsspURL") + "assign_site";
                        finalResult = Utility.RunWS(serverAPIURL, parameters);
                        JObject jobj = JsonConvert.DeserializeObject<JObject>(finalResult);

                        // If the reply parses to null, for example from an empty body, nothing is
                        // shown and the screen stays as it is.
                        if (jobj != null)
                        {
                            // A reply with no msg key makes jobj["msg"] null, so ToString throws
                            // and the catch below shows the generic alert.
                            var message = jobj["msg"].ToString();
                            this.activity.RunOnUiThread(() =>
                            {
                                Toast.MakeText(this.activity, message, ToastLength.Long).Show();

                                // Starting PetroleumSitesActivity and then finishing this activity
                                // reloads the site list instead of changing the adapter in place.
                                this.activity.StartActivity(typeof(PetroleumSitesActivity));
                                this.activity.Finish();
                            });
                        }
                    }
                    catch (System.Exception)
                    {
                        this.activity.RunOnUiThread(() =>
                        {
                            ShowAlert("An error occurred, please try again later");
                        });
                    }
                });
            }
            catch (System.Exception ex)
            {
                this.activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(this.activity, ex.ToString(), ToastLength.Long).Show();
                });
            }
        }

        /// <summary>
        /// Shows a dialog with only a message and no buttons; by default it closes on back or on a
        /// touch outside it.
        /// </summary>
        private void ShowAlert(string msg)
        {
            AlertDialog alert = new AlertDialog.Builder(this.activity).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }

    class EditInfractionButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        Activity activity;
        int position;
        InfractionList.InfractionListAdapter infractionadapter;

        private long LastButtonClickTime = 0;

        public EditInfractionButtonClickListener(Activity activity, int id, InfractionList.InfractionListAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.infractionadapter = avd;
            this.LastButtonClickTime = 0;
        }

        public void OnClick(View v)
        {
            if (SystemClock.ElapsedRealtime() - this.LastButtonClickTime < 2000)
            { return; }
            this.LastButtonClickTime = SystemClock.ElapsedRealtime();

            // Throws KeyNotFoundException if infractiondict has no key for this position.
            Infraction inf = Global.infractiondict[this.position];

            Intent intent = new Intent(this.activity, typeof(AddInfractionActivity));
            intent.PutExtra("InfractionObj", JsonConvert.SerializeObject(inf));

            // The list activity is finished before the edit screen starts, so leaving
            // AddInfractionActivity does not return to this list.
            this.activity.Finish();
            this.activity.StartActivity(intent);
        }
    }
}
