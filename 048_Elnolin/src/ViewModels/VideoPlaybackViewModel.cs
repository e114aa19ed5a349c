using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Data;
using Ellemex.MediaLibrary;
using Elnolin.IndexingManager;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's video player ("MainViewMode.VideoPlayback"): plays library or loose videos locally or on a play-to
    /// device; keeps the subtitle offset the offset dialog sets.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.VideoPlayback")]
    public class VideoPlaybackViewModel : VideoPlaybackViewModelBase
    {
        private int offsetSubtitleTime;

        private bool isSubtitlesOffsetWindowOpen;

        public VideoPlaybackViewModel()
            : base(new DualVideoPlaybackControllerFactory())
        {
        }

        public override bool CanPlayTo
        {
            get { return true; }
        }

        /// <summary>
        /// The subtitle delay in milliseconds, as the offset dialog shows it (the controller gets it negated).
        /// </summary>
        public int OffsetSubtitleTime
        {
            get { return offsetSubtitleTime; }
            set
            {
                if (offsetSubtitleTime != value)
                {
                    offsetSubtitleTime = value;
                    ReportPropertyChanged(nameof(OffsetSubtitleTime));
                }
            }
        }

        /// <summary>
        /// Set once an offset was applied from the offset dialog.
        /// </summary>
        public bool IsSubtitlesOffsetWindowOpen
        {
            get { return isSubtitlesOffsetWindowOpen; }
            set
            {
                if (isSubtitlesOffsetWindowOpen != value)
                {
                    isSubtitlesOffsetWindowOpen = value;
                    ReportPropertyChanged(nameof(IsSubtitlesOffsetWindowOpen));
                }
            }
        }

        /// <summary>
        /// Plays one library file.
        /// </summary>
        public void Play(Ellemex.Framework.MediaLibrary.File file)
        {
            Play(CollectionViewSource.GetDefaultView(new[] { new LibraryItemViewModel(file) }));
        }

        /// <summary>
        /// A loose file (not a library item) gets its folder added to the library's watched folders, so it is indexed.
        /// </summary>
        public void EnsureFileIsInLibrary(IUIMediaItem item)
        {
            if (item == null || item is LibraryItemViewModel || item.Uri == null || !item.Uri.IsFile)
            {
                return;
            }

            var folder = Path.GetDirectoryName(item.Uri.LocalPath);
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            var folders = new IndexedFolderCollectionViewModel(MediaLibraries.LocalLibrary);
            if (folders.TryAdd(folder))
            {
                folders.SaveChanges();
                MediaLibraryIndexingManager.Instance.UpdateChangedFolders();
            }
        }
    }
}
