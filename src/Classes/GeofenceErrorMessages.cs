using Android.Content;
using Android.Content.Res;
using Android.Gms.Common.Apis;
using Android.Gms.Location;

namespace TelbeRel.Classes
{
    public static class GeofenceErrorMessages
    {
        /// <summary>
        /// Gets the error string for an exception that occurred during removal or addition of geofences.
        /// </summary>
        /// <returns>The error string.</returns>
        public static string GetErrorString(Context context, System.Exception ex)
        {
            // Anything other than an ApiException falls through to the generic message.
            var error = ex as ApiException;

            if (error != null)
            {
                return GetErrorString(context, error.StatusCode);
            }

            return context.Resources.GetString(Resource.String.unknown_geofence_error);
        }

        /// <summary>
        /// Gets the error string for an error code encapsulated in a <see cref="GeofenceStatusCodes"/>
        /// object.
        /// </summary>
        public static string GetErrorString(Context context, int errorCode)
        {
            Resources mResources = context.Resources;

            switch (errorCode)
            {
                case GeofenceStatusCodes.GeofenceNotAvailable:
                    // Geofence service is not available now.
                    return mResources.GetString(Resource.String.geofence_not_available);

                case GeofenceStatusCodes.GeofenceTooManyGeofences:
                    // Your app has registered too many geofences.
                    return mResources.GetString(Resource.String.geofence_too_many_geofences);

                case GeofenceStatusCodes.GeofenceTooManyPendingIntents:
                    // You have provided too many PendingIntents to the addGeofences() call.
                    return mResources.GetString(Resource.String.geofence_too_many_pending_intents);

                default:
                    return mResources.GetString(Resource.String.unknown_geofence_error);
            }
        }
    }
}
