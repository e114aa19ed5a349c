/*
 * Strongly typed user settings. Each property reads and writes the ApplicationSettingsBase entry
 * that has its own name, falling back to the default string converted to the property type. Values
 * change only in memory until Save is called on the shared Default instance.
 */
using System.Configuration;
using NorveBex.Model;

namespace NorveBex.Properties
{
    /// <summary>
    /// The user's choices, kept between runs in the user's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that all threads share it with locked access.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// User-scoped settings are kept per user, so each account has its own choices.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsAutoSaveSettingOn
        {
            // nameof ties the stored key to the property name, so renaming a property loses the
            // value saved under the old name.
            get => (bool)this[nameof(IsAutoSaveSettingOn)];
            set => this[nameof(IsAutoSaveSettingOn)] = value;
        }

        /// <summary>
        /// The default text "1" becomes a zoom factor of 1.0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double zoomFactor
        {
            get => (double)this[nameof(zoomFactor)];
            set => this[nameof(zoomFactor)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RootDir
        {
            get => (string)this[nameof(RootDir)];
            set => this[nameof(RootDir)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseNCCSetting
        {
            get => (bool)this[nameof(UseNCCSetting)];
            set => this[nameof(UseNCCSetting)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Language
        {
            get => (string)this[nameof(Language)];
            set => this[nameof(Language)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFormatChecked
        {
            get => (bool)this[nameof(IsFormatChecked)];
            set => this[nameof(IsFormatChecked)] = value;
        }

        /// <summary>
        /// IsFormatChecked, IsFullFormat and IsQuickFormat are independent values here; any choice
        /// between full and quick is left to the code that reads them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsFullFormat
        {
            get => (bool)this[nameof(IsFullFormat)];
            set => this[nameof(IsFullFormat)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsQuickFormat
        {
            get => (bool)this[nameof(IsQuickFormat)];
            set => this[nameof(IsQuickFormat)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSecureDeleteChecked
        {
            get => (bool)this[nameof(IsSecureDeleteChecked)];
            set => this[nameof(IsSecureDeleteChecked)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowWarningChecked
        {
            get => (bool)this[nameof(IsShowWarningChecked)];
            set => this[nameof(IsShowWarningChecked)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsVerifyDataChecked
        {
            get => (bool)this[nameof(IsVerifyDataChecked)];
            set => this[nameof(IsVerifyDataChecked)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsCopyFileChecked
        {
            get => (bool)this[nameof(IsCopyFileChecked)];
            set => this[nameof(IsCopyFileChecked)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsAutoEjectChecked
        {
            get => (bool)this[nameof(IsAutoEjectChecked)];
            set => this[nameof(IsAutoEjectChecked)] = value;
        }

        /// <summary>
        /// The default text FAT32 is converted by name to the matching FileSystem member, so that
        /// member name must exist.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("FAT32")]
        public FileSystem FormatFileSystem
        {
            get => (FileSystem)this[nameof(FormatFileSystem)];
            set => this[nameof(FormatFileSystem)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DownloadingPath
        {
            get => (string)this[nameof(DownloadingPath)];
            set => this[nameof(DownloadingPath)] = value;
        }

        /// <summary>
        /// Saved alongside DownloadingPath; starts at 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public long DownloadingPosition
        {
            get => (long)this[nameof(DownloadingPosition)];
            set => this[nameof(DownloadingPosition)] = value;
        }
    }
}
