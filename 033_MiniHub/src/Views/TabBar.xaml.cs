/*
 * Tab strip whose radio buttons switch the active tab view model. Each button's Tag picks one of
 * five tab view models looked up in the composition container; the handler deactivates the current
 * one, activates the new one and stores it in the CurrentTabViewModel dependency property for
 * binding. Image, video, movie and TV show tabs share the ImageVideoTabViewModel type, while music
 * has its own.
 */
using System.Windows;
using System.Windows.Controls;
using MiniHub.ViewModels;
using Elnolin.Sdk;

namespace MiniHub.Views
{
    /// <summary>
    /// Interaction logic for TabBar.xaml
    /// </summary>
    public partial class TabBar : UserControl
    {
        /// <summary>
        /// Each of these getters asks the container on every read rather than caching the view
        /// model.
        /// </summary>
        private static MusicTabViewModel MusicTabViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<MusicTabViewModel>(); }
        }

        private static ImageVideoTabViewModel ImageTabViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<ImageTabViewModel>(); }
        }

        private static ImageVideoTabViewModel VideoTabViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<VideoTabViewModel>(); }
        }

        private static ImageVideoTabViewModel MovieTabViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<MovieTabViewModel>(); }
        }

        private static ImageVideoTabViewModel TVShowTabViewModel
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<TVShowTabViewModel>(); }
        }

        public TabBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so it has no change callback and defaults to null until a
        /// tab is checked.
        /// </summary>
        public static readonly DependencyProperty CurrentTabViewModelProperty =
            DependencyProperty.Register("CurrentTabViewModel", typeof(ITabViewModel), typeof(TabBar));

        public ITabViewModel CurrentTabViewModel
        {
            get { return (ITabViewModel)GetValue(CurrentTabViewModelProperty); }
            set { SetValue(CurrentTabViewModelProperty, value); }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The sender must be a FrameworkElement; its Tag string chooses the tab.
            var radioButton = sender as FrameworkElement;

            // deactivate the current viewModel
            // get tag and lookup corresponding viewModel
            // activate new viewModel
            // set new CurrentViewModel
            switch (radioButton.Tag as string)
            {
                // CurrentTabViewModel is null before the first tab is checked, so deactivation is
                // skipped then.
                case "ImageTab":
                    if (CurrentTabViewModel != null)
                        CurrentTabViewModel.OnDeactivated();
                    ImageTabViewModel.OnActivated();
                    // The property is set only after the new view model has been activated.
                    CurrentTabViewModel = ImageTabViewModel;
                    break;
                case "VideoTab":
                    if (CurrentTabViewModel != null)
                        CurrentTabViewModel.OnDeactivated();
                    VideoTabViewModel.OnActivated();
                    CurrentTabViewModel = VideoTabViewModel;
                    break;
                case "MovieTab":
                    if (CurrentTabViewModel != null)
                        CurrentTabViewModel.OnDeactivated();
                    MovieTabViewModel.OnActivated();
                    CurrentTabViewModel = MovieTabViewModel;
                    break;
                case "TVShowTab":
                    if (CurrentTabViewModel != null)
                        CurrentTabViewModel.OnDeactivated();
                    TVShowTabViewModel.OnActivated();
                    CurrentTabViewModel = TVShowTabViewModel;
                    break;
                case "MusicTab":
                    if (CurrentTabViewModel != null)
                        CurrentTabViewModel.OnDeactivated();
                    MusicTabViewModel.OnActivated();
                    CurrentTabViewModel = MusicTabViewModel;
                    // A Tag matching no case changes nothing, and the current tab stays active.
                    break;
            }
        }
    }
}
