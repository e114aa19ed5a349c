using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Helper;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The video players' screen ("MainViewMode.VideoPlayback", "Moveit.DeviceVideoPlayback"): hands its rendering
    /// surface container to the playback view model when shown and lets the surface go when hidden.
    /// </summary>
    [ExportView("MainViewMode.VideoPlayback")]
    [ExportView("Moveit.DeviceVideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class VideoPlaybackView : UserControl
    {
        public VideoPlaybackView()
        {
            InitializeComponent();
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as IPlaybackViewModel;
            if (viewModel != null)
            {
                viewModel.SetRenderingSurfaceContainer(renderingSurfaceContainer);
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            renderingSurfaceContainer.Children.Clear();
        }
    }
}
