/*
 * Picks the AssetFormat for a movie setting from three tests: PAL or NTSC, the aspect ratio, and
 * whether the resolution counts as HD.
 */
using SelleVan.Common;
using SelleVan.MovieOption.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The asset format (TV standard, aspect, SD/HD) that fits a movie's settings.
    /// </summary>
    internal static class FormatConverter
    {
        public static AssetFormat ConvertToAssetFormat(IMovieSetting setting)
        {
            // A missing setting, aspect ratio or resolution gives Unknown.
            if (setting == null || setting.AspectRatio == null || setting.Resolution == null)
            {
                return AssetFormat.Unknown;
            }
            // A missing sample format counts as NTSC.
            bool isPal = setting.SampleFormat != null && setting.SampleFormat.IsPAL;
            // HD when taller than 576 or wider than 1024: 1280x720 is HD, 720x576 is SD.
            bool isHd = setting.Resolution.Height > 576 || setting.Resolution.Width > 1024;
            // 9:16 always maps to an HD format, and 4:3 never does, because both are checked
            // before isHd.
            if (setting.AspectRatio.Is9x16)
            {
                return isPal ? AssetFormat.PAL_9X16_HD : AssetFormat.NTSC_9X16_HD;
            }
            if (setting.AspectRatio.Is4x3)
            {
                return isPal ? AssetFormat.PAL_4X3 : AssetFormat.NTSC_4X3;
            }
            if (isHd)
            {
                return isPal ? AssetFormat.PAL_16X9_HD : AssetFormat.NTSC_16X9_HD;
            }
            return isPal ? AssetFormat.PAL_16X9_SD : AssetFormat.NTSC_16X9_SD;
        }
    }
}
