// Stand-in for Android.App: activities, services, dialogs, notifications and the manifest attributes,
// run by the phone in Phone.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Stubs;

namespace Android.App
{
    public enum Result { Ok = -1, Canceled = 0 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : ContextWrapper
    {
        internal View ContentView;
        internal bool Started, Resumed;
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        internal void DoCreate() => OnCreate(null);
        internal void DoStartResume() { Started = true; OnStart(); Resumed = true; OnResume(); }
        internal void DoPause() { Resumed = false; OnPause(); }
        internal void DoStop() { Started = false; OnStop(); }
        internal void DoDestroy() => OnDestroy();
        internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
        internal void DoActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

        public void SetContentView(int layoutResId) => ContentView = new LayoutInflater(this).Inflate(layoutResId, null);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void RunOnUiThread(Action action)
        {
            if (Phone.IsUiThread) action();
            else Phone.Post(action);
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            Phone.Finish(this);
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);
    }

    public class Window
    {
        /// <summary>
        /// The size is ignored here, while Android resizes the window to the given width and
        /// height.
        /// </summary>
        public void SetLayout(int width, int height) { }
    }

    public abstract class Service : ContextWrapper
    {
        internal bool IsStarted;
        public virtual void OnCreate() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name) { }
        protected abstract void OnHandleIntent(Intent intent);
        internal void Handle(Intent intent)
        {
            // An exception from OnHandleIntent is only printed here, whereas on Android it goes
            // uncaught and ends the app's process.
            try { OnHandleIntent(intent); }
            catch (Exception e) { Console.WriteLine("[app exception] " + e); }
        }
        public override IBinder OnBind(Intent intent) => null;
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }
    [Flags] public enum StartCommandFlags { None = 0 }

    public class Dialog : Java.Lang.Object
    {
        internal Context Owner;
        internal bool Cancelable = true;
        public Dialog(Context context) { Owner = context; }
        /// <summary>
        /// Only an AlertDialog is recorded as shown; a plain Dialog's Show does nothing here,
        /// unlike Android, which displays it.
        /// </summary>
        public virtual void Show() { lock (Owner.Phone.Dialogs) if (this is AlertDialog a && !Owner.Phone.Dialogs.Contains(a)) Owner.Phone.Dialogs.Add(a); }
        public void Dismiss() { lock (Owner.Phone.Dialogs) if (this is AlertDialog a) Owner.Phone.Dialogs.Remove(a); }
        public void Cancel() => Dismiss();
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;
        public void SetCanceledOnTouchOutside(bool cancel) { }
    }

    public class AlertDialog : Dialog
    {
        internal string Title, Message;
        internal readonly List<(string text, EventHandler<DialogClickEventArgs> handler, int which)> Buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();
        protected AlertDialog(Context context) : base(context) { }
        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, handler, -1));

        public override void Show()
        {
            base.Show();
            Owner.Phone.Print($"[dialog] {Title} {Message} {string.Concat(Buttons.Select(b => "[" + b.text + "] "))}");
        }

        internal void Press(string text)
        {
            var button = Buttons.First(b => b.text == text);
            Dismiss();
            button.handler?.Invoke(this, new DialogClickEventArgs(button.which));
        }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -1)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -2)); return this; }
            /// <summary>
            /// Each Create returns the same dialog object, while Android's builder makes a new
            /// dialog on every call.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    public class DialogFragment : Java.Lang.Object
    {
        public Activity Activity { get; set; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// The listener, time and 24-hour flag are ignored, so OnTimeSet is never called, unlike
        /// Android's picker.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context) { }
        public interface IOnTimeSetListener { void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute); }
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// maxNum is ignored here, so the list is not cut to that many entries as on Android.
        /// </summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
            Phone.Current.Invoke(() => Phone.Current.Services.Keys.Select(t => new RunningServiceInfo { Service = new ComponentName(Application.Context, t) }).ToList());

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
        }
    }

    public enum NotificationImportance { Default = 3 }
    public enum NotificationPriority { High = 1 }
    [Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4 }
    [Flags] public enum PendingIntentFlags { UpdateCurrent = 134217728 }
    public enum AlarmType { RtcWakeup = 0 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title, Text;
        public override string ToString() => Title + ": " + Text;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel) { }
        /// <summary>
        /// The id is ignored here, while Android replaces an earlier notification posted with the
        /// same id.
        /// </summary>
        public void Notify(int id, Notification notification) => Phone.Current.Notify(notification.ToString());
    }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public class AlarmManager : Java.Lang.Object
    {
        /// <summary>
        /// Set does nothing, so, unlike Android, no alarm ever fires; SetExact,
        /// SetExactAndAllowWhileIdle and Cancel are empty too.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void Cancel(PendingIntent operation) { }
    }

    public class ActionBar : Java.Lang.Object { }
}
