using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Duplicate.Helper
{
    /// <summary>
    /// Decorator that cancels the system DPI scaling of its content.
    /// </summary>
    public class DpiDecorator : Decorator
    {
        public DpiDecorator()
        {
            // Handling Loaded stops it from bubbling to ancestors.
            Loaded += new RoutedEventHandler(OnLoaded);
            Unloaded -= new RoutedEventHandler(OnLoaded);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            PresentationSource s = PresentationSource.FromVisual(this);

            if (s != null && s.CompositionTarget != null)
            {
                Matrix m = s.CompositionTarget.TransformToDevice;
                // Dividing by the device scale cancels it, e.g. at 144 DPI M11 = 1.5, so the scale
                // becomes 0.667 and content is drawn at physical pixel size.
                ScaleTransform transform = new ScaleTransform(1 / m.M11, 1 / m.M22);

                // If the transform can be frozen to improve efficiency, freeze it.
                if (transform.CanFreeze)
                    transform.Freeze();

                // Apply the transform to this element's
                LayoutTransform = transform;
            }
        }
    }
}
