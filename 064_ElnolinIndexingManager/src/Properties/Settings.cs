using System.Configuration;

namespace Elnolin.IndexingManager.Properties
{
    /// <summary>
    /// The indexing manager's settings, kept between runs in the user's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Set while a reset of the thumbnail state runs; a reset that an exit cut short runs again on the next start.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ResumeResetThumbnailState
        {
            get { return (bool)this[nameof(ResumeResetThumbnailState)]; }
            set { this[nameof(ResumeResetThumbnailState)] = value; }
        }
    }
}
