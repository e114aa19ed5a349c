/*
 * Lists the ways media items can be grouped, each with a fixed int from 0 to 15. Every member
 * except Undefined and Files carries a LocalizableDescription resource key for its display text.
 * Files is an alias of Folder, so both are the value 2 and compare equal, and Enum.ToString on
 * that value may return either name.
 */
using Elnolin.EllemexLocalize;

namespace Elnolin.Sdk.Helper
{
    public enum MediaItemGroupingMode
    {
        Undefined = 0,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_EVENT")]
        Event = 1,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_FOLDER")]
        Folder = 2,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_ARTIST")]
        Artist = 3,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_TITLE")]
        Title = 4,
        /// <summary>
        /// FileName reuses the TITLE key, so it shows the same text as Title although the values
        /// differ (5 against 4).
        /// </summary>
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_TITLE")]
        FileName = 5,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_DURATION")]
        Duration = 6,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_ALBUM")]
        Album = 7,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_YEAR")]
        Year = 8,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_MONTH")]
        Month = 9,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_DAY")]
        Day = 10,
        /// <summary>
        /// DayAscending reuses the DAY key, so the values 11 and 10 share one display text.
        /// </summary>
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_DAY")]
        DayAscending = 11,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_SIZE")]
        Size = 12,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_RECENT")]
        Recent = 13,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_GENRE")]
        Genre = 14,
        [LocalizableDescription("IDS_MEDIAITEM_GROUPBY_PRODUCTION_YEAR")]
        ProductionYear = 15,
        /// <summary>
        /// The files of a device by their folder (the device views' one grouping).
        /// </summary>
        Files = Folder,
    }
}
