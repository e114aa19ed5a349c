using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Interface;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The view of <see cref="BackupTypeSelectionViewModelEX"/>, created by 012's ViewController under the name "BackupTypeSelectionView".
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackupTypeSelectionView : UserControl, ICleanup
    {
        public BackupTypeSelectionView()
        {
            InitializeComponent();
        }

        [Import]
        public BackupTypeSelectionViewModelEX ViewModel
        {
            get { return DataContext as BackupTypeSelectionViewModelEX; }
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
