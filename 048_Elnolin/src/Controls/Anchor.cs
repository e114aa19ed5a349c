using System.Windows;

namespace Elnolin.Controls
{
    /// <summary>
    /// A place in the layout that shows a floating window over itself (e.g. an onscreen display over a full-screen
    /// picture): the window is made when the element is loaded (or first asked for), kept at the element's top left
    /// corner and closed when the element is unloaded.
    /// </summary>
    public abstract class Anchor : FrameworkElement
    {
        private Window child;

        protected Anchor()
        {
            Loaded += (sender, e) => InitializeChild();
            Unloaded += (sender, e) => CloseChild();
            LayoutUpdated += (sender, e) => PlaceChild();
        }

        protected Window Child
        {
            get { return child; }
        }

        protected abstract Window CreateChild();

        protected void InitializeChild()
        {
            if (child != null)
            {
                return;
            }

            child = CreateChild();
            if (child == null)
            {
                return;
            }

            var owner = Window.GetWindow(this);
            if (owner != null && owner.IsVisible)
            {
                child.Owner = owner;
                child.Show();
                PlaceChild();
            }
        }

        private void CloseChild()
        {
            if (child != null)
            {
                child.Close();
                child = null;
            }
        }

        private void PlaceChild()
        {
            if (child == null || PresentationSource.FromVisual(this) == null)
            {
                return;
            }

            var topLeft = PointToScreen(new Point(0, 0));
            child.Left = topLeft.X;
            child.Top = topLeft.Y;
        }
    }
}
