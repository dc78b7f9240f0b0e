/*
 * Handles a site row's check-in button. After a two-second click guard it shows the shared
 * spinner, reads the device position, and checks in only when the site's stored check-in time is
 * empty or earlier than the current time in the configured time zone. The check-in request goes to
 * the web service on a background task. On a status other than "False" it uploads the buffered
 * coordinate trail in chunks of 500, swaps the clicked row's buttons, and stores the site in
 * preferences. UI changes from background work are posted back through RunOnUiThread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using TelbeRel.Classes.AccessSites;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TelbeRel.Classes.ListViewButtonClick
{
    class SiteCheckinButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private Activity activity;
        /// <summary>
        /// Index into Global.dict for this row's site, fixed when the listener is built.
        /// </summary>
        private int position;
        private SiteAdapter siteadapter;
        private string m_Latitude;
        private string m_Longitude;
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted click. Starting at 0 lets the first
        /// click through.
        /// </summary>
        private long LastButtonClickTime;
        /// <summary>
        /// Parent of the clicked button, captured in OnClick so that Checkinn can later toggle that
        /// row's controls.
        /// </summary>
        private View row;

        public SiteCheckinButtonClickListener(Activity activity, int id, SiteAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.siteadapter = avd;
            LastButtonClickTime = 0;
        }
        public void OnClick(View v)
        {
            #region For prevent multiple click
            // Clicks arriving within 2000 ms of the last accepted one are dropped. For example,
            // clicks at 10000 and 11500 ms keep only the first. A dropped click does not move the
            // timer.
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000) return;
            LastButtonClickTime = SystemClock.ElapsedRealtime();
            #endregion
            // The button's direct parent is treated as the row whose check-in controls get swapped
            // after a successful check-in.
            row = (View)v.Parent;

            activity.RunOnUiThread(() =>
            {
                // Show spinner until location is found
                activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Visible;
            });

            // FetchLocation runs asynchronously. It either hands the coordinates to Checkinn or
            // hides the spinner and reports why it could not.
            FetchLocation();
        }
        /// <summary>
        /// Builds and shows a plain message dialog with no buttons. Background callers wrap it in
        /// RunOnUiThread because dialogs must be shown on the UI thread.
        /// </summary>
        private void ShowAlert(string msg)
        {
            AlertDialog alert = new AlertDialog.Builder(activity).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
        /// <summary>
        /// Reads the site's record from Global.dict and decides whether check-in is allowed. It
        /// then starts the check-in request without waiting for it, so the method returns at once.
        /// </summary>
        void Checkinn(string lat , string lng)
        {
            string sid = Global.dict[position].siteID;
            string psid = Global.dict[position].patrolsiteID;
            string e = Global.dict[position].site_sos;
            string slat = Global.dict[position].siteLatitude;
            string slng = Global.dict[position].siteLongitude;
            string sradius = Global.dict[position].siteRadius;
            string srpt = Global.dict[position].reportrequired;
            string checkin_datetime = Global.dict[position].checkin_datetime;
            DateTime? nowcheckintime = null;
            var currentTime = String.Empty;
            var phone = String.Empty;
            // A stored check-in time has its slashes replaced by dashes and is parsed with the
            // current culture. An empty value leaves nowcheckintime null.
            if (!string.IsNullOrEmpty(checkin_datetime))
            {
                phone = Global.dict[position].checkin_datetime;
                nowcheckintime = Convert.ToDateTime(phone.Replace("/", "-"));
            }


            // The current time is taken in the time zone id stored under "timezone", turned into a
            // string and reparsed the same way as the stored time. Both values therefore pass
            // through the same string handling before they are compared. An unknown id makes
            // FindSystemTimeZoneById throw, and that exception surfaces in FetchLocation's catch.
            var timezone = Utility.GetPreferences("timezone");

            var TimeZone1 = TimeZoneInfo.ConvertTime(DateTime.Now, TimeZoneInfo.FindSystemTimeZoneById(timezone));
            currentTime = TimeZone1.ToString();

            var nowcurrentTime = Convert.ToDateTime(currentTime.Replace("/", "-"));

            // Check-in goes ahead when no time is stored (a null DateTime? gives an empty
            // ToString) or when the stored time is already past. A stored time in the future leads
            // to the refusal toast instead.
            if (string.IsNullOrEmpty(nowcheckintime.ToString()) || nowcheckintime < nowcurrentTime)
            {
                try
                {
                    #region async

                    string finalResult = string.Empty;

                    Dictionary<string, string> parameters = new Dictionary<string, string>();

                    // Form fields for site_check_in. guard_id is read from the supervisorID
                    // preference, and the distance is written with the invariant culture so it
                    // always uses a '.' decimal separator.
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                    parameters["patrol_schedule_id"] = Utility.GetPreferences("petrolScheduleID");
                    parameters["patrol_site_id"] = psid;
                    parameters["distance_covered"] = Utility.distance.ToString(CultureInfo.InvariantCulture);
                    parameters["site_id"] = sid;
                    parameters["lat"] = lat;
                    parameters["lng"] = lng;
                    parameters["sos"] = e;

                    // The web call runs on a thread-pool task that is not awaited. The surrounding
                    // catch only sees exceptions raised while the task is being created, not those
                    // thrown inside it.
                    var myTask = Task.Run(() =>
                    {
                        try
                        {
                            var url = Utility.GetPreferences("wsspURL") + "site_check_in";


                            finalResult = Utility.RunWS(url, parameters);

                            var result = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(finalResult);

                            if (result != null)
                            {
                                // SiteReport is set from the site's reportrequired flag before the
                                // status is checked, so it changes even when the server refuses
                                // the check-in.
                                if (srpt == "1")
                                    Utility.SiteReport = true;
                                else
                                    Utility.SiteReport = false;

                                // A missing msg or status key makes the JObject indexer return
                                // null, so ToString throws and control lands in the catch below.
                                var message = result["msg"].ToString();
                                var status = result["status"].ToString();
                                this.activity.RunOnUiThread(() =>
                                {

                                    // Any status other than the exact string "False" counts as
                                    // success.
                                    if (status != "False")
                                    {
                                        {
                                            // For sending cordinates data to server
                                            var pendingCordinates = Utility.cordinatesdata;
                                            // The coordinate buffer was copied into
                                            // pendingCordinates before Utility.cordinatesdata is
                                            // reset further down. The upload therefore sends the
                                            // points gathered up to this moment.
                                            var cordinUPload = Task.Run(() =>
                                            {
                                                // Points are '|'-separated entries. An empty buffer
                                                // splits into one empty entry, so a single key c0 is
                                                // still sent.
                                                string[] arr = pendingCordinates.Split('|');
                                                int chunkSize = 500;

                                                var currentChunk = new List<string>();
                                                // Pass the chunk of data
                                                Dictionary<string, string> cordinatesparameters = new Dictionary<string, string>();
                                                int count = 0;
                                                int num = 0;
                                                var s = "c" + num;
                                                foreach (var item in arr)
                                                {
                                                    count++;
                                                    currentChunk.Add(item);

                                                    // Entries are grouped under keys c0, c1, and so on,
                                                    // 500 to a key. For example, 1203 entries give c0
                                                    // and c1 with 500 each from the loop, and c2 with
                                                    // 203 from the tail block.
                                                    if (count % chunkSize == 0)
                                                    {
                                                        var deepClonedChunk = Utility.DeepClone(currentChunk);
                                                        // Each full chunk is stored as a JSON array string
                                                        // before the list is cleared and reused for the next
                                                        // chunk.
                                                        var json = JsonConvert.SerializeObject(deepClonedChunk);
                                                        cordinatesparameters[s] = json;
                                                        currentChunk.Clear();
                                                        num++;
                                                        s = "c" + num;
                                                    }
                                                }
                                                // Leftover entries short of a full chunk go under
                                                // the current key. With an exact multiple of 500
                                                // entries, no extra key is added.
                                                if (currentChunk.Count > 0)
                                                {
                                                    var json = JsonConvert.SerializeObject(currentChunk);
                                                    cordinatesparameters[s] = json;
                                                }


                                                try
                                                {

                                                    // guard_id and patrol_site_id go into the same
                                                    // dictionary as the chunk keys, so all of them
                                                    // travel in one request.
                                                    cordinatesparameters["guard_id"] = Utility.GetPreferences("supervisorID");
                                                    cordinatesparameters["patrol_site_id"] = psid;

                                                    // A further unawaited task posts the chunks to
                                                    // save_checkin_coordinates. Only a "False" status is
                                                    // shown, as a toast. Exceptions inside this task
                                                    // show the generic alert.
                                                    var cordinatesTask = Task.Run(() =>
                                                    {
                                                        try
                                                        {
                                                            var cordinatesurl = Utility.GetPreferences("wsspURL") + "save_checkin_coordinates";


                                                            finalResult = Utility.RunWS(cordinatesurl, cordinatesparameters);

                                                            var cordinatesresult = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(finalResult);

                                                            if (cordinatesresult != null)
                                                            {
                                                                var cordinatesmessage = cordinatesresult["msg"].ToString();
                                                                var cordinatesstatus = cordinatesresult["status"].ToString();
                                                                this.activity.RunOnUiThread(() =>
                                                                {
                                                                    if (cordinatesstatus == "False")
                                                                    {
                                                                        Toast.MakeText(activity, cordinatesmessage, ToastLength.Long).Show();
                                                                    }
                                                                });
                                                            }


                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            this.activity.RunOnUiThread(() =>
                                                            {
                                                                ShowAlert("An error occurred, please try again later");
                                                            });
                                                        }
                                                    });



                                                }
                                                catch (Exception ex)
                                                {
                                                    this.activity.RunOnUiThread(() =>
                                                    {
                                                        Toast.MakeText(activity, ex.ToString(), ToastLength.Long).Show();
                                                    });
                                                }



                                            });
                                        }


                                        // Swaps the clicked row's check-in controls for its on-site controls and
                                        // hides the spinner shown in OnClick.
                                        row.FindViewById<Button>(Resource.Id.btn_check_in).Visibility = ViewStates.Gone;
                                        row.FindViewById<TextView>(Resource.Id.tw_waiting).Visibility = ViewStates.Gone;
                                        row.FindViewById<Button>(Resource.Id.btn_done).Visibility = ViewStates.Visible;
                                        row.FindViewById<Button>(Resource.Id.buttonSMSCheck).Visibility = ViewStates.Visible;
                                        row.FindViewById<LinearLayout>(Resource.Id.linearLayout3).Visibility = ViewStates.Visible;
                                        activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;


                                        // Stores the checked-in site's id, its patrol site id, the
                                        // "in" status, and the site's latitude, longitude and
                                        // radius in preferences.
                                        Utility.SetPreferences("siteID", sid);
                                        Utility.SetPreferences("Patrol_siteID", psid);
                                        Utility.SetPreferences("checkinStatus", "in");

                                        Utility.SetPreferences("sitecurrentlat", slat);
                                        Utility.SetPreferences("sitecurrentlng", slng);
                                        Utility.SetPreferences("siteradius", sradius);

                                        // The coordinate buffer is emptied once check-in succeeds.
                                        // The upload works from the copy taken earlier.
                                        Utility.cordinatesdata = "";

                                        Toast.MakeText(activity, message, ToastLength.Long).Show();

                                    }
                                    else
                                    {
                                        // On a refusal the row keeps its check-in controls. Only
                                        // the spinner is hidden and the server's message is shown.
                                        activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;

                                        Toast.MakeText(activity, message, ToastLength.Long).Show();
                                    }


                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // Network, parsing and missing-key failures inside the check-in task
                            // hide the spinner and show a generic alert.
                            this.activity.RunOnUiThread(() =>
                            {
                                activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;
                                ShowAlert("An error occurred, please try again later");
                            });
                        }


                    });

                    #endregion
                }
                catch (Exception ex)
                {
                    this.activity.RunOnUiThread(() =>
                    {
                        Toast.MakeText(activity, ex.ToString(), ToastLength.Long).Show();
                    });
                }
                

            }
            else
            {
                // Blocked by the time check, so no request is sent.
                activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;

                Toast.MakeText(activity, "You are not allowed to check-in at this time", ToastLength.Long).Show();

            }


        }
        /// <summary>
        /// Declared async void, so any exception not caught inside cannot reach OnClick. Each
        /// branch below reports its own outcome to the user.
        /// </summary>
        private async void FetchLocation()
         {
                try
                {
                    var locator = CrossGeolocator.Current;
                    // Accuracy target passed to the geolocator plugin, in metres.
                    locator.DesiredAccuracy = 90;
                    // Availability covers hardware and permission. The enabled check covers
                    // whether location is switched on. Each negative branch shows its own message
                    // and hides the spinner.
                    if (locator.IsGeolocationAvailable)
                    {
                        if (locator.IsGeolocationEnabled)
                        {
                            try
                            {
                                // Get the location
                                Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                                // Coordinates are formatted with a '.' decimal separator, whatever
                                // the culture. A 10-second timeout or any other failure above lands
                                // in the catch below.
                                Checkinn(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture));
                            }
                            catch (Exception ex)
                            {
                                Toast.MakeText(activity, "Your location could not be determined, please try again", ToastLength.Long).Show();
                                activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;
                            }

                            
                        }
                        else
                        {
                            Utility.DisplayMessage(activity, "Please turn on your mobile phone's GPS to continue.");

                            // Hide the spinner as there was an error
                            activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        Utility.DisplayMessage(activity, "This device does not have any GPS or enough permissions to use it.");

                        // Hide the spinner as there was an error
                        activity.FindViewById<ProgressBar>(Resource.Id.progressbar_loading).Visibility = ViewStates.Gone;
                    }
                }
                catch (Exception ex)
                {
                    // The outermost catch shows the raw exception text as a toast.
                    Toast.MakeText(activity, ex.ToString(), ToastLength.Long).Show();
                }
        }
    }
}
