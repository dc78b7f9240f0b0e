/*
 * Listens on an employee's realtimeRequestedTimestamp node in Firebase Realtime Database; the path
 * is built from the stored client key and supervisor ID. Create attaches this listener and
 * RemoveLocationListener detaches it from the same path, so both must run while the same IDs are
 * stored. Each change with a non-null value reads the lat, lng and msg children into one
 * UserLocation and raises LocationRetrived with a single-item list.
 */
using Android.Content;
using Android.Gms.Tasks;
using AndroidX.LocalBroadcastManager.Content;
using Firebase.Database;
using Plugin.Battery;
using TelbeRel.Classes;
using System;
using System.Collections.Generic;
using XamarinFirebase.Helpers;

namespace TelbeRel.Firebase_EventLiseners
{
    class OnDemandChangeValueLisner : Java.Lang.Object, IValueEventListener
    {
        List<UserLocation> locationList = new List<UserLocation>();
        /// <summary>
        /// Read once, when the listener object is constructed.
        /// </summary>
        String m_WSURL = Utility.GetPreferences("wsspURL");
        public event EventHandler<LocationDataEventArgs> LocationRetrived;
        public class LocationDataEventArgs : EventArgs
        {
            public List<UserLocation> Location { get; set; }
        }
        public void OnCancelled(DatabaseError error)
        {
        }

        public void OnDataChange(DataSnapshot snapshot)
        {
            if (snapshot.Value != null)
            {
                IEnumerable<DataSnapshot> childs = snapshot.Children.ToEnumerable<DataSnapshot>();
                // The same list instance is cleared and refilled on every change, so a subscriber
                // that kept an earlier list sees its contents replaced.
                locationList.Clear();
                // A missing child leaves its field null, and keys other than lat, lng and msg are
                // ignored.
                UserLocation location = new UserLocation();
                foreach (DataSnapshot post in childs)
                {
                    if (post.Key == "lat")
                    {
                        location.lat = post.Value.ToString();
                    }
                    if (post.Key == "lng")
                    {
                        location.lng = post.Value.ToString();

                    }
                    if (post.Key == "msg")
                    {
                        location.msg = post.Value.ToString();
                    }
                }
                locationList.Add(location);

                // Raising the event with no subscriber throws NullReferenceException, so a handler
                // must be attached before Create.
                LocationRetrived(this, new LocationDataEventArgs() { Location = locationList });
            }
        }

        public void Create()
        {
            var supervisor_id = Utility.GetPreferences("supervisorID").ToString();
            var f_client_key = Utility.GetPreferences("ForebaseClientKey").ToString();

            DatabaseReference databaseReference = AppDataHelper.GetDatabase()
                .GetReference("clients/" + f_client_key + "/employees/" + supervisor_id + "/realtimeRequestedTimestamp");
            databaseReference.AddValueEventListener(this);
        }
        public void RemoveLocationListener()
        {
            var supervisor_id = Utility.GetPreferences("supervisorID").ToString();
            var f_client_key = Utility.GetPreferences("ForebaseClientKey").ToString();

            DatabaseReference databaseReference = AppDataHelper.GetDatabase()
                .GetReference("clients/" + f_client_key + "/employees/" + supervisor_id + "/realtimeRequestedTimestamp");
            // Removal needs the same reference path and the same instance, so the stored IDs must
            // be unchanged since Create.
            databaseReference.RemoveEventListener(this);
        }

    }
}
