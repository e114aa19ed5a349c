// Stand-in for WPF's ApplicationCommands (PresentationCore): the Help command, which the framework's help binding
// (Elterix.Wpf.UI HelpCommandBinding) binds when RecodeCore's main view model sets its help handler.
namespace System.Windows.Input
{
    public static class ApplicationCommands
    {
        private static readonly RoutedUICommand help = new RoutedUICommand();

        public static RoutedUICommand Help
        {
            get { return help; }
        }
    }
}
