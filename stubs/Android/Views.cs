// Stand-in for Android.Views and Android.Widget: a plain view tree built from the app's layout XML,
// with text, visibility, clicks, lists, spinners, toasts and popup menus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Stubs;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum SoftInput { AdjustResize = 16 }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        IOnClickListener clickListener;

        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Animations.Animation Animation { get; set; }
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener listener) => clickListener = listener;
        /// <summary>
        /// Fires both the Click event and the listener and always returns true; on Xamarin.Android,
        /// Click and SetOnClickListener share the view's single listener slot, and Android returns
        /// false when no listener ran.
        /// </summary>
        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return true;
        }
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        /// <summary>
        /// Empty here, so the background never changes, unlike Android.
        /// </summary>
        public void SetBackgroundResource(int resid) { }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => Children[index];
        public virtual void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }
        /// <summary>
        /// Removed children keep their Parent here, whereas Android detaches them.
        /// </summary>
        public virtual void RemoveAllViews() => Children.Clear();
        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var c in Children.ToList())
                if (c.FindViewById(id) is View found) return found;
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Margins are dropped here, unlike Android.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(AppResources.Xml("layout", "Layout", resource));
            // Returns the inflated view even when it is attached, whereas Android returns root in
            // that case; root's layout params are not applied.
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }

        static readonly Dictionary<string, Func<Context, View>> widgets = new Dictionary<string, Func<Context, View>>
        {
            ["TextView"] = c => new Android.Widget.TextView(c),
            ["EditText"] = c => new Android.Widget.EditText(c),
            ["Button"] = c => new Android.Widget.Button(c),
            ["CheckBox"] = c => new Android.Widget.CheckBox(c),
            ["ImageButton"] = c => new Android.Widget.ImageButton(c),
            ["ImageView"] = c => new Android.Widget.ImageView(c),
            ["ProgressBar"] = c => new Android.Widget.ProgressBar(c),
            ["LinearLayout"] = c => new Android.Widget.LinearLayout(c),
            ["FrameLayout"] = c => new Android.Widget.FrameLayout(c),
            ["RelativeLayout"] = c => new Android.Widget.RelativeLayout(c),
            ["ScrollView"] = c => new Android.Widget.ScrollView(c),
            ["ListView"] = c => new Android.Widget.ListView(c),
            ["Spinner"] = c => new Android.Widget.Spinner(c),
            ["androidx.recyclerview.widget.RecyclerView"] = c => new AndroidX.RecyclerView.Widget.RecyclerView(c),
        };

        View Build(XElement e)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // A tag missing from the table becomes a LinearLayout when it has children and a plain
            // View otherwise, whereas Android throws an InflateException for an unknown class;
            // only the id, text, visibility and enabled attributes are read.
            var view = widgets.TryGetValue(e.Name.LocalName, out var make) ? make(context) : e.HasElements ? new Android.Widget.LinearLayout(context) : new View(context);
            var id = (string)e.Attribute(android + "id");
            if (id != null) view.Id = AppResources.IdOf(id.Substring(id.IndexOf('/') + 1));
            if (view is Android.Widget.TextView tv) tv.Text = AppResources.Text((string)e.Attribute(android + "text")) ?? "";
            view.Visibility = (string)e.Attribute(android + "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if ((string)e.Attribute(android + "enabled") == "false") view.Enabled = false;
            if (view is ViewGroup g) foreach (var child in e.Elements()) g.AddView(Build(child));
            return view;
        }
    }

    public interface IMenuItem
    {
        string TitleFormatted { get; }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// Both alpha values are ignored here.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        string text;
        Phone phone;
        /// <summary>
        /// The duration is ignored here.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text, phone = context.Phone };
        public void Show() => phone.Toast(text);
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        /// <summary>
        /// Empty here, so the color is not kept.
        /// </summary>
        public void SetTextColor(Color color) { }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class CheckBox : Button { public CheckBox(Context context) : base(context) { } public bool Checked { get; set; } public override bool PerformClick() { Checked = !Checked; return base.PerformClick(); } }
    public class ProgressBar : View { public ProgressBar(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        internal string Image;
        public Bitmap Bitmap { get; private set; }
        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; Image = bm == null ? null : $"bitmap {bm.Width}x{bm.Height}"; }
        public void SetImageResource(int resId) { Bitmap = null; Image = "@drawable/" + AppResources.DrawableName(resId); }
    }

    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
    }

    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        internal virtual object ItemAt(int position) => null;
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        internal override object ItemAt(int position) => this[position];
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly IList<T> items;
        /// <summary>
        /// textViewResourceId is ignored here: GetView builds a bare TextView instead of inflating
        /// that layout as Android does, and SetDropDownViewResource does nothing.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { this.context = context; items = objects ?? new List<T>(); }
        public void SetDropDownViewResource(int resource) { }
        public override int Count => items.Count;
        public override T this[int position] => items[position];
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = items[position]?.ToString() };
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        BaseAdapter adapter;
        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) adapter.Changed -= Rebuild;
                adapter = value;
                if (adapter != null) adapter.Changed += Rebuild;
                Rebuild();
            }
        }
        public int Count => adapter?.Count ?? 0;
        public object GetItemAtPosition(int position) => adapter?.ItemAt(position);

        protected virtual void Rebuild()
        {
            Children.Clear();
            for (int i = 0; i < Count; i++) AddView(adapter.GetView(i, null, this));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, Children.ElementAtOrDefault(position), position, position));
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public int SelectedItemPosition { get; private set; } = -1;
        public object SelectedItem => SelectedItemPosition >= 0 ? GetItemAtPosition(SelectedItemPosition) : null;

        protected override void Rebuild()
        {
            Children.Clear();
            if (SelectedItemPosition < 0 && Count > 0) SetSelection(0);
        }

        /// <summary>As on Android, the selection is reported later on the UI thread.</summary>
        public void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            SelectedItemPosition = position;
            Phone.Current.Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position)));
        }
    }

    public class TimePicker : FrameLayout { public TimePicker(Context context) : base(context) { } }

    public class PopupMenu : Java.Lang.Object
    {
        internal readonly Context Owner;
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        /// <summary>
        /// The anchor is ignored here.
        /// </summary>
        public PopupMenu(Context context, View anchor) { Owner = context; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var item in AppResources.Xml("menu", "Menu", menuRes).Elements("item"))
                Items.Add(new MenuItem(AppResources.Text((string)item.Attribute(android + "title"))));
        }

        public void Show()
        {
            // Prints the item titles to the phone instead of drawing a menu; Pick then chooses an
            // item by its title.
            Phone.Current.Menu = this;
            Phone.Current.Print("[menu] " + string.Concat(Items.Select(i => "[" + i.TitleFormatted + "] ")));
        }

        public void Dismiss()
        {
            if (Phone.Current.Menu == this) Phone.Current.Menu = null;
            DismissEvent?.Invoke(this, new DismissEventArgs());
        }

        internal void Pick(string title)
        {
            var item = Items.FirstOrDefault(i => i.TitleFormatted == title) ?? throw new ArgumentException("no menu item " + title);
            Phone.Current.Menu = null;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            DismissEvent?.Invoke(this, new DismissEventArgs());
        }

        internal sealed class MenuItem : IMenuItem
        {
            public MenuItem(string title) { TitleFormatted = title; }
            public string TitleFormatted { get; }
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs { }
    }
}
