using System.Windows;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// What the image view reports to its view model (BackItUpImagePreviewView): the size of the image
    /// display area, the element the effect preview is drawn in, the photo strip's centred item, and a
    /// double-click on the picture.
    /// </summary>
    public abstract partial class ImageEditViewModelBase
    {
        private Rect displayRect = Rect.Empty;
        private int scrolledIndex;

        /// <summary>
        /// Gets the image display area (in the view's units), as last reported by the view.
        /// </summary>
        public Rect DisplayRect
        {
            get { return displayRect; }
        }

        /// <summary>
        /// Gets or sets the element that shows the effect preview while the view holds one.
        /// </summary>
        public FrameworkElement PreviewImageElement { get; set; }

        /// <summary>
        /// Gets the index of the item at the centre of the photo strip.
        /// </summary>
        public int ScrolledIndex
        {
            get { return scrolledIndex; }
        }

        public void SetDisplayRect(Rect rect)
        {
            if (displayRect != rect)
            {
                displayRect = rect;
                ReportPropertyChanged(nameof(DisplayRect));
            }
        }

        public void SetScrollEnabled(int index)
        {
            if (scrolledIndex != index)
            {
                scrolledIndex = index;
                ReportPropertyChanged(nameof(ScrolledIndex));
            }
        }

        /// <summary>
        /// A double-click on the picture runs the view model's default action command, as the other
        /// 048 view models' DefaultAction does.
        /// </summary>
        public virtual void DefaultAction()
        {
            var command = DefaultActionCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
