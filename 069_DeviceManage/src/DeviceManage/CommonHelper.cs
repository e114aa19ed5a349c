/*
 * Queries the local machine's Win32_LogicalDisk instances over WMI and reports, for one drive,
 * whether its Access value equals 1.
 */
using System.Management;

namespace DeviceManage
{
    public class CommonHelper
    {
        /// <summary>
        /// The letter is compared with each disk's DeviceID ignoring case, so "c:" matches "C:". If
        /// no disk matches, or anything throws while reading the results, the method returns false.
        /// </summary>
        public static bool IsPartitionReadOnly(string driverletter)
        {
            string machineName = ".";

            var wmiScope = new ManagementScope("\\\\" + machineName + "\\ROOT\\CIMV2");
            var drivesQuery = new ObjectQuery("SELECT * FROM Win32_LogicalDisk");
            var driveSearcher = new ManagementObjectSearcher(wmiScope, drivesQuery);
            var driveCollection = driveSearcher.Get();
            try
            {
                foreach (ManagementObject queryObj in driveCollection)
                {
                    if (string.Compare(driverletter, queryObj["DeviceID"].ToString(), true) == 0)
                    {
                        return (ushort)queryObj["Access"] == 1;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
