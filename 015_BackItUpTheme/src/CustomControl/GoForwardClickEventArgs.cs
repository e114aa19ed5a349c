using System.Windows;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The GoForwardClick event of a NavigationBottomBar.
    /// </summary>
    public class GoForwardClickEventArgs : RoutedEventArgs
    {
        public GoForwardClickEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
