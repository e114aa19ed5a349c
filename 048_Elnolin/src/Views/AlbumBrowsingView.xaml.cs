using System.ComponentModel.Composition;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the album, smart album and smart playlist modes: their albums, the one shown (the item context)
    /// selected, each opened by a double click; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class AlbumBrowsingView : UserControl
    {
        static AlbumBrowsingView()
        {
            Trace.SetMark(typeof(AlbumBrowsingView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public AlbumBrowsingView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }

    [ExportView("MainViewMode.ImageSmartAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageSmartAlbumBrowsingView : AlbumBrowsingView
    {
        public ImageSmartAlbumBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageSmartAlbumBrowsing"];
        }
    }

    [ExportView("MainViewMode.VideoSmartAlbumBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoSmartAlbumBrowsingView : AlbumBrowsingView
    {
        public VideoSmartAlbumBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoSmartAlbumBrowsing"];
        }
    }

    [ExportView("MainViewMode.MusicSmartPlaylist"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class MusicSmartPlaylistView : AlbumBrowsingView
    {
        public MusicSmartPlaylistView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.MusicSmartPlaylist"];
        }
    }
}
