// Stand-in for Google Play services (fused location, geofencing events, map types): location updates
// come from the phone's `gps` command, geofencing events from its `geofence` command.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Stubs;

namespace Android.Gms.Location
{
    public interface IGeofence
    {
        string RequestId { get; }
    }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
    }

    public static class GeofenceStatusCodes
    {
        public const int GeofenceNotAvailable = 1000;
        public const int GeofenceTooManyGeofences = 1001;
        public const int GeofenceTooManyPendingIntents = 1002;
    }

    public class GeofencingClient : Java.Lang.Object { }

    public class GeofencingEvent : Java.Lang.Object, IParcelable
    {
        internal const string Key = "com.google.android.location.intent.extra.geofencing_event";
        internal GeofencingEvent(int transition, Android.Locations.Location location) { GeofenceTransition = transition; TriggeringLocation = location; }
        public static GeofencingEvent FromIntent(Intent intent) => intent.GetParcelableExtra(Key) as GeofencingEvent;
        /// <summary>
        /// HasError is always false and ErrorCode always 0 in this stub, while a Google Play
        /// services event can report an error such as an unavailable geofence.
        /// </summary>
        public bool HasError => false;
        public int ErrorCode => 0;
        public int GeofenceTransition { get; }
        /// <summary>
        /// Always empty here, unlike Play services, which lists the geofences that fired.
        /// </summary>
        public IList<IGeofence> TriggeringGeofences { get; } = new List<IGeofence>();
        public Android.Locations.Location TriggeringLocation { get; }
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public static LocationRequest Create() => new LocationRequest();
        /// <summary>
        /// The interval, fastest interval and priority setters ignore their arguments and keep
        /// nothing, whereas the real LocationRequest stores them.
        /// </summary>
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) => this;
    }

    public class LocationResult : Java.Lang.Object
    {
        public LocationResult(Android.Locations.Location location) { LastLocation = location; Locations = new List<Android.Locations.Location> { location }; }
        public Android.Locations.Location LastLocation { get; }
        public IList<Android.Locations.Location> Locations { get; }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        /// <summary>
        /// The request and looper are ignored: callbacks get a location only when the phone's
        /// location is set, and always on its UI thread, with no periodic updates.
        /// </summary>
        public void RequestLocationUpdates(LocationRequest request, LocationCallback callback, Looper looper)
        {
            lock (Phone.Current.LocationCallbacks) if (!Phone.Current.LocationCallbacks.Contains(callback)) Phone.Current.LocationCallbacks.Add(callback);
        }
    }

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object { }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Exception
    {
        public int StatusCode { get; set; }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener { }
}
