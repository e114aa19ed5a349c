/*
 * Plays back-it-up videos from the local library. It reports loading while the playback controller
 * starts and offers delete and download commands. Both delete commands close full screen and go
 * back once the delete completes. The download command only acts on cloud preview items when no
 * WifiDevice is set. It then passes the files to the shared download manager, optionally into an
 * album created for them. IsLoading follows the controller's IsStarting only after OnLoaded has
 * subscribed the handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Properties;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;
using File = Elnolin.Sdk.Helper.BackItUp.File;

namespace Elnolin.ViewModels
{
    [Export, ExportViewModel("MainViewMode.BackItUpVideoPlayback")]
    public class BackItUpVideoPlaybackViewModel : VideoPlaybackViewModelBase
    {
        public BackItUpVideoPlaybackViewModel()
            : base(new DualVideoPlaybackControllerFactory())
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The subscription happens on every load, after the base class has set up Helper.
            Helper.PlaybackController.IsStartingChanged += PlaybackController_IsStartingChanged;
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
        }

        private void PlaybackController_IsStartingChanged(object sender, EventArgs e)
        {
            // With no Controller the event is ignored and IsLoading keeps its last value.
            if (Controller != null)
            {
                IsLoading = Controller.IsStarting;
            }
        }

        private int GetBIUAlbumOrPlaylist()
        {
            AlbumManagerViewModel albumManagerViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<AlbumManagerViewModel>();

            // The album id returned for the name is offset by 40000. For example, an album id of 7
            // gives a category of 40007.
            int albumOrPlaylistId = 40000 + (int)albumManagerViewModel.CreateAlbumWithName(Resources.Strings.IDS_BIT_ALBUM_NAME);

            return albumOrPlaylistId;
        }

        private void DownloadFiles(IEnumerable<Elnolin.Sdk.Helper.BackItUp.File> cloudFiles, int category)
        {
            // An empty sequence does nothing, so no album is created and no folders are set.
            if (cloudFiles.Any())
            {
                // -1 means no category was chosen. Only then, and only with the setting on, is the
                // album used. Otherwise -1 is passed on unchanged.
                if (category == -1 && Settings.Default.BIUDownloadAddToAlbumOrPlaylist)
                {
                    category = GetBIUAlbumOrPlaylist();
                }

                // The target folders are reread from Settings before each download, so a settings
                // change applies to the next call.
                CallManager.Instance.DownloadManager.SetLocalDirectories(Settings.Default.BIUDownloadImageFolder, Settings.Default.BIUDownloadVideoFolder, Settings.Default.BIUDownloadMusicFolder,
                                                                         Settings.Default.BIUDownloadTemporaryFolder);
                CallManager.Instance.DownloadManager.DownloadFiles(cloudFiles, category, false);
            }
        }
        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return MediaLibraries.LocalLibrary;
            }
        }

        public override bool IsPlaybackLocalFile
        {
            get
            {
                return true;
            }
        }

        public override string PlayToContentType
        {
            get
            {
                return "ContentType.Videos";
            }
        }

        public override bool IsMoreButtonVisible
        {
            get
            {
                return false;
            }
        }

        public override bool CanPlayTo
        {
            get
            {
                return false;
            }
        }

        public WifiDeviceItem WifiDevice
        {
            get;
            set;
        }

        public override ICommand DeleteItemCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return BrowsingCommands.AnyItemsFitForDelete(this);
                    },
                    ExecuteCallback = a =>
                    {
                        // The callback closes full screen before navigating back. This delete
                        // passes true, while PermanentDeleteItemCommand passes false.
                        BrowsingCommands.DeleteItems(this, () =>
                            {
                                CloseFullScreen();
                                GoBack();
                            }, true);
                    }
                };
            }
        }

        public override ICommand PermanentDeleteItemCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        return BrowsingCommands.AnyItemsFitForDelete(this);
                    },
                    ExecuteCallback = a =>
                    {
                        BrowsingCommands.DeleteItems(this, () =>
                        {
                            CloseFullScreen();
                            GoBack();
                        }, false);
                    }
                };
            }
        }

        public ICommand DownloadFilesCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = a =>
                    {
                        // With no collection view the command is disabled, which protects Execute
                        // from dereferencing a null view.
                        if (CurrentCollectionView == null)
                        {
                            return false;
                        }

                        //The playback window shows only a single file.
                        IEnumerable<IUIMediaItem> itemSource = CurrentCollectionView.SourceCollection as IEnumerable<IUIMediaItem>;
                        // All returns true for an empty collection, so an empty source still
                        // enables the command. A source that is not IUIMediaItem disables it.
                        return itemSource != null && itemSource.All(item => item is PreviewCloudItem);
                    },

                    ExecuteCallback = a =>
                    {
                        // When a WifiDevice is set, Execute does nothing even though CanExecute
                        // may be true.
                        if (WifiDevice == null)
                        {
                            IEnumerable<IUIMediaItem> itemSource = CurrentCollectionView.SourceCollection as IEnumerable<IUIMediaItem>;
                            if (itemSource != null)
                            {
                                if (itemSource.All(item => item is PreviewCloudItem))
                                {
                                    IEnumerable<PreviewCloudItem> cloudItemSource = itemSource.OfType<PreviewCloudItem>();

                                    // Items whose Entry is not a File are dropped. The list is
                                    // built here, so DownloadFiles enumerates a fixed set, and -1
                                    // lets it pick the album.
                                    DownloadFiles(cloudItemSource.Where(item => item.Entry is File).Select(item => (File)item.Entry).ToList(), -1);
                                }
                            }
                        }
                    }
                };
            }
        }
    }
}
