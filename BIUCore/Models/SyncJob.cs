using System.Collections.Generic;
using System.IO;
using DeviceManage.IntegratedModel;

namespace BIUCore.Models
{
    /// <summary>
    /// A sync job between a left and a right folder.
    /// </summary>
    public class SyncJob : Job
    {
        public SyncJob()
        {
            Type = JobType.Sync;
            SyncOption = new SyncOption();
        }

        public SyncOption SyncOption { get; set; }

        public string LeftPath { get; set; }

        public string RightPath { get; set; }

        /// <summary>The volumes the left and right folders lie on, as they were last seen.</summary>
        public SyncSource LeftPathInfo { get; set; }

        public SyncSource RightPathInfo { get; set; }

        /// <summary>Takes the volume's serial number from the disk as the system reports it.</summary>
        public static void FillLogicalDiskInfo(SyncSource info, LogicalDiskDevice device)
        {
            if (info != null && device != null)
                info.VolumeSerialNumber = device.VolumeSerialNumber;
        }

        /// <summary>
        /// Fills the job's left or right volume from the system's disks (by lower-cased drive root,
        /// each with its properties by name); a path on no listed disk leaves it unset.
        /// </summary>
        public static void FillLogicalDiskInfo(SyncJob job, Dictionary<string, Dictionary<string, string>> disks, bool isLeft = false)
        {
            string path = isLeft ? job.LeftPath : job.RightPath;
            if (string.IsNullOrEmpty(path) || disks == null)
                return;
            string root = (Path.GetPathRoot(path) ?? string.Empty).ToLowerInvariant();
            Dictionary<string, string> disk;
            if (!disks.TryGetValue(root, out disk))
                return;
            string serial;
            var info = new SyncSource { VolumeSerialNumber = disk.TryGetValue(DeviceManage.Helper.LogicalDiskHelper.PROPERTY_VOLUMESERIALNUMBER, out serial) ? serial : null };
            if (isLeft)
                job.LeftPathInfo = info;
            else
                job.RightPathInfo = info;
        }
    }
}
