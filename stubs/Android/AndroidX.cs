// Stand-in for the AndroidX libraries the app uses: permission checks, FileProvider, notifications,
// the local broadcast manager and RecyclerView with ItemTouchHelper drags.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Stubs;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Phone.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.ForFile(authority, file.AbsolutePath);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>The phone grants what is asked and reports it to the activity.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Phone.Current.Grant(activity, permissions, requestCode);
    }

    public class NotificationCompat
    {
        public class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            /// <summary>
            /// This stub ignores the text, whereas the real BigTextStyle keeps it as the expanded
            /// body.
            /// </summary>
            public BigTextStyle BigText(string text) => this;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder AddAction(int icon, string title, PendingIntent intent) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetWhen(long when) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            /// <summary>
            /// This stub returns the same Notification on each call and keeps only the title and
            /// text. The real Build makes a new one from every setter.
            /// </summary>
            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        /// <summary>
        /// This stub ignores the id, whereas the real Notify replaces an earlier notification
        /// posted with the same id.
        /// </summary>
        public void Notify(int id, Notification notification) => Phone.Current.Notify(notification.ToString());
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        Intent last;
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        /// <summary>
        /// This stub keeps only the last intent, whereas the real builder puts every added intent
        /// on the back stack.
        /// </summary>
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { last = nextIntent; return this; }
        public PendingIntent GetPendingIntent(int requestCode, int flags) => PendingIntent.GetActivity(null, requestCode, last, 0);
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    public class LocalBroadcastManager : Java.Lang.Object
    {
        public static LocalBroadcastManager GetInstance(Context context) => new LocalBroadcastManager();
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Phone.Current.Register(null, receiver, filter, true);
        public void UnregisterReceiver(BroadcastReceiver receiver) => Phone.Current.Unregister(receiver, true);
        /// <summary>
        /// This stub always returns true, whereas the real method returns false when no receiver
        /// matched.
        /// </summary>
        public bool SendBroadcast(Intent intent) { Phone.Current.Broadcast(intent, true); return true; }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        internal ItemTouchHelper TouchHelper;
        public RecyclerView(Context context) : base(context) { }
        public bool HasFixedSize { get; set; }
        public void SetLayoutManager(LayoutManager layout) { }

        public void SetAdapter(Adapter value)
        {
            adapter = value;
            adapter.Owner = this;
            Rebuild();
        }

        public Adapter GetAdapter() => adapter;

        internal void Rebuild()
        {
            Children.Clear();
            holders.Clear();
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.AdapterPosition = i;
                holder.ItemViewType = adapter.GetItemViewType(i);
                adapter.OnBindViewHolder(holder, i);
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        /// <summary>A user's drag: the touch helper is asked to move the row one step at a time.</summary>
        internal void Drag(int from, int to)
        {
            var callback = TouchHelper?.TouchCallback ?? throw new InvalidOperationException("rows cannot be dragged here");
            for (int i = from; i != to; i += Math.Sign(to - from))
                if (!callback.OnMove(this, holders[i], holders[i + Math.Sign(to - from)])) break;
        }

        public abstract class LayoutManager : Java.Lang.Object { }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() => Owner?.Rebuild();
            /// <summary>
            /// This stub rebuilds every row, whereas the real call moves only that one item.
            /// </summary>
            public void NotifyItemMoved(int fromPosition, int toPosition) => Owner?.Rebuild();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; }
            public int ItemViewType { get; internal set; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
    }

    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1;
        public const int Down = 2;
        internal readonly Callback TouchCallback;
        public ItemTouchHelper(Callback callback) { TouchCallback = callback; }
        public void AttachToRecyclerView(RecyclerView recyclerView) => recyclerView.TouchHelper = this;
        /// <summary>
        /// This stub does nothing, whereas the real StartDrag begins dragging that row.
        /// </summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder) { }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            /// <summary>
            /// The real helper also puts the combined swipe and drag flags in the low byte for the
            /// idle state, which this stub leaves at zero.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => (swipeFlags << 8) | (dragFlags << 16);
        }
    }
}
