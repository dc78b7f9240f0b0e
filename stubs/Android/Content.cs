// Stand-in for Android.Content (contexts, intents, receivers, shared preferences), Android.Content.PM,
// Android.Content.Res and Android.Preferences; resources are read from the app's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Newtonsoft.Json;
using Stubs;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string ActivityService = "activity";

        /// <summary>The phone this context lives on; an app left over from an earlier boot posts nothing to a new one.</summary>
        internal readonly Phone Phone = Phone.Current;
        public Context ApplicationContext => Application.Context;
        public Resources Resources { get; } = new Resources();
        /// <summary>
        /// A fixed name here, whereas Android returns the package of the running app.
        /// </summary>
        public string PackageName => "com.dalnetix.supervisor";
        public PackageManager PackageManager { get; } = new PackageManager();
        public string GetString(int resId) => Resources.GetString(resId);
        public Java.Lang.Object GetSystemService(string name) => (Java.Lang.Object)Phone.GetSystemService(name);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);
        public ComponentName StartService(Intent service)
        {
            Phone.StartService(service);
            return new ComponentName(this, service.Component);
        }
        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            Phone.Bind(service, conn);
            // Always true here; Android returns false when no matching service can be bound.
            return true;
        }
        public void UnbindService(IServiceConnection conn) => Phone.Unbind(conn);
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Phone.Register(this, receiver, filter, false);
            // Always null here, while Android returns a matching sticky broadcast when there is
            // one.
            return null;
        }
        public void UnregisterReceiver(BroadcastReceiver receiver) => Phone.Unregister(receiver, false);
        public void SendBroadcast(Intent intent) => Phone.Broadcast(intent, false);
        /// <summary>
        /// The name is used as a file path from the working directory, while Android looks it up in
        /// the app's database folder.
        /// </summary>
        public bool DeleteDatabase(string name)
        {
            if (!File.Exists(name)) return false;
            File.Delete(name);
            return true;
        }
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum Bind { AutoCreate = 1 }

    [Flags]
    public enum ActivityFlags { SingleTop = 536870912 }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionShutdown = "android.intent.action.ACTION_SHUTDOWN";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Component = type; }
        public string Action { get; set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public Type Component { get; set; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable[] value) { extras[name] = value; return this; }
        public bool HasExtra(string name) => extras.ContainsKey(name);
        /// <summary>
        /// Any stored value comes back through ToString, while Android gives null for an extra that
        /// is not a string.
        /// </summary>
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v?.ToString() : null;
        public IParcelable GetParcelableExtra(string name) => extras.TryGetValue(name, out var v) ? v as IParcelable : null;
        public IParcelable[] GetParcelableArrayExtra(string name) => extras.TryGetValue(name, out var v) ? v as IParcelable[] : null;
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter(string action) { Actions.Add(action); }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { ClassName = type.FullName; ShortClassName = "." + type.Name; }
        public string ClassName { get; }
        public string ShortClassName { get; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Clear();
        void Apply();
        bool Commit();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }
    [Flags] public enum PackageInfoFlags { MatchDefaultOnly = 65536 }

    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The phone has one camera app, so an image-capture intent finds it.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Action == Android.Provider.MediaStore.ActionImageCapture ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// An id with no String resource does not raise Resources.NotFoundException as Android
        /// does.
        /// </summary>
        public string GetString(int id) => AppResources.String(id);
    }
}

namespace Android.Preferences
{
    using Android.Content;
    public static class PreferenceManager
    {
        /// <summary>
        /// The context is ignored; the preferences come from the current phone's data folder.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.For(Phone.Current.DataDir);
    }

    /// <summary>Preferences kept in memory and written to prefs.json in the phone's data folder.</summary>
    sealed class SharedPreferences : ISharedPreferences
    {
        static SharedPreferences current;
        readonly Phone owner = Phone.Current;
        readonly string file;
        readonly Dictionary<string, object> values;
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        SharedPreferences(string dir)
        {
            file = Path.Combine(dir, "prefs.json");
            values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
        }

        internal static SharedPreferences For(string dir)
        {
            lock (typeof(SharedPreferences))
            {
                if (current?.owner != Phone.Current) current = new SharedPreferences(dir);
                return current;
            }
        }

        object Get(string key) { lock (values) return values.TryGetValue(key, out var v) ? v : null; }
        public string GetString(string key, string defValue) => Get(key) as string ?? defValue;
        public bool GetBoolean(string key, bool defValue) => Get(key) is bool b ? b : defValue;
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Remove(listener); }

        void Apply(bool clear, Dictionary<string, object> changes)
        {
            lock (values)
            {
                if (clear) values.Clear();
                foreach (var kv in changes)
                    if (kv.Value == null) values.Remove(kv.Key); else values[kv.Key] = kv.Value;
                File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
            List<ISharedPreferencesOnSharedPreferenceChangeListener> targets;
            lock (listeners) targets = listeners.ToList();
            // Each key put in the edit is reported, even when its value is unchanged, which
            // Android skips; a Clear with no puts reports nothing.
            foreach (var key in changes.Keys)
                foreach (var l in targets)
                    Phone.Current.Post(() => l.OnSharedPreferenceChanged(this, key));
        }

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            public Editor(SharedPreferences p) { prefs = p; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// Apply writes the file at once, as Commit does, whereas Android's apply writes in the
            /// background; Commit here returns true instead of false on a failed write.
            /// </summary>
            public void Apply() => prefs.Apply(clear, changes);
            public bool Commit() { Apply(); return true; }
        }
    }
}

namespace Stubs
{
    /// <summary>The app's resources: ids by name through its Resource class, files under Resources/.</summary>
    public static class AppResources
    {
        static Dictionary<string, Dictionary<string, int>> byName;
        static Dictionary<string, string> strings;

        static Dictionary<string, int> Kind(string kind)
        {
            if (byName == null)
            {
                var resource = Phone.Current.App.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
                byName = resource.GetNestedTypes().ToDictionary(t => t.Name, t => t.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => (int)f.GetRawConstantValue()));
            }
            return byName.TryGetValue(kind, out var d) ? d : new Dictionary<string, int>();
        }

        public static int IdOf(string name) => Kind("Id").TryGetValue(name, out var id) ? id : -1;
        public static string NameOf(int id) => Kind("Id").FirstOrDefault(kv => kv.Value == id).Key ?? id.ToString();
        static string Name(string kind, int id) => Kind(kind).FirstOrDefault(kv => kv.Value == id).Key;

        public static string File(string folder, string kind, int id)
        {
            string name = Name(kind, id) ?? throw new ArgumentException($"no {kind} resource {id}");
            return Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml");
        }

        public static XElement Xml(string folder, string kind, int id) => XDocument.Load(File(folder, kind, id)).Root;

        public static string String(int id) => Text("@string/" + Name("String", id));

        /// <summary>A literal, or the value of an @string/name reference.</summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            strings ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml")).Root
                .Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            return strings.TryGetValue(value.Substring(8), out var s) ? s : value;
        }

        public static string DrawableName(int id) => Name("Drawable", id) ?? Name("Mipmap", id) ?? id.ToString();
    }
}
