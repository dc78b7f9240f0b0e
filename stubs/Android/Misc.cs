// Stand-in for the smaller Android namespaces the app uses: OS, Net, Nfc, Locations, Provider,
// Runtime, Util, Text.Format, the Manifest permission names and the platform's own resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Stubs;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Nfc = "android.permission.NFC";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string Flashlight = "android.permission.FLASHLIGHT";
        }
    }

    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.OS
{
    public interface IParcelable { }
    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { O = 26, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at R (30) in this stub, whatever the host.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => MainLooper;
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        /// <summary>
        /// Resolves to a folder under the phone's data directory rather than shared external
        /// storage.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Path.Combine(Phone.Current.DataDir, type));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text, string path) { this.text = text; Path = path; }
        public string Path { get; }
        internal static Uri ForFile(string authority, string path) => new Uri("content://" + authority + path, path);
        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always true here: a lost network shows only as ActiveNetworkInfo being null.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Current.NetworkOn ? new NetworkInfo() : null;
    }
}

namespace Android.Nfc
{
    public class NdefRecord : Java.Lang.Object
    {
        readonly byte[] payload;
        NdefRecord(string type, byte[] payload) { MimeType = type; this.payload = payload; }
        public string MimeType { get; }
        public static NdefRecord CreateMime(string mimeType, byte[] mimeData) => new NdefRecord(mimeType, mimeData);
        public byte[] GetPayload() => payload;
    }

    public class NdefMessage : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly NdefRecord[] records;
        public NdefMessage(NdefRecord[] records) { this.records = records; }
        public NdefRecord[] GetRecords() => records;
    }

    public class Tag : Java.Lang.Object, Android.OS.IParcelable
    {
        internal NdefMessage Message;
        internal Tag(NdefMessage message) { Message = message; }
    }

    public class NfcAdapter : Java.Lang.Object
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";
        public const string ExtraTag = "android.nfc.extra.TAG";
        internal const string AppMime = "application/vnd.xamarin.dalnetixgt";
        /// <summary>
        /// Always returns an adapter, whereas Android gives null on a device without NFC.
        /// </summary>
        public static NfcAdapter GetDefaultAdapter(Context context) => new NfcAdapter();
        /// <summary>
        /// The pending intent, filters and tech lists are ignored. Any tag goes to this activity
        /// while it is on top and resumed.
        /// </summary>
        public void EnableForegroundDispatch(Android.App.Activity activity, Android.App.PendingIntent intent, IntentFilter[] filters, string[][] techLists) => Phone.Current.NfcForeground.Add(activity);
        public void DisableForegroundDispatch(Android.App.Activity activity) => Phone.Current.NfcForeground.Remove(activity);
    }
}

namespace Android.Nfc.Tech
{
    /// <summary>A writable tag: what is written is printed and kept on the tag.</summary>
    public class Ndef : Java.Lang.Object
    {
        readonly Tag tag;
        Ndef(Tag tag) { this.tag = tag; }
        public static Ndef Get(Tag tag) => tag == null ? null : new Ndef(tag);
        /// <summary>
        /// Connect and Close do nothing, so writing works without a connection. The write only
        /// replaces the tag's message and prints each record, with no size or read-only checks.
        /// </summary>
        public void Connect() { }
        public void Close() { }
        public void WriteNdefMessage(NdefMessage msg)
        {
            tag.Message = msg;
            foreach (var r in msg.GetRecords())
                Phone.Current.Print($"[nfc] written: {r.MimeType} {System.Text.Encoding.ASCII.GetString(r.GetPayload())}");
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object, Android.OS.IParcelable
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) { Console.WriteLine($"D/{tag}: {msg}"); return 0; }
        public static int Error(string tag, string msg) { Console.WriteLine($"E/{tag}: {msg}"); return 0; }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// Always 24-hour here, whatever the context.
        /// </summary>
        public static bool Is24HourFormat(Context context) => true;
    }
}

namespace Android.Icu.Text
{
    public sealed class CaseMap : Java.Lang.Object { }
}

namespace Android.Database.Sqlite
{
    public class SQLiteException : Exception { }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
}
