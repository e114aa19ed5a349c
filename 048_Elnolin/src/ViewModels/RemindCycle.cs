/*
 * Reminder intervals; None has no display key, unlike the one-, two- and four-week cycles.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum RemindCycle
    {
        None,
        [LocalizableDescription("IDS_ONE_WEEK")]
        OneWeek,
        [LocalizableDescription("IDS_TWO_WEEKS")]
        TwoWeeks,
        [LocalizableDescription("IDS_FOUR_WEEKS")]
        FourWeeks,
    }
}
