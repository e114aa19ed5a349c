/*
 * Classifies a backup destination into a JobTarget, whether given as a DriveInfo or as a path
 * string, and converts between JobTarget and DriveType. Both classifiers test in the same order. A
 * network path wins first, then anything equal to or under the cloud root from CloudHelper, and
 * only then the drive type. Classification errors are logged and turned into JobTarget.Unknown
 * rather than thrown.
 */
using Alphaleonis.Win32.Filesystem;
using BackItUp.NLogger;
using BIUCore.Cloud;
using BIUCore.Migration;
using BIUCore.Models;
using System;
using System.IO;
using DriveInfo = Alphaleonis.Win32.Filesystem.DriveInfo;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace BackItUp.Infrastructure.Helper
{
    public static class InfrastructureUtility
    {
        /// <summary>
        /// Get job target from DriveInfo.
        /// </summary>
        /// <param name="driveInfo"></param>
        /// <returns></returns>
        public static JobTarget GetJobTargetFromDriveInfo(DriveInfo driveInfo)
        {
            // A null driveInfo or an empty Name throws inside the try block and ends as Unknown
            // through the catch.
            JobTarget target = JobTarget.Unknown;
            try
            {
                if (string.IsNullOrEmpty(driveInfo.Name))
                {
                    throw new ArgumentNullException();
                }
                // Because the network check comes first, a path that is both a network path and
                // under the cloud root is classed as Net.
                if (Utilities.Common.Utility.IsNetworkPath(driveInfo.Name))
                {
                    target = JobTarget.Net;
                }
                else if (Utilities.Common.PathHelper.IsSubDir(CloudHelper.GetRootPath(), driveInfo.Name) || Utilities.Common.PathHelper.IsDirEqual(CloudHelper.GetRootPath(), driveInfo.Name))
                {
                    target = JobTarget.Cloud;
                }
                else
                {
                    DriveType driveType = driveInfo.DriveType;
                    // Drive types other than these four, such as Ram or NoRootDirectory, fall
                    // through and leave the result Unknown.
                    switch (driveType)
                    {
                        case DriveType.Removable:
                            target = JobTarget.Removable;
                            break;
                        case DriveType.Fixed:
                            target = JobTarget.Local;
                            break;
                        case DriveType.CDRom:
                            target = JobTarget.OpticalMedia;
                            break;
                        case DriveType.Network:
                            target = JobTarget.Net;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("GetTypeForDrive Failed", ex);
            }

            return target;
        }

        /// <summary>
        /// Get JobTarget for path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static JobTarget GetTypeForDrive(string path)
        {
            // Follows the same order as GetJobTargetFromDriveInfo, but takes the drive type for
            // the path from ZenraRioInstance.Instance. A null or empty path yields Unknown.
            JobTarget target = JobTarget.Unknown;
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException();
                }
                if (Utilities.Common.Utility.IsNetworkPath(path))
                {
                    target = JobTarget.Net;
                }
                else if (Utilities.Common.PathHelper.IsSubDir(CloudHelper.GetRootPath(), path) || Utilities.Common.PathHelper.IsDirEqual(CloudHelper.GetRootPath(), path))
                {
                    target = JobTarget.Cloud;
                }
                else
                {
                    DriveType driveType = ZenraRioInstance.Instance.GetDriverType(path);
                    switch (driveType)
                    {
                        case DriveType.Removable:
                            target = JobTarget.Removable;
                            break;
                        case DriveType.Fixed:
                            target = JobTarget.Local;
                            break;
                        case DriveType.CDRom:
                            target = JobTarget.OpticalMedia;
                            break;
                        case DriveType.Network:
                            target = JobTarget.Net;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("GetTypeForDrive Failed", ex);
            }

            return target;
        }

        /// <summary>
        /// Get drive type according to file path.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <returns>Drive type.</returns>
        public static DriveType GetDriveType(string path)
        {
            DriveType type = DriveType.Unknown;
            // Takes the first two characters as the drive, so "D:\Backup\a.zip" gives "D:". This
            // runs outside the try block, so a null path or one shorter than two characters throws
            // to the caller.
            string drivePath = path.Substring(0, 2);
            try
            {
                // Only argument exceptions from the DriveInfo constructor are caught and mapped to
                // Unknown; any other exception propagates.
                DriveInfo info = new DriveInfo(drivePath);
                return info.DriveType;
            }
            catch (ArgumentNullException ex)
            {
                LogHelper.UILogger.Error("GetDriveType Failed", ex);
                return type;
            }
            catch (ArgumentException ex)
            {
                LogHelper.UILogger.Error("GetDriveType Failed", ex);
                return type;
            }
        }
        /// <summary>
        /// Convert JobTarget type to DriveType type.
        /// </summary>
        /// <param name="jobTarget"></param>
        /// <returns></returns>
        public static DriveType ConvertToDriveType(JobTarget jobTarget)
        {
            // Cloud has no drive equivalent and maps to Unknown, as do JobTarget.Unknown and any
            // value not listed.
            DriveType type = DriveType.Unknown;
            switch (jobTarget)
            {
                case JobTarget.Local:
                    type = DriveType.Fixed;
                    break;
                case JobTarget.Net:
                    type = DriveType.Network;
                    break;
                case JobTarget.Cloud:
                    type = DriveType.Unknown;
                    break;
                case JobTarget.OpticalMedia:
                    type = DriveType.CDRom;
                    break;
                case JobTarget.Removable:
                    type = DriveType.Removable;
                    break;
            }
            return type;
        }

        public static bool IsDirectory(FileAttributes attributes)
        {
            // Only the Directory flag is tested, so a directory that also has other flags, such as
            // Hidden, still returns true.
            return (attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }
    }
}
