/*
 * Reads Windows logical disk data through WMI's Win32_LogicalDisk class in two ways.
 * GetLogicalDiskDevice binds one disk object by its drive root and hands it to
 * LogicalDiskDevice.Create. GetAllLogicalDisk queries every disk and flattens each object's
 * non-empty properties into strings, keyed by lowercase drive root such as "c:\".
 * GetAllLogicalDiskAsync only moves that query onto a thread-pool task. Both lookups log failures
 * through LogHelper and return whatever they had built instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading.Tasks;
using Alphaleonis.Win32.Filesystem;
using BackItUp.NLogger;
using DeviceManage.IntegratedModel;
using Utilities.Extensions;

namespace DeviceManage.Helper
{
    public class LogicalDiskHelper
    {
        #region 系统泛型，例如Win32_LogicalDisk

        /// <summary>
        /// Win32_LogicalDisk property names; PROPERTY_NAME is the one read here, for the drive
        /// letter that keys the GetAllLogicalDisk result.
        /// </summary>
        public const string PROPERTY_DESCRIPTION = "Description";//描述
        public const string PROPERTY_VOLUMENAME = "VolumeName";//卷名称
        public const string PROPERTY_NAME = "Name";//盘符，如D:
        public const string PROPERTY_VOLUMESERIALNUMBER = "VolumeSerialNumber";//SerialNumber
        public const string PROPERTY_FREESPACE = "FreeSpace";//剩余空间
        public const string PROPERTY_SIZE = "Size";//磁盘容量
        public const string PROPERTY_PROVIDERNAME = "ProviderName";//如果是网络映射的驱动器，则为UNC名称

        #endregion

        private const string key_Win32_LogicalDisk = "Win32_LogicalDisk";

        /// <summary>
        /// Returns null when the disk cannot be bound, when an exception is logged, or when the
        /// created device has an empty DeviceID.
        /// </summary>
        public static LogicalDiskDevice GetLogicalDiskDevice(string deviceId)
        {
             LogicalDiskDevice device = null;
            try
            {
                // Directory.GetDirectoryRoot turns a path such as D:\data\file into D:\, and the
                // trailing backslash is then trimmed because the WMI object path needs the bare D:
                // form as its DeviceID key.
                string directoryRoot = Directory.GetDirectoryRoot(deviceId);
                if (directoryRoot.EndsWith("\\"))
                {
                    directoryRoot = directoryRoot.TrimEnd('\\');
                }
                // The root is escaped by WQLHelper so that a backslash or quote cannot end the
                // single-quoted key early.
                using (ManagementObject managementObject =
                    new ManagementObject("Win32_LogicalDisk.DeviceID='" + WQLHelper.EscapeContent(directoryRoot) + "'"))
                {
                    if (!managementObject.IsNull())
                    {
                        device = LogicalDiskDevice.Create(managementObject);
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("GetAllLogicalDisk " + deviceId, ex);
            }
            // A device with no DeviceID is treated the same as a missing disk.
            if (device != null && string.IsNullOrEmpty(device.DeviceID))
            {
                return null;
            }
            return device;
        }

        /// <summary>
        /// Runs the synchronous query on the thread pool so the caller's thread is not held for the
        /// WMI wait of up to 30 seconds.
        /// </summary>
        public static async Task<Dictionary<string, Dictionary<string, string>>> GetAllLogicalDiskAsync()
        {
            return await Task.Run(() => { return GetAllLogicalDisk(); });
        }

        public static Dictionary<string, Dictionary<string, string>> GetAllLogicalDisk()
        {
            Dictionary<string, Dictionary<string, string>> retvalDictionary = new Dictionary<string, Dictionary<string, string>>();

            LogHelper.DefaultLogger.Info("========GetAllLogicalDisk Start========");
            // Any exception in the query or in one disk ends the loop, and the disks already added
            // are still returned.
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_LogicalDisk"))
                {
                    int index = 0;
                    // Caps each WMI call at 30 seconds.
                    searcher.Options.Timeout = new TimeSpan(0, 0, 30);
                    foreach (ManagementObject disk in searcher.Get())
                    {
                        LogHelper.DefaultLogger.InfoFormat("===Disk [{0}] Info Start===", index);
                        using (disk)
                        {
                            string deviceId = string.Empty;
                            Dictionary<string, string> resultItemDictionary = new Dictionary<string, string>();

                            // If Name is missing or null, ToString throws and the object's own
                            // ToString text is used as the key instead.
                            try
                            {
                                deviceId = disk[PROPERTY_NAME].ToString();
                            }
                            catch
                            {
                                deviceId = disk.ToString();
                            }

                            // Keys get a trailing backslash, so C: becomes c:\ after the ToLower
                            // below.
                            if (!deviceId.EndsWith("\\"))
                            {
                                deviceId = deviceId + "\\";
                            }

                            foreach (PropertyData data in disk.Properties)
                            {
                                string key = data.Name;
                                string val = string.Empty;
                                // Null values, and values whose text is empty, are left out of the
                                // disk's dictionary.
                                if (data.Value != null && data.Value.ToString() != "")
                                {
                                    switch (data.Value.GetType().ToString())
                                    {
                                        // Array values are joined with a space after each element,
                                        // so {"A","B"} becomes "A B " and a UInt16 array {3,4}
                                        // becomes "3 4 ".
                                        case "System.String[]":
                                            string joinedStrings = "";
                                            string[] stringValues = (string[])data.Value;
                                            foreach (string stringValue in stringValues)
                                            {
                                                joinedStrings = joinedStrings + stringValue + " ";
                                            }
                                            val = joinedStrings;
                                            break;

                                        case "System.UInt16[]":
                                            string joinedNumbers = "";
                                            ushort[] numberValues = (ushort[])data.Value;
                                            foreach (ushort numberValue in numberValues)
                                            {
                                                joinedNumbers = joinedNumbers + numberValue.ToString() + " ";
                                            }
                                            val = joinedNumbers;
                                            break;

                                        default:
                                            val = data.Value.ToString();
                                            break;

                                    }
                                }

                                if (!string.IsNullOrEmpty(val))
                                {
                                    resultItemDictionary.Add(key, val);
                                    LogHelper.DefaultLogger.InfoFormat("===key:{0}, value:{1}", key, val);
                                }
                            }

                            // A second disk with the same lowercase key makes Add throw, and the
                            // outer catch logs it, which ends the enumeration.
                            retvalDictionary.Add(deviceId.ToLower(), resultItemDictionary);
                        }
                        LogHelper.DefaultLogger.InfoFormat("===Disk [{0}] Info End===", index);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("GetAllLogicalDisk", ex);
            }
            LogHelper.DefaultLogger.Info("========GetAllLogicalDisk End========");
            return retvalDictionary;
        }
    }
}
