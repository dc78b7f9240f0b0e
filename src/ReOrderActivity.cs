/*
 * Lets the user drag the unchecked patrol sites of the current schedule into a new order and send
 * that order to the web service. GetCollection fills the static ResourceList from the
 * assigned_sites reply. OnCreate binds that list to a RecyclerView through ReOrderAdapters and
 * attaches an ItemTouchHelper for drags, which OnStartDrag can also start. btnDone_Click joins the
 * patrolsiteID values in their current list order, posts them to sort_sites, and on success closes
 * this screen and opens the sites list.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using TelbeRel.Classes;
using TelbeRel.Classes.ReorderListItems;
using Newtonsoft.Json;
using Android.Widget;
using System.Collections.ObjectModel;

namespace TelbeRel
{
    [Activity(Label = "ReOrderList")]
    public class ReOrderActivity : Activity, TelbeRel.Classes.ReorderListItems.IOnStartDragListener
    {


        Button btnDone;
        ItemTouchHelper _mItemTouchHelper;
        /// <summary>
        /// Static, so it outlives this instance. GetCollection replaces it with a new collection on
        /// every load, and btnDone_Click reads whatever order the drags have left in it.
        /// </summary>
        public static ObservableCollection<Site_Data> ResourceList;
        AndroidX.RecyclerView.Widget.RecyclerView _resourceReorderRecyclerView;
        Site_Data _sitedata;
        /// <summary>
        /// Comma-joined patrol site IDs from the latest Done tap; it is cleared again after a
        /// successful save.
        /// </summary>
        public string lstID;
        ProgressBar pbLoader;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.reorder_activity);
            btnDone = this.FindViewById<Button>(Resource.Id.btnDone);
            btnDone.Click += btnDone_Click;

            // GetCollection sends its web service call off the UI thread and fills the list
            // once the reply is in.
            GetCollection();
            pbLoader = (ProgressBar)FindViewById(Resource.Id.pbLoader);

            // GetCollection has to run first because it creates the collection this adapter wraps.
            // Rows added to it later reach the view through NotifyDataSetChanged.
            var ResourceAdapter = new ReOrderAdapters(ResourceList, this);

            _resourceReorderRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.resourceReorderRecyclerView);
            _resourceReorderRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            _resourceReorderRecyclerView.SetAdapter(ResourceAdapter);
            _resourceReorderRecyclerView.HasFixedSize = true; // to improve performance                                                               
            ItemTouchHelper.Callback callback = new SimpleItemTouchHelperCallback(ResourceAdapter);
            _mItemTouchHelper = new ItemTouchHelper(callback);
            _mItemTouchHelper.AttachToRecyclerView(_resourceReorderRecyclerView);
        }

        void btnDone_Click(object sender, EventArgs e)
        {
            // Rebuilt from scratch on every tap, so a failed save followed by a retry does not
            // append the IDs twice.
            lstID = "";
            foreach (var item in ResourceList)
            {
                lstID += item.patrolsiteID + ",";
            }
            if (!string.IsNullOrEmpty(lstID))
                lstID = lstID.TrimEnd(lstID[lstID.Length - 1]);
            try
            {
                string finalResult = string.Empty;
                // The service call runs off the UI thread, and the loader is posted back to the UI
                // thread before the request starts.
                var t = System.Threading.Tasks.Task.Run(() =>
                {

                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = Android.Views.ViewStates.Visible;
                    });
                    try
                    {
                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data["guard_id"] = Utility.GetPreferences("supervisorID");
                        data["patrol_site_ids"] = lstID;

                        string url = Utility.GetPreferences("wsspURL") + "sort_sites";
                        finalResult = Utility.RunWS(url, data);
                        var result = JsonConvert.DeserializeObject<JObject>(finalResult);

                        // Only a "True" status closes the screen and opens the sites list. Any
                        // other status hides the loader and shows the service's message.
                        if ((result["status"]).ToString() == "True")
                        {
                            RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = Android.Views.ViewStates.Gone;
                                Toast.MakeText(this, (result["msg"]).ToString(), ToastLength.Short).Show();
                                lstID = "";
                                // Closes this screen and opens the sites list in the same UI
                                // callback.
                                this.Finish();
                                this.StartActivity(typeof(PetroleumSitesActivity));
                            });
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = Android.Views.ViewStates.Gone;
                                Toast.MakeText(this, (result["msg"]).ToString(), ToastLength.Short).Show();
                            });
                        }
                    }
                    catch (Exception)
                    {
                        RunOnUiThread(() =>
                        {
                            pbLoader.Visibility = Android.Views.ViewStates.Gone;
                            Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                        });
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Starts a drag of the given row on the ItemTouchHelper. That helper only exists once
        /// OnCreate has set it up, so this must not be called earlier.
        /// </summary>
        public void OnStartDrag(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder)
        {
            _mItemTouchHelper.StartDrag(viewHolder);
        }
        public void GetCollection()
        {
            // A new, empty list replaces the old one before the request, so rows from an earlier
            // load do not stay in it.
            ResourceList = new ObservableCollection<Site_Data>();
            // The request runs off the UI thread; the rows are added on the UI thread, after
            // OnCreate has set the adapter over ResourceList.
            _ = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data["guard_id"] = Utility.GetPreferences("supervisorID");
                    data["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");
                    string URL = Utility.GetPreferences("wsspURL") + "assigned_sites";
                    string result = Utility.RunWS(URL, data);
                    // The reply has to be a JSON array of objects; any other shape throws and ends
                    // in the catch below.
                    List<JObject> resultData = JsonConvert.DeserializeObject<List<JObject>>(result);

                    if (resultData.Count == 0)
                    {
                        RunOnUiThread(() =>
                        {
                            this.btnDone.Visibility = Android.Views.ViewStates.Gone;
                            Toast.MakeText(this, "No Record Found", ToastLength.Short).Show();
                        });
                        return;
                    }
                    else
                    {
                        // Rows are added on the UI thread because the adapter is bound to this
                        // collection.
                        RunOnUiThread(() =>
                        {
                            int counter = 0;
                            foreach (JObject jo in resultData)
                            {
                                // Only sites with an empty checked_at are listed, so sites already
                                // checked stay out of the new order.
                                if (string.IsNullOrEmpty((jo["checked_at"]).ToString()))
                                {
                                    _sitedata = new Site_Data();
                                    _sitedata.siteName = (jo["site_name"]).ToString();
                                    _sitedata.patrolsiteID = (jo["patrol_site_id"]).ToString();

                                    ResourceList.Add(_sitedata);
                                }
                            }
                            _resourceReorderRecyclerView.GetAdapter().NotifyDataSetChanged();
                            // Done is shown only when at least one unchecked site was added. A
                            // reply where every site is checked gets the same "No Record Found" as
                            // an empty reply.
                            if (ResourceList.Count == 0)
                            {
                                this.btnDone.Visibility = Android.Views.ViewStates.Gone;
                                Toast.MakeText(this, "No Record Found", ToastLength.Short).Show();
                            }
                            else
                                this.btnDone.Visibility = Android.Views.ViewStates.Visible;
                        });
                    }

                }
                catch (Exception ex)
                {
                    RunOnUiThread(() =>
                    {
                        // The full exception text is shown rather than a fixed message.
                        Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                    });
                }
            });
        }

    }
}
