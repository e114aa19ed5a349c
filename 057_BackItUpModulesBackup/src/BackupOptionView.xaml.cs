/*
 * Hosts the backup options screen as a WPF user control whose DataContext is the
 * BackupOptionViewModel that MEF imports. Loaded and Unloaded are passed on to the view model, and
 * Cleanup reaches it only when it implements ICleanup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The view of <see cref="BackupOptionViewModel"/>, created by 012's ViewController under the name "BackupOptionView".
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackupOptionView : UserControl, ICleanup
    {
        public BackupOptionView()
        {
            InitializeComponent();
        }

        [Import]
        public BackupOptionViewModel ViewModel
        {
            // Reads the view model back from DataContext, so if DataContext is rebound to another
            // type this gives null and the handlers below do nothing.
            get { return DataContext as BackupOptionViewModel; }
            set { DataContext = value; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.Unloaded(sender, e);
        }

        public void Cleanup()
        {
            (ViewModel as ICleanup)?.Cleanup();
        }
    }
}
