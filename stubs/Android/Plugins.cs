// Stand-in for the Xamarin plugins and small outside libraries the app uses (geolocator, battery,
// connectivity, permissions, Xamarin.Essentials geolocation, Picasso, the Firebase instance id),
// answering from the phone's simulated sensors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Stubs;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new PhoneGeolocator();

        sealed class PhoneGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; }
            /// <summary>
            /// Always true here, whereas the plugin reports whether the device offers a location
            /// provider.
            /// </summary>
            public bool IsGeolocationAvailable => true;
            public bool IsGeolocationEnabled => Phone.Current.GpsOn;

            /// <summary>Answers with the phone's fix, waiting for one until the timeout.</summary>
            public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                // The token and includeHeading are ignored here, so only the timeout ends the
                // wait, whereas the plugin can cancel the request through the token; Accuracy is
                // fixed at 5 whatever DesiredAccuracy asks for.
                var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
                var phone = Phone.Current;
                while (!(phone.GpsOn && phone.Latitude != null))
                {
                    if (DateTime.UtcNow > end) throw new TaskCanceledException("no location fix");
                    await Task.Delay(100).ConfigureAwait(false);
                }
                return new Position { Latitude = phone.Latitude.Value, Longitude = phone.Longitude.Value, Accuracy = 5 };
            }
        }
    }
}

namespace Plugin.Battery.Abstractions
{
    public interface IBattery
    {
        int RemainingChargePercent { get; }
    }
}

namespace Plugin.Battery
{
    public static class CrossBattery
    {
        public static Abstractions.IBattery Current { get; } = new PhoneBattery();
        sealed class PhoneBattery : Abstractions.IBattery { public int RemainingChargePercent => Phone.Current.Battery; }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        static PhoneConnectivity current;

        /// <summary>One per phone boot, as a new app process starts with no subscribers.</summary>
        public static IConnectivity Current => For(Phone.Current);
        internal static void Raise(bool connected)
        {
            var c = For(Phone.Current);
            Phone.Current.Post(() => c.Raise(connected));
        }

        static PhoneConnectivity For(Phone phone)
        {
            lock (typeof(CrossConnectivity))
                return current?.Owner == phone ? current : current = new PhoneConnectivity { Owner = phone };
        }

        sealed class PhoneConnectivity : IConnectivity
        {
            public Phone Owner;
            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
            public void Raise(bool connected) => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus { Denied, Granted, Unknown }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// Empty here, whereas the plugin's class offers Current with calls to check and request
    /// permissions.
    /// </summary>
    public static class CrossPermissions { }
}

namespace Xamarin.Essentials
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            var phone = Phone.Current;
            return Task.FromResult(phone.Latitude == null ? null : new Location { Latitude = phone.Latitude.Value, Longitude = phone.Longitude.Value });
        }
    }
}

namespace Karan.Churi
{
    /// <summary>Asks for the permissions its event names and sorts the answer into granted and denied.</summary>
    public class PermissionManager
    {
        const int RequestCode = 1111;
        public event Func<List<string>> SetPermissionEvent;
        public List<StatusArray> Status { get; } = new List<StatusArray>();

        public void CheckAndRequestPermissions(Activity activity)
        {
            var wanted = SetPermissionEvent?.Invoke() ?? new List<string>();
            AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, wanted.ToArray(), RequestCode);
        }

        public void CheckResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            var status = new StatusArray();
            for (int i = 0; i < permissions.Length; i++)
                (grantResults[i] == Permission.Granted ? status.Granted : status.Denied).Add(permissions[i]);
            Status.Insert(0, status);
        }

        public class StatusArray
        {
            public List<string> Granted { get; } = new List<string>();
            public List<string> Denied { get; } = new List<string>();
        }
    }
}

namespace Square.Picasso
{
    /// <summary>Downloads an image in the background and shows it; a failed download is ignored.</summary>
    public class Picasso
    {
        static readonly HttpClient client = new HttpClient();
        public static Picasso With(Context context) => new Picasso();
        public RequestCreator Load(string path) => new RequestCreator(path);

        public class RequestCreator
        {
            readonly string url;
            internal RequestCreator(string url) { this.url = url; }
            public void Into(ImageView target)
            {
                var phone = Phone.Current;
                Task.Run(async () =>
                {
                    try
                    {
                        var bytes = await client.GetByteArrayAsync(url);
                        var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                        if (bitmap != null) phone.Post(() => target.SetImageBitmap(bitmap));
                    }
                    catch (Exception) { }
                });
            }
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>One random token per phone, kept in its data folder.</summary>
        public string Token
        {
            get
            {
                // The token is made locally as a random hex string on first read and kept in a
                // file, whereas Firebase issues it from its servers and can give null until
                // registration is done.
                string file = Path.Combine(Phone.Current.DataDir, "fcm_token");
                lock (this)
                {
                    if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(file);
                }
            }
        }
    }
}
