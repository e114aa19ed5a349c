/*
 * Reports storage for the configured backup target as a data contract. It gives the free bytes on
 * the target's drive and a total equal to that free space plus everything already stored under the
 * target folder. The constructor works out both at once from the path in the WifiService settings;
 * if that path is empty or missing, both stay zero.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using NBService;
using NBWcfRestLib.Properties;
using System.Diagnostics;

namespace NBWcfRestLib
{
    [DataContract]
    public class TargetInfo
    {

        private const string DataMemberName_AvailableFreeSpace = "available_free_space";
        private const string DataMemberName_TotalSpace = "total_space";


        [DataMember(Name = DataMemberName_AvailableFreeSpace)]
        public long AvailableFreeSpace { get; private set; }

        /// <summary>
        ///  get the total space this target can store, that is the AvailableFreeSpace plus the total nerobackup using space.
        /// </summary>
        [DataMember(Name = DataMemberName_TotalSpace)]
        public long TotalSpace { get; private set; }


        public TargetInfo()
        {
            RefreshTargetInfo();
        }

        private void RefreshTargetInfo()
        {
            // Both values stay at zero when no target is set or the folder does not exist.
            if (string.IsNullOrEmpty(BasePath) || !Directory.Exists(BasePath))
                return;

            try
            {

                AvailableFreeSpace = GetTargetAvailableFreeSpace(BasePath);

                // Example: 10,000,000 bytes free and 2,500,000 bytes under the target give a
                // TotalSpace of 12,500,000.
                TotalSpace = AvailableFreeSpace + GetMobileBackupUsedSpace(BasePath);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }

            // A target path without a drive letter reports long.MaxValue free, so adding the used
            // bytes wraps negative in default unchecked arithmetic. This clamp then sets
            // TotalSpace back to the free space.
            if (TotalSpace < AvailableFreeSpace)
            {
                TotalSpace = AvailableFreeSpace;
            }   // Make sure this won't happen.
        }

        /// <summary>
        /// get the target drive available space(byte).  
        /// </summary>
        /// <param name="validTargetPath"></param>
        /// <returns></returns>
        private long GetTargetAvailableFreeSpace(string validTargetPath)
        {
            return GetAvailableFreeSpace(validTargetPath);
        }


        /// <summary>
        /// get how much space the nerobackupmoible using on the target drive. 
        /// </summary>
        /// <param name="validTargetPath"></param>
        /// <returns></returns>
        private long GetMobileBackupUsedSpace(string validTargetPath)
        {
            try
            {
                return GetDirectorySize(validTargetPath);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
            return 0;
        }



        /// <summary>
        /// get the size of the files in the specified directory
        /// </summary>
        private long GetDirectorySize(string filePath)
        {
            // Adds up file lengths recursively, depth first. Example: a folder with files of 100
            // and 50 bytes and one subfolder holding 25 bytes gives 175. An exception at any level
            // is logged and that level returns what it had summed so far.
            long size = 0;
            if (!Directory.Exists(filePath)) return size;
            try
            {
                DirectoryInfo di = new DirectoryInfo(filePath);
                foreach (FileInfo fi in di.GetFiles())
                {
                    size += fi.Length;
                }
                foreach (DirectoryInfo dirinfo in di.GetDirectories())
                {
                    size += GetDirectorySize(dirinfo.FullName);
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }
            return size;
        }

        internal string BasePath
        {
            get { return GetTargetPath(); }
        }

        internal static string GetTargetPath()
        {
            return WifiService.Default.TargetPath;
        }


        public static long GetAvailableFreeSpace(string validTargetPath)
        {
            try
            {
                // Only drive-letter paths are measured, using the first three characters as the
                // drive root; for example D:\Backups\Phone gives D:\. A drive that is not ready, a
                // null path or an error gives 0, and any other path, such as a UNC share, gives
                // long.MaxValue.
                if (validTargetPath.Contains(":\\"))
                {
                    var driveInfo = new DriveInfo(validTargetPath.Substring(0, 3));
                    if (driveInfo.IsReady)
                    {
                        var driveSize = driveInfo.AvailableFreeSpace;
                        return driveSize;
                    }
                }
                else
                {
                    return long.MaxValue;
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
            }

            return 0;
        }
    }
}
