/*
 * Imports WPL, M3U/M3U8 and PLS playlist files one at a time and turns each into playback content.
 * It works as a two-step state machine. AnalyzePlaylist takes the next path off the queue and
 * parses it into audio file paths and their folders. ProcessFiles then resolves those paths to
 * media items and picks one of three routes: a quick playlist shown in the edit view, a playlist
 * built from existing library items, or files added to the library and then to a new playlist.
 * Each route finishes on the UI dispatcher and signals an AutoResetEvent that the next
 * AnalyzePlaylist waits on, so playlists are handled strictly in turn. Entries that could not be
 * used are gathered and shown in one error dialog when the task completes, unless it is an
 * automatic import.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.FileScannerLib;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.ViewModels;
using Elnolin.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Windows.Media.Playlists;
using Windows.Storage;
using File = System.IO.File;
using Playlist = Windows.Media.Playlists.Playlist;

namespace Elnolin.Tasks
{
    /// <summary>
    /// WPL, M3U, PLS playlist task for quick playlist playback
    /// </summary>
    public class ImportMusicPlaylistTask : ScanningTask
    {
        /// <summary>
        /// Queue of playlist files still to handle, copied from the constructor argument.
        /// AnalyzePlaylist always removes from the front, so files are handled in the order given.
        /// </summary>
        private IList<string> playlistPaths = new List<string>();

        /// <summary>
        /// The playlist currently being handled. It is set by AnalyzePlaylist and read by
        /// ProcessFiles and by the routes it starts.
        /// </summary>
        private string playlistPath;
        /// <summary>
        /// The next step ProcessChunk runs. It is either AnalyzePlaylist or ProcessFiles, and null
        /// once the queue is empty, which ends the task.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// File name of the current playlist without its extension. It becomes the name of
        /// playlists created in the library.
        /// </summary>
        private string playlistName;

        // 保存待处理的音频文件.
        private List<string> filesToProcess = new List<string>();

        // 保存包含待处理音频文件的文件夹.
        private List<string> folders = new List<string>();

        // 保存添加失败的Track.
        private List<string> failedFiles = new List<string>();

        // 是否自动导入
        private bool isAutoImport;

        /// <summary>
        /// Created signaled so the first AnalyzePlaylist passes at once. Each later WaitOne blocks
        /// until the previous playlist's route calls Set. It is null after Dispose, which is why
        /// every use is null-checked.
        /// </summary>
        private AutoResetEvent addPlaylistFinished = new AutoResetEvent(true);

        /// <summary>
        /// A null paths argument leaves the queue empty, so the first AnalyzePlaylist ends the task
        /// at once. isAutoImport suppresses view switching and the final error dialog.
        /// </summary>
        public ImportMusicPlaylistTask(IList<string> paths, bool isAutoImport)
            : base(TaskPriority.ImportPlaylistFile, MediaLibraries.LocalLibrary, null, null)
        {
            // The paths are copied into a private list because AnalyzePlaylist removes items from
            // it; the caller's list is never changed.
            if (paths != null)
            {
                foreach (string path in paths)
                {
                    this.playlistPaths.Add(path);
                }
            }

            // Processing always starts by analyzing the first queued playlist.
            this.activeSubTask = new Action(this.AnalyzePlaylist);

            this.isAutoImport = isAutoImport;
        }

        /// <summary>
        /// Runs one step per call and returns true while a next step is set. It returns false only
        /// once activeSubTask is null.
        /// </summary>
        protected override bool ProcessChunk()
        {
            // Exceptions from a step are traced and not rethrown. activeSubTask then keeps
            // whatever value the step had set before it failed.
            try
            {
                if (this.activeSubTask != null)
                {
                    this.activeSubTask.Invoke();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return (this.activeSubTask != null);
        }

        /// <summary>
        /// Waits for the previous playlist to finish, dequeues the next path and fills
        /// filesToProcess and folders through the parser that matches its extension. The next step
        /// is ProcessFiles when audio files were found. Otherwise it is another AnalyzePlaylist,
        /// and the event is set first so that call does not block.
        /// </summary>
        private void AnalyzePlaylist()
        {
            // The AutoResetEvent resets itself as it releases, so the next call blocks again until
            // this playlist's route signals completion.
            addPlaylistFinished?.WaitOne();

            // With nothing left to do, the event is left reset and the task ends because
            // activeSubTask is null.
            if (this.playlistPaths.IsNullOrEmpty())
            {
                this.activeSubTask = null;
                return;
            }

            // filesToProcess and folders are per playlist. failedFiles is never cleared, so it
            // collects across all playlists for the final dialog.
            this.filesToProcess.Clear();
            this.folders.Clear();

            // Takes the front item and removes it. For example, the queue [a.m3u, b.pls] leaves
            // [b.pls] with a.m3u as the current playlist.
            this.playlistPath = this.playlistPaths.ElementAt(0);
            this.playlistPaths.RemoveAt(0);

            // A missing file counts as done. The event is set so the next AnalyzePlaylist,
            // scheduled just below, does not wait forever.
            if (!File.Exists(this.playlistPath))
            {
                if (addPlaylistFinished != null)
                {
                    addPlaylistFinished.Set();
                }

                this.activeSubTask = new Action(this.AnalyzePlaylist);
                return;
            }

            // The extension is compared case-insensitively, so ".M3U" and ".m3u" both match. Any
            // other extension adds no files and falls through to the empty case below.
            string fileExtension = Path.GetExtension(this.playlistPath);
            this.playlistName = Path.GetFileNameWithoutExtension(this.playlistPath);

            if (string.Compare(fileExtension, ".wpl", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // WPL files are read through the Windows Storage and Playlists APIs, used here
                // only when the OS major version is 10 or higher. The async load is run to
                // completion synchronously so its results are in place before the checks below.
                if (Environment.OSVersion.Version.Major >= 10)
                {
                    LoadWPL(this.playlistPath).GetAwaiter().GetResult();
                }
            }
            else if (string.Compare(fileExtension, ".m3u8", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(fileExtension, ".m3u", StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.LoadM3U(this.playlistPath);
            }
            else if (string.Compare(fileExtension, ".pls", StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.LoadPLS(this.playlistPath);
            }

            // Sorted so the folder checks in ProcessFiles run in a fixed order.
            if (!this.folders.IsNullOrEmpty())
            {
                this.folders.Sort();
            }

            // A playlist that yielded no usable files skips ProcessFiles. Its bad entries are
            // still kept in failedFiles for the final dialog.
            if (this.filesToProcess.IsNullOrEmpty())
            {
                if (addPlaylistFinished != null)
                {
                    addPlaylistFinished.Set();
                }

                this.activeSubTask = new Action(this.AnalyzePlaylist);
            }
            else
            {
                this.activeSubTask = new Action(this.ProcessFiles);
            }
        }

        /// <summary>
        /// Runs inside the local media library's Invoke. It decides whether every folder of the
        /// playlist is already in the library, builds the item list, and chooses a route. Each
        /// route posts its work to the UI thread and sets addPlaylistFinished when done. The early
        /// exit for an empty item list sets it directly.
        /// </summary>
        protected virtual void ProcessFiles()
        {
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                string musicMediaKind = MediaKind.Music.ToString();

                var fileScannerSettings = mediaLibrary.FileScannerSettings;

                //check whether the folder is in library
                var indexedFolders = mediaLibrary.IndexedFolders.Where(indexFolder => !indexFolder.ScannedMediaKinds.Contains(MediaKind.Music)).ToList();
                var includeIndexedFolders = mediaLibrary.IndexedFolders.Where(indexFolder => indexFolder.ScannedMediaKinds.Contains(MediaKind.Music)).ToList();
                bool allFoldersInLibrary = true;
                // A folder counts as in the library only if its drive is connected, the drive
                // knows the folder, and the folder does not lie under a folder indexed without
                // music. The first failure stops the loop.
                foreach (var folder in this.folders)
                {
                    Folder libraryFolder = null;

                    // Each folder path is split into a drive name part and a folder name part,
                    // which is how the library locates drives and folders.
                    var folderUri = new Uri(folder);
                    var driveName = LibraryPathHelper.GetDriveNamePart(folderUri);
                    var folderPath = LibraryPathHelper.GetFolderNamePart(folderUri);

                    var drive = mediaLibrary.FindConnectedDrive(driveName);
                    if (drive != null)
                    {
                        libraryFolder = drive.GetFolder(folderPath);
                    }

                    // A separator is appended before the prefix test against indexed folder paths,
                    // so the folder is compared in its directory form.
                    var realFolder = folder + Path.DirectorySeparatorChar;
                    if (libraryFolder == null || indexedFolders.Any(indexedFolder => realFolder.StartsWith(indexedFolder.FolderPath, StringComparison.OrdinalIgnoreCase)))
                    {
                        allFoldersInLibrary = false;
                        break;
                    }
                }

                List<IUIMediaItem> files = new List<IUIMediaItem>();

                // When every folder is known, the items are looked up in the library instead of
                // being built from the file system.
                if (allFoldersInLibrary)
                {
                    var fileNames = new List<string>();
                    var libraryFolders = new List<Folder>();
                    // Builds the distinct library folders that hold the playlist's files, plus the
                    // file name parts to match. Files whose drive is not connected are left out of
                    // both.
                    foreach (string file in this.filesToProcess)
                    {
                        Folder folder = null;
                        var folderUri = new Uri(file);
                        var driveName = LibraryPathHelper.GetDriveNamePart(folderUri);
                        var folderPath = LibraryPathHelper.GetFolderNamePart(folderUri);

                        var drive = mediaLibrary.FindConnectedDrive(driveName);
                        if (drive != null)
                        {
                            folder = drive.GetFolder(folderPath);
                            if (folder != null && !libraryFolders.Contains(folder))
                            {
                                libraryFolders.Add(folder);
                            }

                            fileNames.Add(LibraryPathHelper.GetFileNamePart(new Uri(file)));
                        }
                    }

                    // Queries the music files of each folder and keeps those whose raw drive,
                    // folder and file name match. The name list spans all folders of the playlist.
                    foreach (var queryFolder in libraryFolders)
                    {
                        var items = ArgumentProcessor.GetLibraryFiles(mediaLibrary, queryFolder, musicMediaKind).OfType<LibraryItemViewModel>().Where(
                            item => queryFolder.Drive.DriveName == item.RawDriveName && queryFolder.FolderName == item.RawFolderName && fileNames.Contains(item.RawFileName));

                        files.AddRange(items);
                    }
                }

                //not all file in library create task to get file
                if (files.Count == 0)
                {
                    // Fallback when not every folder is in the library or the lookup matched
                    // nothing. One item is built per path outside the library, given the
                    // music-scanning folders and scanner settings.
                    files = this.filesToProcess.Select(path => ArgumentProcessor.GetSingleNonLibraryFile(path, includeIndexedFolders, fileScannerSettings)).ToList();
                }

                // Nothing usable: the next playlist is scheduled, and the event is set here
                // because no route will run.
                if (files.IsNullOrEmpty())
                {
                    this.activeSubTask = new Action(this.AnalyzePlaylist);
                    if (addPlaylistFinished != null)
                    {
                        addPlaylistFinished.Set();
                    }
                    return;
                }

                // Quick playback route. It is taken only when some folder is outside the library
                // and neither automatic folder watching nor automatic adding of imported playlist
                // folders is enabled. The playlist path is remembered in the common settings.
                if (!allFoldersInLibrary && !CommonSettings.Instance.IsAutoWatchFolder && !Settings.Default.IsAutoAddImportedPlaylistFolder)
                {
                    if (!CommonSettings.Instance.MusicPlaylistFiles.Contains(this.playlistPath))
                    {
                        // A new list is built and assigned so the change goes through the
                        // MusicPlaylistFiles setter before Save; a path already listed is not
                        // added twice.
                        var playlistFiles = new List<string>();
                        playlistFiles.AddRange(CommonSettings.Instance.MusicPlaylistFiles);
                        playlistFiles.Add(this.playlistPath);
                        CommonSettings.Instance.MusicPlaylistFiles = playlistFiles;
                        CommonSettings.Instance.Save();
                    }

                    AddQuickPlaylist(files, this.playlistPath);
                }
                else
                {
                    // In both library routes the path is taken out of the remembered list, because
                    // the playlist is now kept in the library instead.
                    if (allFoldersInLibrary)
                    {
                        if (CommonSettings.Instance.MusicPlaylistFiles.Contains(this.playlistPath))
                        {
                            var playlistFiles = new List<string>();
                            playlistFiles.AddRange(CommonSettings.Instance.MusicPlaylistFiles);
                            playlistFiles.Remove(this.playlistPath);
                            CommonSettings.Instance.MusicPlaylistFiles = playlistFiles;
                            CommonSettings.Instance.Save();
                        }

                        // All files are already library items, so a playlist can be built from
                        // them directly.
                        AddWatchedPlaylist(files, this.playlistName);
                    }
                    else
                    {
                        if (CommonSettings.Instance.MusicPlaylistFiles.Contains(this.playlistPath))
                        {
                            var playlistFiles = new List<string>();
                            playlistFiles.AddRange(CommonSettings.Instance.MusicPlaylistFiles);
                            playlistFiles.Remove(this.playlistPath);
                            CommonSettings.Instance.MusicPlaylistFiles = playlistFiles;
                            CommonSettings.Instance.Save();
                        }

                        // Some folders are outside the library but a setting allows adding them,
                        // so the files are first added to the library.
                        AddPlaylistToLibrary(files, this.playlistName);
                    }
                }
            });
            // Always reschedules AnalyzePlaylist after the library work. That call waits on the
            // event, so the route posted to the dispatcher must finish before the next playlist
            // starts.
            this.activeSubTask = new Action(this.AnalyzePlaylist);
        }

        /// <summary>
        /// Add a play list to queue playback directly
        /// </summary>
        private void AddQuickPlaylist(List<IUIMediaItem> files, string musicPlaylistPath)
        {
            // The list is captured into a local before the closure posted to the dispatcher, which
            // runs later on the UI thread.
            List<IUIMediaItem> newFiles = files;
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Items are shown in the playlist edit presenter only when a main view model is
                // available. The last argument is true only for manual imports.
                if (CompositionHelper.Default.Container.GetExportedValue<MainViewModel>() != null)
                {
                    IMediaItemsPresenter playlistEdit = CompositionHelper.Default.Container.GetExportedValue<PlaylistEditViewModel>();
                    if (playlistEdit != null)
                    {
                        playlistEdit.PresentItems(newFiles, musicPlaylistPath, !isAutoImport);
                    }
                }

                // Set even when nothing could be shown, so the waiting AnalyzePlaylist is
                // released.
                if (addPlaylistFinished != null)
                {
                    addPlaylistFinished.Set();
                }
            }));
        }

        /// <summary>
        /// Creates a named playlist from the library items on the UI thread. Only items of type
        /// LibraryItemViewModel are passed on; other items are dropped by OfType. The view switches
        /// to it only for manual imports.
        /// </summary>
        private void AddWatchedPlaylist(List<IUIMediaItem> files, string musicPlaylistName)
        {
            List<IUIMediaItem> newFiles = files;
            string createPlaylistName = musicPlaylistName;
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var playlistName = PlaylistManager.GeneratePlaylistName(null, createPlaylistName);
                var playlistManager = CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>();
                var playlist = playlistManager.CreatePlaylistItemsName(playlistName, newFiles.OfType<LibraryItemViewModel>(), true);
                if (!isAutoImport)
                {
                    var mainVm = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                    if (mainVm != null)
                    {
                        mainVm.TrySelectView("MainViewMode.PlaylistEdit", playlist);
                    }
                }

                // Set after the playlist is created so the next playlist is not started earlier.
                if (addPlaylistFinished != null)
                {
                    addPlaylistFinished.Set();
                }
            }));
        }

        /// <summary>
        /// Creates an empty playlist, switches to its edit view, then adds the files to the library
        /// and links the new library files to the playlist by its key. Finally the playlist manager
        /// reloads it so it shows the added entries. Unlike the other routes, the view switch does
        /// not depend on isAutoImport.
        /// </summary>
        private void AddPlaylistToLibrary(List<IUIMediaItem> files, string musicPlaylistName)
        {
            List<IUIMediaItem> newFiles = files;
            string createPlaylistName = musicPlaylistName;
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var playlistName = PlaylistManager.GeneratePlaylistName(null, createPlaylistName);
                var playlistManager = CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>();
                var playlist = playlistManager.CreatePlaylistItemsName(playlistName, new List<LibraryItemViewModel>(), true);
                if (playlist != null)
                {
                    var mainVm = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                    if (mainVm != null)
                    {
                        mainVm.TrySelectView("MainViewMode.PlaylistEdit", playlist);
                    }
                    var playlistKey = playlist.PlaylistKey;
                    // Library writes run inside the library's Invoke, nested in the UI-thread
                    // callback.
                    MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                    {
                        var fileScannerSettings = mediaLibrary.FileScannerSettings;
                        // Files that the scanner settings judge too small are not added.
                        var items = newFiles.Where(item => !fileScannerSettings.IsTooSmall(item));
                        var tagsString = "picture,music,video";

                        var addedFiles = mediaLibrary.AddFilesWithTags(items, tagsString);
                        // The new playlist is found in the library entities by the key of the
                        // playlist just created. If it is not found, the files stay in the library
                        // but are not linked.
                        var libraryPlaylist = mediaLibrary.Entities.Playlist.Where(item => item.PKPlaylist == playlistKey).FirstOrDefault();
                        if (libraryPlaylist != null)
                        {
                            // Only added files that exist, have a positive key and are music are
                            // linked. An added video, for example, stays in the library but is not
                            // put in the playlist.
                            var ids = addedFiles.Where(file => file != null && file.PKFile > 0 && file.MediaKind == MediaKind.Music).Select(file => file.PKFile);
                            libraryPlaylist.AddFiles(ids);
                            mediaLibrary.Save();
                        }
                    });

                    // Reloaded only after the library Invoke returns, so the manager sees the
                    // saved entries.
                    playlistManager.ReloadPlaylist(playlistKey);
                }

                // Set even when the playlist could not be created, so the task moves on.
                if (addPlaylistFinished != null)
                {
                    addPlaylistFinished.Set();
                }
            }));
        }

        /// <summary>
        /// Loads a WPL file through the Windows Playlists API and sorts each entry into
        /// filesToProcess or failedFiles. Any exception, such as an unreadable file, is traced and
        /// ends the load. Entries handled before it are kept.
        /// </summary>
        private async System.Threading.Tasks.Task LoadWPL(string filePath)
        {
            try
            {
                if (Environment.OSVersion.Version.Major < 10)
                {
                    return;
                }
                var file = await StorageFile.GetFileFromPathAsync(filePath);
                var playlist = await Playlist.LoadAsync(file);

                foreach (var item in playlist.Files)
                {
                    // Only existing files that pass the audio check are used. Any other entry,
                    // including a missing file, is reported in the final dialog.
                    if (File.Exists(item.Path) && item.Path.IsAudio())
                    {
                        this.filesToProcess.Add(item.Path);

                        string folderPath = Path.GetDirectoryName(item.Path);
                        if (!this.folders.Contains(folderPath))
                        {
                            this.folders.Add(folderPath);
                        }
                    }
                    else
                    {
                        this.failedFiles.Add(item.Path);
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }

        /// <summary>
        /// Reads an M3U or M3U8 file line by line. The reader starts as UTF-8 but may switch to a
        /// different encoding if the file begins with a byte order mark. Each entry line ends up
        /// either in filesToProcess, with its folder recorded once, or in failedFiles. A failure on
        /// one line is caught there so the rest of the file is still read.
        /// </summary>
        private void LoadM3U(string filePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8, true))
                {
                    string text;
                    while ((text = reader.ReadLine()) != null)
                    {
                        // Lines starting with # are directives or comments, such as #EXTM3U or
                        // #EXTINF. Empty lines are skipped.
                        if (text.Length > 0 && !text.StartsWith("#", StringComparison.OrdinalIgnoreCase))
                        {
                            // HTTP, HTTPS and FTP entries are streams, not local files, so they
                            // are reported as failed.
                            if (IsNetworkPath(text))
                            {
                                failedFiles.Add(text);
                            }
                            else
                            {
                                try
                                {
                                    Uri uri;
                                    // Absolute entries are either local paths like C:\Music\a.mp3
                                    // or file URIs. LocalPath gives the plain file system path in
                                    // both cases.
                                    if (Uri.TryCreate(text, UriKind.Absolute, out uri))
                                    {
                                        if (uri.IsFile || uri.IsUnc)
                                        {
                                            if (File.Exists(uri.LocalPath) && uri.LocalPath.IsAudio())
                                            {
                                                this.filesToProcess.Add(uri.LocalPath);

                                                string folderPath = Path.GetDirectoryName(uri.LocalPath);
                                                if (!this.folders.Contains(folderPath))
                                                {
                                                    this.folders.Add(folderPath);
                                                }
                                            }
                                            else
                                            {
                                                this.failedFiles.Add(uri.LocalPath);
                                            }
                                        }
                                        else
                                        {
                                            this.failedFiles.Add(uri.LocalPath);
                                        }
                                    }
                                    else
                                    {
                                        // A relative entry is resolved against the playlist's own
                                        // folder after unescaping. For example, "Album/a%20b.mp3"
                                        // in D:\Lists\x.m3u becomes D:\Lists\Album\a b.mp3.
                                        // GetFullPath also resolves ".." segments.
                                        if (Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out uri))
                                        {
                                            try
                                            {
                                                string dir = Path.GetDirectoryName(filePath);
                                                string unesPath = Uri.UnescapeDataString(text);
                                                string fullPath = Path.GetFullPath(Path.Combine(dir, unesPath));

                                                if (File.Exists(fullPath) && fullPath.IsAudio())
                                                {
                                                    this.filesToProcess.Add(fullPath);

                                                    string folderPath = Path.GetDirectoryName(fullPath);
                                                    if (!this.folders.Contains(folderPath))
                                                    {
                                                        this.folders.Add(folderPath);
                                                    }
                                                }
                                                else
                                                {
                                                    this.failedFiles.Add(fullPath);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                this.failedFiles.Add(text);
                                            }
                                        }
                                        else
                                        {
                                            this.failedFiles.Add(text);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    this.failedFiles.Add(text);
                                    MHStackTrace.Instance.TraceMessage(e.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }

        /// <summary>
        /// Returns true only for absolute URIs with the HTTP, HTTPS or FTP scheme. Local paths,
        /// file URIs and relative text return false.
        /// </summary>
        private bool IsNetworkPath(string path)
        {
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads a PLS file. The first line must be "[playlist]", compared case-insensitively, or
        /// nothing is read. Lines starting with "File" give the entries; all other keys, such as
        /// titles and lengths, are skipped. Entries are resolved like M3U lines, but relative paths
        /// are not unescaped.
        /// </summary>
        private void LoadPLS(string filePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8, true))
                {
                    string text = reader.ReadLine();
                    if (string.Compare(text, "[playlist]", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        return;
                    }
                    while (true)
                    {
                        try
                        {
                            text = reader.ReadLine();
                            if (text == null)
                            {
                                break;
                            }
                            if (text.StartsWith("File", StringComparison.OrdinalIgnoreCase))
                            {
                                // The "=" must come after a key longer than "File" and must have
                                // text after it. "File1=a.mp3" has it at index 5 and yields
                                // "a.mp3", while "File=x" (index 4) and "File1=" (last character)
                                // are skipped.
                                var pos = text.IndexOf("=", StringComparison.OrdinalIgnoreCase);

                                if (pos <= 4 || pos >= text.Length - 1)
                                {
                                    continue;
                                }
                                var file = text.Substring(pos + 1, text.Length - pos - 1);

                                if (IsNetworkPath(file))
                                {
                                    failedFiles.Add(file);
                                    continue;
                                }

                                Uri uri;
                                if (Uri.TryCreate(file, UriKind.Absolute, out uri))
                                {
                                    if (uri.IsFile || uri.IsUnc)
                                    {
                                        if (File.Exists(uri.LocalPath) && uri.LocalPath.IsAudio())
                                        {
                                            this.filesToProcess.Add(uri.LocalPath);

                                            string folderPath = Path.GetDirectoryName(uri.LocalPath);
                                            if (!this.folders.Contains(folderPath))
                                            {
                                                this.folders.Add(folderPath);
                                            }
                                        }
                                        else
                                        {
                                            this.failedFiles.Add(uri.LocalPath);
                                        }
                                        // A local absolute entry is fully handled here. Other
                                        // absolute URIs fall through to the relative test below,
                                        // which rejects them as failed.
                                        continue;
                                    }
                                }
                                if (Uri.TryCreate(file, UriKind.Relative, out uri))
                                {
                                    // Relative entries are resolved against the folder of the
                                    // playlist file.
                                    string fullPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(filePath), file));

                                    if (File.Exists(fullPath) && fullPath.IsAudio())
                                    {
                                        this.filesToProcess.Add(fullPath);

                                        string folderPath = Path.GetDirectoryName(fullPath);
                                        if (!this.folders.Contains(folderPath))
                                        {
                                            this.folders.Add(folderPath);
                                        }
                                    }
                                    else
                                    {
                                        this.failedFiles.Add(fullPath);
                                    }
                                }
                                else
                                {
                                    this.failedFiles.Add(file);
                                }
                            }
                        }
                        catch (Exception ec)
                        {
                            failedFiles.Add(text);
                            MHStackTrace.Instance.TraceMessage(ec.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceMessage(e.Message);
            }
        }

        /// <summary>
        /// Turns failed paths into error items for the dialog, skipping null or empty entries.
        /// Items are produced lazily as the dialog enumerates them.
        /// </summary>
        private IEnumerable<ErrorItem> BuildDetailErrorStrings(IEnumerable<string> results)
        {
            foreach (string file in results)
            {
                if (!string.IsNullOrEmpty(file))
                {
                    yield return new ErrorItem()
                    {
                        ErrorMessage = file
                    };
                }
            }
        }
        /// <summary>
        /// Once the task completes, a manual import with failures shows one dialog listing each
        /// failed path once. Distinct merges the same path repeated across playlists. The dialog is
        /// posted to the UI thread.
        /// </summary>
        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            if (!isAutoImport && !failedFiles.IsNullOrEmpty())
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    GeneralErrorDialog.Show(BuildDetailErrorStrings(failedFiles.Distinct()), Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE,
                        Elnolin.Resources.Strings.IDS_IMPORT_PLAYLIST_FILES_FAILED);
                }));
            }
        }

        /// <summary>
        /// Closes the event after base disposal and nulls it. The null checks on the event
        /// elsewhere then skip signaling instead of using a closed handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (addPlaylistFinished != null)
            {
                addPlaylistFinished.Close();
                addPlaylistFinished = null;
            }
        }
    }
}
