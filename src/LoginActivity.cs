/*
 * Runs the app's two-stage sign-in screen. The first stage sends a PIN to fetch project settings
 * from a server, and the second logs in with a username and password against the URL those
 * settings supply. OnCreate wires the views, shows a location-consent dialog only while no PIN is
 * stored, deletes an old local database once, and prepares the database, picture folder and
 * notification channel. OnResume picks the stage from stored preferences: with no PIN it shows the
 * PIN field, with a stored site ID it jumps to the dashboard, and otherwise it shows the login
 * fields. Submit validates the visible stage, then runs GetProjectDetails or Login on a background
 * task that writes shared preferences and posts UI changes back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Firebase.Iid;
using Karan.Churi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Square.Picasso;
using TelbeRel.Broadcast_Receivers;
using Timer = System.Timers.Timer;

namespace TelbeRel
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack, so pressing Back after it starts the
    /// dashboard or restarts itself does not return here. MainLauncher makes it the entry screen.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class LoginActivity : Activity
    {
        /// <summary>
        /// Overlay shown by StartAnimation and hidden by StopAnimation. Each of those calls builds
        /// a new alpha animation and stores it in inAnimation or outAnimation.
        /// </summary>
        FrameLayout progressBarHolder;
        global::Android.Views.Animations.AlphaAnimation inAnimation;
        global::Android.Views.Animations.AlphaAnimation outAnimation;
        EditText txtUsername;
        EditText txtPassword;
        EditText txtPin;
        TextView lblReenterPin;
        ImageView imgViewLogo;
        /// <summary>
        /// Created only when the user taps I Agree on the consent dialog. It stays null otherwise,
        /// and OnRequestPermissionsResult returns early in that case.
        /// </summary>
        PermissionManager _permission;
        /// <summary>
        /// The filters and receivers are built in OnCreate, registered in OnResume and unregistered
        /// in OnPause, so every registration is paired with a removal.
        /// </summary>
        private IntentFilter bootintentfilter;
        private IntentFilter shutdownintentfilter;
        private BootReceiver bootreceiver;
        private ShutdownReceiver shutdownreceiver;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_login);

            // The dialog is created from the builder and then configured directly. Because it can
            // be neither cancelled nor dismissed by touching outside, the I Agree button is the
            // only way to close it.
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            const string message = "TelbeRel collects location data even when the app is closed or not in use for the mileage tracking and to locate patrol officer in-case of an emergency so immediate medical help will be provided to the location. ";
            AlertDialog alert = builder.Create();
            alert.SetTitle("Use Your Location");
            alert.SetMessage(message);
            alert.SetCancelable(false);
            alert.SetCanceledOnTouchOutside(false);
            // Tapping I Agree is what starts the runtime permission request. Nothing is requested
            // from OnCreate until the user accepts.
            alert.SetButton("I Agree", (c, ev) =>
            {
                //permission
                _permission = new PermissionManager();
                // The event handler supplies the permission list on demand.
                // CheckAndRequestPermissions then uses that list to ask for whatever is not yet
                // granted.
                _permission.SetPermissionEvent +=
                    delegate
                    {
                        var list = new List<string>
                        {
                            Manifest.Permission.Nfc,
                            Manifest.Permission.Internet,
                            Manifest.Permission.AccessNetworkState,
                            Manifest.Permission.AccessWifiState,
                            Manifest.Permission.Vibrate,
                            Manifest.Permission.WriteExternalStorage,
                            Manifest.Permission.Camera,
                            Manifest.Permission.AccessFineLocation,
                            Manifest.Permission.Flashlight,
                            Manifest.Permission.AccessCoarseLocation
                        };
                        return list;
                    };
                _permission.CheckAndRequestPermissions(this);
            });

            // The consent dialog appears only in the PIN stage. Once GetProjectDetails has stored
            // a PIN, this launch path no longer shows it or starts the permission request.
            if (string.IsNullOrEmpty(Utility.GetPreferences("pin")))
            {
                alert.Show();
            }

            // Receivers are only constructed here; OnResume registers them.
            bootreceiver = new BootReceiver();
            bootintentfilter = new IntentFilter(Intent.ActionBootCompleted);
            shutdownreceiver = new ShutdownReceiver();
            shutdownintentfilter = new IntentFilter(Intent.ActionShutdown);

            txtUsername = FindViewById<EditText>(Resource.Id.txtUsername);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            txtPin = FindViewById<EditText>(Resource.Id.txtPin);
            lblReenterPin = FindViewById<TextView>(Resource.Id.lblReenterPin);
            lblReenterPin.Click += LblReenterPin_Click;
            imgViewLogo = FindViewById<ImageView>(Resource.Id.imgViewLogo);

            Button btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += BtnSubmit_Click;
            progressBarHolder = FindViewById<FrameLayout>(Resource.Id.progressBarHolder);

            // One-time cleanup guarded by the freshInstall2 preference. On the first run where the
            // flag is empty, swp.db3 in the personal folder is deleted if present, then the flag
            // is set to "1" so later launches skip this block. If deletion throws, the flag is not
            // written, so the cleanup runs again next launch, and the exception text is shown as a
            // toast.
            if (string.IsNullOrEmpty(Utility.GetPreferences("freshInstall2")))
            {
                try
                {
                    var documentsPath = System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.Personal);
                    var filename = System.IO.Path.Combine(documentsPath, "swp.db3");
                    if (System.IO.File.Exists(filename))
                    {
                        DeleteDatabase(filename);
                    }
                    Utility.SetPreferences("freshInstall2", "1");
                }
                catch (Exception e)
                {
                    Toast.MakeText(this, e.ToString(), ToastLength.Long).Show();
                }
            }

            // Runs after the cleanup, so a deleted database is created again before anything uses
            // it.
            DBManager.CreateDatabase();
            Utility.CreateDirectoryForPictures();

            // The returned value is ignored, and IsPlayServicesAvailable returns true in every
            // case.
            IsPlayServicesAvailable();
            CreateNotificationChannel();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Registered on every resume to match the unregistration in OnPause. Registering here
            // without that pairing would leave receivers attached to a paused activity.
            RegisterReceiver(bootreceiver, bootintentfilter);
            RegisterReceiver(shutdownreceiver, shutdownintentfilter);

            var siteID = Utility.GetPreferences("siteID");
            var distance = Utility.GetPreferences("CurrentDistanceCovered");

            // Restores mileage state into Utility's static fields. The stored distance is parsed
            // into Utility.distance, and the coordinate files, when present, are read into the
            // in-memory coordinate strings. Any exception, such as a non-numeric distance, is
            // swallowed so that resuming continues; whatever was assigned before the failure
            // stays.
            if (!string.IsNullOrEmpty(Utility.GetPreferences("CurrentDistanceCovered")))
            {
                try
                {
                    Utility.distance = Convert.ToDouble(distance);

                    if (System.IO.File.Exists(Utility.coordinatesfileName))
                    {
                        string currentdata = System.IO.File.ReadAllText(Utility.coordinatesfileName);
                        Utility.cordinatesdata = currentdata;
                    }
                    if (System.IO.File.Exists(Utility.ShiftCoordinatesfileName))
                    {
                        string currentdata = System.IO.File.ReadAllText(Utility.ShiftCoordinatesfileName);
                        Utility.Shiftcordinatesdata = currentdata;
                    }
                }
                catch (Exception e)
                {
                }
            }

            //check if pin is already pin-locked
            if (string.IsNullOrEmpty(Utility.GetPreferences("pin")))
            {
                // No stored PIN means the PIN stage: only the PIN field is shown. Submit reads
                // this visibility to choose GetProjectDetails.
                txtPin.Visibility = Android.Views.ViewStates.Visible;
                txtUsername.Visibility = Android.Views.ViewStates.Gone;
                txtPassword.Visibility = Android.Views.ViewStates.Gone;
                lblReenterPin.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                // With both a PIN and a site ID stored, the login step is skipped. The return
                // stops the rest of the login UI setup from running on an activity that is
                // finishing.
                if (!string.IsNullOrEmpty(Utility.GetPreferences("siteID")))
                {
                    Finish();
                    StartActivity(typeof(DashboardActivity));
                    return;
                }

                //get logo
                if (!string.IsNullOrEmpty(Utility.GetPreferences("logo")))
                {
                    // The logo preference is appended to PROJECT_LOGO_URL, and Picasso loads the
                    // image asynchronously into the view. When no logo is stored, the bundled
                    // drawable is used instead.
                    Picasso.With(this).Load(Utility.PROJECT_LOGO_URL + Utility.GetPreferences("logo")).Into(imgViewLogo);
                }
                else
                {
                    imgViewLogo.SetImageResource(Resource.Drawable.swp_quavavik_logo);
                }

                txtPin.Visibility = Android.Views.ViewStates.Gone;
                txtUsername.Visibility = Android.Views.ViewStates.Visible;
                txtPassword.Visibility = Android.Views.ViewStates.Visible;
                lblReenterPin.Visibility = Android.Views.ViewStates.Visible;

                // Prefills the credentials that Login saves after a server reply, so returning
                // users only need to press submit.
                if (!string.IsNullOrEmpty(Utility.GetPreferences("supervisorUsername")))
                {
                    txtUsername.Text = Utility.GetPreferences("supervisorUsername");
                }
                if (!string.IsNullOrEmpty(Utility.GetPreferences("supervisorPassword")))
                {
                    txtPassword.Text = Utility.GetPreferences("supervisorPassword");
                }
            }
        }

        protected override void OnPause()
        {
            // Unregisters before base.OnPause, mirroring the registration order in OnResume.
            UnregisterReceiver(bootreceiver);
            UnregisterReceiver(shutdownreceiver);
            base.OnPause();
        }

        private void LblForgotPassword_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks for confirmation before returning to the PIN stage. Log Out resets Utility's
        /// in-memory tracking and alarm flags, clears every preference, and starts a fresh
        /// LoginActivity, whose OnResume then finds no PIN. Cancel only closes the dialog.
        /// </summary>
        private void LblReenterPin_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("Are you sure you want to re-enter pin?");
            builder.SetPositiveButton("Log Out", (senderAlert, args) => {
                Utility.distance = 0;
                Utility.lat1 = 0;
                Utility.lon1 = 0;

                Utility.cordinatesdata = "";

                Utility.StrtAlarm = false;
                Utility.Notify = true;
                Utility.outside = false;

                // The location listener is removed only when the FirebaseUrl preference is set.
                // This check must run before ClearAllPreferences erases that key.
                if(!string.IsNullOrEmpty(Utility.GetPreferences("FirebaseUrl")))
                {
                    Utility.LocationListener.RemoveLocationListener();
                }

                Utility.ClearAllPreferences();
                // After the clear, pin is explicitly stored as an empty string.
                // GetPreferences("pin") then reads as null-or-empty, which selects the PIN stage.
                Utility.SetPreferences("pin", "");
                StartActivity(typeof(LoginActivity));
                return;
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) => {

                return;
            });
            Dialog dialog = builder.Create();
            dialog.Show();
        }

        void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26, so older devices return without doing
            // anything.
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 26)
                return;

            // The channel ID comes from Utility.FCM_CHANNEL_ID, and notifications posted to that
            // ID need this channel on API 26 and above. Creating a channel that already exists
            // does not duplicate it.
            var channel = new NotificationChannel(Utility.FCM_CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public bool IsPlayServicesAvailable()
        {
            return true;
        }

        /// <summary>
        /// Also receives the result of Login's single-permission request with code 101, which goes
        /// to PermissionManager whenever _permission exists. Status[0] holds the granted and denied
        /// lists after CheckResult. If anything was denied, the method returns silently on API 28
        /// or lower when background location reads as denied. Otherwise it toasts the denied names
        /// joined by commas, for example "Please grant these permission(s):
        /// android.permission.CAMERA,android.permission.NFC".
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (_permission == null)
            {
                return;
            }

            _permission.CheckResult(requestCode, permissions, grantResults);

            var grantedPermissions = _permission.Status[0].Granted;
            var deniedPermissions = _permission.Status[0].Denied;

            var message = "";
            if (deniedPermissions.Count > 0)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessBackgroundLocation) == Permission.Denied && (int)global::Android.OS.Build.VERSION.SdkInt <= 28)
                {
                    return;
                }

                message = "Please grant these permission(s): " + String.Join(",", deniedPermissions.ToArray());
            }

            if (message.Length > 0)
            {
                Toast.MakeText(this, message, ToastLength.Long).Show();
            }

        }

        public bool IsOnline()
        {
            // ActiveNetworkInfo is null when there is no default network, so that case and a
            // present but disconnected network both count as offline.
            var connMgr = (ConnectivityManager)GetSystemService(ConnectivityService);
            return connMgr.ActiveNetworkInfo != null && connMgr.ActiveNetworkInfo.IsConnected;
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Creates UI, so background callers wrap it in RunOnUiThread.
        /// </summary>
        private void ShowAlert(String msg)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }

        private void BtnSubmit_Click(object sender, EventArgs e)
        {
            // The PIN field's visibility, set in OnResume, acts as the stage flag: visible means
            // the PIN stage, hidden means the credential stage.
            if (Validate())
            {
                if (txtPin.Visibility == Android.Views.ViewStates.Visible)
                {
                    GetProjectDetails();
                }
                else
                {
                    Login();
                }
            }
        }

        /// <summary>
        /// Checks only the fields of the current stage. A null or empty field fails with a toast
        /// naming it, while whitespace counts as filled. Checks stop at the first failure, so only
        /// one message appears.
        /// </summary>
        private bool Validate()
        {
            if(txtPin.Visibility == Android.Views.ViewStates.Visible)
            {
                if (string.IsNullOrEmpty(txtPin.Text))
                {
                    Toast.MakeText(this, "Pin cannot be left blanked!", ToastLength.Long).Show();
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtUsername.Text))
                {
                    Toast.MakeText(this, "Username cannot be left blanked!", ToastLength.Long).Show();
                    return false;
                }

                if (string.IsNullOrEmpty(txtPassword.Text))
                {
                    Toast.MakeText(this, "Password cannot be left blanked!", ToastLength.Long).Show();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requires fine location permission before contacting the server. Without it, Login
        /// requests that permission with code 101 and tells the user to retry. The field text is
        /// read here on the UI thread, before Task.Run, so the background task only uses copied
        /// strings.
        /// </summary>
        private void Login()
        {
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                if (IsOnline())
                {
                    try
                    {
                        string jsonString = string.Empty;
                        string finalResult = string.Empty;
                        string username = string.Empty;
                        string password = string.Empty;

                        username = txtUsername.Text;
                        password = txtPassword.Text;

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters["username"] = username;
                        parameters["password"] = password;
                        // The same fixed mobile_os value that SetMobileOS sends.
                        parameters["mobile_os"] = "2";

                        Task.Run(() =>
                        {
                            try
                            {
                                StartAnimation();
                                // Built from the wsspURL that GetProjectDetails saved. If the
                                // project URL was U, the request goes to U + "wssp/login".
                                string url = Utility.GetPreferences("wsspURL") + "login";
                                finalResult = Utility.RunWS(url, parameters);
                                JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);

                                // Preferences are written on the UI thread and include the
                                // returned id, name and key plus the typed credentials, which
                                // OnResume later prefills. petrolScheduleID is reset to empty for
                                // the new session.
                                RunOnUiThread(() =>
                                {
                                    Utility.SetPreferences("supervisorID", result["id"].ToString());
                                    Utility.SetPreferences("supervisorName", result["name"].ToString());
                                    Utility.SetPreferences("supervisorKey", result["key"].ToString());
                                    Utility.SetPreferences("supervisorUsername", username);
                                    Utility.SetPreferences("supervisorPassword", password);
                                    Utility.SetPreferences("petrolScheduleID", "");
                                });

                                // A non-empty id means success. If pending_unsigned_agreements is
                                // above zero, the agreement screen opens. Because the Mode extra
                                // is JSON-serialized, it holds "LOGIN" with its quotes, and the
                                // receiver must deserialize it. Otherwise this activity finishes
                                // and the dashboard opens.
                                if(result["id"].ToString().Length > 0)
                                {
                                    if(int.Parse(result["pending_unsigned_agreements"].ToString()) > 0)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            StopAnimation();
                                        });

                                        Intent intent = new Intent(this, typeof(SupervisorAgreementActivity));
                                        intent.PutExtra("Mode", JsonConvert.SerializeObject("LOGIN"));
                                        StartActivity(intent);
                                    }
                                    else
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            StopAnimation();
                                        });
                                        Finish();
                                        StartActivity(typeof(DashboardActivity));
                                    }
                                }
                                else
                                {
                                    // An empty id is treated as rejected credentials.
                                    RunOnUiThread(() =>
                                    {
                                        Toast.MakeText(this, "Incorrect username or password", ToastLength.Long).Show();
                                    });

                                }

                                // Hides the overlay after every response path inside the try.
                                StopAnimation();
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the request, in JSON parsing, or from a missing
                                // key in the reply lands here and shows a generic alert.
                                StopAnimation();
                                RunOnUiThread(() =>
                                {
                                    ShowAlert("An error occurred, please try again later");
                                });
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Catches only exceptions raised before the task is scheduled. Failures
                        // inside the task are handled by its own catch.
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                        });
                    }
                }
                else
                {
                    Toast.MakeText(this, "Please check your internet connection and try again", ToastLength.Long).Show();
                }
            }
            else
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.AccessFineLocation }, 101);
                Toast.MakeText(this, "Location permission is not granted,Please grant Permission and try again.", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Runs the PIN stage. Unlike Login, it has no permission check, only the connectivity
        /// check.
        /// </summary>
        private void GetProjectDetails()
        {
            if (IsOnline())
            {
                try
                {
                    string jsonString = string.Empty;
                    string finalResult = string.Empty;
                    string pin = string.Empty;

                    pin = txtPin.Text;

                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["pin"] = pin;

                    Task.Run(() =>
                    {
                        try
                        {
                            StartAnimation();
                            string url = Utility.PROJECT_URL + "project";
                            // RunWStatus returns the HTTP status and body joined by '*'. The
                            // status is read from the first piece and the body from the second.
                            finalResult = Utility.RunWStatus(url, parameters, "", "POST");

                            // For example, "200*{...}" splits into "200" and the JSON body, which
                            // the branches below compare and parse.
                            string[] result = finalResult.Split("*");
                            if(result[0] == "200")
                            {
                                // On 200, the project data is stored, and its base url is saved
                                // three ways: dashURL as returned, wsspURL with "wssp/" appended,
                                // and wsURL with "ws/" appended. LoginActivity then restarts so
                                // that OnResume sees the new PIN and shows the credential fields
                                // with the project logo.
                                var r = JsonConvert.DeserializeObject<Classes.ProjectData>(result[1]);
                                if(r != null)
                                {
                                    Utility.SetPreferences("pin", r.data.pin.ToString());
                                    Utility.SetPreferences("logo", r.data.logo.ToString());
                                    Utility.SetPreferences("dashURL", r.data.url.ToString());
                                    Utility.SetPreferences("wsspURL", r.data.url.ToString()+"wssp/");
                                    Utility.SetPreferences("wsURL", r.data.url.ToString()+"ws/");

                                    StopAnimation();
                                    Finish();
                                    StartActivity(typeof(LoginActivity));
                                }
                                else
                                {
                                    StopAnimation();
                                    RunOnUiThread(() =>
                                    {
                                        ShowAlert("An error occurred, please try again later");
                                    });
                                }
                            }
                            else if (result[0] == "422")
                            {
                                // For 422, the body is JSON whose message field is shown to the
                                // user as a toast.
                                StopAnimation();
                                JObject r = JsonConvert.DeserializeObject<JObject>(result[1]);
                                var message = r["message"].ToString();

                                RunOnUiThread(() =>
                                {
                                    Toast.MakeText(this, message, ToastLength.Long).Show();
                                });
                            }
                            else
                            {
                                // Any other status gets the generic error alert.
                                StopAnimation();
                                RunOnUiThread(() =>
                                {
                                    ShowAlert("An error occurred, please try again later");
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            StopAnimation();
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
            else
            {
                Toast.MakeText(this, "Please check your internet connection and try again", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Sends guard_id and the current FCM token to wsspURL + "save_fcm_token" on a background
        /// task. fcmToken is stored only after the request returns. The task is not awaited, so
        /// exceptions inside it never reach this catch, which covers only building the parameters.
        /// </summary>
        private void SetFirebaseToken(string gid)
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["guard_id"] = gid;
                parameters["token"] = FirebaseInstanceId.Instance.Token;

                Task taskLogout = Task.Run(() =>
                {
                    string url = Utility.GetPreferences("wsspURL") + "save_fcm_token";
                    string logoutResult = Utility.RunWS(url, parameters);
                    JObject resultLogout = JsonConvert.DeserializeObject<JObject>(logoutResult);
                    Utility.SetPreferences("fcmToken", FirebaseInstanceId.Instance.Token);
                });
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reports the fixed OS value once, using supervisorID saved by Login. The mobileOS
        /// preference is set to "2" only after the request completes, so later calls skip the
        /// request, while a failed request leaves the preference empty and is sent again next time.
        /// </summary>
        private void SetMobileOS()
        {
            try
            {
                if(string.IsNullOrEmpty(Utility.GetPreferences("mobileOS")))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = Utility.GetPreferences("supervisorID");
                    parameters["mobile_os"] = "2";

                    Task taskLogout = Task.Run(() =>
                    {
                        string url = Utility.GetPreferences("wsspURL") + "save_mobile_os";
                        string logoutResult = Utility.RunWS(url, parameters);
                        JObject resultLogout = JsonConvert.DeserializeObject<JObject>(logoutResult);
                        Utility.SetPreferences("mobileOS", "2");
                    });
                }
                
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Can be called from the background tasks because all the work is posted to the UI thread.
        /// The overlay fades in from transparent to opaque over 200 ms.
        /// </summary>
        private void StartAnimation()
        {
            RunOnUiThread(() =>
            {
                inAnimation = new global::Android.Views.Animations.AlphaAnimation(0f, 1f);
                inAnimation.Duration = 200;
                progressBarHolder.Animation = inAnimation;
                progressBarHolder.Visibility = Android.Views.ViewStates.Visible;
            });
        }

        /// <summary>
        /// Fades the overlay out over 200 ms and sets it to Gone, so it stops covering the form.
        /// </summary>
        private void StopAnimation()
        {
            RunOnUiThread(() =>
            {
                outAnimation = new global::Android.Views.Animations.AlphaAnimation(1f, 0f);
                outAnimation.Duration = 200;
                progressBarHolder.Animation = outAnimation;
                progressBarHolder.Visibility = Android.Views.ViewStates.Gone;
            });
        }
    }
}
