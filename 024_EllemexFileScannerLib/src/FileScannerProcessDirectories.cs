namespace Ellemex.FileScannerLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.FolderManagement;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmContracts.MediaLibrary;

    using TFile = Ellemex.Framework.MediaLibrary.File;

    /// <summary>
    /// Takes a batch of directories read by <see cref="FileScannerTask"/> into the library, one
    /// directory per chunk: reads the metadata of the files that are new or changed, adds them to the
    /// directory's folder (created when missing), updates the changed ones and deletes the entries of
    /// files that are gone from the directory.
    /// </summary>
    public class FileScannerProcessDirectories : IDisposable
    {
        private readonly Action<Action<Ellemex.Framework.MediaLibrary.MediaLibrary>> invoke;
        private readonly Action forceGmdsUpdate;
        private readonly IIndexedFolder indexedFolder;
        private readonly IFileSystem fileSystem;
        private readonly FileScannerSettings settings;
        private readonly IList<DirectoryScanInfo> directories;
        private int nextDirectory;

        /// <summary>
        /// Raised after each directory is taken into the library.
        /// </summary>
        public static event EventHandler<EventArgs> FileScannerProgressChanged;

        public FileScannerProcessDirectories(LibraryAdapter libraryAdapter, IIndexedFolder indexedFolder, IFileSystem fileSystem, FileScannerSettings settings, IList<DirectoryScanInfo> directories)
            : this(action => libraryAdapter.Invoke(action), () => MetadataProvider.ForceGmdsUpdate(libraryAdapter), indexedFolder, fileSystem, settings, directories)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }
        }

        /// <summary>
        /// Reaches the library through <paramref name="invoke"/>, on the thread that owns it, and
        /// completes the metadata read in the background through <paramref name="forceGmdsUpdate"/>.
        /// </summary>
        internal FileScannerProcessDirectories(Action<Action<Ellemex.Framework.MediaLibrary.MediaLibrary>> invoke, Action forceGmdsUpdate, IIndexedFolder indexedFolder, IFileSystem fileSystem, FileScannerSettings settings, IList<DirectoryScanInfo> directories)
        {
            if (directories == null)
            {
                throw new ArgumentNullException("directories");
            }

            this.invoke = invoke;
            this.forceGmdsUpdate = forceGmdsUpdate;
            this.indexedFolder = indexedFolder;
            this.fileSystem = fileSystem;
            this.settings = settings;
            this.directories = directories;
        }

        /// <summary>
        /// Whether a file whose metadata was read belongs in the library: its kind is known, the
        /// indexed folder (when given) scans that kind (a folder that scans movies takes videos),
        /// and it is not smaller than the settings' least size of its kind (in KB; 0 takes every
        /// size). A file that is not on a local disk (<paramref name="isLocalFile"/> false) is taken
        /// whatever its size.
        /// </summary>
        public static bool ShallAddFile(string filePath, bool isLocalFile, MetadataProvider metadata, FileScannerSettings settings, IIndexedFolder indexedFolder)
        {
            if (metadata == null || metadata.MediaKind == MediaKind.None)
            {
                return false;
            }

            if (indexedFolder != null && !ScansKind(indexedFolder.ScannedMediaKinds, metadata.MediaKind))
            {
                return false;
            }

            if (settings == null || !isLocalFile)
            {
                return true;
            }

            int smallSize;
            switch (metadata.MediaKind)
            {
                case MediaKind.Image:
                    smallSize = settings.SmallImageSize;
                    break;
                case MediaKind.Audio:
                    smallSize = settings.SmallMusicSize;
                    break;
                case MediaKind.Video:
                    smallSize = settings.SmallVideoSize;
                    break;
                default:
                    smallSize = 0;
                    break;
            }

            return metadata.FileSize >= smallSize * 1024L;
        }

        /// <summary>
        /// Whether a folder that scans the given kinds takes a file of the kind: a folder that
        /// scans movies also takes videos.
        /// </summary>
        internal static bool ScansKind(IEnumerable<MediaKind> scannedKinds, MediaKind kind)
        {
            return scannedKinds.Contains(kind) || (kind == MediaKind.Video && scannedKinds.Contains(MediaKind.Movie));
        }

        /// <summary>
        /// Takes the next directory into the library. Returns false once every directory is done.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool ProcessChunk()
        {
            if (this.nextDirectory >= this.directories.Count)
            {
                return false;
            }

            var directory = this.directories[this.nextDirectory++];
            try
            {
                this.ProcessDirectory(directory);
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }

            FileScannerTask.ProcessedCount += directory.Files.Count;
            var handler = FileScannerProgressChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            return this.nextDirectory < this.directories.Count;
        }

        public string DisplayInfo()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1} directories", this.nextDirectory, this.directories.Count);
        }

        private void ProcessDirectory(DirectoryScanInfo directory)
        {
            string folderName = LibraryPathHelper.GetLocalFolderNamePart(directory.Directory.Uri.LocalPath);

            // Which files are new or changed is decided against the entries the folder holds, as
            // UpdateFilesTask decides it: same size and same modification time is unchanged.
            Dictionary<string, TFile> entries = null;
            this.invoke(mediaLibrary =>
            {
                var folder = this.FindFolder(mediaLibrary, directory.Directory.Uri, folderName);
                entries = folder == null
                    ? new Dictionary<string, TFile>(StringComparer.OrdinalIgnoreCase)
                    : folder.Files.ToList().ToDictionary(file => file.FileName + file.Extension, StringComparer.OrdinalIgnoreCase);
            });

            var newFiles = new List<KeyValuePair<IFileInfo, MetadataProvider>>();
            var changedFiles = new List<KeyValuePair<TFile, MetadataProvider>>();
            foreach (var fileInfo in directory.Files)
            {
                TFile entry;
                entries.TryGetValue(fileInfo.Name, out entry);
                if (entry != null && entry.FileSize == fileInfo.Length && MetadataComparer.AreEqual(entry.FileModificationTime, fileInfo.LastWriteTimeUtc))
                {
                    continue;
                }

                // Offline files are not read, so that reading their metadata does not recall them.
                if (fileInfo.IsOffline)
                {
                    continue;
                }

                var metadata = MetadataProvider.Create(fileInfo.Uri, true, false);
                if (entry == null)
                {
                    if (ShallAddFile(fileInfo.Uri.LocalPath, fileInfo.Uri.IsFile, metadata, this.settings, this.indexedFolder))
                    {
                        newFiles.Add(new KeyValuePair<IFileInfo, MetadataProvider>(fileInfo, metadata));
                    }
                }
                else if (metadata.MediaKind != MediaKind.None)
                {
                    changedFiles.Add(new KeyValuePair<TFile, MetadataProvider>(entry, metadata));
                }
            }

            this.forceGmdsUpdate();

            var presentNames = new HashSet<string>(directory.Files.Select(file => file.Name), StringComparer.OrdinalIgnoreCase);
            this.invoke(mediaLibrary =>
            {
                if (mediaLibrary.IsReadOnly)
                {
                    return;
                }

                var folder = this.FindFolder(mediaLibrary, directory.Directory.Uri, folderName);
                if (folder == null && newFiles.Count == 0)
                {
                    // An empty directory that the library does not hold yet stays out of it.
                    return;
                }

                if (folder == null)
                {
                    var ownerDrive = mediaLibrary.FindConnectedDrive(LibraryPathHelper.GetDriveNamePart(directory.Directory.Uri));
                    folder = mediaLibrary.ForceFolder(ownerDrive, folderName);
                }

                directory.FolderName = folder.FolderName;
                var added = new List<KeyValuePair<TFile, MetadataProvider>>();
                foreach (var item in newFiles)
                {
                    var fileInfo = item.Key;
                    var newFile = TFile.CreateFile(0, folder.PKFolder, LibraryPathHelper.GetFileNamePart(fileInfo.Uri), LibraryPathHelper.GetExtensionPart(fileInfo.Uri),
                                                   item.Value.FileSize, fileInfo.LastWriteTimeUtc, fileInfo.CreationTimeUtc, item.Value.MediaKind.ToString(),
                                                   this.fileSystem.GetLocalizedFolderName(directory.Directory.Uri), Ellemex.Framework.MediaLibrary.MediaLibrary.GenerateGuid(), DateTime.UtcNow);
                    newFile.ThumbnailState = ThumbnailState.NoThumbnail;
                    newFile.UpdateMetadataFrom(item.Value);
                    mediaLibrary.Entities.AddToFile(newFile);
                    added.Add(new KeyValuePair<TFile, MetadataProvider>(newFile, item.Value));
                }

                foreach (var item in changedFiles)
                {
                    item.Key.ThumbnailState = ThumbnailState.NoThumbnail;
                    item.Key.UpdateMetadataFrom(item.Value);
                }

                foreach (var gone in entries.Where(entry => !presentNames.Contains(entry.Key)).Select(entry => entry.Value))
                {
                    mediaLibrary.Entities.DeleteObject(gone);
                }

                mediaLibrary.Save(true);
                if (added.Count > 0)
                {
                    mediaLibrary.AddTagsToFiles(added);
                }
            });
        }

        private Folder FindFolder(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, Uri directoryUri, string folderName)
        {
            var drive = mediaLibrary.FindConnectedDrive(LibraryPathHelper.GetDriveNamePart(directoryUri));
            return drive == null ? null : drive.GetFolder(folderName);
        }

        public void Dispose()
        {
            this.nextDirectory = this.directories.Count;
        }
    }
}
