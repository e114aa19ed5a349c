using System.Configuration;

namespace Elnolin.Plugins.FaceRecognition.Properties
{
    /// <summary>
    /// The face plug-in's settings: the face sizes the scanner looks for, the face thumbnail
    /// cache and sizes, and the user's choices (automatic detection, photo or face view).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Whether the user switched the automatic face detection off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsDisableAutoDetection
        {
            get { return (bool)this["IsDisableAutoDetection"]; }
            set { this["IsDisableAutoDetection"] = value; }
        }

        /// <summary>
        /// Whether the settings of an earlier version were taken over (Upgrade).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SettingsUpgraded
        {
            get { return (bool)this["SettingsUpgraded"]; }
            set { this["SettingsUpgraded"] = value; }
        }

        /// <summary>
        /// Whether the face views show whole photos instead of the faces.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsFullPhotoView
        {
            get { return (bool)this["IsFullPhotoView"]; }
            set { this["IsFullPhotoView"] = value; }
        }

        /// <summary>
        /// The smallest and largest distance between the eyes, in pixels, of a face the scanner
        /// reports.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("20")]
        public double MinEyeDistance
        {
            get { return (double)this["MinEyeDistance"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("2000")]
        public double MaxEyeDistance
        {
            get { return (double)this["MaxEyeDistance"]; }
        }

        /// <summary>
        /// How long after the face view was left its thumbnail cache is cut down, and the
        /// percentage of it that stays.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("60")]
        public int DelaySecondsForCutDownCache
        {
            get { return (int)this["DelaySecondsForCutDownCache"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("50")]
        public int ReservedPercentForCutDown
        {
            get { return (int)this["ReservedPercentForCutDown"]; }
        }

        /// <summary>
        /// Scale (0 to 1) and height-to-width ratio of the face thumbnails.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public double ThumbnailSizeFactor
        {
            get { return (double)this["ThumbnailSizeFactor"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public double ThumbnailHeightToWidthFactor
        {
            get { return (double)this["ThumbnailHeightToWidthFactor"]; }
        }
    }
}
