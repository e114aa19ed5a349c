using System.Windows;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// The GoBackClick event of a NavigationBottomBar.
    /// </summary>
    public class GoBackClickEventArgs : RoutedEventArgs
    {
        public GoBackClickEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
