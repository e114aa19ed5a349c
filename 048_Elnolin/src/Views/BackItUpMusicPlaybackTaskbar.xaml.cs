/*
 * A taskbar shared by two music playback view modes. When it loads, it asks the composition
 * container for the MainViewModel and binds to the locator view model that matches the current
 * view mode.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Views
{
    [ExportTaskbar("MainViewMode.BackItUpMusicPlayback")]
    [ExportTaskbar("MainViewMode.BackItUpRecentlyAddedMusicPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpMusicPlaybackTaskbar : UserControl
    {
        public BackItUpMusicPlaybackTaskbar()
        {
            InitializeComponent();
            Loaded += Self_Loaded;
        }        

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            // The mode is read once, at load time. If it matches neither key, DataContext is left
            // as it was.
            if (mainViewModel.MainView.ViewMode == "MainViewMode.BackItUpMusicPlayback")
            {
                DataContext = Locator.Instance.ViewModels["MainViewMode.BackItUpMusicPlayback"];
            }
            else if ((mainViewModel.MainView.ViewMode == "MainViewMode.BackItUpRecentlyAddedMusicPlayback"))
            {
                DataContext = Locator.Instance.ViewModels["MainViewMode.BackItUpRecentlyAddedMusicPlayback"];
            }
        }
    }
}
