namespace Elnolin.Plugins.AppStore.Dialogs
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Asks to restart the hub once an installed product needs it. One dialog shows at a time;
    /// its buttons run AppStoreViewModel's restart commands, which hide it.
    /// </summary>
    public partial class RestartMediaHubDialog : Window
    {
        private static RestartMediaHubDialog current;

        public RestartMediaHubDialog()
        {
            this.InitializeComponent();
        }

        public static void ShowRestartDialog(CancelEventHandler closing)
        {
            if (current != null)
            {
                current.Activate();
                return;
            }

            current = new RestartMediaHubDialog();
            if (Application.Current != null && Application.Current.MainWindow != current)
            {
                current.Owner = Application.Current.MainWindow;
            }

            if (closing != null)
            {
                current.Closing += closing;
            }

            current.Closed += (sender, e) => current = null;
            current.Show();
        }

        public static void HideRestartDialog()
        {
            var dialog = current;
            current = null;
            if (dialog != null)
            {
                dialog.Close();
            }
        }
    }
}
