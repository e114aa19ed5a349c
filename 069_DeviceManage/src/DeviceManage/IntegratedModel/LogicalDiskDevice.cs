/*
 * Copies the fields of one WMI Win32_LogicalDisk object into a plain object that can outlive the
 * WMI object; Create is the only code that reads WMI, and ToString gives a one-line summary for
 * logs.
 */
using System;
using System.Management;

namespace DeviceManage.IntegratedModel
{
    /// <summary>
    /// A volume (drive letter) read from a Win32_LogicalDisk object.
    /// </summary>
    public class LogicalDiskDevice
    {
        public string DeviceID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string VolumeName { get; set; }
        public string VolumeSerialNumber { get; set; }
        public string ProviderName { get; set; }
        public ulong FreeSpace { get; set; }
        public ulong Size { get; set; }

        /// <summary>
        /// Null for null input or when the object can't be read.
        /// </summary>
        public static LogicalDiskDevice Create(ManagementBaseObject mbo)
        {
            if (mbo == null)
            {
                return null;
            }

            try
            {
                // The string properties use as, so a missing or non-string value becomes null; the
                // two sizes fall back to 0 when WMI reports null.
                return new LogicalDiskDevice
                {
                    DeviceID = mbo["DeviceID"] as string,
                    Name = mbo["Name"] as string,
                    Description = mbo["Description"] as string,
                    VolumeName = mbo["VolumeName"] as string,
                    VolumeSerialNumber = mbo["VolumeSerialNumber"] as string,
                    ProviderName = mbo["ProviderName"] as string,
                    FreeSpace = Convert.ToUInt64(mbo["FreeSpace"] ?? 0UL),
                    Size = Convert.ToUInt64(mbo["Size"] ?? 0UL)
                };
            }
            catch (Exception ex)
            {
                // A property the object lacks makes the indexer throw; the error is logged at
                // debug level and the method returns null, just as it does for null input.
                BackItUp.NLogger.LogHelper.DeviceLogger.Debug("Create LogicalDiskDevice by ManagementBaseObject exception", ex);
            }

            return null;
        }

        public override string ToString()
        {
            // Name, Description and ProviderName are left out of the summary.
            return string.Format("DeviceID:{0};VolumeName:{1};VolumeSerialNumber:{2};Size:{3};FreeSpace:{4}", DeviceID, VolumeName, VolumeSerialNumber, Size, FreeSpace);
        }
    }
}
