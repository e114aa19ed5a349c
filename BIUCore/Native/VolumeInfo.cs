using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BIUCore.Native
{
    /// <summary>
    /// Volume data that .NET does not give: the serial number of a volume.
    /// </summary>
    public static class VolumeInfo
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int nFileSystemNameSize);

        /// <summary>The volume's serial number in hex (as Windows shows it); null where it cannot be read.</summary>
        public static string GetVolumeSerialNumber(string rootPath)
        {
            try
            {
                uint serial, maxLength, flags;
                if (GetVolumeInformation(rootPath, new StringBuilder(261), 261, out serial, out maxLength, out flags, new StringBuilder(261), 261))
                    return serial.ToString("X8");
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
            return null;
        }
    }
}
