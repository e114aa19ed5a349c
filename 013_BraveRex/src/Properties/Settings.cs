/*
 * Per-user typed settings stored through ApplicationSettingsBase and reached through the single
 * synchronized Default instance. Each property reads and writes the value keyed by its own name.
 * When nothing has been stored for the user yet, the DefaultSettingValue string is converted to
 * the property's type.
 */
using System.Configuration;

namespace BraveRex.Properties
{
    /// <summary>
    /// User settings of the tagger: theme, analytics client, and scan options.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so settings can be read and written from several
        /// threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>1 selects the bright theme; any other value the dark one.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ApplicationTheme
        {
            // The cast assumes the stored value has the declared type, and the indexer key must
            // match the property name.
            get { return (int)this["ApplicationTheme"]; }
            set { this["ApplicationTheme"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GAClientId
        {
            get { return (string)this["GAClientId"]; }
            set { this["GAClientId"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int GASessionCount
        {
            get { return (int)this["GASessionCount"]; }
            set { this["GASessionCount"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IgnoreSmallFile
        {
            get { return (bool)this["IgnoreSmallFile"]; }
            set { this["IgnoreSmallFile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int IgnoreSmallFileSize
        {
            get { return (int)this["IgnoreSmallFileSize"]; }
            set { this["IgnoreSmallFileSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int Sensitivity
        {
            get { return (int)this["Sensitivity"]; }
            set { this["Sensitivity"] = value; }
        }
    }
}
