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

        public BackupOption Option { get; set; }

        public List<BackupSource> SourceList { get; set; }

        /// <summary>The index files written by the job's last run.</summary>
        public BackupFile LastBackupFile { get; set; }
    }
}
