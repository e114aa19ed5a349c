/*
 * Keeps the device media library's index in step with connected devices, through one shared
 * instance. StartScanning registers a device and appends it to the devicesToScan queue. Only the
 * head of the queue gets scan tasks, which ScheduleTask starts on the library adapter, and each
 * scan root it starts is recorded in volumesUri. OnTaskCompleted removes finished roots and, once
 * none remain, drops the finished device (or the one marked by StopScanningOnDevice) and schedules
 * the next head, so devices are scanned one at a time. File-change events from the device monitor
 * become update, rename and delete tasks, and AddIndexFolders and RemoveFolders change the index
 * directly.
 */
namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Windows.Threading;
    using Ellemex.DeviceMonitorLib;
    using Ellemex.FileScannerLib;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Library.Diagnostics;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Elnolin.IndexingManager;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Properties;

    /// <summary>
    /// Manages indexing of devices - parameterizing and launching tasks.
    /// </summary>
    public class DeviceMediaLibraryIndexingManager : IndexingManagerBase
    {
        /// <summary>
        /// File change monitor.
        /// </summary>
        private readonly DeviceFileMonitor deviceFileMonitor;

        /// <summary>
        /// Indexing device. Scanning on this device will be stopped.
        /// </summary>
        private DeviceItem scanningDevice;

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static readonly DeviceMediaLibraryIndexingManager instance;

        /// <summary>
        /// Device List.
        /// </summary>
        private readonly List<DeviceItem> devices = new List<DeviceItem>();

        /// <summary>
        /// Devices to scan.
        /// </summary>
        private readonly List<DeviceItem> devicesToScan = new List<DeviceItem>();

        /// <summary>
        /// Volumes Uri.
        /// </summary>
        private readonly List<Uri> volumesUri = new List<Uri>();

        /// <summary>
        /// Initializes static members of the <see cref="DeviceMediaLibraryIndexingManager"/> class.
        /// </summary>
        static DeviceMediaLibraryIndexingManager()
        {
            // The instance is built the first time the type is touched, so the constructor runs on
            // that thread.
            instance = new DeviceMediaLibraryIndexingManager();
            Trace.SetMark(typeof(DeviceMediaLibraryIndexingManager).FullName + " (.cctor)");
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="DeviceMediaLibraryIndexingManager"/> class from being created.
        /// </summary>
        private DeviceMediaLibraryIndexingManager()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
            // Dispatcher.CurrentDispatcher is the dispatcher of the thread running the static
            // constructor; the monitor is handed that one.
            this.deviceFileMonitor = new DeviceFileMonitor(Dispatcher.CurrentDispatcher);
            // Every change batch the monitor reports is routed into the library as update, rename
            // or delete tasks.
            this.deviceFileMonitor.FileChanged += this.fileMonitor_ItemsChanged;

            // The folders where phones keep their media: an MTP device's scan covers only these
            // (ScheduleTask), relative to its volume.
            foreach (string folder in new[] { "DCIM/", "Pictures/", "Music/" })
            {
                // Whitelist is a static collection on FileScannerTask. It is filled here once,
                // because this private constructor only runs for the single instance.
                FileScannerTask.Whitelist.Add(folder);
            }
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static DeviceMediaLibraryIndexingManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Gets the library adapter.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                // Every Invoke, BeginInvoke, task and scheduler call in this class goes through
                // the device library's adapter.
                return MediaLibraries.DeviceLibrary;
            }
        }

        /// <summary>
        /// Starts scanning on the volumes collection
        /// </summary>
        /// <param name="stopOneDriveScanning">Flag to determine whether to start onedrive scanning should be stopped</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public override void StartScanning(bool stopOneDriveScanning = true)
        {
            // Running tasks are stopped first, so the loop below re-queues every known device from
            // a clean state.
            this.StopScanning(stopOneDriveScanning);

            foreach (var device in this.devices)
            {
                // Each call may add the device to the queue again. Only a call that leaves the
                // queue with one entry schedules work.
                this.StartScanning(device);
            }
        }

        /// <summary>
        /// Starts scanning on the volumes collection
        /// </summary>
        /// <param name="device">source device to be scanned</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void StartScanning(DeviceItem device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The list keeps no duplicates, so the parameterless StartScanning restarts each
            // registered device once.
            if (!this.devices.Contains(device))
            {
                this.devices.Add(device);
            }

            try
            {
                // Volumes whose URI yields no drive name are dropped here. A device with none of
                // them is registered but never queued.
                var volumes = device.Volumes
                    .Where(volume => !string.IsNullOrEmpty(LibraryPathHelper.GetDriveNamePart(volume.Uri)))
                    .Select(volume => volume.Uri)
                    .ToList();

                // The queue decision runs inside the adapter's Invoke, together with its read of
                // FileScannerSettings.
                this.LibraryAdapter.Invoke(() =>
                {
                    if (volumes.Any())
                    {
                        var settings = this.FileScannerSettings;
                        // With no scanner settings the device is not queued at all.
                        if (settings == null)
                        {
                            return;
                        }

                        lock (this.devicesToScan)
                        {
                            // The device is appended even if it is already queued.
                            this.devicesToScan.Add(device);
                        }

                        // A count of 1 means this device is the only one queued, so it is
                        // scheduled now. With a larger count it waits until OnTaskCompleted or
                        // ScheduleTask advances the queue to it.
                        if (this.devicesToScan.Count <= 1)
                        {
                            this.ScheduleTask(volumes, device, settings);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Schedule a task
        /// </summary>
        /// <param name="volumes">list of volume uri</param>
        /// <param name="deviceItem">device item</param>
        /// <param name="settings">file scanner settings</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void ScheduleTask(IList<Uri> volumes, DeviceItem deviceItem, FileScannerSettings settings)
        {
            // The scan setup is queued with BeginInvoke, so ScheduleTask returns before any drive
            // is created or any task starts.
            this.LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // Returning here also skips the cleanup task at the end.
                if (deviceItem == null || volumes.IsNullOrEmpty())
                {
                    return;
                }

                foreach (var volume in volumes)
                {
                    var driveName = string.Empty;
                    try
                    {
                        // A failure is only traced. driveName stays empty and the volume is
                        // skipped below.
                        driveName = LibraryPathHelper.GetDriveNamePart(volume);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    // With no drive name the volume cannot be mapped to a library drive, so it
                    // gets no task and no volumesUri entry.
                    if (string.IsNullOrEmpty(driveName))
                    {
                        continue;
                    }

                    // The second argument is true unless the device is a data disc or a USB
                    // device.
                    var drive = mediaLibrary.ForceDrive(driveName, deviceItem.DeviceType != DeviceType.DataDisc && !deviceItem.IsUSBDevice);
                    if (drive == null)
                    {
                        continue;
                    }

                    // The device's slow flag is copied onto the library drive before any task on
                    // that drive is created.
                    drive.IsSlowDevice = deviceItem.IsSlowDevice;

                    // For MTP devices other than cameras and camcorders, only scan the index folders or the whitelist.
                    if (deviceItem.DeviceUri.AbsoluteUri.StartsWith("wpd", StringComparison.OrdinalIgnoreCase) &&
                    !(deviceItem.IsDigitalCameraDevice && deviceItem.CameraDeviceItem != null && deviceItem.CameraDeviceItem.HasStandardFile) && !deviceItem.IsDigitalCamcorderDevice)
                    {
                        // The dictionary is filled by the device layer and maps a serialized
                        // volume descriptor to a ':'-separated list of folders relative to that
                        // volume.
                        Dictionary<string, string> indexFolders = new Dictionary<string, string>();
                        if (MoveitDeviceItem.GetDeviceIndexFolders(deviceItem.DeviceId, indexFolders))
                        {
                            // The key is built the same way as the dictionary keys, by serializing
                            // the descriptor parsed from the volume URI.
                            string volumeName = VolumeDescriptor.TryFromDriveName(volume.AbsoluteUri).Serialize();
                            string folders = string.Empty;
                            if (indexFolders.TryGetValue(volumeName, out folders))
                            {
                                // For example "DCIM/:Music/" gives two scan roots. Empty pieces,
                                // as from "A::B" or a trailing ':', are skipped below.
                                string[] filters = folders.Split(':');
                                foreach (string filter in filters)
                                {
                                    if (!filter.IsNullOrEmpty())
                                    {
                                        // Each folder is resolved as a relative reference against
                                        // the volume URI. For a volume ending in '/', "DCIM/" is
                                        // appended to it, and that result is both the task's root
                                        // and the entry OnTaskCompleted later matches.
                                        Uri uri = new Uri(volume, filter);
                                        this.volumesUri.Add(uri);
                                        this.StartTask(new FileScannerTask(this.LibraryAdapter, drive, uri, GenericFileSystem.Instance, settings));
                                    }
                                }
                            }
                            else
                            {
                                // Without an entry for this volume, the whitelist folders set in
                                // the constructor are scanned instead.
                                foreach (string filter in FileScannerTask.Whitelist)
                                {
                                    Uri uri = new Uri(volume, filter);
                                    this.volumesUri.Add(uri);
                                    this.StartTask(new FileScannerTask(this.LibraryAdapter, drive, uri, GenericFileSystem.Instance, settings));
                                }
                            }
                        }
                        else
                        {
                            foreach (string filter in FileScannerTask.Whitelist)
                            {
                                Uri uri = new Uri(volume, filter);
                                this.volumesUri.Add(uri);
                                this.StartTask(new FileScannerTask(this.LibraryAdapter, drive, uri, GenericFileSystem.Instance, settings));
                            }
                        }
                    }
                    else if (deviceItem is WifiDeviceItem)
                    {
                        // The volume is recorded before the scheme check, so it is recorded even
                        // when neither scheme below matches and no task starts.
                        this.volumesUri.Add(volume);

                        // Add Scan Task.
                        if (volume.Scheme == "wifi")
                        {
                            this.StartTask(new WifiDeviceFileScannerTask(this.LibraryAdapter, drive, volume, GenericFileSystem.Instance, settings));
                        }
                        else if (volume.Scheme == "http")
                        {
                            this.StartTask(new WifiDeviceFileScannerTask2(this.LibraryAdapter, drive, volume, GenericFileSystem.Instance, settings));
                        }
                    }
                    else
                    {
                        // Every other device, including cameras, camcorders and devices whose URI
                        // is not "wpd", has its whole volume scanned as one root.
                        this.volumesUri.Add(volume);
                        this.StartTask(new FileScannerTask(this.LibraryAdapter, drive, volume, GenericFileSystem.Instance, settings));
                    }

                    // This runs once for each volume that got this far, after its tasks are
                    // started.
                    this.LibraryAdapter.SmmThumbnailUpgrade(SmmComponents.GlobalThumbnailProvider);
                }

                // A device that yielded no scan root leaves the queue so the next device is scheduled.
                if (!this.volumesUri.Any())
                {
                    // The removal and the rescheduling of the next head happen under the same lock
                    // that guards the queue.
                    lock (this.devicesToScan)
                    {
                        this.devicesToScan.Remove(deviceItem);
                        this.ScheduleFirstQueuedDevice();
                    }
                }

                // Cleanup entries.
                this.StartTask(new CleanupTask(this.LibraryAdapter, LocalFileSystem.Instance));
            });
        }

        /// <summary>
        /// Check whether device scan
        /// </summary>
        /// <param name="deviceUri">device scan uri</param>
        /// <returns>If true, device is in scan</returns>
        public bool CheckIfDeviceIsInScan(Uri deviceUri)
        {
            // A null URI never matches, so it reports false instead of throwing.
            if (deviceUri == null)
            {
                return false;
            }

            // The queue also holds devices still waiting for their turn, so a waiting device
            // counts as "in scan" too.
            lock (this.devicesToScan)
            {
                foreach (var device in this.devicesToScan)
                {
                    if (device != null && device.DeviceUri != null && deviceUri.Equals(device.DeviceUri))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// action when task completes
        /// </summary>
        /// <param name="task">task to be completed</param>
        protected override void OnTaskCompleted(Ellemex.Framework.SmmBasics.Task task)
        {
            // The base handling runs first. Only the queue bookkeeping below is added here.
            base.OnTaskCompleted(task);

            var fileScannerTask = task as FileScannerTask;
            // Uri == compares values, so a completed root matches an equal entry even when it is a
            // different Uri object. Tasks of other types, and roots not recorded, leave the queue
            // untouched.
            if (fileScannerTask != null && this.volumesUri.Any() && this.volumesUri.Any(volume => volume == fileScannerTask.RootFolder))
            {
                // Remove takes out one equal entry. A root recorded twice needs two completions.
                this.volumesUri.Remove(fileScannerTask.RootFolder);
                if (!this.volumesUri.Any() && this.devicesToScan.Any())
                {
                    lock (this.devicesToScan)
                    {
                        // A device marked by StopScanningOnDevice is removed in preference to the
                        // head, and the mark is cleared so it affects only this one advance.
                        if (this.scanningDevice != null)
                        {
                            if (this.devicesToScan.Contains(this.scanningDevice))
                            {
                                this.devicesToScan.Remove(this.scanningDevice);
                            }

                            this.scanningDevice = null;
                        }
                        else
                        {
                            // Without a mark, the head is treated as the device whose scan just
                            // finished.
                            this.devicesToScan.RemoveAt(0);
                        }
                    }

                    // The next head is scheduled outside the lock here, while ScheduleTask calls
                    // this method inside it.
                    this.ScheduleFirstQueuedDevice();
                }
            }
        }

        /// <summary>
        /// Schedules the device at the head of the queue. It leaves the head in place when the
        /// queue is empty, the head has no volumes or the settings are null, and then nothing is
        /// scheduled.
        /// </summary>
        private void ScheduleFirstQueuedDevice()
        {
            if (this.devicesToScan.Count > 0)
            {
                var settings = this.FileScannerSettings;
                // Unlike StartScanning, volumes are not filtered here. ScheduleTask skips those
                // without a drive name.
                var volumes = this.devicesToScan[0].Volumes.Select(item => item.Uri).ToArray();
                // Null settings leave the head queued with nothing scheduled for it.
                if (volumes.Count() > 0 && settings != null)
                {
                    this.ScheduleTask(volumes, this.devicesToScan[0], settings);
                }
            }
        }

        /// <summary>
        /// Stops scanning on device
        /// </summary>
        /// <param name="device">device to stop scanning on</param>
        public void StopScanningOnDevice(DeviceItem device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The mark makes the next queue advance in OnTaskCompleted remove this device instead
            // of the head.
            this.scanningDevice = device;
            var volumes = device.Volumes;
            // A task matches when its drive name equals the absolute URI of any of the device's
            // volumes, ignoring case.
            IEnumerable<ScanningTask> tasks = this.ActiveTasks.OfType<ScanningTask>()
                .Where(task => task.Drive != null
                    && volumes.Any(volume => string.Compare(volume.Uri.AbsoluteUri, task.Drive.DriveName, StringComparison.OrdinalIgnoreCase) == 0));
            foreach (ScanningTask task in tasks)
            {
                // Removing a task from the scheduler cancels it. The device stays in devices and
                // in the queue.
                this.LibraryAdapter.TaskScheduler.Remove(task);
            }
        }

        /// <summary>
        /// Stops scanning on device, and remove
        /// </summary>
        /// <param name="device">device to stop scanning on</param>
        public void StopScanningAndRemoveDevice(DeviceItem device)
        {
            this.StopScanningOnDevice(device);
            // After removal, the parameterless StartScanning no longer restarts the device. Its
            // queue entry is left to OnTaskCompleted.
            this.devices.Remove(device);
        }

        /// <summary>
        /// Device mounted/unmounted event handler
        /// </summary>
        /// <param name="source">event source</param>
        /// <param name="e">event-args</param>
        /// <remarks>CA1031:DoNotCatchGeneralExceptionTypes is approved to perform safe event processing.</remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void fileMonitor_ItemsChanged(object source, DeviceFileMonitorEventArgs e)
        {
            // The whole batch is handled on the adapter's BeginInvoke, so the event handler
            // returns before any task is created.
            this.LibraryAdapter.BeginInvoke((mediaLibrary) =>
                {
                    // The chunk size is read once per batch and passed to every thumbnail task
                    // created in it.
                    var threadSafeThumbGenCount = CommonSettings.Instance.DeviceChunkSize;
                    const bool updateDeviceFileSize = false;
                    try
                    {
                        var fileSystem = GenericFileSystem.Instance;
                        // Changes are grouped by the drive name in the event. When that is empty,
                        // the drive part of the file path is used, so events from one device end
                        // up on one drive.
                        var fileChangedGroupedBydevice =
                            e.DeviceFileChangedEventArgs.GroupBy(
                                item =>
                                string.IsNullOrEmpty(item.DriveName)
                                    ? LibraryPathHelper.GetDriveNamePart(new Uri(item.FilePath))
                                    : item.DriveName);
                        foreach (
                            var changesFromDevice in
                                fileChangedGroupedBydevice)
                        {
                            // Changes for a drive that is not currently connected are dropped.
                            var drive = mediaLibrary.FindConnectedDrive(changesFromDevice.Key);
                            if (drive == null)
                            {
                                continue;
                            }

                            // Grouping by state yields one task, or one task pair, per kind of
                            // change on each drive instead of one per file.
                            var changes = changesFromDevice.GroupBy(item => item.FileState);
                            foreach (var change in changes)
                            {
                                switch (change.Key)
                                {
                                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_FILE_MODIFIED:
                                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_FILE_ADDED:

                                        // The Select is deferred LINQ, so the FileUpdateInfo
                                        // objects are built when the task enumerates them, not
                                        // inside this try block.
                                        this.StartTask(new UpdateFilesTask(this.LibraryAdapter, fileSystem, drive, change.Select(item => new FileUpdateInfo(drive, new Uri(item.FilePath))), this.FileScannerSettings));
                                        // Thumbnail extraction is queued after the update task and
                                        // is given the flag that leaves device file sizes
                                        // unchanged.
                                        this.StartTask(new ThumbnailExtractionTask(this.LibraryAdapter, fileSystem, drive, threadSafeThumbGenCount, updateDeviceFileSize));
                                        break;
                                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_FILE_RENAMED:
                                        // Renames without a new path are skipped. Each entry
                                        // carries the new URI first and the old URI second.
                                        var renamedFiles = change.Where(item => !string.IsNullOrEmpty(item.NewFilePath)).Select(item => new FileUpdateInfo(drive, new Uri(item.NewFilePath), new Uri(item.FilePath)));
                                        this.StartTask(new RenameEntriesTask(this.LibraryAdapter, fileSystem, drive, renamedFiles));
                                        break;
                                    case DeviceConnectorLib.NMDevS_EVENT_TYPE.NMDevS_FILE_DELETED:
                                        // Event states other than the four handled above create no
                                        // task.
                                        this.StartTask(new DeleteEntriesTask(this.LibraryAdapter, fileSystem, drive, change.Select(item => new FileUpdateInfo(drive, new Uri(item.FilePath)))));
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A bad path, for example one that new Uri rejects while grouping, is
                        // traced and abandons the rest of the batch.
                        MHStackTrace.Instance.Trace(ex);
                    }
                });
        }

        /// <summary>
        /// Add local folder to scan
        /// </summary>
        /// <param name="foldersUri">new local folder uri</param>
        /// <param name="deviceItem">device item</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void AddIndexFolders(IList<Uri> foldersUri, DeviceItem deviceItem)
        {
            // Added folders bypass the device queue. They are scanned as soon as the delegate
            // runs, using the settings current at that time.
            this.LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                foreach (var folderUri in foldersUri)
                {
                    var driveName = string.Empty;
                    try
                    {
                        driveName = LibraryPathHelper.GetDriveNamePart(folderUri);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    if (string.IsNullOrEmpty(driveName))
                    {
                        continue;
                    }
                    
                    // The drive flags follow the same rule as in ScheduleTask.
                    var drive = mediaLibrary.ForceDrive(driveName, deviceItem.DeviceType != DeviceType.DataDisc && !deviceItem.IsUSBDevice);
                    if (drive == null)
                    {
                        continue;
                    }

                    // Recording the folder makes its completion count in OnTaskCompleted, so the
                    // device queue does not advance while it is still being scanned.
                    this.volumesUri.Add(folderUri);

                    drive.IsSlowDevice = deviceItem.IsSlowDevice;
                    // The task's root is the folder itself, not the volume, so only that subtree
                    // is indexed.
                    this.StartTask(new FileScannerTask(this.LibraryAdapter, drive, folderUri, GenericFileSystem.Instance, this.FileScannerSettings));
                    this.LibraryAdapter.SmmThumbnailUpgrade(SmmComponents.GlobalThumbnailProvider);
                }
            });
        }

        /// <summary>
        /// Remove folder from scan and database
        /// </summary>
        /// <param name="foldersUri">list of folders uri</param>
        /// <param name="deviceItem">device item</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void RemoveFolders(IList<Uri> foldersUri, DeviceItem deviceItem)
        {
            // A null or empty list does nothing, not even the database save.
            if (foldersUri.IsNullOrEmpty())
            {
                return;
            }

            // Stop scanning on each root folder.
            IEnumerable<ScanningTask> tasks = this.ActiveTasks.OfType<ScanningTask>()
                .Where(task => task.Drive != null
                    && foldersUri.Any(folder => string.Compare(folder.AbsoluteUri, (task as FileScannerTask).RootFolder.AbsoluteUri.TrimEnd('/'), StringComparison.OrdinalIgnoreCase) == 0));
            // Tasks are matched when their root, with its trailing '/' trimmed, equals a given
            // folder ignoring case. A folder "x/DCIM" therefore matches a root "x/DCIM/".
            foreach (ScanningTask task in tasks)
            {
                this.LibraryAdapter.TaskScheduler.Remove(task);
            }

            // Determine drive.
            var driveName = string.Empty;
            try
            {
                // The drive is taken from the first folder only, and every folder in the list is
                // looked up on it.
                driveName = LibraryPathHelper.GetDriveNamePart(foldersUri.ElementAt(0));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            // If no drive name can be found, the matching tasks are still cancelled but nothing is
            // deleted from the library.
            if (!string.IsNullOrEmpty(driveName))
            {
                this.LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    foreach (var folderUri in foldersUri)
                    {
                        // ForceDrive gets the same drive name on every pass, so each folder is
                        // resolved against one drive.
                        var drive = mediaLibrary.ForceDrive(driveName, deviceItem.DeviceType != DeviceType.DataDisc && !deviceItem.IsUSBDevice);
                        if (drive == null)
                        {
                            continue;
                        }

                        // The folder URI is reduced to a path relative to the drive, which is how
                        // the drive looks up its folders.
                        var folderName = LibraryPathHelper.GetFolderNamePart(driveName, folderUri);
                        // The recursive lookup is copied into an array before any deletion, so the
                        // loop deletes from a fixed list.
                        var folders = drive.GetFoldersRecursive(folderName).ToArray();

                        if (folders.Any())
                        {
                            foreach (var f in folders)
                            {
                                Folder.DeleteFolder(mediaLibrary, f);
                            }
                        }
                    }

                    // One save after all deletions writes every removal to the library together.
                    mediaLibrary.Save(true);
                });
            }
        }
    }
}
