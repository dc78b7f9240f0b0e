/*
 * Runs fused location requests for the Dashboard, which binds to it and gets the service instance
 * through LocationUpdatesServiceBinder. OnCreate prepares the provider client and a callback that
 * points back at this service. Nothing is requested until RequestLocationUpdates is called. The
 * latest fix of each result is fed to Utility.CalulateDistance and sent as a local broadcast.
 */
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using AndroidX.LocalBroadcastManager.Content;

namespace TelbeRel
{
    /// <summary>
    /// Bound by the Dashboard. Once asked, it takes fused location updates, adds each one to the
    /// distance covered and broadcasts it locally.
    /// </summary>
    [Service]
    public class LocationUpdatesService : Service
    {
        /// <summary>
        /// Fixes are asked for every 10 seconds; the fastest interval lets them arrive as often as
        /// every 5 seconds when they are available sooner.
        /// </summary>
        const long UpdateIntervalInMilliseconds = 10000;
        const long FastestUpdateIntervalInMilliseconds = UpdateIntervalInMilliseconds / 2;

        FusedLocationProviderClient FusedLocationClient;
        LocationCallback LocationCallback;

        public override void OnCreate()
        {
            base.OnCreate();
            FusedLocationClient = LocationServices.GetFusedLocationProviderClient(this);
            // The callback holds this service so it can call the private OnNewLocation.
            LocationCallback = new LocationUpdatesCallback { Service = this };
        }

        public override IBinder OnBind(Intent intent)
        {
            return new LocationUpdatesServiceBinder(this);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // NotSticky: if the system kills the started service, it is not recreated until
            // something starts or binds it again.
            return StartCommandResult.NotSticky;
        }

        /// <summary>
        /// Marks the updates as requested, starts this service so it outlives the binding, and
        /// asks for fused location updates on the calling thread's looper.
        /// </summary>
        public void RequestLocationUpdates()
        {
            Utils.SetRequestingLocationUpdates(this, true);
            StartService(new Intent(ApplicationContext, typeof(LocationUpdatesService)));

            LocationRequest request = LocationRequest.Create()
                .SetInterval(UpdateIntervalInMilliseconds)
                .SetFastestInterval(FastestUpdateIntervalInMilliseconds)
                .SetPriority(LocationRequest.PriorityHighAccuracy);
            FusedLocationClient.RequestLocationUpdates(request, LocationCallback, Looper.MyLooper());
        }

        void OnNewLocation(Android.Locations.Location location)
        {
            Utility.CalulateDistance(location.Latitude.ToString(), location.Longitude.ToString());

            // Receivers must register for this exact action string through LocalBroadcastManager;
            // the Location object travels as a parcelable extra.
            var intent = new Intent("com.dalnetix.supervisor.broadcast");
            intent.PutExtra("com.dalnetix.supervisor.location", location);
            LocalBroadcastManager.GetInstance(ApplicationContext).SendBroadcast(intent);
        }

        class LocationUpdatesCallback : LocationCallback
        {
            public LocationUpdatesService Service { get; set; }

            public override void OnLocationResult(LocationResult result)
            {
                base.OnLocationResult(result);
                // Only LastLocation, the newest fix in the batch, is used; earlier fixes in the
                // same result are dropped.
                Service.OnNewLocation(result.LastLocation);
            }
        }
    }
}
