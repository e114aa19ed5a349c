/*
 * Hosts the extended backup target screen as a WPF user control bound to an imported
 * BackupTargetEXViewModel. Loaded and Unloaded run the view model's LoadedCommand and
 * UnloadedCommand rather than calling methods on it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The view of <see cref="BackupTargetEXViewModel"/>, created by 012's ViewController under the name "BackupTargetEXView".
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackupTargetEXView : UserControl, ICleanup
    {
        public BackupTargetEXView()
        {
            InitializeComponent();
        }

        [Import]
        public BackupTargetEXViewModel ViewModel
        {
            get { return DataContext as BackupTargetEXViewModel; }
            set { DataContext = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The ?. guards only a missing view model; the command runs with a null parameter
            // because the event's sender and arguments aren't passed on.
            ViewModel?.LoadedCommand.Execute(null);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.UnloadedCommand.Execute(null);
        }

        public void Cleanup()
        {
            (ViewModel as ICleanup)?.Cleanup();
        }
    }
}
