using System;
using System.Configuration;

namespace NetworkFileTransferLibrary.Properties
{
    /// <summary>
    /// The library's settings. LocalDirectory and MaxTaskCount are the user's and are saved; the
    /// others are fixed limits, names and intervals of the downloads.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The directory that holds the task config files and the temp files. Unset until the
        /// application sets it.
        /// </summary>
        [UserScopedSetting]
        public string LocalDirectory
        {
            get { return (string)this["LocalDirectory"]; }
            set { this["LocalDirectory"] = value; }
        }

        /// <summary>
        /// How many tasks may be InProgress at the same time.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int MaxTaskCount
        {
            get { return (int)this["MaxTaskCount"]; }
            set { this["MaxTaskCount"] = value; }
        }

        /// <summary>
        /// Connections allowed per host; it covers MaxTaskCount tasks with
        /// MaxThreadCountForEachTask segments each.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("12")]
        public int ConnectionLimit
        {
            get { return (int)this["ConnectionLimit"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(".cfg")]
        public string ConfigFileAppendix
        {
            get { return (string)this["ConfigFileAppendix"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue(".tmp")]
        public string TempFileAppendix
        {
            get { return (string)this["TempFileAppendix"]; }
        }

        /// <summary>
        /// Stored in the config file for an empty description, which the file cannot hold.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("-")]
        public string DefaultDescription
        {
            get { return (string)this["DefaultDescription"]; }
        }

        /// <summary>
        /// How often the download speed is computed.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("00:00:01")]
        public TimeSpan DataStatisticInterval
        {
            get { return (TimeSpan)this["DataStatisticInterval"]; }
        }

        /// <summary>
        /// Attempts to connect before a size request or a segment fails.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("3")]
        public int MaxTryConnectCount
        {
            get { return (int)this["MaxTryConnectCount"]; }
        }

        /// <summary>
        /// Milliseconds a request may wait for its response or for data.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("30000")]
        public int RequestTimeout
        {
            get { return (int)this["RequestTimeout"]; }
        }

        /// <summary>
        /// Segments of one task that download at the same time.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("4")]
        public int MaxThreadCountForEachTask
        {
            get { return (int)this["MaxThreadCountForEachTask"]; }
        }

        /// <summary>
        /// Bytes in one segment (4 MB).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("4194304")]
        public int MaxDownloadSegmentLength
        {
            get { return (int)this["MaxDownloadSegmentLength"]; }
        }
    }
}
