namespace TelbeRel.Classes.ReorderListItems
{
    /// <summary>
    /// What SimpleItemTouchHelperCallback tells the adapter when a row is dragged or swiped.
    /// </summary>
    public interface ITemTouchHelperAdapter
    {
        bool OnItemMove(int fromPosition, int toPosition);
        void OnItemDismiss(int position);
    }
}
