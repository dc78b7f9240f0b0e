/*
 * Holds a reorderable row's name text, its container layout and its drag-handle icon. They are
 * looked up once when the holder is created, so binding code can reuse them without further
 * FindViewById calls.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;


namespace TelbeRel.Classes.ReorderListItems
{
    public class ReOrderViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout ReorderView;
        public ImageView ReorderIcon;
        public TextView ResourceName;

        public ReOrderViewHolder(View view) : base(view)
        {
            ResourceName = view.FindViewById<TextView>(Resource.Id.textViewReorderName);
            ReorderView = view.FindViewById<LinearLayout>(Resource.Id.lineatLayoutReorder);
            ReorderIcon = view.FindViewById<ImageView>(Resource.Id.dragHandle);
        }
    }
}
