// Stand-in for the Android device itself: one UI thread, the activity stack, services, broadcasts,
// toasts, dialogs, menus, the device's sensors (GPS, network, battery, NFC, camera) and a command API
// that stubs/Device and the tests drive it with.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Activity = Android.App.Activity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Views;
using Android.Widget;

namespace Stubs
{
    public sealed class Phone
    {
        public static Phone Current { get; private set; }
        public Assembly App { get; }
        public string DataDir { get; }
        public readonly List<Activity> Stack = new List<Activity>();
        public readonly List<string> Toasts = new List<string>();
        public readonly List<string> Notifications = new List<string>();
        internal readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        internal PopupMenu Menu;
        internal readonly HashSet<string> Granted = new HashSet<string>();
        public double? Latitude, Longitude;
        public bool GpsOn = true, NetworkOn = true;
        public int Battery = 80;
        internal readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        readonly Dictionary<IServiceConnection, Service> bindings = new Dictionary<IServiceConnection, Service>();
        internal readonly List<(BroadcastReceiver receiver, IntentFilter filter, Context owner, bool local)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context, bool)>();
        internal readonly List<Android.Gms.Location.LocationCallback> LocationCallbacks = new List<Android.Gms.Location.LocationCallback>();
        internal readonly HashSet<Activity> NfcForeground = new HashSet<Activity>();
        internal (Activity activity, int code, string path)? PendingCapture;
        readonly StringBuilder log = new StringBuilder();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread uiThread;
        long lastBusy = Stopwatch.GetTimestamp();
        static int httpInFlight;
        bool running = true;

        Phone(Assembly app, string dataDir)
        {
            App = app;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            System.Environment.SetEnvironmentVariable("HOME", DataDir);
            foreach (var folder in new[] { System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolder.LocalApplicationData })
                Directory.CreateDirectory(System.Environment.GetFolderPath(folder, System.Environment.SpecialFolderOption.DoNotVerify));
            string perms = Path.Combine(DataDir, "permissions.txt");
            if (File.Exists(perms)) Granted.UnionWith(File.ReadAllLines(perms));
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        /// <summary>Boots the phone with the app assembly and starts its launcher activity.</summary>
        public static Phone Boot(Assembly app, string dataDir)
        {
            Current?.Shutdown();
            WatchHttp();
            var phone = new Phone(app, dataDir);
            Current = phone;
            // A fresh Application becomes the global context on each boot, so state kept on the
            // old one does not carry over.
            Application.Context = new Application();
            phone.uiThread.Start();
            // Only the first type marked MainLauncher is started, and no other launcher or chooser
            // is offered.
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (launcher != null) phone.Post(() => phone.Launch(new Intent(Application.Context, launcher), null, -1));
            return phone;
        }

        public void Shutdown()
        {
            if (!running) return;
            Broadcast(new Intent(Intent.ActionShutdown), false);
            Invoke(() => { foreach (var a in Stack.ToList()) Destroy(a); });
            running = false;
            queue.CompleteAdding();
            Firebase.Database.FirebaseDatabase.StopAll();
        }

        // ---- UI thread ----
        sealed class UiContext : SynchronizationContext
        {
            readonly Phone phone;
            public UiContext(Phone p) { phone = p; }
            public override void Post(SendOrPostCallback d, object state) => phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => phone.Invoke(() => d(state));
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                // Unlike Android, where an uncaught exception on the main thread ends the app, the
                // exception is printed and the loop takes the next action.
                try { action(); }
                catch (Exception e) { Print("[app exception] " + e); }
                Touch();
            }
        }

        public bool IsUiThread => Thread.CurrentThread == uiThread;
        void Touch() => Interlocked.Exchange(ref lastBusy, Stopwatch.GetTimestamp());

        public void Post(Action action)
        {
            Touch();
            if (running && !queue.IsAddingCompleted) try { queue.Add(action); } catch (InvalidOperationException) { }
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsUiThread || !running) return func();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait(10000);
            if (error != null) throw error;
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>A header that marks the stand-ins' own polling, which does not keep the app busy.</summary>
        internal const string Background = "X-Phone-Background";
        static int watching;
        static void WatchHttp()
        {
            if (Interlocked.Exchange(ref watching, 1) == 1) return;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(l =>
            {
                if (l.Name == "HttpHandlerDiagnosticListener")
                    l.Subscribe(new Observer<KeyValuePair<string, object>>(kv =>
                    {
                        if ((kv.Value?.GetType().GetProperty("Request")?.GetValue(kv.Value) as System.Net.Http.HttpRequestMessage)?.Headers.Contains(Background) == true) return;
                        if (kv.Key.EndsWith("HttpRequestOut.Start")) Interlocked.Increment(ref httpInFlight);
                        else if (kv.Key.EndsWith("HttpRequestOut.Stop")) { Interlocked.Decrement(ref httpInFlight); Current?.Touch(); }
                    }));
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> n) { next = n; }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => next(value);
        }

        /// <summary>Waits until nothing ran on the UI thread, no request was open and no background work was queued for a short while.</summary>
        public void WaitQuiet(double maxSeconds = 5)
        {
            var end = DateTime.UtcNow.AddSeconds(maxSeconds);
            while (DateTime.UtcNow < end)
            {
                Thread.Sleep(50);
                if (httpInFlight > 0 || queue.Count > 0 || ThreadPool.PendingWorkItemCount > 0) { Touch(); continue; }
                if (Stopwatch.GetElapsedTime(Interlocked.Read(ref lastBusy)).TotalMilliseconds > 350) return;
            }
        }

        /// <summary>Waits until the condition holds (checked on the UI thread) or the time is up.</summary>
        public bool WaitFor(Func<bool> condition, double maxSeconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(maxSeconds);
            do
            {
                if (Invoke(condition)) return true;
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return false;
        }

        internal void Print(string line)
        {
            lock (log) log.AppendLine(line);
            Console.WriteLine(line);
        }

        public string Log { get { lock (log) return log.ToString(); } }

        // ---- activities ----
        public Activity Top => Stack.LastOrDefault(a => !a.IsFinishing) ?? Stack.LastOrDefault();

        internal void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture && from is Activity caller)
            {
                var output = intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
                // No camera app opens: the request waits until the camera command supplies a file,
                // which is copied to the output path before the caller gets an Ok result. The back
                // command cancels it instead.
                PendingCapture = (caller, requestCode, output?.Path);
                Print("[camera] open: waiting for a picture (command: camera FILE)");
                return;
            }
            Post(() => Launch(intent, from as Activity, requestCode));
        }

        Type Resolve(Intent intent)
        {
            if (intent.Component != null) return intent.Component;
            // An implicit intent goes to the first activity in the assembly whose filter lists its
            // action and, if set, its MIME type. Categories and data schemes are not checked, and
            // no chooser is shown.
            foreach (var t in App.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)))
                foreach (var f in t.GetCustomAttributes<IntentFilterAttribute>())
                    if (f.Actions.Contains(intent.Action) && (f.DataMimeType == null || f.DataMimeType == intent.Type))
                        return t;
            return null;
        }

        void Launch(Intent intent, Activity caller, int requestCode)
        {
            var type = Resolve(intent);
            if (type == null) { Print("[phone] no activity handles " + intent.Action); return; }
            var prev = Top;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (prev != null && prev.Resumed) prev.DoPause();
            Stack.Add(activity);
            activity.DoCreate();
            if (!activity.IsFinishing) activity.DoStartResume();
            if (prev != null && prev != activity && !prev.IsFinishing)
            {
                prev.DoStop();
                if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(prev);
            }
        }

        internal void Finish(Activity activity)
        {
            Post(() =>
            {
                if (!Stack.Contains(activity)) return;
                bool wasTop = Stack.Last() == activity;
                Destroy(activity);
                var top = Stack.LastOrDefault();
                if (wasTop && top != null && !top.Resumed && !top.IsFinishing) top.DoStartResume();
            });
        }

        void Destroy(Activity activity)
        {
            if (activity.Resumed) activity.DoPause();
            if (activity.Started) activity.DoStop();
            Stack.Remove(activity);
            lock (Dialogs) Dialogs.RemoveAll(d => d.Owner == activity);
            if (Menu?.Owner == activity) Menu = null;
            NfcForeground.Remove(activity);
            lock (Receivers) Receivers.RemoveAll(r => r.owner == activity);
            activity.DoDestroy();
        }

        internal void DeliverCapture(string file)
        {
            if (PendingCapture == null) throw new InvalidOperationException("no picture was asked for");
            var (activity, code, path) = PendingCapture.Value;
            PendingCapture = null;
            if (path != null) { Directory.CreateDirectory(Path.GetDirectoryName(path)); File.Copy(file, path, true); }
            Post(() => activity.DoActivityResult(code, Result.Ok, null));
        }

        // ---- permissions ----
        internal void Grant(Activity activity, string[] permissions, int requestCode)
        {
            // Every requested permission is granted at once with no dialog, and saved to
            // permissions.txt so it holds after the next boot. On Android the user is asked and
            // may refuse.
            Granted.UnionWith(permissions);
            File.WriteAllLines(Path.Combine(DataDir, "permissions.txt"), Granted);
            Print("[permissions] granted " + string.Join(", ", permissions.Select(p => p.Split('.').Last())));
            var results = permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray();
            Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }

        // ---- services ----
        Service GetService(Intent intent)
        {
            var type = intent.Component;
            if (!Services.TryGetValue(type, out var service))
            {
                service = (Service)Activator.CreateInstance(type);
                Services[type] = service;
                service.OnCreate();
            }
            return service;
        }

        internal void StartService(Intent intent) => Post(() =>
        {
            var service = GetService(intent);
            service.IsStarted = true;
            // Each intent runs on its own thread-pool task, so several can run at once, and
            // OnStartCommand is not called. Android's IntentService handles intents one at a time
            // on a single worker thread.
            if (service is IntentService worker) System.Threading.Tasks.Task.Run(() => worker.Handle(intent));
            else service.OnStartCommand(intent, StartCommandFlags.None, 1);
        });

        internal void Bind(Intent intent, IServiceConnection connection) => Post(() =>
        {
            var service = GetService(intent);
            bindings[connection] = service;
            connection.OnServiceConnected(new ComponentName(Application.Context, intent.Component), service.OnBind(intent));
        });

        internal void Unbind(IServiceConnection connection) => Post(() =>
        {
            if (!bindings.Remove(connection, out var service)) return;
            if (!service.IsStarted && !bindings.ContainsValue(service)) StopService(service);
        });

        internal void StopService(Service service)
        {
            var type = Services.FirstOrDefault(kv => kv.Value == service).Key;
            if (type == null) return;
            Services.Remove(type);
            service.OnDestroy();
        }

        // ---- broadcasts ----
        internal void Register(Context owner, BroadcastReceiver receiver, IntentFilter filter, bool local)
        {
            lock (Receivers)
            {
                Receivers.RemoveAll(r => r.receiver == receiver && r.local == local && r.filter.Actions.SequenceEqual(filter.Actions));
                Receivers.Add((receiver, filter, owner as Activity, local));
            }
        }

        internal void Unregister(BroadcastReceiver receiver, bool local)
        {
            lock (Receivers) Receivers.RemoveAll(r => r.receiver == receiver && r.local == local);
        }

        internal void Broadcast(Intent intent, bool local)
        {
            List<BroadcastReceiver> targets;
            // Receivers are matched on the action alone; categories and data in the filter are not
            // checked.
            lock (Receivers) targets = Receivers.Where(r => r.local == local && r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver).ToList();
            if (!local)
                foreach (var t in App.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract))
                    if (t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                        targets.Add((BroadcastReceiver)Activator.CreateInstance(t));
            foreach (var r in targets) Post(() => r.OnReceive(Application.Context, intent));
        }

        // ---- toasts, notifications ----
        internal void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Print("[toast] " + text);
        }

        internal void Notify(string text)
        {
            lock (Notifications) Notifications.Add(text);
            Print("[notification] " + text);
        }

        // ---- the screen ----
        public View Find(string id, int? row = null)
        {
            var root = Top?.ContentView;
            if (root == null) return null;
            int number = AppResources.IdOf(id);
            if (row != null)
            {
                foreach (var list in All(root).OfType<ViewGroup>().Where(g => g is AdapterView || g is AndroidX.RecyclerView.Widget.RecyclerView))
                    if (row < list.ChildCount && list.GetChildAt(row.Value).FindViewById(number) is View inRow) return inRow;
                if (root.FindViewById(number) is ViewGroup group && row < group.ChildCount) return group.GetChildAt(row.Value);
                return null;
            }
            return root.FindViewById(number);
        }

        static IEnumerable<View> All(View v)
        {
            yield return v;
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) foreach (var d in All(c)) yield return d;
        }

        public string Screen() => Invoke(() =>
        {
            var sb = new StringBuilder();
            var top = Top;
            sb.AppendLine("== " + (top == null ? "(home screen)" : top.GetType().Name));
            if (top?.ContentView != null) Dump(top.ContentView, 1, sb, "");
            lock (Dialogs)
                foreach (var d in Dialogs)
                    sb.AppendLine($"  [dialog] {d.Title} {(string.IsNullOrEmpty(d.Message) ? "" : "| " + d.Message + " ")}{string.Concat(d.Buttons.Select(b => "[" + b.text + "] "))}");
            if (Menu != null) sb.AppendLine("  [menu] " + string.Concat(Menu.Items.Select(i => "[" + i.TitleFormatted + "] ")));
            return sb.ToString();
        });

        static void Dump(View v, int depth, StringBuilder sb, string prefix)
        {
            bool show = v.Id > 0 || prefix != "" || (v is TextView tv && !string.IsNullOrEmpty(tv.Text));
            if (show)
            {
                sb.Append(' ', 2 * depth).Append(prefix).AppendLine(Describe(v));
                depth++;
            }
            if (v.Visibility != ViewStates.Visible || v is not ViewGroup group) return;
            bool list = group is AdapterView || group is AndroidX.RecyclerView.Widget.RecyclerView;
            for (int i = 0; i < group.ChildCount; i++)
                Dump(group.GetChildAt(i), depth, sb, list ? $"row {i}: " : group.Id > 0 && show ? $"[{i}] " : "");
        }

        static string Describe(View v)
        {
            var sb = new StringBuilder(v.GetType().Name);
            if (v.Id > 0) sb.Append(' ').Append(AppResources.NameOf(v.Id));
            if (v is TextView t) sb.Append(" \"").Append(t.Text).Append('"');
            if (v is ImageView img && img.Image != null) sb.Append(" [").Append(img.Image).Append(']');
            if (v is Spinner s) sb.Append(" selected=").Append(s.SelectedItemPosition).Append(" \"").Append(s.SelectedItemPosition >= 0 ? s.GetItemAtPosition(s.SelectedItemPosition) : "").Append('"');
            if (v.Visibility == ViewStates.Gone) sb.Append(" (gone)");
            else if (v.Visibility == ViewStates.Invisible) sb.Append(" (invisible)");
            if (!v.Enabled) sb.Append(" (disabled)");
            return sb.ToString();
        }

        // ---- commands ----
        /// <summary>Runs one command of the console phone and returns what the screen shows after it.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Screen();
            string rest(int i) => string.Join(' ', words.Skip(i));
            try
            {
                switch (words[0])
                {
                    case "show": break;
                    case "type":
                        bool inRow = words.Length > 3 && words[2] == "row";
                        Invoke(() => { ((TextView)Need(words[1], inRow ? int.Parse(words[3]) : null)).Text = rest(inRow ? 4 : 2); });
                        break;
                    case "click":
                        Invoke(() =>
                        {
                            var v = Need(words[1], words.Length > 3 && words[2] == "row" ? int.Parse(words[3]) : null);
                            if (v.Enabled && v.Visibility == ViewStates.Visible) v.PerformClick();
                            else Print("[phone] " + words[1] + " is not clickable");
                        });
                        break;
                    case "item":
                        Invoke(() => ((ListView)Need(words[1])).PerformItemClick(int.Parse(words[2])));
                        break;
                    case "select":
                        Invoke(() => ((Spinner)Need(words[1])).SetSelection(int.Parse(words[2])));
                        break;
                    case "dialog":
                        Invoke(() =>
                        {
                            AlertDialog d;
                            lock (Dialogs) d = Dialogs.LastOrDefault(x => x.Buttons.Any(b => b.text == rest(1)));
                            if (d == null) throw new ArgumentException("no dialog button " + rest(1));
                            d.Press(rest(1));
                        });
                        break;
                    case "menu":
                        Invoke(() =>
                        {
                            if (Menu == null) throw new ArgumentException("no menu open");
                            Menu.Pick(rest(1));
                        });
                        break;
                    case "drag":
                        Invoke(() => ((AndroidX.RecyclerView.Widget.RecyclerView)Need(words[1])).Drag(int.Parse(words[2]), int.Parse(words[3])));
                        break;
                    case "back":
                        Invoke(Back);
                        break;
                    case "gps":
                        // Turning the GPS off only clears the flag and prints; registered location
                        // callbacks are not told.
                        if (words[1] == "off") { GpsOn = false; Print("[gps] off"); }
                        else SetLocation(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "network":
                        NetworkOn = words[1] == "on";
                        Print("[network] " + words[1]);
                        // The connectivity plugin is told directly, with no connectivity broadcast
                        // sent.
                        Plugin.Connectivity.CrossConnectivity.Raise(NetworkOn);
                        break;
                    case "battery":
                        Battery = int.Parse(words[1]);
                        break;
                    case "nfc":
                        Nfc(words[1] == "blank" ? null : rest(1));
                        break;
                    case "camera":
                        DeliverCapture(rest(1));
                        break;
                    case "start":
                    case "action":
                        var intent = words[0] == "start"
                            ? new Intent(Application.Context, App.GetTypes().First(t => t.Name == words[1] && typeof(Activity).IsAssignableFrom(t)))
                            : new Intent(words[1]);
                        foreach (Match kv in Regex.Matches(rest(2), @"(\w+)=(.*?)(?=\s+\w+=|$)"))
                            intent.PutExtra(kv.Groups[1].Value, kv.Groups[2].Value);
                        Post(() => Launch(intent, null, -1));
                        break;
                    case "broadcast":
                        Broadcast(new Intent(words[1]), false);
                        break;
                    case "geofence":
                        Geofence(words[1] == "enter" ? Android.Gms.Location.Geofence.GeofenceTransitionEnter : Android.Gms.Location.Geofence.GeofenceTransitionExit,
                            double.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), double.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    default:
                        return "unknown command: " + words[0] + Environment.NewLine;
                }
            }
            catch (Exception e)
            {
                Print("[phone] " + line + ": " + e.Message);
            }
            WaitQuiet();
            return Screen();
        }

        View Need(string id, int? row = null) => Find(id, row) ?? throw new ArgumentException("no view " + id + (row == null ? "" : " in row " + row));

        void Back()
        {
            if (PendingCapture is { } capture)
            {
                PendingCapture = null;
                Print("[camera] cancelled");
                capture.activity.DoActivityResult(capture.code, Result.Canceled, null);
                return;
            }
            lock (Dialogs)
            {
                var d = Dialogs.LastOrDefault();
                if (d != null) { if (d.Cancelable) d.Dismiss(); return; }
            }
            if (Menu != null) { Menu.Dismiss(); return; }
            Top?.OnBackPressed();
        }

        public void SetLocation(double lat, double lng)
        {
            Latitude = lat;
            Longitude = lng;
            // Setting a location also turns the GPS back on.
            GpsOn = true;
            Print($"[gps] {lat}, {lng}");
            var location = new Android.Locations.Location("gps") { Latitude = lat, Longitude = lng };
            List<Android.Gms.Location.LocationCallback> callbacks;
            lock (LocationCallbacks) callbacks = LocationCallbacks.ToList();
            foreach (var c in callbacks) Post(() => c.OnLocationResult(new Android.Gms.Location.LocationResult(location)));
        }

        void Nfc(string payload)
        {
            var tag = new Tag(payload == null ? null : new NdefMessage(new[] { NdefRecord.CreateMime(Android.Nfc.NfcAdapter.AppMime, Encoding.ASCII.GetBytes(payload)) }));
            var intent = new Intent(payload == null ? NfcAdapter.ActionTagDiscovered : NfcAdapter.ActionNdefDiscovered);
            intent.PutExtra(NfcAdapter.ExtraTag, tag);
            if (payload != null)
            {
                intent.SetType(NfcAdapter.AppMime);
                intent.PutExtra(NfcAdapter.ExtraNdefMessages, new Android.OS.IParcelable[] { tag.Message });
            }
            Post(() =>
            {
                var top = Top;
                // A tag reaches the top activity only if it is resumed and has foreground dispatch
                // enabled. Otherwise a tag with a payload launches an activity by intent filter,
                // and a blank tag reaches nothing.
                if (top != null && top.Resumed && NfcForeground.Contains(top))
                {
                    top.DoPause();
                    top.DoNewIntent(intent);
                    top.DoStartResume();
                }
                else if (payload != null) Launch(intent, null, -1);
                else Print("[nfc] nothing reads a blank tag here");
            });
        }

        void Geofence(int transition, double lat, double lng)
        {
            // The event goes to the first concrete IntentService in the assembly, whatever pending
            // intent the app registered. The geofence's own area plays no part; the command alone
            // decides the transition.
            var type = App.GetTypes().FirstOrDefault(t => typeof(IntentService).IsAssignableFrom(t) && !t.IsAbstract);
            var intent = new Intent(Application.Context, type);
            intent.PutExtra(Android.Gms.Location.GeofencingEvent.Key, new Android.Gms.Location.GeofencingEvent(transition, new Android.Locations.Location("gps") { Latitude = lat, Longitude = lng }));
            StartService(intent);
        }

        /// <summary>
        /// Each call builds a new manager, and any other service name gives null, while Android
        /// returns the shared system service.
        /// </summary>
        internal object GetSystemService(string name) => name switch
        {
            Context.ConnectivityService => new Android.Net.ConnectivityManager(),
            Context.NotificationService => new NotificationManager(),
            Context.ActivityService => new ActivityManager(),
            _ => null
        };
    }
}
