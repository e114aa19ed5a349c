namespace SelleVan.Common
{
    #region APPLICATION INFO

    /// <summary>
    /// define custom settings
    /// </summary>
    public class CustomSettingsSection
    {
        /// <summary>
        /// Defaults, used until saved settings replace them.
        /// </summary>
        public double CustomFrameRate = 25;
        public int CustomWidth = 720;
        public int CustomHeight = 576;

        public bool IsCustomSettingsEnabled = false;

        /// <summary>
        /// is the first time to launch the app,if the xml is exist, it's false
        /// </summary>
        public bool IsFirstLaunch = true;

        public int ShowOptimizedForNV;
        public int UserHiddenNVLogo;
    }

    /// <summary>
    /// define encoder settings 
    /// </summary>
    public class EncoderSection
    {
        /// <summary>
        /// Display names for encoder choices; H.265 and HEVC are separate strings, though both
        /// refer to the same codec.
        /// </summary>
        public const string H264ProfileString = "H.264";
        public const string H265ProfileString = "H.265";
        public const string HEVCProfileString = "HEVC";
    }

    /// <summary>
    /// Record current selected GPU
    /// </summary>
    public class SegmentSection
    {
        /// <summary>
        /// GPUIndex starts at 0, the first GPU; the string fields start empty, never null.
        /// </summary>
        public int GPUIndex = 0;
        public int GPULim;
        public int CPULim;
        public string GPUName = string.Empty;
        public string CacheFolder = string.Empty;
        public string CacheDiskLim = string.Empty;
        public bool IsCacheFolderShowed;
    }

    #endregion
}
