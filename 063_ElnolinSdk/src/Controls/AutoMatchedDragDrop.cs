namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// The drag state shared by the auto-matching text boxes: whether a box may start a drag of its
    /// text (not while it is being edited).
    /// </summary>
    public sealed class AutoMatchedDragDrop
    {
        private static readonly AutoMatchedDragDrop instance = new AutoMatchedDragDrop();

        private AutoMatchedDragDrop()
        {
            IsDragSource = true;
        }

        public static AutoMatchedDragDrop Instance
        {
            get { return instance; }
        }

        public bool IsDragSource { get; set; }
    }
}
