/*
 * Time windows for recent-movie smart albums, ranging from the last month to the last two years,
 * each with a display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum RecentlyMovieSmartAlbumFilter
    {
        [LocalizableDescription("IDS_LAST_MONTH")]
        LastMonth,
        [LocalizableDescription("IDS_LAST_TWO_MONTHS")]
        Last2Months,
        [LocalizableDescription("IDS_LAST_SIX_MONTHS")]
        Last6Months,
        [LocalizableDescription("IDS_LAST_YEAR")]
        LastYear,
        [LocalizableDescription("IDS_LAST_TWO_YEARS")]
        Last2Years,
    }
}
