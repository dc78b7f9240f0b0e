using Android.Views;
using AndroidX.RecyclerView.Widget;
using System.Collections.ObjectModel;

namespace TelbeRel.Classes.ReorderListItems
{
    /// <summary>
    /// Recycler adapter over the sites to reorder. It keeps the caller's collection itself, so a
    /// drag moves the item in that collection and the caller reads the new order from it.
    /// </summary>
    public class ReOrderAdapters : RecyclerView.Adapter, ITemTouchHelperAdapter
    {
        private readonly ObservableCollection<Site_Data> _mItems;
        /// <summary>
        /// Kept for a drag handle; ItemTouchHelper's default long-press drag starts drags without it.
        /// </summary>
        private readonly IOnStartDragListener _mDragStartListener;

        public ReOrderAdapters(ObservableCollection<Site_Data> items, IOnStartDragListener dragStartListener)
        {
            _mItems = items;
            _mDragStartListener = dragStartListener;
        }

        public override int ItemCount
        {
            get { return _mItems.Count; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.reorder_item, parent, false);
            return new ReOrderViewHolder(itemView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ReOrderViewHolder vh = (ReOrderViewHolder)holder;
            vh.ResourceName.Text = _mItems[position].siteName;
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            _mItems.Move(fromPosition, toPosition);
            NotifyItemMoved(fromPosition, toPosition);
            return true;
        }

        public void OnItemDismiss(int position)
        {
            _mItems.RemoveAt(position);
            NotifyDataSetChanged();
        }
    }
}
