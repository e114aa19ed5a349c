using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode
{
    /// <summary>
    /// The main window: it shows the master view model's current screen (the home view, a job list or
    /// the playback screen). Once shown, the job stack starts and the home view comes up, then the source named at start is
    /// opened; closing ends the jobs.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            DataContext = Locator.Instance.MasterVM;
            // The window hosts the playback screen whole: its view models are the full-screen player's
            // (rotation previewed while editing, the edits kept at activation for Cancel to restore).
            Locator.Instance.VideoPlaybackVM.IsFullScreenPlayer = true;
            Locator.Instance.BDPlaybackVM.IsFullScreenPlayer = true;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Locator.Instance.MasterVM.OnAppLoaded();
            Locator.Instance.MasterVM.TrySelectView(MainViewMode.Home);
            App.Current.OpenLaunchSource();
        }

        /// <summary>
        /// The playback screen's rendering surface container, once shown, is handed to its view model,
        /// bracketed as the view model asks.
        /// </summary>
        private void RenderingSurface_Loaded(object sender, RoutedEventArgs e)
        {
            var surface = (Panel)sender;
            var playback = surface.DataContext as MasterPlaybackVM;
            if (playback != null)
            {
                playback.InvalidateRenderingSurfaceContainer();
                playback.SetRenderingSurfaceContainer(surface);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var masterVM = Locator.Instance.MasterVM;
            if (masterVM.CurrentViewModel != null && !masterVM.CurrentViewModel.CanClose())
            {
                e.Cancel = true;
                return;
            }
            masterVM.OnAppClosing();
        }
    }
}
