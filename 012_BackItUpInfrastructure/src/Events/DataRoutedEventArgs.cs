/*
 * Extends WPF routed event arguments with a settable Data slot; the constructor leaves it null.
 */
namespace BackItUp.Infrastructure.Events
{
    using System.Windows;

    public class DataRoutedEventArgs : RoutedEventArgs
    {
        public object Data { get; set; }

        public DataRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}
