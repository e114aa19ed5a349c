using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Infrastructure.Interface;
using BackItUp.Modules.Backup.Event;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The view of <see cref="OnlineStorageSelectionViewModel"/>, created by 012's ViewController under the name "OnlineStorageSelectionView".
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OnlineStorageSelectionView : UserControl, ICleanup
    {
        public OnlineStorageSelectionView()
        {
            InitializeComponent();
        }

        [Import]
        public OnlineStorageSelectionViewModel ViewModel
        {
            get { return DataContext as OnlineStorageSelectionViewModel; }
            set
            {
                DataContext = value;
                value.UINotification += OnUINotification;
            }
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

        /// <summary>
        /// The view model asks for a sign-in page to be opened here; with no network there is nothing to open.
        /// </summary>
        private void OnUINotification(object sender, OnlineStorgeUINotificationEventArgs e)
        {
            if (e.Status == OnlineStorgeUINotificationEventArgs.UIStatus.StartToNavigate && e.NavigationUri != null)
            {
                webBrowser.Navigate(e.NavigationUri);
            }
        }
    }
}
