// Stand-in for WPF's CommandManager (PresentationCore) where no input is routed: no command listens for a requery,
// so a view model's InvalidateRequerySuggested asks none again.
namespace System.Windows.Input
{
    public sealed class CommandManager
    {
        private CommandManager()
        {
        }

        public static void InvalidateRequerySuggested()
        {
        }
    }
}
