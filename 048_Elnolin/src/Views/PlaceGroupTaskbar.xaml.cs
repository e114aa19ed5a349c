/*
 * Taskbar control for browsing place groups, with image and video variants exported through MEF
 * under their view-mode keys. Each variant binds the inner taskbar element to the view model that
 * Locator holds under the same key. NonShared creation gives every import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Library.Extensions;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Models.Options;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.Models;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for PlaceGroupTaskbar.xaml
    /// </summary>
    public partial class PlaceGroupTaskbar : UserControl
    {
        static PlaceGroupTaskbar()
        {
            // Runs once per type before its first instance, setting a trace mark and then
            // initialising designer support.
            Ellemex.Library.Diagnostics.Trace.SetMark(typeof(PlaceGroupTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

	    public PlaceGroupTaskbar()
        {
            Ellemex.Library.Diagnostics.Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
	    }
    }

    [ExportTaskbar("MainViewMode.ImagePlaceGroupBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImagePlaceGroupTaskbar : PlaceGroupTaskbar
    {
        public ImagePlaceGroupTaskbar()
        {
            // The lookup key matches the export name, so this taskbar is paired with the image
            // place-group view model.
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.ImagePlaceGroupBrowsing"];
        }
    }

    [ExportTaskbar("MainViewMode.VideoPlaceGroupBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoPlaceGroupTaskbar : PlaceGroupTaskbar
    {
        public VideoPlaceGroupTaskbar()
        {
            // Same pairing for the video place-group view model.
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlaceGroupBrowsing"];
        }
    }
}
