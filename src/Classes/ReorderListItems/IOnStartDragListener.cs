using AndroidX.RecyclerView.Widget;

namespace TelbeRel.Classes.ReorderListItems
{
    /// <summary>
    /// Implemented by the screen that owns the ItemTouchHelper, so a row can start a drag.
    /// </summary>
    public interface IOnStartDragListener
    {
        void OnStartDrag(RecyclerView.ViewHolder viewHolder);
    }
}
