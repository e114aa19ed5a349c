// Stand-in for WPF's CommandBinding (PresentationCore): a command with its Executed and CanExecute handlers, and
// the routed event arguments and handlers they take. No input is routed here, so no binding's handler is called.
namespace System.Windows.Input
{
    public class CommandBinding
    {
        public CommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            Command = command;
            Executed += executed;
            CanExecute += canExecute;
        }

        public ICommand Command { get; set; }

        public event ExecutedRoutedEventHandler Executed;

        public event CanExecuteRoutedEventHandler CanExecute;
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
