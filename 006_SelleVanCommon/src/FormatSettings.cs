/*
 * Static conversions between the app's format enums and other representations: a pass-through
 * bitrate, a set of format flags mapped to one asset format, and an aspect ratio turned into an
 * integer Size.
 */
using System;
using System.Xml.Serialization;

namespace SelleVan.Common
{
    public static class FormatSettings
    {
        public static Int32 ConvertFromNeBitrate(Int32 bitrate)
        {
            return bitrate;
        }

        /// <summary>
        /// The flags must match one listed combination exactly: without IsNTSC the result is PAL,
        /// without IsSD it is HD, and without Is4X3 or Is9X16 it is 16x9. For example,
        /// Init|IsSD|IsNTSC gives NTSC_16X9_SD, and any combination not listed gives Unknown.
        /// </summary>
        public static AssetFormat ConvertFromVideoFormatFactor(AssetFormatFactor factors)
        {
            switch (factors)
            {
                case AssetFormatFactor.Init | AssetFormatFactor.IsNTSC | AssetFormatFactor.Is4X3:
                    return AssetFormat.NTSC_4X3;
                case AssetFormatFactor.Init | AssetFormatFactor.IsSD | AssetFormatFactor.IsNTSC:
                    return AssetFormat.NTSC_16X9_SD;
                case AssetFormatFactor.Init | AssetFormatFactor.IsNTSC:
                    return AssetFormat.NTSC_16X9_HD;
                case AssetFormatFactor.Init | AssetFormatFactor.IsNTSC | AssetFormatFactor.Is9X16:
                    return AssetFormat.NTSC_9X16_HD;
                case AssetFormatFactor.Init | AssetFormatFactor.Is9X16:
                    return AssetFormat.PAL_9X16_HD;
                case AssetFormatFactor.Init | AssetFormatFactor.Is4X3:
                    return AssetFormat.PAL_4X3;
                case AssetFormatFactor.Init | AssetFormatFactor.IsSD:
                    return AssetFormat.PAL_16X9_SD;                
                case AssetFormatFactor.Init:
                    return AssetFormat.PAL_16X9_HD;
                default:
                    return AssetFormat.Unknown;
            }
        }

        /// <summary>
        /// 2.21:1 is returned as 221x100 so that both sides stay integers; any other value, such as
        /// AR_2_1 or Custom, gives an empty 0x0 size.
        /// </summary>
        public static System.Drawing.Size ConvertAspectRatioToSize(AspectRatio ratio)
        {
            switch (ratio)
            {
                case AspectRatio.AR_4_3:
                    return new System.Drawing.Size(4, 3);         
                case AspectRatio.AR_16_9:
                    return new System.Drawing.Size(16, 9);
                case AspectRatio.AR_221x100:
                    return new System.Drawing.Size(221,100);
                case AspectRatio.AR_9_16:
                    return new System.Drawing.Size(9,16);
                default:
                     return new System.Drawing.Size(0, 0);    
            }
        }
    }
}
