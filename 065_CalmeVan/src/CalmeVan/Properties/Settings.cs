/*
 * Typed wrapper over ApplicationSettingsBase: each property reads and writes its value by name
 * through the settings indexer, and unset values come from the DefaultSettingValue attributes.
 */
using System.Configuration;

namespace CalmeVan.Properties
{
    /// <summary>
    /// Application settings: log destination (0 none, 1 debug, 2 file overwritten, 3/4 file
    /// appended), log level and path, and whether the AI tasks use the test server.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so it can be read and written from several
        /// threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Kept as a string even though its values are numbers, so readers must parse it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string LogDestination
        {
            get { return (string)this["LogDestination"]; }
            set { this["LogDestination"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LogLevel
        {
            get { return (int)this["LogLevel"]; }
            set { this["LogLevel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LogPath
        {
            get { return (string)this["LogPath"]; }
            set { this["LogPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseAITestServer
        {
            get { return (bool)this["UseAITestServer"]; }
            set { this["UseAITestServer"] = value; }
        }
    }
}
