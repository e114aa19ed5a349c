/*
 * This is an immutable record of what a drag-hover shows: the full items, the subset to display,
 * how many are hidden, a comment, a tooltip and whether the items were already imported. All
 * values are set once in the constructor.
 */
namespace BraveRex.Controls
{
    public class DataForDragHovering
    {
        public object Items { get; private set; }
        public object ItemsToDisplay { get; private set; }
        public string Comment { get; private set; }
        public int HiddenItemsCount { get; private set; }
        public bool IsAlreadyImported { get; private set; }
        public string ToolTip { get; private set; }
        public DataForDragHovering(object items, object itemsToDisplay, int hiddenItemsCount, string comment, bool isAlreadyImported, string toolTip)
        {
            Items = items;
            Comment = comment;
            ItemsToDisplay = itemsToDisplay;
            HiddenItemsCount = hiddenItemsCount;
            IsAlreadyImported = isAlreadyImported;
            ToolTip = toolTip;
        }
    }
}
