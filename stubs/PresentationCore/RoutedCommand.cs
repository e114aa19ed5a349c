// Stand-in for WPF's RoutedCommand and RoutedUICommand (PresentationCore) where no element has the focus: with no
// target to route to, a command can't execute (CanExecute is false and Execute does nothing), and its CanExecute
// never changes.
namespace System.Windows.Input
{
    public class RoutedCommand : ICommand
    {
        public RoutedCommand()
        {
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return false;
        }

        void ICommand.Execute(object parameter)
        {
        }
    }

    public class RoutedUICommand : RoutedCommand
    {
        public RoutedUICommand()
        {
        }
    }
}
