using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using Elnolin.Tasks;
using Microsoft.Win32;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The playlist screen ("MainViewMode.PlaylistEdit"). A played playlist file whose music is not in the
    /// library is presented here as it is (ImportMusicPlaylistTask); its add-to-library command makes it a
    /// playlist of the library, as the import does for a playlist that is added.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.PlaylistEdit")]
    public class PlaylistEditViewModel : MainViewModelBase, IMediaItemsPresenter
    {
        private readonly ObservableCollection<IUIMediaItem> presentedItems = new ObservableCollection<IUIMediaItem>();

        private string playlistPath;

        public override string Title
        {
            get { return string.IsNullOrEmpty(this.playlistPath) ? string.Empty : Path.GetFileNameWithoutExtension(this.playlistPath); }
        }

        /// <summary>
        /// The music of the playlist file presented.
        /// </summary>
        public ObservableCollection<IUIMediaItem> Items
        {
            get { return this.presentedItems; }
        }

        /// <summary>
        /// Shows the items of the playlist file; isOpen also switches to this screen.
        /// </summary>
        public void PresentItems(IEnumerable<IUIMediaItem> items, string playlistPath, bool isOpen)
        {
            this.presentedItems.Clear();
            foreach (var item in items ?? Enumerable.Empty<IUIMediaItem>())
            {
                this.presentedItems.Add(item);
            }

            this.playlistPath = playlistPath;
            this.ItemContext = null;
            this.ReportPropertyChanged(nameof(this.Title));
            this.ReportPropertyChanged(nameof(this.IsAddToLibraryAvailable));

            if (isOpen)
            {
                this.MainView.TrySelectView("MainViewMode.PlaylistEdit");
            }
        }

        /// <summary>
        /// A presented playlist file can be added to the library.
        /// </summary>
        public bool IsAddToLibraryAvailable
        {
            get { return !string.IsNullOrEmpty(this.playlistPath) && this.presentedItems.Count > 0; }
        }

        /// <summary>
        /// Adds the presented music to the library as a playlist named after the file and shows it; the file
        /// leaves the list of played-not-imported playlists.
        /// </summary>
        public ICommand AddToLibraryCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param => this.IsAddToLibraryAvailable,
                    ExecuteCallback = param => this.AddToLibrary()
                };
            }
        }

        /// <summary>
        /// Saves the playlist shown (a playlist of the library, or a presented playlist file) as an M3U file that the
        /// user names.
        /// </summary>
        public ICommand SavePlaylistAsCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param => this.ItemContext is LibraryPlaylistViewModel || this.presentedItems.Count > 0,
                    ExecuteCallback = param => this.SavePlaylistAs()
                };
            }
        }

        private void SavePlaylistAs()
        {
            var playlist = this.ItemContext as LibraryPlaylistViewModel;
            var dialog = new SaveFileDialog
            {
                Title = Strings.IDS_SAVE_PLAYLIST_AS,
                FileName = playlist != null ? playlist.Name : this.Title,
                DefaultExt = ".m3u",
                Filter = "M3U|*.m3u"
            };
            if (dialog.ShowDialog(Application.Current.FindActiveWindow()) != true)
            {
                return;
            }

            var files = playlist == null ? this.presentedItems.Cast<IMediaItem>().ToList() : MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var fileKeys = mediaLibrary.Entities.PlaylistFile.Where(entry => entry.FKPlaylist == playlist.PlaylistKey).OrderBy(entry => entry.Position).Select(entry => entry.FKFile).ToList();
                var entries = mediaLibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile)).ToList();
                return fileKeys.Select(key => entries.FirstOrDefault(file => file.PKFile == key)).Where(file => file != null)
                    .Select(file => (IMediaItem)new LibraryItemViewModel(file)).ToList();
            }, DispatcherPriority.Normal);
            var task = new ExportMusicPlaylistTask(dialog.FileName, files);
            task.TaskFinished += (sender, e) => this.Dispatcher.BeginInvoke(new Action(task.Dispose));
            task.StartExport();
        }

        private void AddToLibrary()
        {
            var files = this.presentedItems.ToList();
            var path = this.playlistPath;
            var playlistManager = CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>();
            var playlist = playlistManager.CreatePlaylistItemsName(PlaylistManager.GeneratePlaylistName(null, Path.GetFileNameWithoutExtension(path)), new List<LibraryItemViewModel>(), true);
            if (playlist == null)
            {
                return;
            }

            var playlistKey = playlist.PlaylistKey;
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                var fileScannerSettings = mediaLibrary.FileScannerSettings;
                var addedFiles = mediaLibrary.AddFilesWithTags(files.Where(item => !fileScannerSettings.IsTooSmall(item)), "picture,music,video");
                var libraryPlaylist = mediaLibrary.Entities.Playlist.Where(item => item.PKPlaylist == playlistKey).FirstOrDefault();
                if (libraryPlaylist != null)
                {
                    libraryPlaylist.AddFiles(addedFiles.Where(file => file != null && file.PKFile > 0 && file.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Music).Select(file => file.PKFile));
                    mediaLibrary.Save();
                }
            });

            playlistManager.ReloadPlaylist(playlistKey);

            var playlistFiles = CommonSettings.Instance.MusicPlaylistFiles.Where(file => file != path).ToList();
            CommonSettings.Instance.MusicPlaylistFiles = playlistFiles;
            CommonSettings.Instance.Save();

            this.presentedItems.Clear();
            this.playlistPath = null;
            this.ReportPropertyChanged(nameof(this.IsAddToLibraryAvailable));
            this.MainView.TrySelectView("MainViewMode.PlaylistEdit", playlist);
        }
    }
}
