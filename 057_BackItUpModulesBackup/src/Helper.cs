/*
 * Static helpers for the backup module. One builds target-device entries for every optical drive
 * the device controller lists. The others decide whether a job may be created by collecting
 * limitation IDs and passing them to LimitationController.CheckLimitationAndGuideToUpgrade.
 * CheckLimitation(JobTask) dispatches by job type: online jobs are checked against their storage's
 * target type, snapshot jobs against the snapshot limitation, and every other type passes.
 */
using BackItUp.Infrastructure.Limitation;
using BackItUp.Modules.Backup.Model;
using DeviceManage;
using DeviceManage.Interface;
using System.Collections.Generic;
using System.IO;
using Utilities.Extensions;
using BackItUp.NLogger;
using BackItUp.Infrastructure.Models;
using Utilities.Common;
using BackItUp.Infrastructure.Helper;
using BackItUp.Infrastructure.Extensions;

namespace BackItUp.Modules.Backup
{
    internal class Helper
    {
        //load physical disk info
        internal static IReadOnlyList<BackupTargetDeviceInfo> LoadUIOpticalDiscsInfo()
        {
            List<BackupTargetDeviceInfo> deviceInfoList = new List<BackupTargetDeviceInfo>();
            // Any exception while enumerating drives is logged and the entries built before it are
            // still returned, so callers may get a partial or empty list.
            try
            {
                foreach(ICDRomDrive cdRomInfo in DeviceController.Instance.CDRomDriveList)
                {
                    string rootDir = cdRomInfo.Drive.Trim();
                    // Normalizes the root to end with a backslash, e.g. "D:" becomes "D:\" and
                    // "D:\" is left as is.
                    if(!rootDir.EndsWith(@"\"))
                        rootDir += @"\";
                    deviceInfoList.Add(new BackupTargetSCSIDeviceInfo()
                    {
                        Text = cdRomInfo.Name,
                        SerialNumber = cdRomInfo.SerialNumber,
                        RootDirectory = rootDir,
                        Type = DriveType.CDRom,
                        IsEnabled = true,
                        IsWriteable = cdRomInfo.IsSupportsWriting,
                        ImagePath = ResourceProvider.LoadString("IMG_Path_SmallimageMediaNormal"),
                        HoverImagePath = ResourceProvider.LoadString("IMG_Path_SmallimageMediaSelected")
                    });
                }
            }
            catch(System.Exception ex)
            {
                LogHelper.UILogger.Error("LoadOpticalDiscsInfo", ex);
            }
            return deviceInfoList;
        }

        internal static bool CheckLimitation(JobTask jobTask)
        {
            // Online and Snapshot jobs get a limitation check; any other type returns true and is
            // never blocked here.
            switch(jobTask.Type)
            {
                case JobTask.JobTaskType.Online:
                    return CheckLimitationForCreatingOnlineJob(jobTask);

                case JobTask.JobTaskType.Snapshot:
                    return CheckLimitationForCreatingSnapshotJob(jobTask);

                default:
                    return true;
            }
        }

        internal static bool CheckLimitationForCreatingOnlineJob(JobTask jobTask)
        {
            // Returns true for non-online jobs, so calling it directly with another job type never
            // blocks.
            if(jobTask.Type != JobTask.JobTaskType.Online)
                return true;

            return CheckLimitation(jobTask.OnlineTarget);
        }

        internal static bool CheckLimitation(OnlineStorage onlineStorage)
        {
            // A missing online target returns false, which blocks job creation rather than letting
            // it through unchecked.
            if(onlineStorage.IsNull())
            {
                return false;
            }

            return CheckLimitation(onlineStorage.Type);
        }

        internal static bool CheckLimitation(BIUCore.Models.OnlineTarget onlineTarget)
        {
            // Every online target is checked for ONLINE_VOLUME_FUNC; a WebDAV target also needs
            // WEBDAV_VOLUME_FUNC, so two IDs are checked in that case.
            List<BIULimitationID> enableLimitationIds = new List<BIULimitationID>();
            // base limitations
            enableLimitationIds.Add(BIULimitationID.ONLINE_VOLUME_FUNC);

            if(onlineTarget.IsWebDavService())
            {
                enableLimitationIds.Add(BIULimitationID.WEBDAV_VOLUME_FUNC);
            }

            return LimitationController.Instance.CheckLimitationAndGuideToUpgrade(enableLimitationIds.ToArray());
        }

        internal static bool CheckLimitationForCreatingSnapshotJob(JobTask jobTask)
        {
            // Same guard as the online variant: non-snapshot jobs pass with true.
            if(jobTask.Type != JobTask.JobTaskType.Snapshot)
                return true;

            List<BIULimitationID> enableLimitationIds = new List<BIULimitationID>();
            enableLimitationIds.Add(BIULimitationID.SNAPSHOTTASK_VOLUME_FUNC);

            return LimitationController.Instance.CheckLimitationAndGuideToUpgrade(enableLimitationIds.ToArray());
        }
    }
}
