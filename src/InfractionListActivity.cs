/*
 * Loads the infractions recorded for one site from the infractions endpoint and shows them in a
 * list. OnCreate reads the site id from the intent, binds an empty list to the adapter and calls
 * AccessList, which requests the data on a pool thread. Back on the UI thread, each JSON object
 * becomes two entries under the same index: an Infraction stored in Global.infractiondict and a
 * row item in tableItems, which the adapter displays. The Add button passes the site id on to
 * AddInfractionActivity and finishes this screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelbeRel.Classes;
using TelbeRel.Classes.InfractionList;

namespace TelbeRel
{
    /// <summary>
    /// The site's infractions, kept in Global.infractiondict by row for the edit and delete
    /// buttons; Add opens AddInfractionActivity for the same site.
    /// </summary>
    [Activity(Label = "InfractionListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InfractionListActivity : Activity
    {
        ListView lvItems;
        InfractionListAdapter adapter;
        List<InfractionListItems> tableItems;
        ProgressBar pbLoader;
        /// <summary>
        /// Null when the intent carries no SiteID; it is then sent as site_id and passed on to
        /// AddInfractionActivity serialized as JSON null.
        /// </summary>
        string sid;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_infractionlist);

            pbLoader = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            lvItems = FindViewById<ListView>(Resource.Id.lstInfractions);
            Button btnAddInfraction = FindViewById<Button>(Resource.Id.btnAddInfraction);
            btnAddInfraction.Click += BtnAddInfraction_Click;

            if (Intent.HasExtra("SiteID"))
            {
                sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
            }

            // tableItems is the adapter's own list, so later loads refill it in place and call
            // NotifyDataSetChanged instead of replacing it.
            tableItems = new List<InfractionListItems>();
            adapter = new InfractionListAdapter(this, tableItems);
            lvItems.Adapter = adapter;

            AccessList();
        }

        private void AccessList()
        {
            // Cleared before the request as well, so the dictionary holds no entries from an
            // earlier load while the request runs.
            Global.infractiondict.Clear();

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            parameters["site_id"] = sid;

            Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "infractions";
                    string result = Utility.RunWS(url, parameters);
                    List<JObject> jsonObjects = JsonConvert.DeserializeObject<List<JObject>>(result);

                    RunOnUiThread(() =>
                    {
                        // Cleared again just before the refill because Dictionary.Add throws on a
                        // key already present; the keys restart at 0.
                        Global.infractiondict.Clear();
                        tableItems.Clear();

                        // Row i of the list is Global.infractiondict[i].
                        int i = 0;
                        foreach (JObject obj in jsonObjects)
                        {
                            Infraction inf = new Infraction();
                            inf.infracttionID = obj["infraction_id"].ToString();
                            inf.guardID = obj["guard_id"].ToString();
                            inf.guardName = obj["guard_name"].ToString();
                            inf.infraction = obj["infraction"].ToString();
                            inf.comments = obj["comments"].ToString();
                            inf.siteID = obj["site_id"].ToString();
                            Global.infractiondict.Add(i, inf);

                            InfractionListItems item = new InfractionListItems();
                            item.infractionID = inf.infracttionID;
                            item.Heading = inf.guardName;
                            item.Subheading1 = inf.infraction;
                            // The date goes only into the row's second subheading; the Infraction
                            // object keeps no date.
                            item.Subheading2 = obj["date"].ToString();
                            tableItems.Add(item);
                            i++;
                        }
                        adapter.NotifyDataSetChanged();
                        // The loader is hidden once the list is filled, whether or not any rows
                        // came back.
                        pbLoader.Visibility = ViewStates.Gone;

                        // An empty array still clears the list, then shows this toast.
                        if (jsonObjects.Count == 0)
                        {
                            Toast.MakeText(this, "No Record Found", ToastLength.Short).Show();
                        }
                    });
                }
                catch (Exception)
                {
                    // Reached when the request fails or the reply cannot be parsed as a JSON
                    // array; the dictionary stays empty from the clear at the start.
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Gone;
                        Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                    });
                }
            });
        }

        private void BtnAddInfraction_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AddInfractionActivity));
            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
            // AddInfractionActivity opens a fresh list when it is done, so this one is finished.
            Finish();
            StartActivity(intent);
        }
    }
}
