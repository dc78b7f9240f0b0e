using System;

using Android.Content;
using Android.Locations;
using Android.Preferences;

namespace TelbeRel
{
    /// <summary>
    /// Static helpers for the location-updates flag in default shared preferences and for
    /// formatting a location as text.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Preference key shared by the getter and setter below, so both must read and write the
        /// same string.
        /// </summary>
        public const String KeyRequestingLocationUpdates = "requesting_locaction_updates";

        /// <summary>
        /// Returns true if requesting location updates, otherwise returns false.
        /// </summary>
        /// <param name="context">The <see cref="Context"/>.</param>
        public static Boolean RequestingLocationUpdates(Context context)
        {
            // Returns false when the flag has never been stored.
            return PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean(KeyRequestingLocationUpdates, false);
        }

        /// <summary>
        /// Stores the location updates state in SharedPreferences.
        /// </summary>
        /// <param name="requestingLocationUpdates">The location updates state.</param>
        public static void SetRequestingLocationUpdates(Context context, Boolean requestingLocationUpdates)
        {
            // Apply writes to disk asynchronously, so an immediate read in this process still sees
            // the new value.
            PreferenceManager.GetDefaultSharedPreferences(context)
                    .Edit()
                    .PutBoolean(KeyRequestingLocationUpdates, requestingLocationUpdates)
                    .Apply();
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of a <see cref="Location"/>.
        /// </summary>
        public static String GetLocationText(Location location)
        {
            // A null location yields a placeholder instead of throwing, for example "(12.5, 77.6)"
            // or "Unknown location".
            return location == null ? "Unknown location" :
    "(" + location.Latitude + ", " + location.Longitude + ")";
        }

        /// <summary>
        /// The context is not used, and the title is always the same fixed text.
        /// </summary>
        public static String GetLocationTitle(Context context)
        {
            return "Security Watch Guard Supervisor System";
        }
    }
}
