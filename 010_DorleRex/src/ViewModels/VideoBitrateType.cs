/*
 * Bitrate choices for video output, each paired with a localizable description key; Original is
 * the zero default.
 */
using DorleRex.Helper;

namespace DorleRex.ViewModels
{
    public enum VideoBitrateType
    {
        [LocalizableDescription("IDS_ORIGINAL")]
        Original,
        [LocalizableDescription("IDS_LOW")]
        Low,
        [LocalizableDescription("IDS_MEDIUM")]
        Medium,
        [LocalizableDescription("IDS_HIGH")]
        High
    }
}
