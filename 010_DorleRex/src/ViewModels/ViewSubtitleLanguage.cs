/*
 * Which subtitle text to show: original plus translation, original only, or translation only,
 * numbered 0 to 2 with localizable description keys.
 */
using DorleRex.Helper;

namespace DorleRex.ViewModels
{
    public enum ViewSubtitleLanguage
    {
        [LocalizableDescription("IDS_SUBTITLE_TRANSLATION")]
        SubtitleAndTranslate = 0,

        [LocalizableDescription("IDS_SUBTITLE_ONLY")]
        Subtitle = 1,

        [LocalizableDescription("IDS_TRANSLATION_ONLY")]
        TranslateOnly = 2,

    }
}
