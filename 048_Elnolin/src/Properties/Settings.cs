/*
 * Keeps the hub's user settings in one shared object built on ApplicationSettingsBase. Each
 * property reads and writes the base indexer under its own name and casts the stored object to the
 * declared type, so the key text and the property name must stay the same. DefaultSettingValue
 * text is what a property reads until the user changes it. The folder properties pass the stored
 * text through FolderOrDefault, so readers always get a path that ends in a separator, with a
 * system folder in place of an empty value. The per-album filter modes live as text lines in one
 * StringCollection, which GetAlbumFilterMode parses and SetAlbumFilterMode rewrites. Nothing here
 * calls Save, so every change stays in memory until Save is called on the base class.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using Elnolin.Features.Playback;
using Elnolin.Features.Update;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Properties
{
    /// <summary>
    /// The hub's user settings (views, filters, player, batch resize, slideshow export, BackItUp
    /// downloads, updates, analytics).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once, the first time the type is used, and wrapped by the base class's
        /// Synchronized so that the one instance can be shared across threads; every caller reaches
        /// it through Default.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// ApplicationSettingsBase finds a setting by the property's name, and the getter below
        /// reads the indexer with the same text, so renaming one without the other breaks the
        /// lookup.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSampleFolderAdded
        {
            // The cast is unboxing, so the stored value must be exactly a bool; the "False"
            // default is turned into one by the base class before it is first read.
            get { return (bool)this["IsSampleFolderAdded"]; }
            set { this["IsSampleFolderAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSampleFolderAddedFor2019TrialVersion
        {
            get { return (bool)this["IsSampleFolderAddedFor2019TrialVersion"]; }
            set { this["IsSampleFolderAddedFor2019TrialVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsNewFolderAdded
        {
            get { return (bool)this["IsNewFolderAdded"]; }
            set { this["IsNewFolderAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsFirstIntoMovie
        {
            get { return (bool)this["IsFirstIntoMovie"]; }
            set { this["IsFirstIntoMovie"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsAutoAddImportedPlaylistFolder
        {
            get { return (bool)this["IsAutoAddImportedPlaylistFolder"]; }
            set { this["IsAutoAddImportedPlaylistFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsNormalizeTurnedOn
        {
            get { return (bool)this["IsNormalizeTurnedOn"]; }
            set { this["IsNormalizeTurnedOn"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsTimelineSortAscending
        {
            get { return (bool)this["IsTimelineSortAscending"]; }
            set { this["IsTimelineSortAscending"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPlaceViewEverOpened
        {
            get { return (bool)this["IsPlaceViewEverOpened"]; }
            set { this["IsPlaceViewEverOpened"] = value; }
        }

        /// <summary>
        /// Greater than 0 while the media info panel is open, less than 0 once the user closed it, 0 until then.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int IsMediaInfoPanelOpened
        {
            get { return (int)this["IsMediaInfoPanelOpened"]; }
            set { this["IsMediaInfoPanelOpened"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int MediaInfoPanelWidth
        {
            get { return (int)this["MediaInfoPanelWidth"]; }
            set { this["MediaInfoPanelWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double PlaceStackViewHeight
        {
            get { return (double)this["PlaceStackViewHeight"]; }
            set { this["PlaceStackViewHeight"] = value; }
        }

        /// <summary>
        /// An enum default is given as the member's name ("Direct") and is parsed by name, so
        /// renaming that enum member also breaks this default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Direct")]
        public ScrollBarMode ScrollBarMode
        {
            get { return (ScrollBarMode)this["ScrollBarMode"]; }
            set { this["ScrollBarMode"] = value; }
        }

        /// <summary>
        /// The text "1" is turned into the double 1.0 when the setting is first read, so a fresh
        /// profile starts with Volume at 1.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double Volume
        {
            get { return (double)this["Volume"]; }
            set { this["Volume"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Mute
        {
            get { return (bool)this["Mute"]; }
            set { this["Mute"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PlayerHardwareAcceleration
        {
            get { return (bool)this["PlayerHardwareAcceleration"]; }
            set { this["PlayerHardwareAcceleration"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Undefined")]
        public PlayerRenderingMode PlayerRenderingMode
        {
            get { return (PlayerRenderingMode)this["PlayerRenderingMode"]; }
            set { this["PlayerRenderingMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseTestServer
        {
            get { return (bool)this["UseTestServer"]; }
            set { this["UseTestServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UpdateInstallAuthorizedOnceByUser
        {
            get { return (bool)this["UpdateInstallAuthorizedOnceByUser"]; }
            set { this["UpdateInstallAuthorizedOnceByUser"] = value; }
        }

        /// <summary>
        /// How long a song or video must play to count as played (PlaybackControllerWithPlayCount).
        /// No value is written anywhere, so it has none (a zero span: an item counts once it plays).
        /// </summary>
        [UserScopedSetting]
        public TimeSpan PlayCountThresholdForMusicAndVideos
        {
            get { return (TimeSpan)this["PlayCountThresholdForMusicAndVideos"]; }
            set { this["PlayCountThresholdForMusicAndVideos"] = value; }
        }

        [UserScopedSetting]
        public UpdateMode UpdateMode
        {
            get { return (UpdateMode)this["UpdateMode"]; }
            set { this["UpdateMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateSkipVersion
        {
            get { return (string)this["UpdateSkipVersion"]; }
            set { this["UpdateSkipVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GALastDataCollectTime
        {
            get { return (string)this["GALastDataCollectTime"]; }
            set { this["GALastDataCollectTime"] = value; }
        }

        /// <summary>
        /// Devices seen since the last data collection; null until the first one.
        /// </summary>
        [UserScopedSetting]
        public StringCollection GANewDevices
        {
            // Along with GACollectedDevices below, the null start means readers must test for null
            // before they enumerate or add to this collection.
            get { return (StringCollection)this["GANewDevices"]; }
            set { this["GANewDevices"] = value; }
        }

        /// <summary>
        /// Devices already sent; null until the first collection.
        /// </summary>
        [UserScopedSetting]
        public StringCollection GACollectedDevices
        {
            get { return (StringCollection)this["GACollectedDevices"]; }
            set { this["GACollectedDevices"] = value; }
        }

        /// <summary>
        /// Like the other StringCollection settings here, this one has no DefaultSettingValue, so
        /// callers have to allow for null before they use it.
        /// </summary>
        [UserScopedSetting]
        public StringCollection ScannedDevices
        {
            get { return (StringCollection)this["ScannedDevices"]; }
            set { this["ScannedDevices"] = value; }
        }

        /// <summary>
        /// The file, in the library folder, that keeps the per-device settings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("DevicesSettings.xml")]
        public string DevicesSettingsFileName
        {
            get { return (string)this["DevicesSettingsFileName"]; }
            set { this["DevicesSettingsFileName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string iTunesDownloadPath
        {
            get { return (string)this["iTunesDownloadPath"]; }
            set { this["iTunesDownloadPath"] = value; }
        }

        /// <summary>
        /// The view the hub opens at its start (LastViewContext's text); empty opens the image library.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastView
        {
            get { return (string)this["LastView"]; }
            set { this["LastView"] = value; }
        }

        /// <summary>
        /// The label of the slideshow template used when none is named; null uses the template manager's fallback.
        /// </summary>
        [UserScopedSetting]
        public string DefaultSlideshowMovieWizardTemplate
        {
            get { return (string)this["DefaultSlideshowMovieWizardTemplate"]; }
            set { this["DefaultSlideshowMovieWizardTemplate"] = value; }
        }

        /// <summary>
        /// Empty uses the user's video folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SlideShowPublishToFileOutputFolder
        {
            get { return (string)this["SlideShowPublishToFileOutputFolder"]; }
            set { this["SlideShowPublishToFileOutputFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("AVC")]
        public TranscoderTargetFormat SlideShowPublishToFileFormat
        {
            get { return (TranscoderTargetFormat)this["SlideShowPublishToFileFormat"]; }
            set { this["SlideShowPublishToFileFormat"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Resolution1080P")]
        public TranscoderTargetResolution SlideShowPublishToFileResolution
        {
            get { return (TranscoderTargetResolution)this["SlideShowPublishToFileResolution"]; }
            set { this["SlideShowPublishToFileResolution"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SlideShowPublishToFileConfirmDialogHidden
        {
            get { return (bool)this["SlideShowPublishToFileConfirmDialogHidden"]; }
            set { this["SlideShowPublishToFileConfirmDialogHidden"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public ImageVideoFilterModes BIUFilteringMode
        {
            get { return (ImageVideoFilterModes)this["BIUFilteringMode"]; }
            set { this["BIUFilteringMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Day")]
        public CalendarGroupingMode BIU_ImageVideoView_GroupingMode
        {
            get { return (CalendarGroupingMode)this["BIU_ImageVideoView_GroupingMode"]; }
            set { this["BIU_ImageVideoView_GroupingMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool BIUDownloadAddToAlbumOrPlaylist
        {
            get { return (bool)this["BIUDownloadAddToAlbumOrPlaylist"]; }
            set { this["BIUDownloadAddToAlbumOrPlaylist"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes MovieLatelyReleasedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["MovieLatelyReleasedFilterMode"]; }
            set { this["MovieLatelyReleasedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes MovieRecentlyAddedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["MovieRecentlyAddedFilterMode"]; }
            set { this["MovieRecentlyAddedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes MovieRecentlyModifiedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["MovieRecentlyModifiedFilterMode"]; }
            set { this["MovieRecentlyModifiedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes TVShowBrowsingFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["TVShowBrowsingFilterMode"]; }
            set { this["TVShowBrowsingFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes TVShowLatelyReleasedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["TVShowLatelyReleasedFilterMode"]; }
            set { this["TVShowLatelyReleasedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes TVShowRecentlyAddedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["TVShowRecentlyAddedFilterMode"]; }
            set { this["TVShowRecentlyAddedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("All")]
        public MovieAndTVShowFilterModes TVShowRecentlyModifiedFilterMode
        {
            get { return (MovieAndTVShowFilterModes)this["TVShowRecentlyModifiedFilterMode"]; }
            set { this["TVShowRecentlyModifiedFilterMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("LastMonth")]
        public RecentlyMovieSmartAlbumFilter MovieSmartAlbumLastReleased
        {
            get { return (RecentlyMovieSmartAlbumFilter)this["MovieSmartAlbumLastReleased"]; }
            set { this["MovieSmartAlbumLastReleased"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode MovieSmartAlbumRecentlyAdded
        {
            get { return (RecentlySmartAlbumGroupingMode)this["MovieSmartAlbumRecentlyAdded"]; }
            set { this["MovieSmartAlbumRecentlyAdded"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Today")]
        public RecentlySmartAlbumGroupingMode MovieSmartAlbumRecentlyModified
        {
            get { return (RecentlySmartAlbumGroupingMode)this["MovieSmartAlbumRecentlyModified"]; }
            set { this["MovieSmartAlbumRecentlyModified"] = value; }
        }

        /// <summary>
        /// The scale percent, width and height are kept as text (defaults "100", "1920" and
        /// "1080"), not as numbers, so whoever reads them must parse them and must cope with text
        /// that does not parse.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public string ResizeScaleToPercent
        {
            get { return (string)this["ResizeScaleToPercent"]; }
            set { this["ResizeScaleToPercent"] = value; }
        }

        /// <summary>
        /// This default is True and the ResizeIsResizeTo default below is False, so a fresh profile
        /// starts with scaling chosen and resizing not chosen.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ResizeIsScalTo
        {
            get { return (bool)this["ResizeIsScalTo"]; }
            set { this["ResizeIsScalTo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ResizeIsResizeTo
        {
            get { return (bool)this["ResizeIsResizeTo"]; }
            set { this["ResizeIsResizeTo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1920")]
        public string ResizeWidth
        {
            get { return (string)this["ResizeWidth"]; }
            set { this["ResizeWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1080")]
        public string ResizeHeight
        {
            get { return (string)this["ResizeHeight"]; }
            set { this["ResizeHeight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ResizeDoNotEnlarge
        {
            get { return (bool)this["ResizeDoNotEnlarge"]; }
            set { this["ResizeDoNotEnlarge"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Fit")]
        public ResizeModes ResizeMode
        {
            get { return (ResizeModes)this["ResizeMode"]; }
            set { this["ResizeMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("WidthAndHeight")]
        public ResizeOptions ResizeOption
        {
            get { return (ResizeOptions)this["ResizeOption"]; }
            set { this["ResizeOption"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("SameAsOriginal")]
        public OutputModes ResizeOutputMode
        {
            get { return (OutputModes)this["ResizeOutputMode"]; }
            set { this["ResizeOutputMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ChooseFolder")]
        public SaveToModes ResizeOutputSaveToMode
        {
            get { return (SaveToModes)this["ResizeOutputSaveToMode"]; }
            set { this["ResizeOutputSaveToMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Overwrite")]
        public SaveOptions ResizeOutputSaveOption
        {
            get { return (SaveOptions)this["ResizeOutputSaveOption"]; }
            set { this["ResizeOutputSaveOption"] = value; }
        }

        /// <summary>
        /// Unlike the width and height, the output quality is stored as an int; the default is 97.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("97")]
        public int ResizeOutputQuality
        {
            get { return (int)this["ResizeOutputQuality"]; }
            set { this["ResizeOutputQuality"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ResizeOutputAskMeBeforeOverwrite
        {
            get { return (bool)this["ResizeOutputAskMeBeforeOverwrite"]; }
            set { this["ResizeOutputAskMeBeforeOverwrite"] = value; }
        }

        /// <summary>
        /// Empty uses a "Resize" folder in the user's pictures.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ResizeOutputSaveLocation
        {
            get { return (string)this["ResizeOutputSaveLocation"]; }
            set { this["ResizeOutputSaveLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("JPEG")]
        public string ResizeOutputFormat
        {
            get { return (string)this["ResizeOutputFormat"]; }
            set { this["ResizeOutputFormat"] = value; }
        }

        /// <summary>
        /// The folder (ending in a separator) that BackItUp downloads go to; empty stands for the
        /// user's own folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BIUDownloadImageFolder
        {
            // Only the getter applies FolderOrDefault, and the setter stores the raw text. Setting
            // "C:\Pics" reads back as "C:\Pics\", and setting an empty string reads back as the
            // pictures folder with a separator added.
            get { return FolderOrDefault((string)this["BIUDownloadImageFolder"], Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)); }
            set { this["BIUDownloadImageFolder"] = value; }
        }

        /// <summary>
        /// The folder (ending in a separator) that BackItUp downloads go to; empty stands for the
        /// user's own folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BIUDownloadVideoFolder
        {
            get { return FolderOrDefault((string)this["BIUDownloadVideoFolder"], Environment.GetFolderPath(Environment.SpecialFolder.MyVideos)); }
            set { this["BIUDownloadVideoFolder"] = value; }
        }

        /// <summary>
        /// The folder (ending in a separator) that BackItUp downloads go to; empty stands for the
        /// user's own folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BIUDownloadMusicFolder
        {
            get { return FolderOrDefault((string)this["BIUDownloadMusicFolder"], Environment.GetFolderPath(Environment.SpecialFolder.MyMusic)); }
            set { this["BIUDownloadMusicFolder"] = value; }
        }

        /// <summary>
        /// The folder (ending in a separator) for temporary files; empty stands for the user's
        /// temporary folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string BIUDownloadTemporaryFolder
        {
            // Path.GetTempPath already returns a path that ends in a separator, so when the stored
            // text is empty FolderOrDefault returns it unchanged.
            get { return FolderOrDefault((string)this["BIUDownloadTemporaryFolder"], Path.GetTempPath()); }
            set { this["BIUDownloadTemporaryFolder"] = value; }
        }

        /// <summary>
        /// The folder (ending in a separator) for temporary files; empty stands for the user's
        /// temporary folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ImportTemporaryFolder
        {
            get { return FolderOrDefault((string)this["ImportTemporaryFolder"], Path.GetTempPath()); }
            set { this["ImportTemporaryFolder"] = value; }
        }

        /// <summary>
        /// The filter modes of single albums, one "name|album=mode" line each.
        /// </summary>
        [UserScopedSetting]
        public StringCollection AlbumFilterModes
        {
            // Starts as null because there is no default; SetAlbumFilterMode creates the
            // collection the first time a mode is stored.
            get { return (StringCollection)this["AlbumFilterModes"]; }
            set { this["AlbumFilterModes"] = value; }
        }

        /// <summary>
        /// The filter mode stored for an album under the name; All when none is stored.
        /// </summary>
        public MovieAndTVShowFilterModes GetAlbumFilterMode(string name, string albumKey)
        {
            // For name "Movies" and albumKey "42" the prefix is "Movies|42=", and a stored line
            // "Movies|42=All" gives the text "All" after the prefix.
            string prefix = name + "|" + albumKey + "=";
            // StringCollection is not generic, so Cast<string> is needed before LINQ can be used;
            // the ?. makes a null collection give a null line. The ordinal StartsWith takes the
            // first line that begins with the prefix.
            string line = AlbumFilterModes?.Cast<string>().FirstOrDefault(l => l.StartsWith(prefix, StringComparison.Ordinal));
            MovieAndTVShowFilterModes mode;
            // When no line matches, or the text after the prefix does not parse as a member name,
            // the method falls through to All.
            if (line != null && Enum.TryParse(line.Substring(prefix.Length), out mode))
            {
                return mode;
            }
            return MovieAndTVShowFilterModes.All;
        }

        /// <summary>
        /// Stores the filter mode for an album under the name; false when it was already stored.
        /// </summary>
        public bool SetAlbumFilterMode(string name, string albumKey, MovieAndTVShowFilterModes mode)
        {
            // Get reports All when no line is stored, so setting All for an album with no line
            // returns false and writes nothing.
            if (GetAlbumFilterMode(name, albumKey) == mode)
            {
                return false;
            }
            string prefix = name + "|" + albumKey + "=";
            // When the collection has never been stored it is created here, and the assignment
            // below then makes it part of the settings.
            var lines = AlbumFilterModes ?? new StringCollection();
            string old = lines.Cast<string>().FirstOrDefault(l => l.StartsWith(prefix, StringComparison.Ordinal));
            if (old != null)
            {
                // Removing the old line before adding the new one keeps at most one line per
                // prefix, as long as every write goes through this method.
                lines.Remove(old);
            }
            // The mode is appended through the enum's ToString, which gives the member name, and
            // Enum.TryParse in GetAlbumFilterMode reads that name back.
            lines.Add(prefix + mode);
            // Storing the collection back through the property is what makes a newly created
            // collection part of the settings; for an existing collection it stores the same
            // instance again.
            AlbumFilterModes = lines;
            return true;
        }

        /// <summary>
        /// Returns defaultFolder when folder is null or empty, and in both cases makes sure the
        /// result ends in exactly one platform separator.
        /// </summary>
        private static string FolderOrDefault(string folder, string defaultFolder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                folder = defaultFolder;
            }
            // On Windows "C:\Pics" becomes "C:\Pics\", while "D:\Out\" is returned unchanged
            // because the ordinal EndsWith finds its trailing backslash.
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? folder : folder + Path.DirectorySeparatorChar;
        }
    }
}
