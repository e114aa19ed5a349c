using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Threading;
using DeviceConnectorLib;
using Ellemex.DeviceManagerLibrary;
using Ellemex.DeviceMonitorLib;
using Ellemex.Framework.GlobalMetadataStore;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;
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
        /// adapter. The folder is read and named by the program's generic file system, as a
        /// device's is (the local one asks the Windows shell for names).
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
                    Scan(library, library.IndexedFolders.Single(), new Uri(media));
                }

                var files = library.Entities.File.OrderBy(file => file.FileName).ToList();
                Assert.Equal(new[] { "beach", "clip" }, files.Select(file => file.FileName));
                Assert.Equal(new[] { MediaLibrary.MediaKindPictureString, MediaLibrary.MediaKindVideoString }, files.Select(file => file.MediaKindString));
                Assert.Equal(new long[] { 2048, 4096 }, files.Select(file => file.FileSize));
                Assert.All(files, file => Assert.True(System.IO.File.Exists(file.Uri.LocalPath), file.Uri.LocalPath));
            });
        }

        /// <summary>
        /// A phone and a USB stick as the device manager has them from the device watcher, their
        /// volumes' addresses mounted at folders of the test's folder (wpd:/// and usb:/// and the
        /// folder's path, which the program's path mapper and the data-services stand-in reach),
        /// scanned one after the other as the device indexing manager scans them (ScanDevice). When
        /// the library is opened again, as at the hub's next start, a change that the device file
        /// monitor reports goes to the connected drive of the drive name it gives, and its update
        /// (on an adapter made without its constructor, whose scheduler runs the tasks) hands the
        /// new folder on to a scan of its own.
        /// </summary>
        [Fact]
        public void ScanningADevicesFolder_AddsItsVideo()
        {
            WithLibrary((root, library) =>
            {
                var phoneMedia = Directory.CreateDirectory(Path.Combine(root, "phone", "DCIM")).FullName;
                System.IO.File.WriteAllBytes(Path.Combine(phoneMedia, "film.mp4"), new byte[4096]);
                var media = Directory.CreateDirectory(Path.Combine(root, "stick", "DCIM")).FullName;
                System.IO.File.WriteAllBytes(Path.Combine(media, "clip.mp4"), new byte[4096]);
                var devices = new[] { new Uri("wpd://phone/"), new Uri("usb://stick/") };
                // The hub's application and local library are there before its device indexing manager
                // (the library's adapter made without its constructor); the application traces the scan
                // of a missing folder, such as a whitelisted one.
                new System.Windows.Application();
                var adapter = (LibraryAdapter)FormatterServices.GetUninitializedObject(typeof(MediaLibraryAdapter));
                MediaLibraries.SetLocalLibrary(() => adapter);
                foreach (var deviceUri in devices)
                {
                    RaiseDeviceEvent(NMDevS_EVENT_TYPE.DevicePlugged, deviceUri, new Uri(deviceUri.Scheme + "://" + new Uri(Path.Combine(root, deviceUri.Host) + Path.DirectorySeparatorChar).AbsolutePath));
                }

                try
                {
                    ScanDevice(library, devices[0]);
                    var volume = ScanDevice(library, devices[1]);

                    // The library opened again, as at the hub's next start, with the stick plugged.
                    library.Dispose();
                    library = new MediaLibrary(Path.GetDirectoryName(library.DatabaseFilePath), "ScanTest", false, LibraryFeatures.None,
                        library.SimpleIpc, MediaLibrary.GlobalMetadataProvider, null, MediaLibrary.ObjectIdPathMapper, null, null, null, true, true);
                    var added = Directory.CreateDirectory(Path.Combine(media, "101")).FullName;
                    System.IO.File.WriteAllBytes(Path.Combine(added, "new.mp4"), new byte[4096]);
                    var change = ReportChange(NMDevS_EVENT_TYPE.DeviceFileCreate, new Uri(volume, "DCIM/101"));

                    // DeviceMediaLibraryIndexingManager's handler of the monitor's changes.
                    var changedDrive = library.FindConnectedDrive(change.DriveName);
                    Assert.NotNull(changedDrive);
                    FileScannerTask folderScan = null;
                    var handedOn = new ManualResetEventSlim();
                    adapter.TaskScheduler.TaskCompleted += (sender, e) =>
                    {
                        if (e.Task is FileScannerTask)
                        {
                            folderScan = (FileScannerTask)e.Task;
                            handedOn.Set();
                        }
                    };
                    adapter.TaskScheduler.Add(new UpdateFilesTask(adapter, GenericFileSystem.Instance, changedDrive, new[] { new FileUpdateInfo(changedDrive, new Uri(change.FilePath)) }, library.FileScannerSettings));
                    Assert.True(handedOn.Wait(TimeSpan.FromSeconds(30)));
                    Scan(library, folderScan.Drive, folderScan.RootFolder);

                    var files = library.Entities.File.OrderBy(file => file.FileName).ToList();
                    Assert.Equal(new[] { "clip", "film", "new" }, files.Select(file => file.FileName));
                }
                finally
                {
                    library.Dispose();
                    MediaLibraries.SetLocalLibrary(null);
                    foreach (var deviceUri in devices)
                    {
                        RaiseDeviceEvent(NMDevS_EVENT_TYPE.DeviceUnplugged, deviceUri, null);
                    }
                }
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
                Scan(library, library.IndexedFolders.Single(), new Uri(sibling));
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

        /// <summary>
        /// A FileScannerTask's scan of a folder on a drive, for the watched folder it looks up on the
        /// drive's volume (GetIndexedFolder).
        /// </summary>
        private static void Scan(MediaLibrary library, Drive drive, Uri rootFolder)
        {
            Scan(library, library.TryGetWatchedFolder(MediaPath.CreateFromWindowsPath(drive.Volume, LibraryPathHelper.GetFolderNamePart(rootFolder), true), drive), rootFolder);
        }

        /// <summary>
        /// DeviceMediaLibraryIndexingManager.StartScanning and ScheduleTask for a device that the
        /// device manager has, taken on the test's thread (the manager's adapter does not run under
        /// Mono, its database thread), the manager made first as the hub makes it: the volume with a
        /// drive name gets its drive as the device's (connected when its root is there), which a scan
        /// of the volume fills; a phone's, a scan of each whitelisted folder on it (its device
        /// settings hold no index folders).
        /// </summary>
        private static Uri ScanDevice(MediaLibrary library, Uri deviceUri)
        {
            GC.KeepAlive(DeviceMediaLibraryIndexingManager.Instance);
            DeviceItem device = DeviceManager.Instance.GetConnectedDevice(deviceUri);
            var volume = device.Volumes.Select(item => item.Uri).Single(uri => !string.IsNullOrEmpty(LibraryPathHelper.GetDriveNamePart(uri)));
            var drive = library.ForceDrive(LibraryPathHelper.GetDriveNamePart(volume), device.DeviceType != DeviceType.DataDisc && !device.IsUSBDevice);
            foreach (var folder in deviceUri.Scheme == "wpd" ? FileScannerTask.Whitelist.Select(filter => new Uri(volume, filter)) : new[] { volume })
            {
                Scan(library, drive, folder);
            }

            return volume;
        }

        /// <summary>
        /// Hands a device event to DeviceWatcher as its device monitors do (they are created by
        /// StartMonitor only for the connector's subscriptions, which need a device).
        /// </summary>
        private static void RaiseDeviceEvent(NMDevS_EVENT_TYPE state, Uri deviceUri, Uri volumeUri)
        {
            // The manager listens to the watcher from its creation, as the hub creates it first.
            GC.KeepAlive(DeviceManager.Instance);
            typeof(DeviceWatcher).GetMethod("deviceMonitor_DeviceChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(DeviceWatcher.Instance, new object[] { null, new Ellemex.DeviceMonitorLib.DeviceChangedEventArgs { DeviceState = state, DeviceUri = deviceUri, DeviceVolumeUri = volumeUri } });
        }

        /// <summary>
        /// The change that a DeviceFileMonitor, made on a dispatcher thread as the device indexing
        /// manager makes its own, reports for a change that DeviceWatcher hands it as its device
        /// monitors do.
        /// </summary>
        private static FileChangedEventArgs ReportChange(NMDevS_EVENT_TYPE state, Uri path)
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            try
            {
                FileChangedEventArgs reported = null;
                var created = new ManualResetEventSlim();
                var raised = new ManualResetEventSlim();
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var monitor = new DeviceFileMonitor(dispatcher);
                    monitor.FileChanged += (sender, e) =>
                    {
                        reported = e.DeviceFileChangedEventArgs.Single();
                        raised.Set();
                    };
                    created.Set();
                }));
                Assert.True(created.Wait(TimeSpan.FromSeconds(10)));
                typeof(DeviceWatcher).GetMethod("deviceMonitor_FileChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(DeviceWatcher.Instance, new object[] { null, new FileChangedEventArgs { FileState = state, FilePath = path.AbsoluteUri } });
                Assert.True(raised.Wait(TimeSpan.FromSeconds(10)));
                return reported;
            }
            finally
            {
                dispatcher.InvokeShutdown();
            }
        }

        /// <summary>
        /// Each directory that the generic file system lists in the folder, taken into the library for the indexed folder.
        /// </summary>
        private static void Scan(MediaLibrary library, IIndexedFolder indexedFolder, Uri folder)
        {
            var directories = GenericFileSystem.Instance.GetDirectoriesRecursive(folder).Select(directory => new DirectoryScanInfo(null, directory, directory.GetFiles().ToList())).ToList();
            var task = new FileScannerProcessDirectories(action => action(library), () => { }, indexedFolder, GenericFileSystem.Instance, library.FileScannerSettings, directories);
            while (task.ProcessChunk())
            {
            }
        }
    }
}
