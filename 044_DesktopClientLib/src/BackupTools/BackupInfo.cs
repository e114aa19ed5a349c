/*
 * Holds one decoded backup header; fields the header omits keep these defaults, version 1 and
 * sdkVersion 7, and title comes from the argument.
 */
using System;

namespace DesktopClientLib.BackupTools
{
    public class BackupInfo
    {
        public int version;
        public long timestamp;
        public string title;
        public bool autobackup;
        public int sdkVersion;
        public String deviceId;
        public String deviceSoftwareVersion;

        public BackupInfo(String name)
        {
            title = name;
            sdkVersion = 7;
            version = 1;
            deviceId = null;
        }
    }
}
