// Stand-in for WPF's CommandManager (PresentationCore) where no input is routed: the commands that hang their
// CanExecuteChanged on RequerySuggested are asked again when a view model calls InvalidateRequerySuggested.
namespace System.Windows.Input
{
    public sealed class CommandManager
    {
        private CommandManager()
        {
        }

        public static event EventHandler RequerySuggested;

        public static void InvalidateRequerySuggested()
        {
            var handler = RequerySuggested;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
