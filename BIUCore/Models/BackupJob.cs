using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BIUCore.Cloud;

namespace BIUCore.Models
{
    /// <summary>
    /// A backup job: its sources, options and the files of its last run.
    /// </summary>
    public class BackupJob : Job
    {
        public BackupJob()
        {
            Type = JobType.Backup;
            Option = new BackupOption();
            SourceList = new List<BackupSource>();
            ExtendJobTarget = new ExtendJobTarget();
            CloudUser = new CloudUser();
        }

        /// <summary>Where an online or copy target leads: the service, its protocol and the account data.</summary>
        public ExtendJobTarget ExtendJobTarget { get; set; }

        /// <summary>The account of the job's online target as last read from the service.</summary>
        public CloudUser CloudUser { get; set; }

        /// <summary>Whether the licence no longer allows the job's target or kind; set when the job is checked.</summary>
        [XmlIgnore]
        public bool IsLicenseLimited { get; set; }

        /// <summary>The volume of the job's target path (label, serial number, file system), so the target is found again after its letter changes.</summary>
        public string TargetVolumeLabel { get; set; }

        public string TargetVolumeSerialNumber { get; set; }

        public string TargetDriveFormat { get; set; }

        /// <summary>Reads the volume data of the job's target path from its drive; nothing when the drive is not ready.</summary>
        public static void FillTargetPathLogicalDiskInfo(BackupJob job)
        {
            if (job == null || string.IsNullOrEmpty(job.TargetPath))
                return;
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(job.TargetPath));
                if (!drive.IsReady)
                    return;
                job.TargetVolumeLabel = drive.VolumeLabel;
                job.TargetDriveFormat = drive.DriveFormat;
                job.TargetVolumeSerialNumber = Native.VolumeInfo.GetVolumeSerialNumber(drive.RootDirectory.FullName);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>Whether the job's target folder can be reached now (its folder, or the folder it would be made in, exists).</summary>
        public static bool IsTargetAccessible(BackupJob job)
        {
            if (job == null || string.IsNullOrEmpty(job.TargetPath))
                return false;
            try
            {
                string path = job.TargetPath;
                while (!string.IsNullOrEmpty(path))
                {
                    if (Directory.Exists(path))
                        return true;
                    path = Path.GetDirectoryName(path);
                }
            }
            catch (ArgumentException)
            {
            }
            catch (PathTooLongException)
            {
            }
            return false;
        }

        /// <summary>The volume the job's target path lies on (its serial number), as it was last seen.</summary>
        public BackupSource TargetPathInfo { get; set; }

        /// <summary>
        /// Whether the job keeps its backups as versions (a snapshot of its sources), rather than as
        /// a plain copy of the files.
        /// </summary>
        [XmlIgnore]
        public bool IsSnapshotBackup
        {
            get { return ExtendJobTarget == null || !ExtendJobTarget.IsCopyBackup; }
        }

        /// <summary>The account data of the job's online target; null when it has none.</summary>
        public OnlineServiceInfo GetOnlineServiceInfo()
        {
            return ExtendJobTarget == null ? null : ExtendJobTarget.OnlineServiceInfo;
        }

        /// <summary>A copy of the job that shares nothing with it.</summary>
        public BackupJob DeepCopy()
        {
            return Utilities.Common.Utility.DeepCopy(this);
        }

        /// <summary>The job's settings as lines of text for the log (no password).</summary>
        public string GetInformation()
        {
            var text = new System.Text.StringBuilder();
            text.AppendLine("JobID: " + JobID);
            text.AppendLine("JobName: " + JobName);
            text.AppendLine("Type: " + Type);
            text.AppendLine("JobTarget: " + JobTarget);
            text.AppendLine("TargetPath: " + TargetPath);
            if (JobScheduleOption != null)
                text.AppendLine("Schedule: " + JobScheduleOption.ScheduleType);
            if (Option != null)
                text.AppendLine("CompressLevel: " + Option.CompressLevel + ", IsArchive: " + Option.IsArchive + ", IsNeedPassword: " + Option.IsNeedPassword);
            if (SourceList != null)
            {
                foreach (BackupSource source in SourceList)
                    text.AppendLine("Source: " + source.SourcePath);
            }
            return text.ToString();
        }

        /// <summary>The serial number of the listed disk (by lower-cased drive root) that the path lies on; null when none.</summary>
        private static string GetVolumeSerialNumber(string path, Dictionary<string, Dictionary<string, string>> disks)
        {
            if (string.IsNullOrEmpty(path) || disks == null)
                return null;
            string root;
            try
            {
                root = (Path.GetPathRoot(path) ?? string.Empty).ToLowerInvariant();
            }
            catch (ArgumentException)
            {
                return null;
            }
            Dictionary<string, string> disk;
            string serial;
            if (!disks.TryGetValue(root, out disk) || !disk.TryGetValue(DeviceManage.Helper.LogicalDiskHelper.PROPERTY_VOLUMESERIALNUMBER, out serial))
                return null;
            return serial;
        }

        /// <summary>Notes for each source the volume it lies on, from the system's disks.</summary>
        public static void FillSourceFileLogicalDiskInfo(BackupJob job, Dictionary<string, Dictionary<string, string>> disks)
        {
            if (job == null || job.SourceList == null)
                return;
            foreach (BackupSource source in job.SourceList)
                source.SerialNumber = GetVolumeSerialNumber(source.SourcePath, disks);
        }

        /// <summary>Notes the volume of the job's target path from the system's disks; a path on no listed disk leaves it unset.</summary>
        public static void FillTargetPathLogicalDiskInfo(BackupJob job, Dictionary<string, Dictionary<string, string>> disks)
        {
            if (job == null)
                return;
            string serial = GetVolumeSerialNumber(job.TargetPath, disks);
            if (serial == null)
                return;
            job.TargetPathInfo = new BackupSource { SourcePath = job.TargetPath, SerialNumber = serial };
        }

        public BackupOption Option { get; set; }

        public List<BackupSource> SourceList { get; set; }

        /// <summary>The index files written by the job's last run.</summary>
        public BackupFile LastBackupFile { get; set; }
    }
}
