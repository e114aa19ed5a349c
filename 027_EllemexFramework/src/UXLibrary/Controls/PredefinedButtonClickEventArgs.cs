using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Routed event arguments that also say which predefined button was clicked. The constructors
    /// only forward to RoutedEventArgs.
    /// </summary>
    public class PredefinedButtonClickEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Settable after construction. Unless assigned, it holds the enum's zero value.
        /// </summary>
        public PredefinedButtonId Button
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the System.Windows.RoutedEventArgs class.
        /// </summary>
        public PredefinedButtonClickEventArgs()
        {

        }

        /// <summary>
        /// Initializes a new instance of the System.Windows.RoutedEventArgs class, 
        /// using the supplied System.Windows.RoutedEvent identifier as the event 
        /// identifier for this instance of the System.Windows.RoutedEventArgs class.
        /// </summary>
        /// <param name="routedEvent">The System.Windows.RoutedEvent to use to initialize this instance.</param>
        public PredefinedButtonClickEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the System.Windows.RoutedEventArgs class.
        /// </summary>
        /// <param name="routedEvent">The System.Windows.RoutedEvent to use to initialize this instance.</param>
        /// <param name="source">The object to set as the source of this event</param>
        public PredefinedButtonClickEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {

        }
    }
}
