/*
 * Holds lat, lng and msg strings, filled from a realtime database snapshot.
 */
using Firebase.Database;

namespace TelbeRel.Classes
{
    class UserLocation
    {
        public string lat { get; set; }
        public string lng { get; set; }
        public string msg { get; set; }
    }
}
