/*
 * Enumerations shared across the duplicate finder: sort keys and direction, display layout, media
 * kinds, store listings, and image metadata for flash and metering modes. Members of FlashModeType
 * and MeteringModeType carry LocalizableDescription keys, while EllemexStores carries plain
 * Description text. KeepDuplicateType, declared with the option tabs, follows the same attribute
 * pattern.
 */
using Ellemex.Duplicate.Helper;
using System.ComponentModel;

namespace Ellemex.Duplicate
{
    public enum SortType
    {
        /// <summary>
        /// Explicit numbers keep each member's integer value fixed if the members are reordered.
        /// </summary>
        Name = 0,
        FilePath = 1,
        Resolution = 2,
        Size = 3,
        DateCreated = 4,
        DateModified = 5,
    }

    /// <summary>
    /// Because this type lives in Ellemex.Duplicate, code in that namespace resolves
    /// ListSortDirection to it rather than to the System.ComponentModel.ListSortDirection imported
    /// above.
    /// </summary>
    public enum ListSortDirection
    {
        Ascending = 0,
        Descending = 1,
    }

    public enum DisplayType
    {
        Thumbnail = 0,
        List = 1,
    }

    public enum FileType
    {
        /// <summary>
        /// Values are sequential, one per media kind; ScanFileType uses bit values instead.
        /// </summary>
        Image = 0,
        Audio = 1,
        Video = 2
    }

    public enum ScanFileType
    {
        /// <summary>
        /// Values are distinct powers of two, so several kinds can be combined with bitwise OR, for
        /// example Image | Video = 5. None = 0 means no kind is selected.
        /// </summary>
        None = 0,
        Image = 1,
        Audio = 2,
        Video = 4,
    }

    public enum EllemexStores
    {
        [Description("Ellemex on the App Store")]
        AppStore = 0,
        [Description("Ellemex on the Mac App Store")]
        MacAppStore = 1,
        [Description("Ellemex on Google Play")]
        GooglePlay =2,
        [Description("Ellemex on Microsoft Store")]
        MicrosoftStore = 3,
        [Description("Ellemex on Amazon")]
        Amazon = 4,
        [Description("Ellemex on Steam")]
        Steam = 5,
        [Description("Ellemex Hardware")]
        Hardware = 6,
    }
    
    public enum FlashModeType
    {
        /// <summary>
        /// Values are sparse, so casting a raw number that is not listed gives an unnamed value
        /// with no description attribute. Unknown is 255.
        /// </summary>
        [LocalizableDescription("IDS_NO_FLASH")]
        NoFlash = 0,
        [LocalizableDescription("IDS_FLASH")]
        Fired = 1,
        [LocalizableDescription("IDS_FLASH_NO_STROBE")]
        FlashNoStrobe = 5,
        [LocalizableDescription("IDS_FLASH_STROBE")]
        FlashStrobe = 7,
        [LocalizableDescription("IDS_FLASH_COMPULSORY")]
        FiredCompulsory = 9,
        [LocalizableDescription("IDS_FLASH_COMPULSORY_NO_STROBE")]
        FiredCompulsoryNoStrobe = 13,
        [LocalizableDescription("IDS_FLASH_COMPULSORY_STROBE")]
        FiredCompulsoryStrobe = 15,
        [LocalizableDescription("IDS_NO_FLASH_COMPULSORY")]
        NoFlashCompulsory = 16,
        [LocalizableDescription("IDS_NO_FLASH_AUTO")]
        NoFlashAuto = 24,
        [LocalizableDescription("IDS_FLASH_AUTO")]
        FiredAuto = 25,
        [LocalizableDescription("IDS_FLASH_AUTO_NO_STROBE")]
        FiredAutoNoStrobe = 29,
        [LocalizableDescription("IDS_FLASH_AUTO_STROBE")]
        FiredAutoStrobe = 31,
        [LocalizableDescription("IDS_NO_FLASH__FUNCTION")]
        NoFlashFunction = 32,
        [LocalizableDescription("IDS_FLASH_REDEYE")]
        FlashEye = 65,
        [LocalizableDescription("IDS_FLASH_REDEYE_NO_STROBE")]
        FiredRedEyeNoStrobe = 69,
        [LocalizableDescription("IDS_FLASH_REDEYE_STROBE")]
        FiredRedEyeStrobe = 71,
        [LocalizableDescription("IDS_FLASH_COMPULSORY_REDEYE")]
        FiredCompulsoryRedEye = 73,
        [LocalizableDescription("IDS_FLASH_COMPULSORY_REDEYE_NO_STROBE")]
        FiredCompulsoryRedEyeNoStrobe = 77,
        [LocalizableDescription("IDS_FLASH_COMPULSORY_REDEYE_STROBE")]
        FiredCompulsoryRedEyeStrobe = 79,
        [LocalizableDescription("IDS_FLASH_AUTO_REDEYE")]
        FiredAutoRedEye = 89,
        [LocalizableDescription("IDS_FLASH_AUTO_NO_STROBE_REDEYE")]
        FiredAutoRedEyeNoStrobe = 93,
        [LocalizableDescription("IDS_FLASH_AUTO_STROBE_REDEYE")]
        FiredAutoRedEyeStrobe = 95,
        [LocalizableDescription("IDS_METERING_MODE_UNKNOWN")]
        Unknown = 255
    }

    public enum MeteringModeType
    {
        /// <summary>
        /// Values are contiguous from 0, so Unknown is the default value of an uninitialised field
        /// of this type.
        /// </summary>
        [LocalizableDescription("IDS_METERING_MODE_UNKNOWN")]
        Unknown = 0,
        [LocalizableDescription("IDS_METERING_MODE_AVERAGE")]
        Average = 1,
        [LocalizableDescription("IDS_METERING_MODE_CENTER_WEIGHTED_AVERAGE")]
        CenterWeightedAverage = 2,
        [LocalizableDescription("IDS_METERING_MODE_SPOT")]
        Spot = 3,
        [LocalizableDescription("IDS_METERING_MODE_MULTI_SPOT")]
        MultiSpot = 4,
        [LocalizableDescription("IDS_METERING_MODE_PATTERN")]
        Pattern = 5,
        [LocalizableDescription("IDS_METERING_MODE_PARTIAL")]
        Partial = 6,
    }

    public enum GeoClass
    {
        /// <summary>
        /// Members are declared out of numeric order: Region (14) is lower than Nation (16), so
        /// sorting by value puts Region first.
        /// </summary>
        None = 0,
        Nation = 16,
        Region = 14,
    }
}
