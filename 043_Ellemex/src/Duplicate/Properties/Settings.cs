using System.Configuration;

namespace Ellemex.Duplicate.Properties
{
    /// <summary>
    /// User settings of the duplicate finder: warnings shown, scan and view choices, analytics client.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowAllFileRemoveMessageDialog
        {
            get { return (bool)this["IsShowAllFileRemoveMessageDialog"]; }
            set { this["IsShowAllFileRemoveMessageDialog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowGoBackHomeViewWarning
        {
            get { return (bool)this["IsShowGoBackHomeViewWarning"]; }
            set { this["IsShowGoBackHomeViewWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSaveLogFile
        {
            get { return (bool)this["IsSaveLogFile"]; }
            set { this["IsSaveLogFile"] = value; }
        }

        /// <summary>The scan's file types, as the HomeView's ScanFileType flags.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ScanFileType
        {
            get { return (int)this["ScanFileType"]; }
            set { this["ScanFileType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowRemoveSubFolderDialogWarning
        {
            get { return (bool)this["IsShowRemoveSubFolderDialogWarning"]; }
            set { this["IsShowRemoveSubFolderDialogWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowAddSubFolderDialogWarning
        {
            get { return (bool)this["IsShowAddSubFolderDialogWarning"]; }
            set { this["IsShowAddSubFolderDialogWarning"] = value; }
        }

        /// <summary>A KeepDuplicateType name (Earliest, Latest); empty keeps none automatically.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SelectedKeepDuplicateType
        {
            get { return (string)this["SelectedKeepDuplicateType"]; }
            set { this["SelectedKeepDuplicateType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPermanentlyDelete
        {
            get { return (bool)this["IsPermanentlyDelete"]; }
            set { this["IsPermanentlyDelete"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsIgnoreImages
        {
            get { return (bool)this["IsIgnoreImages"]; }
            set { this["IsIgnoreImages"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GALastDataCollectTime
        {
            get { return (string)this["GALastDataCollectTime"]; }
            set { this["GALastDataCollectTime"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowNetworkDrives
        {
            get { return (bool)this["IsShowNetworkDrives"]; }
            set { this["IsShowNetworkDrives"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsShowNetwork
        {
            get { return (bool)this["IsShowNetwork"]; }
            set { this["IsShowNetwork"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowHiddenMessages
        {
            get { return (bool)this["IsShowHiddenMessages"]; }
            set { this["IsShowHiddenMessages"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowBalloonTip
        {
            get { return (bool)this["IsShowBalloonTip"]; }
            set { this["IsShowBalloonTip"] = value; }
        }

        /// <summary>Images smaller than this many KB are ignored while IsIgnoreImages is set.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int IgnoreMinImageSize
        {
            get { return (int)this["IgnoreMinImageSize"]; }
            set { this["IgnoreMinImageSize"] = value; }
        }

        /// <summary>The thumbnail size last chosen; 0 leaves the views at their initial size.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ThumbnailSize
        {
            get { return (int)this["ThumbnailSize"]; }
            set { this["ThumbnailSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowClosingMainWindow
        {
            get { return (bool)this["IsShowClosingMainWindow"]; }
            set { this["IsShowClosingMainWindow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowCancelSimilarWarning
        {
            get { return (bool)this["IsShowCancelSimilarWarning"]; }
            set { this["IsShowCancelSimilarWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowAddSameFolderDialogWarning
        {
            get { return (bool)this["IsShowAddSameFolderDialogWarning"]; }
            set { this["IsShowAddSameFolderDialogWarning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TemporaryFolder
        {
            get { return (string)this["TemporaryFolder"]; }
            set { this["TemporaryFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float PopUpSettingSimilarityWithDate
        {
            get { return (float)this["PopUpSettingSimilarityWithDate"]; }
            set { this["PopUpSettingSimilarityWithDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastViewMode
        {
            get { return (string)this["LastViewMode"]; }
            set { this["LastViewMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastSimilarSubViewMode
        {
            get { return (string)this["LastSimilarSubViewMode"]; }
            set { this["LastSimilarSubViewMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsSettingUpgraded
        {
            get { return (bool)this["IsSettingUpgraded"]; }
            set { this["IsSettingUpgraded"] = value; }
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
        public float TimeInterval
        {
            get { return (float)this["TimeInterval"]; }
            set { this["TimeInterval"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float PopUpSettingSimilarityWithoutDate
        {
            get { return (float)this["PopUpSettingSimilarityWithoutDate"]; }
            set { this["PopUpSettingSimilarityWithoutDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float PopUpSettingSimilarityWithDistance
        {
            get { return (float)this["PopUpSettingSimilarityWithDistance"]; }
            set { this["PopUpSettingSimilarityWithDistance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowTypeSelectionBallonTip
        {
            get { return (bool)this["IsShowTypeSelectionBallonTip"]; }
            set { this["IsShowTypeSelectionBallonTip"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowCancelDialogScanning
        {
            get { return (bool)this["IsShowCancelDialogScanning"]; }
            set { this["IsShowCancelDialogScanning"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int GASessionCount
        {
            get { return (int)this["GASessionCount"]; }
            set { this["GASessionCount"] = value; }
        }
    }
}
