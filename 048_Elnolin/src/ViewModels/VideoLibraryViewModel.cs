/*
 * Sets up the shared image/video library view model for videos and exports it through MEF four
 * ways: as itself, as a view model keyed by the video library main view mode, as the search-result
 * view model for video content, and as a view-mode selector extension.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Video library data bound view model
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.VideoLibrary")]
    [Export("ContentType.Video", typeof(ISearchResultViewModel))]
    [Export("MainViewMode.VideoLibrary", typeof(IViewModeSelectorExtension))]
    public class VideoLibraryViewModel : ImageVideoLibraryViewModel
    {
        public VideoLibraryViewModel()
            : base()
        {
            // These run after the base constructor, so they replace any values it assigns; the
            // text must stay as written because it is a key.
            ContentViewMode = "ImageVideoLibraryViewMode.VideoBrowsing";
            MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video;
        }
    }
}
