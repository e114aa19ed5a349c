/*
 * Date groupings for recent smart albums, ranging from today to the last four weeks, each with a
 * display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum RecentlySmartAlbumGroupingMode
    {
        [LocalizableDescription("IDS_TODAY")]
        Today,
        [LocalizableDescription("IDS_YESTERDAY")]
        Yesterday,
        [LocalizableDescription("IDS_LAST_WEEK")]
        LastWeek,
        [LocalizableDescription("IDS_LAST_TWO_WEEKS")]
        Last2Weeks,
        [LocalizableDescription("IDS_LAST_FOUR_WEEKS")]
        Last4Weeks,
    }
}
