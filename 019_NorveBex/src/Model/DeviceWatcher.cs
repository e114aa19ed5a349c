/*
 * Watches through WMI for Plug and Play devices being added or removed, and reports both through a
 * single DeviceChanged event that carries no details. Watching starts in the constructor, with one
 * ManagementEventWatcher per query kept in _watchers. DeviceChanged is raised from WMI's event
 * callback thread, not the thread that created the watcher. GetDiskModels does not use the
 * watchers: it follows WMI associations from physical disks to partitions to logical drives to map
 * each drive root to its disk model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Management;

namespace NorveBex.Model
{
    public class DeviceWatcher
    {
        public event EventHandler DeviceChanged;

        readonly List<ManagementEventWatcher> _watchers = new List<ManagementEventWatcher>();
        public DeviceWatcher()
        {
            StartWatch();
        }

        /// <summary>
        /// WITHIN sets WMI's polling interval in seconds, so additions are noticed up to 2 seconds
        /// late and removals up to 5 seconds late.
        /// </summary>
        private const string AddEventQuery =
    "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'";
        private const string RemoveEventQuery =
    "SELECT * FROM __InstanceDeletionEvent WITHIN 5 WHERE TargetInstance ISA \"Win32_PnPEntity\"";

        /// <summary>
        /// Returns early if watchers already exist, so a second call does not double the events. A
        /// query whose watcher cannot be created is skipped without any report.
        /// </summary>
        private void StartWatch()
        {
            if (_watchers.Count > 0)
            {
                return;
            }

            void AddWatch(string query)
            {
                try
                {
                    var watcher = new ManagementEventWatcher(query);
                    watcher.EventArrived += Watcher_EventArrived;
                    _watchers.Add(watcher);
                    watcher.Start();
                }
                catch (Exception)
                {
                    // Nothing to do about it.
                }
            }

            AddWatch(AddEventQuery);
            AddWatch(RemoveEventQuery);
        }

        /// <summary>
        /// Gets the list of Disk models and the drive names as keys.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyDictionary<string,string> GetDiskModels()
        {
            try
            {
                Dictionary<string, string> diskModel = new Dictionary<string, string>();

                // assosciate partitions and disks
                var diskQuery = "select * from Win32_DiskDrive";

                var diskSearcher = new ManagementObjectSearcher(diskQuery);

                foreach (ManagementObject disk in diskSearcher.Get())
                {
                    // assosciate physical disks and partitions
                    var deviceId = disk.Properties["DeviceId"].Value;
                    // The disk's RelativePath in braces names the object whose partitions are
                    // requested; the doubled braces in the interpolated string produce the literal
                    // braces.
                    var partitionQuery = $"associators of {{{disk.Path.RelativePath}}} where AssocClass = Win32_DiskDriveToDiskPartition";

                    var partitionSearcher = new ManagementObjectSearcher(partitionQuery);

                    foreach (ManagementObject partition in partitionSearcher.Get())
                    {
                        var logicalQuery = $"associators of {{{partition.Path.RelativePath}}} where AssocClass = Win32_LogicalDiskToPartition";

                        var logicalSearcher = new ManagementObjectSearcher(logicalQuery);

                        foreach (ManagementObject logical in logicalSearcher.Get())
                        {
                            string modelNumber = Convert.ToString(disk.Properties["Model"].Value);
                            string logicalDiskDriveLetter = Convert.ToString(logical.Properties["Name"].Value);

                            // DriveInfo turns a name such as "C:" into the root "C:\", which is
                            // used as the key; if a drive letter appears twice, the last model
                            // written is kept.
                            diskModel[new DriveInfo(logicalDiskDriveLetter).Name] = modelNumber;

                        }
                    }
                }

                return new ReadOnlyDictionary<string, string>(diskModel);
            }
            catch (ManagementException exception)
            {
                App.Logger.WriteLine($"Error getting disk model {exception}");
                // Only ManagementException is caught, and it produces an empty map; any other
                // exception reaches the caller.
                return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

            }
        }
        /// <summary>
        /// Additions and removals both raise the same event, so subscribers have to query again to
        /// find out what changed.
        /// </summary>
        void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            DeviceChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
