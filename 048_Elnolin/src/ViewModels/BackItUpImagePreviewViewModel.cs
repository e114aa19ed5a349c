/*
 * Shows device-library images in a view-only preview: rotate, flip, slideshow, play-to and
 * add-to-library are all turned off, while zoom and item info stay on. The one action is a
 * download command. When the preview holds only cloud preview items and no Wi-Fi device is set, it
 * collects their file entries and passes them to the shared download manager. That manager is
 * first pointed at the user's configured local folders, and the files may go into an album created
 * by name.
 */
using System.Linq;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.Extensions;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.Collections;
using System.Collections.Generic;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using FILE = Elnolin.Sdk.Helper.BackItUp.File;
using Elnolin.Properties;
using System.ComponentModel.Composition;
using Ellemex.DeviceManagerLibrary;

namespace Elnolin.ViewModels
{
    [ExportViewModel("MainViewMode.BackItUpImagePreview")]
    [Export]
    public class BackItUpImagePreviewViewModel : ImageEditViewModelBase
    {
        /// <summary>
        /// Items come from the device library, not the local one, which fits disabling
        /// add-to-library below.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.DeviceLibrary; }
        }

        public override string PlayToContentType
        {
            get { return "ContentType.Images"; }
        }

        public bool CanEdit
        {
            get { return false; }
        }

        public override bool CanPlayTo
        {
            get { return false; }
        }

        public override bool IsItemInfoEnabled
        {
            get { return true; }
        }

        public override bool IsAddToLibraryAvailable
        {
            get { return false; }
        }

        public override string Title
        {
            get { return Strings.IDS_MAIN_VIEW_TITLE_VIEWIMAGE; }
        }

        protected override bool CanPlayQuickSlideshow()
        {
            return false;
        }

        public override bool IsZoomVisible
        {
            get { return true; }
        }

        /// <summary>
        /// When this is set, executing the download command does nothing.
        /// </summary>
        public WifiDeviceItem WifiDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Adds 40000 to the id returned for the named album; for example, an id of 7 gives
        /// category 40007.
        /// </summary>
        private int GetBIUAlbumOrPlaylist()
        {
            var viewModel = CompositionHelper.Default.Container.GetExportedValue<AlbumManagerViewModel>();
            return 40000 +
                   (int)viewModel.CreateAlbumWithName(Strings.IDS_BIT_ALBUM_NAME);
        }

        /// <summary>
        /// An empty sequence does nothing. A category of -1 means no album was chosen, and it is
        /// replaced with the album category only when the add-to-album setting is on.
        /// </summary>
        private void DownloadFiles(IEnumerable<FILE> cloudFiles, int category)
        {
            if (cloudFiles.Any())
            {
                if (category == -1 && Settings.Default.BIUDownloadAddToAlbumOrPlaylist)
                {
                    category = GetBIUAlbumOrPlaylist();
                }

                // Folders are read from settings on every call, so changes made since the last
                // download take effect before the files are queued.
                CallManager.Instance.DownloadManager.SetLocalDirectories(Settings.Default.BIUDownloadImageFolder,
                    Settings.Default.BIUDownloadVideoFolder, Settings.Default.BIUDownloadMusicFolder,
                    Settings.Default.BIUDownloadTemporaryFolder);
                CallManager.Instance.DownloadManager.DownloadFiles(cloudFiles, category, false);
            }
        }

        /// <summary>
        /// Each read builds a new command that can never execute, so the rotate control stays
        /// disabled; the flip commands below work the same way.
        /// </summary>
        public override ICommand RotateRightCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => false,
                    ExecuteCallback = a => { }
                };
            }
        }

        public override ICommand RotateLeftCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => false,
                    ExecuteCallback = a => { }
                };
            }
        }

        public override ICommand FlipHorizontalCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => false,
                    ExecuteCallback = a => { }
                };
            }
        }

        public override ICommand FlipVerticalCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => false,
                    ExecuteCallback = a => { }
                };
            }
        }

        public ICommand DownloadFilesCommand
        {
            get
            {
                // All() is true for an empty collection, so the command can be enabled with
                // nothing to download; DownloadFiles then returns without doing anything.
                return new GenericCommand
                {
                    CanExecuteCallback = a => InternalItems.SourceCollection is IEnumerable<IUIMediaItem> && ((IEnumerable<IUIMediaItem>)InternalItems.SourceCollection).All(item => item is PreviewCloudItem),

                    ExecuteCallback = a =>
                    {
                        // The type and all-cloud checks are repeated here because Execute can be
                        // invoked without CanExecute being checked first.
                        if (WifiDevice == null && InternalItems.SourceCollection is IEnumerable<IUIMediaItem>)
                        {
                            if (((IEnumerable<IUIMediaItem>)InternalItems.SourceCollection).All(item => item is PreviewCloudItem))
                            {
                                var items = ((IEnumerable<IUIMediaItem>)InternalItems.SourceCollection).OfType<PreviewCloudItem>();
                                // Cloud items whose entry is not a file are dropped rather than
                                // failing the cast.
                                var files = items.Where(item => item.Entry is FILE).Select(item => (FILE)item.Entry).ToList();
                                DownloadFiles(files, -1);
                            }
                        }
                    }
                };
            }
        }
    }
}
