using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TelbeRel.Classes.ReorderListItems
{
    /// <summary>
    /// ItemTouchHelper callback that lets rows be dragged up and down and forwards each move to the
    /// adapter.
    /// </summary>
    public class SimpleItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        private readonly ITemTouchHelperAdapter _mAdapter;

        public SimpleItemTouchHelperCallback(ITemTouchHelperAdapter adapter)
        {
            _mAdapter = adapter;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            int dragFlags = ItemTouchHelper.Up | ItemTouchHelper.Down;  //allow drag up and down
            // With no swipe flags, ItemTouchHelper never calls OnSwiped.
            int swipeFlags = 0; //prevent swiping the item, so it wont remove the list
            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            //Only allow moving onto items of the same view type
            if (viewHolder.ItemViewType != target.ItemViewType)
            {
                return false;
            }
            // Returning true tells ItemTouchHelper the move happened, so the adapter has to move
            // its data and notify the change itself.
            _mAdapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            _mAdapter.OnItemDismiss(viewHolder.AdapterPosition);
        }
    }
}
