/*
 * Background music choices for a slideshow, each tied through LocalizableDescription to a
 * localization key for its display text.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum BackgroundMusic
    {
        [LocalizableDescription("IDS_SLIDESHOW_USE_THEME_MUSIC")]
        ThemeMusic,
        [LocalizableDescription("IDS_SLIDESHOW_USE_OWN_MUSIC")]
        OwnMusic,
        [LocalizableDescription("IDS_SLIDESHOW_USE_NO_MUSIC")]
        NoMusic,
    }
}
