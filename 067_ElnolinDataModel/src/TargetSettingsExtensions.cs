/*
 * Converts between library settings values and this model's types: aspect ratios both ways, TV
 * format to frame duration, resolution to a size, and project type to an HD flag.
 */
using System.Windows;
using NEE;
using NeTargetSettingsLib;

namespace Elnolin.DataModel
{
  public static class TargetSettingsExtensions
  {
    public static TLAspectRatio ToTLAspectRatio(this AspectRatio self)
    {
      // Casting to double avoids integer division: 16:9 gives about 1.78 and maps to 16:9, while
      // 4:3 (1.33) and 3:2 (1.5) fall below 1.55 and map to 4:3.
      double ratio = (double)self.picAspectRatioX / (double)self.picAspectRatioY;
      return (ratio >= 1.55) ? TLAspectRatio.cAspectRatio16to9 : TLAspectRatio.cAspectRatio4to3;
    }
    public static AspectRatio ToTargetSettings(this TLAspectRatio self)
    {
      switch (self)
      {
        case TLAspectRatio.cAspectRatio4to3:
          return new AspectRatio() {picAspectRatioX = 4, picAspectRatioY = 3};

        case TLAspectRatio.cAspectRatio16to9:
          return new AspectRatio() {picAspectRatioX = 16, picAspectRatioY = 9};
      }
      // Any value other than the two handled above falls back to 4:3.
      return new AspectRatio() {picAspectRatioX = 4, picAspectRatioY = 3};
    }

    public static bool IsEqual(this AspectRatio self, AspectRatio other)
    {
      return
        self.picAspectRatioX == other.picAspectRatioX
        && self.picAspectRatioY == other.picAspectRatioY;
    }

    public static FrameDuration ToFrameDuration(this ELLEMEX_TV_FORMAT self)
    {
      // Only PAL gives 25 fps; every other format maps to 29.97 fps.
      return self == ELLEMEX_TV_FORMAT.cEllemexTvFormatPAL ? FrameDuration.Fps25 : FrameDuration.Fps29DPoint97;
    }
    
    public static Size ToSize(this VideoResolution self)
    {
      return new Size(self.width, self.height);
    }

    /// <summary>
    /// Project types not listed below count as not HD.
    /// </summary>
    public static bool IsHD(this ELLEMEX_PROJECT self)
    {
      switch (self)
      {
        case ELLEMEX_PROJECT.CMN_PROJECT_HDDVD:
        case ELLEMEX_PROJECT.CMN_PROJECT_BLURAY:
        case ELLEMEX_PROJECT.CMN_PROJECT_MPEG4_ONLY:
        case ELLEMEX_PROJECT.CMN_PROJECT_AVCHD:
        case ELLEMEX_PROJECT.CMN_PROJECT_HDMOVIE:
        case ELLEMEX_PROJECT.CMN_PROJECT_HDMOVIE_DLNA:
        case ELLEMEX_PROJECT.CMN_PROJECT_HDMOVIE_DLNA_ONLY:
          return true;
      }
      return false;
    }
  }
}
