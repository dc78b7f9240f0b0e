/*
 * Receives geofence transition intents on the IntentService worker thread. An event with an error
 * is logged and nothing else happens. For enter or exit it updates shared timing fields and
 * preferences in Utility, logs the event, and posts the transition and triggering location to the
 * server. On enter, the entry time is stamped, the gap since the last exit is logged, and both
 * times are reset to DateTime.MinValue. On exit, only the exit time is stamped and a local
 * notification is shown. The remaining helpers build notification text from string resources and a
 * back stack leading to LoginActivity.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Gms.Location;
using Java.Util;
using Java.Lang;
using TelbeRel;

using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System;
using System.IO;
using Android.Preferences;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using RestSharp;
using XamarinFirebase.Helpers;
using Java.Util.Logging;
using AndroidX.Core.App;

namespace TelbeRel.Classes
{
    [Service]
    public class GeofenceTransitionsIntentService : IntentService
    {
        // Handles geofence events and reports them to the server.
        const string TAG = "GeofenceTransitionsIS";

        /// <summary>
        /// Static, so every instance of the service shares it. It is never assigned in this class
        /// and stays 0, and Notify with the same ID replaces the earlier notification.
        /// </summary>
        static int NotificationId;
        const int NotificationMaxId = 6;


        /// <summary>
        /// IntentService needs a name for its worker thread; TAG is passed as that name.
        /// </summary>
        public GeofenceTransitionsIntentService() : base(TAG) { }

        protected override void OnHandleIntent(Intent intent)
        {
            // The application context outlives this service, which stops itself once
            // OnHandleIntent returns.
            var context = Application.Context;

            // Reads the transition type, the triggering geofences and the triggering location from
            // the extras that Play Services put in the intent.
            var geofencingEvent = GeofencingEvent.FromIntent(intent);

            // On error the message is logged, and nothing is recorded or uploaded.
            if (geofencingEvent.HasError)
            {
                // ErrorCode is a GeofenceStatusCodes value; GetErrorString maps the known codes to
                // resource strings and any other code to unknown_geofence_error.
                var errorMsg =
                    GeofenceErrorMessages.GetErrorString(this, geofencingEvent.ErrorCode);
                Android.Util.Log.Error(TAG, errorMsg);

                return;
            }

            int geofenceTransition = geofencingEvent.GeofenceTransition;

            // Only enter and exit are handled. Any other transition, such as dwell, records and
            // uploads nothing.
            if (geofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionEnter ||
                    geofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionExit)
            {

                if (geofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionEnter)
                {
                    // The entry time is set just before LogMins, so LogMins gets both the new
                    // entry time and the stored exit time. Both are then reset, so the next gap is
                    // measured from a fresh exit.
                    Utility.geofenceEntryDateTime = System.DateTime.Now;
                    Utility.SetPreferences("geofence", "enter");
                    Utility.LogMins(Utility.geofenceEntryDateTime, Utility.geofenceExitDateTime);//Log HH:mm:ss time gap between exit and enter. ex: Exit-10/12/2020 10:00 - Enter-10/12/2020 15:00
                    Utility.geofenceEntryDateTime = DateTime.MinValue;
                    Utility.geofenceExitDateTime = DateTime.MinValue;
                    Utility.LogEvent(Utility.ApplicationEvents.GEOFENCE_ENTER);
                }
                else if (geofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionExit)
                {
                    // Only the exit time is stored here; it stays until the next enter passes it
                    // to LogMins and clears it.
                    Utility.geofenceExitDateTime = DateTime.Now;
                    Utility.CreateLocalNotification(context, "SHIFT TIMER STOPPED, Jobsite location changed, Go back to your site");
                    Utility.SetPreferences("geofence", "exit");
                    Utility.LogEvent(Utility.ApplicationEvents.GEOFENCE_EXIT);
                }

                IList<Android.Gms.Location.IGeofence> triggeringGeofences = geofencingEvent.TriggeringGeofences;
                Android.Locations.Location triggeringlocation = geofencingEvent.TriggeringLocation;

                // Runs for both enter and exit, after the preference and event-log updates above.
                UploadData(geofenceTransition, triggeringlocation); //Upload Data//
            }
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26. Below that, nothing is created and the
            // method returns.
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            string name = Resources.GetString(Resource.String.channel_name);
            string description = GetString(Resource.String.channel_description);
            // Creating a channel that already exists with the same ID is allowed; Android then
            // only updates its name and description.
            var channel = new NotificationChannel(Utility.CHANNEL_ID, name, NotificationImportance.Default)
            {
                Description = description
            };

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Posts guard, site, transition and coordinates to location_change in the background.
        /// Nothing is sent when supervisorID is empty.
        /// </summary>
        private void UploadData(int geofenceTransition, Android.Locations.Location location)
        {
            try
            {
                var userId = Utility.GetPreferences("supervisorID");
                var siteId = Utility.GetPreferences("siteID");

                // supervisorID is sent as guard_id. When it is null or empty, the method sends
                // nothing and also skips storing geofenceTransition.
                if (!string.IsNullOrEmpty(userId))
                {
                    var parameters = new Dictionary<string, string>();
                    parameters["guard_id"] = userId;
                    parameters["site_id"] = siteId;
                    parameters["message"] = (geofenceTransition == Android.Gms.Location.Geofence.GeofenceTransitionEnter) ? "Enter" : "Exit";
                    // InvariantCulture keeps a dot as the decimal separator, e.g. 12.5 is sent as
                    // "12.5" and not "12,5" on a comma locale.
                    parameters["latitude"] = location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    parameters["longitude"] = location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // Stores the transition constant as text: "1" for enter and "2" for exit.
                    Utility.SetPreferences("geofenceTransition", geofenceTransition.ToString());

                    // The request runs on a thread-pool task that is not awaited, so exceptions
                    // thrown inside it do not reach the catch below.
                    System.Threading.Tasks.Task completeTask = System.Threading.Tasks.Task.Run(() =>
                    {

                        // location_change is appended directly to the stored wsURL, so the stored
                        // base must already end with a path separator.
                        var serverAPIURL = Utility.GetPreferences("wsURL") + "location_change";
                        var finalResult = Utility.RunWS(serverAPIURL, parameters);
                        JObject jobj = JsonConvert.DeserializeObject<JObject>(finalResult);

                    });
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Builds the transition label from GetTransitionString, then ": ", then the triggering
        /// RequestIds joined by ", ". For example, geofences A and B give label + ": A, B"; an
        /// empty list gives the label followed by ": ".
        /// </summary>
        private string GetGeofenceTransitionDetails(
            Context context,
            int geofenceTransition,
            IList<Android.Gms.Location.IGeofence> triggeringGeofences)
        {
            string geofenceTransitionString = GetTransitionString(geofenceTransition);

            // Get the Ids of each geofence that was triggered.
            var triggeringGeofencesIdsList = new List<string>();
            foreach (var geofence in triggeringGeofences)
            {
                triggeringGeofencesIdsList.Add(geofence.RequestId);
            }
            var triggeringGeofencesIdsString = string.Join(", ", triggeringGeofencesIdsList);

            return geofenceTransitionString + ": " + triggeringGeofencesIdsString;
        }

        /// <summary>
        /// Tapping the notification opens LoginActivity with its declared parent activities on the
        /// back stack. UpdateCurrent replaces the extras of any existing pending intent with
        /// request code 0.
        /// </summary>
        private void SendNotification(string notificationDetails)
        {
            // Get an instance of the Notification manager
            var notificationIntent = new Intent(ApplicationContext, typeof(LoginActivity));

            // Construct a task stack.
            var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(this);

            // Add the main Activity to the task stack as the parent.
            stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(LoginActivity)));

            // Push the content Intent onto the stack.
            stackBuilder.AddNextIntent(notificationIntent);

            // Get a PendingIntent containing the entire back stack.
            PendingIntent notificationPendingIntent =
                stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);

            var builder = new NotificationCompat.Builder(this, Utility.CHANNEL_ID);
            builder.SetSmallIcon(Resource.Drawable.ic_security_white)
                .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_security_white))
                .SetColor((int)Android.Graphics.Color.Red)
                .SetContentTitle(notificationDetails)
                .SetContentText(GetString(Resource.String.geofence_transition_notification_text))
                .SetContentIntent(notificationPendingIntent);
            builder.SetAutoCancel(true); //To remove notification after Opening

            // Get an instance of the Notification manager
            NotificationManager mNotificationManager =
                (NotificationManager)GetSystemService(NotificationService);

            // Issue the notification
            mNotificationManager.Notify(NotificationId, builder.Build());
        }

        /// <summary>
        /// Gets transition details and returns them as a formatted string.
        /// </summary>
        /// <param name="transitionType">The ID of the geofence transition.</param>
        /// <returns>The transition details as a String.</returns>
        private string GetTransitionString(int transitionType)
        {
            switch (transitionType)
            {
                case Android.Gms.Location.Geofence.GeofenceTransitionEnter:
                    return GetString(Resource.String.geofence_transition_entered);

                case Android.Gms.Location.Geofence.GeofenceTransitionExit:
                    return GetString(Resource.String.geofence_transition_exited);

                // Any code other than enter or exit gets unknown_geofence_transition.
                default:
                    return GetString(Resource.String.unknown_geofence_transition);
            }
        }
    }
}
