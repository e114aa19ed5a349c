using System;
using System.Windows;
using System.Windows.Media;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// A placeholder element in the layout that shows a floating child window over itself: the child
    /// is created when the element is loaded, placed at the element's anchor point and closed when the
    /// element is unloaded.
    /// </summary>
    public abstract class Anchor : FrameworkElement
    {
        public static readonly DependencyProperty CurrentAnchorPointProperty =
            DependencyProperty.Register("CurrentAnchorPoint", typeof(AnchorPoint), typeof(Anchor),
                                        new FrameworkPropertyMetadata(AnchorPoint.TopLeft));

        private Window _child;

        protected Anchor()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            LayoutUpdated += (s, e) => PlaceChild();
        }

        public AnchorPoint CurrentAnchorPoint
        {
            get { return (AnchorPoint)GetValue(CurrentAnchorPointProperty); }
            set { SetValue(CurrentAnchorPointProperty, value); }
        }

        protected Window Child
        {
            get { return _child; }
        }

        protected abstract Window CreateChild();

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_child != null)
                return;
            _child = CreateChild();
            if (_child == null)
                return;
            _child.Owner = Window.GetWindow(this);
            _child.Opacity = Opacity;
            _child.Show();
            PlaceChild();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_child == null)
                return;
            _child.Close();
            _child = null;
        }

        private void PlaceChild()
        {
            if (_child == null || PresentationSource.FromVisual(this) == null)
                return;
            Point topLeft = PointToScreen(new Point(0, 0));
            Point bottomRight = PointToScreen(new Point(ActualWidth, ActualHeight));
            double width = double.IsNaN(_child.ActualWidth) ? 0 : _child.ActualWidth;
            double height = double.IsNaN(_child.ActualHeight) ? 0 : _child.ActualHeight;
            int point = (int)CurrentAnchorPoint;
            double left = topLeft.X, top = topLeft.Y;
            if (point % 3 == 1)
                left = (topLeft.X + bottomRight.X - width) / 2;
            else if (point % 3 == 2)
                left = bottomRight.X - width;
            if (point / 3 == 1)
                top = (topLeft.Y + bottomRight.Y - height) / 2;
            else if (point / 3 == 2)
                top = bottomRight.Y - height;
            _child.Left = left;
            _child.Top = top;
        }
    }
}
