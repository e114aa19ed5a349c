using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.SmmBasics;
using Elnolin.DeviceOperations;
using Elnolin.Properties;

namespace Elnolin.Helper
{
    /// <summary>
    /// Runs the copies between the devices and this computer (imports, copies to the temporary
    /// folder, copies onto a device) one after the other, and reports the imports.
    /// </summary>
    public sealed class DeviceTaskManager
    {
        private static readonly Lazy<DeviceTaskManager> instance = new Lazy<DeviceTaskManager>(() => new DeviceTaskManager());
        private readonly TaskScheduler scheduler = new TaskScheduler(null, "DeviceTaskManager");
        private readonly List<DeviceTask> tasks = new List<DeviceTask>();

        private DeviceTaskManager()
        {
        }

        public static DeviceTaskManager Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Raised (on the task's thread) after each imported item, and once more when an import ended.
        /// </summary>
        public event EventHandler<ImportTaskEventArgs> ImportCompleted;

        /// <summary>
        /// The folder the items copied for viewing go to: "Import_temp" in the import temporary folder
        /// (the hub deletes it when it ends).
        /// </summary>
        public static string TemporaryFolder
        {
            get { return Settings.Default.ImportTemporaryFolder + "Import_temp"; }
        }

        /// <summary>
        /// Whether a task of the device (of the operation, or of any when null) is queued or running.
        /// </summary>
        public bool HasDeviceTasks(DeviceItem device, OperationType? operationType = null)
        {
            lock (this.tasks)
            {
                return this.tasks.Any(task => task.Device == device && (operationType == null || task.OperationType == operationType));
            }
        }

        /// <summary>
        /// Copies the items to the temporary folder; the finished action gets the copies.
        /// </summary>
        public DeviceTask StartCopyToTemporary(IEnumerable<IOperatingMediaItem> items, Action<IEnumerable<string>> finishedAction)
        {
            var list = (items ?? Enumerable.Empty<IOperatingMediaItem>()).ToList();
            var device = list.OfType<OperatingMediaItem>().Select(item => item.Device).FirstOrDefault(item => item != null);
            Directory.CreateDirectory(TemporaryFolder);
            return this.Start(new DeviceTask(OperationType.CopyToTemporary, device, list, item => MediaTransferHelper.GetFreeTarget(TemporaryFolder, item), false, null, finishedAction));
        }

        /// <summary>
        /// Imports the items of the device into the folder; each copy is handed to itemImported.
        /// </summary>
        public DeviceTask StartImport(DeviceItem device, IEnumerable<IOperatingMediaItem> items, string targetFolder, bool deleteSource,
            Action<IOperatingMediaItem, string> itemImported, Action<IEnumerable<string>> finishedAction)
        {
            Directory.CreateDirectory(targetFolder);
            Action<IOperatingMediaItem, string> copied = (item, path) =>
            {
                if (itemImported != null)
                {
                    itemImported(item, path);
                }

                this.RaiseImportCompleted(false);
            };
            Action<IEnumerable<string>> finished = files =>
            {
                if (finishedAction != null)
                {
                    finishedAction(files);
                }

                this.RaiseImportCompleted(true);
            };
            return this.Start(new DeviceTask(OperationType.Import, device, items, item => MediaTransferHelper.GetFreeTarget(targetFolder, item), deleteSource, copied, finished));
        }

        /// <summary>
        /// Copies local files onto the device, each into the device's folder of its media kind.
        /// </summary>
        public DeviceTask StartCopyToDevice(DeviceItem device, IEnumerable<IOperatingMediaItem> items)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Func<IOperatingMediaItem, Uri> target = item =>
            {
                var volume = device.CurrentVolumeInfo;
                var path = volume == null ? null : device.GetTargetPath(Path.GetFileNameWithoutExtension(item.Uri.LocalPath), item.Extension, volume.Uri, item.MediaKind);
                return path == null ? null : new Uri(path);
            };
            return this.Start(new DeviceTask(OperationType.CopyToDevice, device, items, target, false, null, null));
        }

        private DeviceTask Start(DeviceTask task)
        {
            lock (this.tasks)
            {
                this.tasks.Add(task);
            }

            task.Completed += (sender, e) =>
            {
                lock (this.tasks)
                {
                    this.tasks.Remove(task);
                }
            };
            this.scheduler.Add(task);
            return task;
        }

        private void RaiseImportCompleted(bool isTaskFinished)
        {
            var handler = this.ImportCompleted;
            if (handler != null)
            {
                handler(this, new ImportTaskEventArgs(isTaskFinished));
            }
        }
    }
}
