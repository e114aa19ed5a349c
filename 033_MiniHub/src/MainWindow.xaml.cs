using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Ellemex.MediaLibrary;
using Elnolin.IndexingManager;
using Elnolin.Sdk;
using MiniHub.ViewModels;

namespace MiniHub
{
    /// <summary>
    /// The browser's window: the help button, the tabs (photos, videos, music, movies, TV shows), the
    /// menu of the current tab and the view of the chosen entry. Once shown, it opens the library (upgrading
    /// an older one) and reports it ready (IsMediaLibraryUpgraded, MediaLibraryUpgradeFinished).
    /// A second start of the browser asks it to close with the message WM_USER + 1.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int StopMessage = 0x0400 + 1;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            menuPane.menuList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentTabViewModel.TabEntries") { Source = tabBar });
            Loaded += MainWindow_Loaded;
            SourceInitialized += MainWindow_SourceInitialized;
        }

        /// <summary>
        /// Raised once the library is opened and upgraded.
        /// </summary>
        public static event EventHandler MediaLibraryUpgradeFinished;

        public static bool IsMediaLibraryUpgraded { get; private set; }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            ((MainViewModel)DataContext).CurrentViewModel.GoBack();
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                source.AddHook(WindowProc);
            }
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == StopMessage)
            {
                handled = true;
                Close();
            }

            return IntPtr.Zero;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= MainWindow_Loaded;
            tabBar.ImageTab.IsChecked = true;

            var library = MediaLibraries.LocalLibrary;
            if (library == null)
            {
                return;
            }

            // Opening the library on its own thread upgrades an older database; what must be
            // upgraded is known then.
            library.BeginInvoke(mediaLibrary =>
            {
                var upgradeContent = MediaLibraryAdapter.Instance.UpgradeContent;
                Dispatcher.BeginInvoke(new Action(() => UpgradeMediaLibrary(upgradeContent)));
            });
        }

        private void UpgradeMediaLibrary(System.Collections.Generic.IEnumerable<UpgradeContent> upgradeContent)
        {
            if (upgradeContent != null && upgradeContent.Any())
            {
                MediaLibraryIndexingManager.Instance.MediaLibraryUpgraded += IndexingManager_MediaLibraryUpgraded;
                MediaLibraryIndexingManager.Instance.MediaLibraryUpgrade(upgradeContent);
            }
            else
            {
                OnMediaLibraryUpgraded();
            }
        }

        private void IndexingManager_MediaLibraryUpgraded(object sender, EventArgs e)
        {
            MediaLibraryIndexingManager.Instance.MediaLibraryUpgraded -= IndexingManager_MediaLibraryUpgraded;
            Dispatcher.BeginInvoke(new Action(OnMediaLibraryUpgraded));
        }

        private static void OnMediaLibraryUpgraded()
        {
            IsMediaLibraryUpgraded = true;
            MediaLibraryUpgradeFinished?.Invoke(null, EventArgs.Empty);
        }
    }
}
