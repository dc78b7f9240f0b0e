/*
 * Main screen after login. It wires the tile buttons and labels to handlers that open other
 * screens or call web service endpoints built from the wsspURL preference, and on creation it
 * fetches missing settings into preferences. Shared preferences are the state everything shares:
 * handlers and timers read keys such as loginStatus, gps, data, siteID and petrolScheduleID, and
 * fetched values are written back so later runs skip the call. Two one-second timers refresh the
 * distance label and retry starting location updates until the bound LocationUpdatesService is
 * available. OnStart binds that service and OnStop unbinds it, while OnResume and OnPause pair the
 * local broadcast receiver.
 */
using Android.App;
using Android.OS;
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Firebase.Database;
using System.Collections.Generic;
using Newtonsoft.Json;
using Firebase.Iid;
using Android.Preferences;
using Android.Content.PM;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Android;
using System.Threading.Tasks;
using Firebase;
using Xamarin.Essentials;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Java.Util;
using Plugin.Battery.Abstractions;
using Plugin.Battery;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using static Android.Manifest;
using AndroidX.LocalBroadcastManager.Content;
using TelbeRel.Firebase_EventLiseners;

namespace TelbeRel
{
    /// <summary>
    /// Fixed to portrait, so turning the device does not recreate the activity and rerun OnCreate
    /// with its timers and fetches.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DashboardActivity : Activity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Carries the new connection state to handlers of the ConnectivityChangedEventHandler
        /// delegate declared below.
        /// </summary>
        public class ConnectivityChangedEventArgs : EventArgs
        {
            public bool IsConnected { get; set; }
        }

        public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
        DateTime dt;
        TimeSpan tsDiff;
        /// <summary>
        /// Drives Timer_Elapsed every second; System.Timers raises Elapsed on a thread-pool thread,
        /// so UI work inside it is posted with RunOnUiThread.
        /// </summary>
        System.Timers.Timer timer;
        System.Timers.Timer distancetimer;
        /// <summary>
        /// Retries RequestLocationUpdates each second; TimerResumeFS_Elapsed stops it after the
        /// first request made while logged in and bound.
        /// </summary>
        System.Timers.Timer timerResumeFS;
        int millisecond = 1;

        int hours, mins, secs;
        TextView txtDistance;

        ProgressBar pbloader;
        const string Tag = "DashboardActivity";

        /// <summary>
        /// Used both to create the channel in OnCreate and in GetNotification, so the notification
        /// lands in the channel this activity created.
        /// </summary>
        string ChannelId = Utility.CHANNEL_ID;

        /// <summary>
        /// Registered with LocalBroadcastManager in OnResume only when location permission is
        /// granted, and unregistered in OnPause.
        /// </summary>
        private MyReceiver myReceiver;

        /// <summary>
        /// SystemClock.ElapsedRealtime value in milliseconds of the last accepted patrol schedule
        /// click; since that clock counts from boot, 0 lets the first click through.
        /// </summary>
        long LastButtonClickTime = 0;

        /// <summary>
        /// Static, so every instance of this activity shares one binding; set by
        /// CustomServiceConnection and null until the bind in OnStart completes.
        /// </summary>
        public static LocationUpdatesService Service;
        /// <summary>
        /// True between OnServiceConnected and either OnServiceDisconnected or the unbind in
        /// OnStop; OnStop reads it to decide whether to unbind.
        /// </summary>
        public static bool Bound;
        NotificationManager NotificationManager;
        private CustomServiceConnection ServiceConnection;

        private event ConnectivityChangedEventHandler ConnectivityChanged;
        /// <summary>
        /// Kept in a field so OnDestroy can remove the very delegate instance that was added; a
        /// lambda written inline could not be unsubscribed.
        /// </summary>
        private EventHandler<Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs> ConnectivityChangedHandler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Both objects must exist before OnStart binds with ServiceConnection and OnResume
            // registers myReceiver, which run after OnCreate.
            myReceiver = new MyReceiver() { Context = this };
            ServiceConnection = new CustomServiceConnection() { Activity = this };

            SetContentView(Resource.Layout.Dashboard);

            // Starting LoginActivity does not end this method, so the rest of OnCreate still runs
            // and this activity stays underneath.
            if (string.IsNullOrEmpty(Utility.GetPreferences("pin")))
            {
                Toast.MakeText(this, "Invalid pin, please re-enter!", ToastLength.Long).Show();
                StartActivity(typeof(LoginActivity));
            }
            // SetFirebaseProject makes its web call on the calling thread, so its Firebase
            // settings are in preferences before SetFirebaseToken reads them; the other setup
            // calls run in Task.Run and finish later in any order.
            SetFirebaseProject();
            GetTimeZone();
            SetFirebaseClientKey();
            SetPetrolingSchedule();
            SetFirebaseToken();
            LastButtonClickTime = 0;
            DownloadFTPSettings();

            // Each tile has an image button and a text label bound to the same handler, so tapping
            // either does the same thing.
            var btnAttendance = FindViewById<ImageButton>(Resource.Id.btnAttendance);
            btnAttendance.Click += BtnAttendance_Click;

            var txtAttendance = FindViewById<TextView>(Resource.Id.txtAttendance);
            txtAttendance.Click += BtnAttendance_Click;

            var btnLocationAttendance = FindViewById<ImageButton>(Resource.Id.btnLocationAttendance);
            btnLocationAttendance.Click += BtnLocationAttendance_Click;

            var txtLocationAttendance = FindViewById<TextView>(Resource.Id.txtLocationAttendance);
            txtLocationAttendance.Click += BtnLocationAttendance_Click;

            var btnPetrolingSchedule = FindViewById<ImageButton>(Resource.Id.btnPetrolingSchedule);
            btnPetrolingSchedule.Click += BtnPetrolingSchedule_Click;

            var txtPetrolingSchedule = FindViewById<TextView>(Resource.Id.txtPetrolingSchedule);
            txtPetrolingSchedule.Click += BtnPetrolingSchedule_Click;

            var btnWriteNFC = FindViewById<ImageButton>(Resource.Id.btnWriteNFC);
            btnWriteNFC.Click += BtnWriteNFC_Click;

            var txtWriteNFC = FindViewById<TextView>(Resource.Id.txtWriteNFC);
            txtWriteNFC.Click += BtnWriteNFC_Click;

            var btnSos = FindViewById<ImageButton>(Resource.Id.btnSOS);
            btnSos.Click += BtnSos_Click;

            var txtSos = FindViewById<TextView>(Resource.Id.txtSos);
            txtSos.Click += BtnSos_Click;

            var btnLogout = FindViewById<ImageButton>(Resource.Id.btnLogout);
            btnLogout.Click += btnLogout_Click;

            var txtLogout = FindViewById<TextView>(Resource.Id.txtLogout);
            txtLogout.Click += btnLogout_Click;

            txtDistance = FindViewById<TextView>(Resource.Id.txtDistance);

            pbloader = FindViewById<ProgressBar>(Resource.Id.pbloader);


            // On Android 8 and later a notification must name a channel; creating a channel whose
            // id already exists does not make a second one, so repeating this on each OnCreate is
            // harmless.
            NotificationManager = (NotificationManager)GetSystemService(NotificationService);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Create the NotificationChannel
                string name = GetString(Resource.String.app_name);
                var mChannel = new NotificationChannel(ChannelId, name, NotificationImportance.Default);
                NotificationManager.CreateNotificationChannel(mChannel);
            }

            // Runs on every data connection change. On reconnect, the gap between the stored off
            // and on times is logged first, then both stamps are reset to MinValue so the next
            // outage is measured from scratch. Resetting before LogMins would lose the gap. The
            // handler is removed in OnDestroy, so a Dashboard opened again does not log twice.
            ConnectivityChangedHandler = async (sender, args) =>
            {
                if (args.IsConnected)
                {
                    Utility.dataOnDateTime = DateTime.Now;
                    Utility.SetPreferences("data", "on");
                    Utility.LogMins(Utility.dataOnDateTime, Utility.dataOffDateTime);
                    Utility.dataOnDateTime = DateTime.MinValue;
                    Utility.dataOffDateTime = DateTime.MinValue;
                    Utility.LogEvent(Utility.ApplicationEvents.DATA_ON);
                }
                else
                {
                    Utility.dataOffDateTime = DateTime.Now;
                    Utility.SetPreferences("data", "off");
                    Utility.LogEvent(Utility.ApplicationEvents.DATA_OFF);
                    Utility.CreateLocalNotification(this, "Distance Calculation STOPPED, Location not detected, Turn ON your Data");
                }
            };
            // Subscribed once per OnCreate and removed in OnDestroy, which keeps one handler per
            // live Dashboard.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnectivityChangedHandler;

            try
            {
                // Only when no LocationUpdatesService is running is this treated as a fresh app
                // start; with the service still alive the stored times are left alone.
                if (!IsServiceRunning(typeof(LocationUpdatesService)))
                {
                    Utility.SetPreferences("appStartDatetime", DateTime.Now.ToString());
                    if (!String.IsNullOrEmpty(Utility.GetPreferences("appFirstStartDatetime")))
                    {
                        // Convert.ToDateTime parses with the current culture, matching the
                        // DateTime.ToString used to store these stamps; a parse failure jumps to
                        // the catch and skips every later step in this block.
                        Utility.SetClockInDateTime(Convert.ToDateTime(Utility.GetPreferences("appFirstStartDatetime")));
                    }
                    if (!string.IsNullOrEmpty(Utility.GetPreferences("deductSecs")))
                    {
                        int deductSecs;
                        // TryParse leaves 0 on bad text, so malformed, zero or negative values are
                        // not added to Utility.deductSecs.
                        int.TryParse(Utility.GetPreferences("deductSecs"), out deductSecs);
                        if (deductSecs > 0)
                        {
                            Utility.deductSecs.Add(deductSecs);
                        }
                    }
                    if (!String.IsNullOrEmpty(Utility.GetPreferences("appTerminatedDatetime")))
                    {
                        // appStartDatetime was written just above, so this logs the gap from the
                        // stored termination time to now, passing the start as the first argument
                        // the same way the reconnect handler passes the on time first.
                        Utility.LogMins(Convert.ToDateTime(Utility.GetPreferences("appStartDatetime")), Convert.ToDateTime(Utility.GetPreferences("appTerminatedDatetime")));

                    }
                }
            }
            catch (Exception e)
            {

            }

            // Runs for the life of the activity; only the exception path in Timer_Elapsed disables
            // it.
            timer = new System.Timers.Timer();
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;
            timer.Start();

            timerResumeFS = new System.Timers.Timer();
            timerResumeFS.Interval = 1000;
            timerResumeFS.Elapsed += TimerResumeFS_Elapsed;
            timerResumeFS.Start();
        }

        /// <summary>
        /// Each tick, when loginStatus is in and the service is bound, posts RequestLocationUpdates
        /// to the UI thread and stops the timer; while logged in but unbound it toasts every
        /// second, and while logged out it does nothing and keeps ticking.
        /// </summary>
        private void TimerResumeFS_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (Utility.GetPreferences("loginStatus") == "in")
                {
                    if (Service != null)
                    {
                        // RequestLocationUpdates is posted to the UI thread because this handler
                        // runs on a timer thread.
                        RunOnUiThread(() =>
                        {
                            Service.RequestLocationUpdates();
                        });
                        timerResumeFS.Stop();
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "FS Service not assigned", ToastLength.Short).Show();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors only produce a toast; the timer keeps running and retries on the next
                // tick.
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Exception:" + ex.ToString(), ToastLength.Long).Show();
                });
            }
        }

        private void TxtTimer_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the distance label each second and rebuilds the location listener when
        /// DeviceStatus is set.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                string LoginStatus = Utility.GetPreferences("loginStatus");
                string GPSStatus = Utility.GetPreferences("gps");
                string DataStatus = Utility.GetPreferences("data");
                string CheckInStatus = Utility.GetPreferences("checkinStatus");

                // The distance is shown only when logged in and neither gps nor data is stored as
                // off; an unset gps or data value counts as on.
                if (Utility.GetPreferences("loginStatus") == "in" && Utility.GetPreferences("gps") != "off" && Utility.GetPreferences("data") != "off")
                {
                    RunOnUiThread(() =>
                    {
                        txtDistance.Text = Utility.distance.ToString() + "Km";
                        // Persisting the value each second keeps the last shown distance in
                        // CurrentDistanceCovered.
                        Utility.SetPreferences("CurrentDistanceCovered", Utility.distance.ToString());
                    });
                }

                // Any non-empty DeviceStatus acts as a one-shot request to rebuild the location
                // listener; the key is cleared afterwards so it happens once per request.
                if (!String.IsNullOrEmpty(Utility.GetPreferences("DeviceStatus")))
                {
                    try
                    {
                        // The old listener is removed before Create so listeners do not pile up,
                        // and the LocationRetrived handler is attached again to the new one.
                        Utility.LocationListener.RemoveLocationListener();
                        Utility.LocationListener.Create();
                        Utility.LocationListener.LocationRetrived += Utility.LocationListener_LocationRetrived;
                    }
                    catch (Exception ex)
                    {

                    }

                    // Cleared even when the rebuild threw, so a failing rebuild is not retried
                    // every second.
                    Utility.SetPreferences("DeviceStatus", "");
                }
            }
            catch (Exception ex)
            {
                // Any other error turns the timer off for good, so the distance label stops
                // updating until the activity is created again.
                RunOnUiThread(() =>
                {
                    timer.Enabled = false;
                });
            }
        }

        /// <summary>
        /// Builds an ongoing, high-priority notification showing Utility.resultTimer, with an
        /// action button labelled clock_out whose intent reopens this activity.
        /// </summary>
        private Android.App.Notification GetNotification()
        {
            string text = Utility.resultTimer;

            // Request code 0 and flags 0; PendingIntents that match this one share the same
            // underlying intent.
            Android.App.PendingIntent notificationPendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(DashboardActivity)), 0);
            AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(this).AddAction(Resource.Mipmap.ic_launcher, GetString(Resource.String.clock_out), notificationPendingIntent).SetSound(null)
                .SetContentTitle(Utils.GetLocationTitle(this))
                .SetOngoing(true).SetPriority((int)Android.App.NotificationPriority.High).SetSmallIcon(Resource.Drawable.mipmap_walkie_talkie)
                .SetContentText(text).SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis());

            builder.SetDefaults((int)Android.App.NotificationDefaults.Lights);

            // The channel id is applied only where channels exist, matching the creation check in
            // OnCreate.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                builder.SetChannelId(ChannelId);
            }

            return builder.Build();
        }

        protected override void OnStart()
        {
            base.OnStart();
            PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);
            // AutoCreate starts the service if needed; Service and Bound are filled in later by
            // CustomServiceConnection, not by this call.
            BindService(new Intent(this, typeof(LocationUpdatesService)), ServiceConnection, Bind.AutoCreate);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Without fine location the user is sent back to LoginActivity after the permission
            // request, and myReceiver is not registered for this resume.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.AccessFineLocation }, Utility.REQUEST_PERMISSIONS_REQUEST_CODE);
                Toast.MakeText(this, "Location permission is not granted,Please grant Permission and try again.", ToastLength.Short).Show();
                StartActivity(typeof(LoginActivity));
            }
            else
            {
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(myReceiver, new IntentFilter("com.dalnetix.supervisor.broadcast"));
            }
        }

        protected override void OnPause()
        {
            // Pairs with the registration in OnResume so broadcasts are not delivered while the
            // activity is paused.
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(myReceiver);
            base.OnPause();
        }

        protected override void OnStop()
        {
            // Unbinding a connection that is not bound throws, hence the check; Bound is cleared
            // here because a normal unbind does not call OnServiceDisconnected.
            if (Bound)
            {
                UnbindService(ServiceConnection);
                Bound = false;
            }
            PreferenceManager.GetDefaultSharedPreferences(this).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChangedHandler;
            base.OnDestroy();
        }

        /// <summary>
        /// The logout tile opens SettingsActivity.
        /// </summary>
        private void btnLogout_Click(Object sender, EventArgs e)
        {
            StartActivity(typeof(SettingsActivity));
        }

        private void BtnWriteNFC_Click(Object sender, EventArgs e)
        {
            // A stored siteID is the clocked-in check used here and by the patrol schedule tile.
            if (!string.IsNullOrEmpty(Utility.GetPreferences("siteID")))
            {
                StartActivity(typeof(NFCWriteOptionsActivity));
            }
            else
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Please clock-in first to view Guard Tour System", ToastLength.Long).Show();
                });
            }
        }

        /// <summary>
        /// Posts guard_id to the sos endpoint on a worker thread, then shows the toast and alert
        /// once RunWS returns and the reply parses; the parsed object is not inspected. If RunWS or
        /// parsing throws, nothing awaits the task, so no message appears.
        /// </summary>
        private void BtnSos_Click(Object sender, EventArgs e)
        {
            // The guard id is read on the UI thread before the task starts.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                ["guard_id"] = Utility.GetPreferences("supervisorID"),
            };

            Task task = Task.Run(() =>
            {
                string wsUrl = Utility.GetPreferences("wsspURL") + "sos";
                var finalResult = Utility.RunWS(wsUrl, parameters);
                JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);

                RunOnUiThread(() =>
                {
                    Android.Widget.Toast.MakeText(this, "SOS Send Successfully", ToastLength.Long).Show();

                    ShowAlert("SOS Received!!! \nWe are tracking your location and sending the emergency services.");
                });
            });
        }

        /// <summary>
        /// Clicks within 5000 ms of the last accepted one are dropped; for example, a click at
        /// 100000 ms is accepted, one at 103000 ms is ignored, and one at 105500 ms goes through.
        /// </summary>
        private void BtnPetrolingSchedule_Click(Object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 5000)
            {
                return;
            }
            else
            {
                // The timestamp is taken before any work, so a click that then fails still starts
                // the five-second window.
                LastButtonClickTime = SystemClock.ElapsedRealtime();
                string siteID = Utility.GetPreferences("siteID");
                if (!string.IsNullOrEmpty(Utility.GetPreferences("siteID")))
                {
                    // A cached petrolScheduleID opens the sites screen directly; otherwise the id
                    // is fetched from supervisor_schedule first.
                    if (!String.IsNullOrEmpty(Utility.GetPreferences("petrolScheduleID")))
                    {
                        StartActivity(typeof(PetroleumSitesActivity));
                    }
                    else
                    {
                        try
                        {
                            string finalResult = "";
                            string result1 = string.Empty;
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                            Task task = Task.Run(() =>
                            {
                                try
                                {
                                    string wsUrl = Utility.GetPreferences("wsspURL") + "supervisor_schedule";
                                    finalResult = Utility.RunWS(wsUrl, parameters);

                                    JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                                    // A reply without patrol_schedule_id makes the indexer return
                                    // null and ToString throw, which lands in the inner catch and
                                    // shows the error alert.
                                    if (result["patrol_schedule_id"].ToString().Length > 0)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            Utility.SetPreferences("petrolScheduleID", result["patrol_schedule_id"].ToString());
                                        });
                                        StartActivity(typeof(PetroleumSitesActivity));
                                    }
                                    else
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            Toast.MakeText(this, "Unable to get Petrol Schedule Id", ToastLength.Long).Show();
                                        });
                                    }
                                }
                                catch (Exception wsException)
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
                                Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                            });
                        }
                    }
                }
                else
                {
                    Toast.MakeText(this, "Please clock-in first to view Patroling Schedules", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Does the same supervisor_schedule fetch as the patrol schedule tile, only when no id is
        /// stored, and only saves the id; an empty id is silently ignored. Once saved, the tile
        /// opens the sites screen without fetching.
        /// </summary>
        private void SetPetrolingSchedule()
        {
            try
            {
                if (String.IsNullOrEmpty(Utility.GetPreferences("petrolScheduleID")))
                {
                    string result1 = string.Empty;
                    string finalResult = "";

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");

                    Task task = Task.Run(() =>
                    {
                        try
                        {
                            string wsUrl = Utility.GetPreferences("wsspURL") + "supervisor_schedule";
                            finalResult = Utility.RunWS(wsUrl, parameters);

                            JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                            if (result["patrol_schedule_id"].ToString().Length > 0)
                            {
                                RunOnUiThread(() =>
                                {
                                    Utility.SetPreferences("petrolScheduleID", result["patrol_schedule_id"].ToString());
                                });

                            }
                            else
                            {
                                RunOnUiThread(() =>
                                {
                                });
                            }
                        }
                        catch (Exception wsException)
                        {
                            RunOnUiThread(() =>
                            {
                                ShowAlert("An error occurred, please try again later");
                            });
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                });
            }
        }

        private void SetFirebaseToken()
        {
            try
            {
                string fcmToken = Utility.GetPreferences("fcmToken");
                // The token is sent again when none is stored or the stored one differs from the
                // current FirebaseInstanceId token.
                if (String.IsNullOrEmpty(Utility.GetPreferences("fcmToken")) || Utility.GetPreferences("fcmToken") != FirebaseInstanceId.Instance.Token)
                {
                    // InitializeApp returns null when the app carries no default Firebase options,
                    // and the app is then set up from the values SetFirebaseProject stored.
                    var firebaseApp = FirebaseApp.InitializeApp(Android.App.Application.Context);

                    if (firebaseApp == null)
                    {
                        string projectID = Utility.GetPreferences("FirebaseProjectId");
                        string databaseUrl = Utility.GetPreferences("FirebaseUrl");
                        string storageUrl = Utility.GetPreferences("FirebaseStoragebucket");
                        string ApplicationID = Utility.GetPreferences("FirebaseAppId");
                        string ApiKey = Utility.GetPreferences("FirebaseApikey");
                        string GcmSenderId = Utility.GetPreferences("GcmSenderId");

                        FirebaseOptions options = new FirebaseOptions
                                                        .Builder()
                                                        .SetProjectId(projectID)
                                                        .SetApplicationId(ApplicationID)
                                                        .SetApiKey(ApiKey)
                                                        .SetDatabaseUrl(databaseUrl)
                                                        .SetGcmSenderId(GcmSenderId)
                                                        .SetStorageBucket(storageUrl)
                                                        .Build();
                        FirebaseApp app = FirebaseApp.InitializeApp(this, options);
                    }
                    Dictionary<string, string> parameters = new Dictionary<string, string>
                    {
                        ["guard_id"] = Utility.GetPreferences("supervisorID"),
                        ["token"] = FirebaseInstanceId.Instance.Token,
                    };

                    Task task = Task.Run(() =>
                    {
                        string wsUrl = Utility.GetPreferences("wsspURL") + "save_fcm_token";
                        var finalResult = Utility.RunWS(wsUrl, parameters);
                        JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                        // fcmToken is stored only after the call returns and parses, so a failed
                        // send leaves it unchanged and the send is tried again on the next
                        // OnCreate.
                        Utility.SetPreferences("fcmToken", FirebaseInstanceId.Instance.Token);
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs only while FirebaseUrl is empty. FirebaseUrl is written first, so if a later field
        /// is missing and throws, FirebaseUrl stays set, the remaining keys stay empty and no new
        /// fetch happens.
        /// </summary>
        private void SetFirebaseProject()
        {
            try
            {
                if (String.IsNullOrEmpty(Utility.GetPreferences("FirebaseUrl")))
                {
                    string supervisorID = Utility.GetPreferences("supervisorID");

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                    string wsUrl = Utility.GetPreferences("wsspURL") + "get_firebase_project";
                    string finalResult = Utility.RunWS(wsUrl, parameters);
                    JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                    Utility.SetPreferences("FirebaseUrl", result["firebase_url"].ToString());
                    Utility.SetPreferences("FirebaseProjectId", result["project_id"].ToString());
                    Utility.SetPreferences("FirebaseStoragebucket", result["storage_bucket"].ToString());
                    Utility.SetPreferences("FirebaseApikey", result["api_key"].ToString());
                    Utility.SetPreferences("GcmSenderId", result["messaging_sender_id"].ToString());
                    Utility.SetPreferences("FirebaseAppId", result["app_id"].ToString());
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fetches the timezone once; the stored value suppresses later calls, and a failed call
        /// leaves it empty so the next OnCreate retries.
        /// </summary>
        private void GetTimeZone()
        {
            try
            {
                if (String.IsNullOrEmpty(Utility.GetPreferences("timezone")))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");

                    Task task = Task.Run(() =>
                    {
                        string wsUrl = Utility.GetPreferences("wsspURL") + "get_timezone";
                        string finalResult = Utility.RunWS(wsUrl, parameters);
                        JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                        Utility.SetPreferences("timezone", result["timezone"].ToString());
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The ForebaseClientKey preference doubles as the flag that the key was already fetched; a
        /// missing key field throws inside the task and nothing is stored.
        /// </summary>
        private void SetFirebaseClientKey()
        {
            try
            {
                string finalResult = "";
                string result1 = string.Empty;
                string fcmClientKey = Utility.GetPreferences("ForebaseClientKey");
                if (String.IsNullOrEmpty(Utility.GetPreferences("ForebaseClientKey")))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                    Task task = Task.Run(() =>
                    {
                        string wsUrl = Utility.GetPreferences("wsspURL") + "get_firebase_client_key";
                        finalResult = Utility.RunWS(wsUrl, parameters);
                        JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);
                        Utility.SetPreferences("ForebaseClientKey", result["key"].ToString());
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plain message dialog with no buttons, closed with back or an outside tap; it must be
        /// shown on the UI thread, which is why worker-thread callers wrap it in RunOnUiThread.
        /// </summary>
        void ShowAlert(string msg)
        {
            AlertDialog res = new AlertDialog.Builder(this).Create();
            res.SetMessage(msg);
            res.Show();
        }

        private void DownloadFTPSettings()
        {
            try
            {
                // ftpHost serves as the already-downloaded flag for all three FTP values.
                if (string.IsNullOrEmpty(Utility.GetPreferences("ftpHost")))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");

                    var task = Task.Run(() =>
                    {

                        string wsUrl = Utility.GetPreferences("wsspURL") + "download_ftp_settings";
                        string finalResult = Utility.RunWS(wsUrl, parameters);
                        JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);

                        // A null parse result skips storing, leaving ftpHost empty so the download
                        // is tried again next OnCreate.
                        if (result != null)
                        {
                            Utility.SetPreferences("ftpHost", result["ftp_host"].ToString());
                            Utility.SetPreferences("ftpUsername", result["ftp_username"].ToString());
                            Utility.SetPreferences("ftpPassword", result["ftp_password"].ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens MileageActivity only after GPSAvailable confirms the device has location that is
        /// switched on.
        /// </summary>
        private void BtnLocationAttendance_Click(Object sender, EventArgs e)
        {
            if (GPSAvailable())
            {
                // Service is set only after the bind in OnStart completes; until then the
                // Dashboard's timer asks for the updates once clocked in.
                Service?.RequestLocationUpdates();
                StartActivity(typeof(MileageActivity));
            }
        }

        /// <summary>
        /// Requests location updates only when no LocationUpdatesService is found running, then
        /// opens NFCMileageActivity.
        /// </summary>
        private void BtnAttendance_Click(Object sender, EventArgs e)
        {
            if (GPSAvailable())
            {
                if (!IsServiceRunning(typeof(LocationUpdatesService)))
                {
                    Service?.RequestLocationUpdates();
                }
                StartActivity(typeof(NFCMileageActivity));
            }
        }

        /// <summary>
        /// Returns true only when the geolocator reports location both available and enabled; each
        /// failing case shows its own message, and any exception returns false.
        /// </summary>
        private bool GPSAvailable()
        {
            try
            {
                bool available = false;
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        available = true;
                    }
                    else
                    {
                        Utility.DisplayMessage(this, "Please turn on your mobile phone's GPS to continue.");
                    }
                }
                else
                {
                    Utility.DisplayMessage(this, "This device does not have any GPS or enough permissions to use it.");
                }
                return available;
            }
            catch (Exception ex)
            {
                Utility.DisplayMessage(this, "An error occurred while checking for GPS availability");
                return false;
            }
        }

        /// <summary>
        /// Receives preference changes only between OnStart and OnStop, the span in which this
        /// listener is registered.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            if (key.Equals("requesting_locaction_updates"))
            {
            }
        }

        /// <summary>
        /// Confirming clears every preference, including pin and cached settings, before opening
        /// LoginActivity, so OnCreate will fetch them again after the next login.
        /// </summary>
        async void ShowLogoutDialog()
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            builder.SetTitle("Are you sure you want to Log Out?");

            builder.SetPositiveButton("Log Out", (senderAlert, args) =>
            {
                Utility.ClearAllPreferences();
                Toast.MakeText(this, "Logged Out successfully!", ToastLength.Short).Show();
                StartActivity(typeof(LoginActivity));
            });

            builder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
            });
            Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Matches any running service whose short class name ends with LocationUpdatesService; the
        /// argument does not take part in the match. On Android 8 and later the list holds only the
        /// app's own services.
        /// </summary>
        public bool IsServiceRunning(System.Type ClassTypeof)
        {
            ActivityManager manager = (ActivityManager)ApplicationContext.GetSystemService(Android.Content.Context.ActivityService);
            foreach (ActivityManager.RunningServiceInfo service in manager.GetRunningServices(int.MaxValue))
            {
                if (service.Service.ShortClassName.EndsWith("LocationUpdatesService"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Publishes the bound service through the static fields; the cast to
        /// LocationUpdatesServiceBinder works only for a local bind in the same process.
        /// </summary>
        private class CustomServiceConnection : Java.Lang.Object, IServiceConnection
        {
            public DashboardActivity Activity { get; set; }
            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                LocationUpdatesServiceBinder serviceBinder = (LocationUpdatesServiceBinder)service;
                DashboardActivity.Service = serviceBinder.GetLocationUpdatesService();
                DashboardActivity.Bound = true;
            }
            public void OnServiceDisconnected(ComponentName name)
            {
                // Called when the service's process goes away, so later Service?. calls are
                // skipped until the binding is restored.
                DashboardActivity.Service = null;
                DashboardActivity.Bound = false;
            }
        }
        /// <summary>
        /// Reads the Location parcelable from each local broadcast matching the filter registered
        /// in OnResume.
        /// </summary>
        private class MyReceiver : BroadcastReceiver
        {
            public Context Context { get; set; }

            public override void OnReceive(Context context, Intent intent)
            {
                Android.Locations.Location location = intent.GetParcelableExtra("com.dalnetix.supervisor.location") as Android.Locations.Location;
            }
        }
    }
}
