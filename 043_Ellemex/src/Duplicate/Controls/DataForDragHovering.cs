using System.Windows;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// This is the object passed to the ContentPresenter as the content which gets passed to the dataTemplate on the DraggedAdorner.
    /// </summary>
    public class DataForDragHovering
    {
        public object Items { get; private set; }
        public object ItemsToDisplay { get; private set; }
        public string Comment { get; private set; }
        public int HiddenItemsCount { get; private set; }
        public bool IsAlreadyImported { get; private set; }
        public string ToolTip { get; private set; }

        /// <summary>
        /// items is the full dragged data. itemsToDisplay is the shortened preview list, and
        /// hiddenItemsCount is how many items were left out of it.
        /// </summary>
        public DataForDragHovering(object items, object itemsToDisplay, int hiddenItemsCount, string comment, bool isAlreadyImported, string toolTip)
        {
            this.Items = items;
            this.Comment = comment;
            this.ItemsToDisplay = itemsToDisplay;
            this.HiddenItemsCount = hiddenItemsCount;
            this.IsAlreadyImported = isAlreadyImported;
            this.ToolTip = toolTip;
        }
    }
}
