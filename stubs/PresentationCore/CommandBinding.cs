// Stand-in for WPF's CommandBinding (PresentationCore): a command binding, with the routed event arguments and
// handlers it takes. No input is routed here, so no binding's handler is called.
namespace System.Windows.Input
{
    public class CommandBinding
    {
        public CommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
        }
    }

    public sealed class ExecutedRoutedEventArgs : RoutedEventArgs
    {
        internal ExecutedRoutedEventArgs()
        {
        }
    }

    public sealed class CanExecuteRoutedEventArgs : RoutedEventArgs
    {
        internal CanExecuteRoutedEventArgs()
        {
        }
    }

    public delegate void ExecutedRoutedEventHandler(object sender, ExecutedRoutedEventArgs e);

    public delegate void CanExecuteRoutedEventHandler(object sender, CanExecuteRoutedEventArgs e);
}
