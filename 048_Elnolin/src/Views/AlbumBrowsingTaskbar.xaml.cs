/*
 * Provides a taskbar control shared by image and video album browsing, plus two exported
 * subclasses that bind its inner taskbar element to a view model looked up by mode key. The static
 * constructor records a trace mark and initializes designer support once for the type. The
 * instance constructor traces and loads the XAML before any subclass constructor body runs, so
 * taskbar exists when the subclass sets its DataContext.
 */
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Elnolin.Views
{
    public partial class AlbumBrowsingTaskbar : UserControl
    {
        static AlbumBrowsingTaskbar()
        {
            Trace.SetMark(typeof(AlbumBrowsingTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public AlbumBrowsingTaskbar()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }

    /// <summary>
    /// NonShared makes the container create a new taskbar for each import rather than reusing one
    /// instance.
    /// </summary>
    [ExportTaskbar("MainViewMode.ImageAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageAlbumBrowsingTaskbar : AlbumBrowsingTaskbar
    {
        public ImageAlbumBrowsingTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.ImageAlbumBrowsing"];
        }
    }

    [ExportTaskbar("MainViewMode.VideoAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoAlbumBrowsingTaskbar : AlbumBrowsingTaskbar
    {
        public VideoAlbumBrowsingTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoAlbumBrowsing"];
        }
    }
}
