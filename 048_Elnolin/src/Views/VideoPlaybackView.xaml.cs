using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The video players' screen: hands its rendering surface container to the playback view model (its subclasses
    /// set the mode's view model as DataContext) when shown and lets the surface go when hidden.
    /// </summary>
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

    [ExportView("MainViewMode.VideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LibraryVideoPlaybackView : VideoPlaybackView
    {
        public LibraryVideoPlaybackView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlayback"];
        }
    }

    [ExportView("Moveit.DeviceVideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceVideoPlaybackView : VideoPlaybackView
    {
        public DeviceVideoPlaybackView()
        {
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceVideoPlayback"];
        }
    }
}
