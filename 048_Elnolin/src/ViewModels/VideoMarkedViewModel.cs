using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The marked videos ("MainViewMode.VideoMarked"): the videos of the library's marked list for videos.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.VideoMarked")]
    public class VideoMarkedViewModel : MarkedListViewModelBase
    {
        public VideoMarkedViewModel()
            : base(MediaKind.Video, "ContentType.Video", PlaylistType.VideoMarkedList)
        {
        }
    }
}
