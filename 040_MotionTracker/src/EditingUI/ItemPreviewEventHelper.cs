using System.Windows;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The hit testing of one item shown on the preview (a text, clip art or picture-in-picture
    /// placeholder): whether a point of the preview's playback grid, or of an enclosing item's
    /// view, falls on the item's view.
    /// </summary>
    public class ItemPreviewEventHelper : IEventHelper
    {
        /// <summary>
        /// The item's element on the preview.
        /// </summary>
        internal FrameworkElement _innerView;

        public ItemPreviewEventHelper(FrameworkElement view)
        {
            _innerView = view;
        }

        public void AttachUIEvent(FrameworkElement element)
        {
            _innerView = element;
        }

        public void DetachUIEvent(FrameworkElement element)
        {
            if (_innerView == element)
            {
                _innerView = null;
            }
        }

        /// <summary>
        /// True when the point, in the coordinates of the preview's playback grid, lies on the
        /// item's shown view.
        /// </summary>
        public bool HitTest(Point position)
        {
            FrameworkElement grid = _innerView != null ? _innerView.FindParentByName("PlaybackGrid") : null;
            return grid != null && Contains(grid, position);
        }

        /// <summary>
        /// True when the point, in the coordinates of the enclosing item's view, lies on this item's
        /// shown view.
        /// </summary>
        public bool NestPipHitTest(Point position, FrameworkElement outerView)
        {
            return outerView != null && Contains(outerView, position);
        }

        private bool Contains(FrameworkElement from, Point position)
        {
            if (_innerView == null || !_innerView.IsVisible || !from.IsAncestorOf(_innerView))
            {
                return false;
            }
            Point local = from.TranslatePoint(position, _innerView);
            return new Rect(_innerView.RenderSize).Contains(local);
        }
    }
}
