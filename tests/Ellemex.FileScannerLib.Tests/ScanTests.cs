using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Ellemex.Framework.GlobalMetadataStore;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Elnolin.IndexingManager;
using Elnolin.Sdk;
using Xunit;

namespace Ellemex.FileScannerLib.Tests
{
    using MediaLibrary = Ellemex.Framework.MediaLibrary.MediaLibrary;

    public class ScanTests
    {
        /// <summary>
        /// The library is opened on the test's thread over the components that its adapter hands
        /// it, made here in the test's folder (the adapter's database thread and the composition of
        /// the program's WPF assemblies do not run under Mono); the scan reaches it as through the
        /// adapter. The folder is read by the program's local file system (which skips the temp
        /// folder, so the test's folder is under the user's profile, wherever the checkout lies) and
        /// named by its generic one (the local one asks the Windows shell).
        /// </summary>
        [Fact]
        public void ScanningAFolder_AddsEachPictureAndVideoOnce_WithTheKindsThatThePlaceAnalysisQueries()
        {
            WithLibrary((root, library) =>
            {
                var media = Directory.CreateDirectory(Path.Combine(root, "Holiday")).FullName;
                System.IO.File.WriteAllBytes(Path.Combine(media, "beach.jpg"), new byte[2048]);
                System.IO.File.WriteAllBytes(Path.Combine(media, "clip.mp4"), new byte[4096]);
                System.IO.File.WriteAllText(Path.Combine(media, "notes.txt"), "not a medium");
                library.IndexedFolders.Add(new IndexedFolder(media));
                library.IndexedFolders.SaveChanges();

                for (int scan = 0; scan < 2; scan++)
                {
                    Scan(library, library.IndexedFolders.Single(), media);
                }

                var files = library.Entities.File.OrderBy(file => file.FileName).ToList();
                Assert.Equal(new[] { "beach", "clip" }, files.Select(file => file.FileName));
                Assert.Equal(new[] { MediaLibrary.MediaKindPictureString, MediaLibrary.MediaKindVideoString }, files.Select(file => file.MediaKindString));
                Assert.Equal(new long[] { 2048, 4096 }, files.Select(file => file.FileSize));
                Assert.All(files, file => Assert.True(System.IO.File.Exists(file.Uri.LocalPath), file.Uri.LocalPath));
            });
        }

        /// <summary>
        /// A drive that is no lettered disk (here the root's) is watched as a device's: as a whole,
        /// with the default media kinds (movies, not videos). The drive is forced as the device
        /// indexing manager forces it, and its watched folder asked for as the scan asks for it
        /// (FileScannerTask.GetIndexedFolder: on the drive's volume, which the forced drive has).
        /// </summary>
        [Fact]
        public void ScanningADevicesFolder_AddsItsVideo()
        {
            WithLibrary((root, library) =>
            {
                var media = Directory.CreateDirectory(Path.Combine(root, "DCIM")).FullName;
                System.IO.File.WriteAllBytes(Path.Combine(media, "clip.mp4"), new byte[4096]);
                var rootFolder = new Uri(media + Path.DirectorySeparatorChar);
                var drive = library.ForceDrive(LibraryPathHelper.GetDriveNamePart(rootFolder), true);
                Assert.False(drive.IsLocalDrive);

                var watchedFolder = library.TryGetWatchedFolder(MediaPath.CreateFromWindowsPath(drive.Volume, LibraryPathHelper.GetFolderNamePart(rootFolder), true), drive);
                Assert.NotNull(watchedFolder);
                Scan(library, watchedFolder, media);

                Assert.Equal(MediaLibrary.MediaKindVideoString, library.Entities.File.Single().MediaKindString);
            });
        }

        /// <summary>
        /// A folder that appears in a watched folder is handed by the watcher's update to a scan of
        /// its own, queued on the adapter's task scheduler. Renamed before that scan runs, the folder
        /// whose entries the scan prunes (the drive's folders under it) is still that folder, not
        /// its parent with the sibling's. The adapter is made without its constructor (its database
        /// thread does not start under Mono), so it acts as a closed one: its scheduler runs the
        /// tasks, and its calls into the library do nothing, so the drive is asked here.
        /// </summary>
        [Fact]
        public void AWatchedNewFolderRenamedBeforeItsScan_LeavesItsSiblingsEntries()
        {
            WithLibrary((root, library) =>
            {
                var media = Directory.CreateDirectory(Path.Combine(root, "Media")).FullName;
                var sibling = Directory.CreateDirectory(Path.Combine(media, "Sibling")).FullName;
                System.IO.File.WriteAllBytes(Path.Combine(sibling, "beach.jpg"), new byte[2048]);
                library.IndexedFolders.Add(new IndexedFolder(media));
                library.IndexedFolders.SaveChanges();
                Scan(library, library.IndexedFolders.Single(), sibling);
                var added = Directory.CreateDirectory(Path.Combine(media, "New")).FullName;
                var drive = library.FindConnectedDrive(LibraryPathHelper.GetLocalDriveNamePart(added));

                var adapter = (LibraryAdapter)FormatterServices.GetUninitializedObject(typeof(MediaLibraryAdapter));
                FileScannerTask scan = null;
                var scanned = new ManualResetEventSlim();
                adapter.TaskScheduler.TaskCompleted += (sender, e) =>
                {
                    if (e.Task is UpdateFilesTask)
                    {
                        Directory.Move(added, added + " renamed");
                    }
                    else
                    {
                        scan = e.Task as FileScannerTask;
                        scanned.Set();
                    }
                };
                adapter.TaskScheduler.Add(new UpdateFilesTask(adapter, LocalFileSystem.Instance, drive, new[] { new FileUpdateInfo(drive, new Uri(added)) }, library.FileScannerSettings));

                Assert.True(scanned.Wait(TimeSpan.FromSeconds(30)));
                var siblingFolder = drive.GetFolder(LibraryPathHelper.GetLocalFolderNamePart(sibling));
                Assert.NotNull(siblingFolder);
                Assert.DoesNotContain(siblingFolder, drive.GetFoldersRecursive(LibraryPathHelper.GetFolderNamePart(scan.RootFolder)));
            });
        }

        private static void WithLibrary(Action<string, MediaLibrary> test)
        {
            var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "scantest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                using (var ipc = new SimpleIpc(Guid.NewGuid(), Process.GetCurrentProcess().Id))
                using (var store = new GlobalMetadataStoreCore(Path.Combine(root, "smm_gmds.db"), ipc))
                using (var mapper = new PathMapper(Path.Combine(root, "PathMapper.db"), ipc))
                using (var library = new MediaLibrary(Directory.CreateDirectory(Path.Combine(root, "db")).FullName, "ScanTest", false, LibraryFeatures.None,
                    ipc, new Ellemex.Framework.GlobalMetadataProvider.GlobalMetadataProvider(store, mapper), null, mapper, null, null, null, true, false))
                {
                    test(root, library);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static void Scan(MediaLibrary library, IIndexedFolder indexedFolder, string folder)
        {
            var directory = LocalFileSystem.Instance.GetDirectoriesRecursive(new Uri(folder)).Single();
            var directories = new[] { new DirectoryScanInfo(null, directory, directory.GetFiles().ToList()) };
            var task = new FileScannerProcessDirectories(action => action(library), () => { }, indexedFolder, GenericFileSystem.Instance, library.FileScannerSettings, directories);
            while (task.ProcessChunk())
            {
            }
        }
    }
}
