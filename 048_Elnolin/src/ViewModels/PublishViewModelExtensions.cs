/*
 * Maps a publish video mode to the TV-format enum: PAL when IsPal() is true, otherwise NTSC.
 */
using NeTargetSettingsLib;
using Elnolin.Sdk.Localizations;

namespace Elnolin.ViewModels
{
    public static class PublishViewModelExtensions
    {
        public static ELLEMEX_TV_FORMAT ToEllemexTVFormat(this PublishVideoMode self)
        {
            if (self.IsPal() == false) return ELLEMEX_TV_FORMAT.ELLEMEX_TV_NTSC;
            return ELLEMEX_TV_FORMAT.ELLEMEX_TV_PAL;
        }
    }
}
