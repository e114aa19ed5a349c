// Stand-in for WPF's RoutedEventArgs (PresentationCore): the base of the command bindings' event arguments.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
    }
}
