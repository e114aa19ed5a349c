namespace BackItUp.Infrastructure.DND
{
    /// <summary>
    /// This class is backed object for adorner which occurs when you drag data.
    /// </summary>
    public class DataForDragHovering
    {
        /// <summary>
        /// All four fields are set only in the constructor, so an instance never changes after
        /// creation.
        /// </summary>
        private object items;
        private object itemsToDisplay;
        private string comment;
        private int hiddenItemsCount;

        /// <summary>
        /// Gets the items shown in drag adorner
        /// </summary>
        /// <value>The items.</value>
        public object Items
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Gets the items to display.
        /// </summary>
        /// <value>The items to display.</value>
        public object ItemsToDisplay
        {
            get
            {
                return this.itemsToDisplay;
            }
        }

        /// <summary>
        /// Gets the additional information.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get
            {
                return this.comment;
            }
        }

        /// <summary>
        /// Gets the hiddenItems count
        /// </summary>
        /// <value>The hidden item count.</value>
        public int HiddenItemsCount
        {
            get
            {
                return this.hiddenItemsCount;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataForDragHovering" /> class.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="itemsToDisplay">The hotvering items to display.</param>
        /// <param name="hiddenItemsCount">The hiddenItems count.</param>
        /// <param name="comment">The AdditionalInformation.</param>
        public DataForDragHovering(object items, object itemsToDisplay, int hiddenItemsCount, string comment)
        {
            // As DraggedAdorner builds it, items is the whole dragged collection, itemsToDisplay
            // holds its first entries, hiddenItemsCount counts the rest, and comment is null when
            // nothing is hidden.
            this.items = items;
            this.comment = comment;
            this.itemsToDisplay = itemsToDisplay;
            this.hiddenItemsCount = hiddenItemsCount;
        }
    }
}
