/*
 * Converts output options between enum values and concrete numbers: resolutions to and from pixel
 * sizes, sample rates to and from hertz, and frame rates to and from frames per second. Resolution
 * conversion depends on the video mode. The enum names give PAL sizes, and in NTSC mode the
 * standard-definition heights are scaled by 240/288 on the way out and by 288/240 on the way back.
 * Sizes are matched by building an enum member name from the numbers. Unmatched inputs fall back
 * to a 1 by 1 size, Res_Automatic, SampleRate_Unknown, 48000 Hz or 29.97 fps, depending on the
 * method.
 */
using System;
using System.Drawing;

namespace SelleVan.Common
{
    public static class TitleOptionConverter
    {
        #region Resolution helper methods

        public static Size ResolutionToSize(OptionsResolution resolution)
        {
            // The overloads without a video mode assume PAL, where enum sizes are used unchanged.
            return ResolutionToSize(resolution, OptionsVideoMode.VideoMode_PAL);
        }

        public static Size ResolutionToSize(OptionsResolution resolution, OptionsVideoMode videoMode)
        {
            Size size;

            switch (resolution)
            {
                case OptionsResolution.Res_1280_1080:
                    size = new Size(1280, 1080);
                    break;

                case OptionsResolution.Res_1280_720:
                    size = new Size(1280, 720);
                    break;

                case OptionsResolution.Res_1440_1080:
                    size = new Size(1440, 1080);
                    break;

                case OptionsResolution.Res_1920_1080:
                    size = new Size(1920, 1080);
                    break;

                case OptionsResolution.Res_352_288:
                    size = new Size(352, 288);
                    break;

                case OptionsResolution.Res_352_576:
                    size = new Size(352, 576);
                    break;

                case OptionsResolution.Res_480_576:
                    size = new Size(480, 576);
                    break;

                case OptionsResolution.Res_544_576:
                    size = new Size(544, 576);
                    break;

                case OptionsResolution.Res_704_576:
                    size = new Size(704, 576);
                    break;

                case OptionsResolution.Res_720_576:
                    size = new Size(720, 576);
                    break;

                case OptionsResolution.Res_960_1080:
                    size = new Size(960, 1080);
                    break;

                default:
                    // Any value without a case, such as Res_Automatic, yields a 1 by 1 size.
                    size = new Size(1, 1);
                    break;
            }

            if (videoMode == OptionsVideoMode.VideoMode_NTSC)
            {
                // Only the 288- and 576-line sizes are scaled; the HD sizes are the same in both
                // modes.
                if (resolution == OptionsResolution.Res_352_288 || resolution == OptionsResolution.Res_352_576 ||
                    resolution == OptionsResolution.Res_480_576 || resolution == OptionsResolution.Res_544_576 ||
                    resolution == OptionsResolution.Res_704_576 || resolution == OptionsResolution.Res_720_576)
                {
                    // Multiplying before dividing keeps the integer result exact here: 576 becomes
                    // 480 and 288 becomes 240, so 720x576 becomes 720x480 in NTSC.
                    size.Height = size.Height * 240 / 288;
                }
            }

            return size;
        }

        public static OptionsResolution SizeToResolution(Size size)
        {
            return SizeToResolution(size.Width, size.Height);
        }

        public static OptionsResolution SizeToResolution(Size size, OptionsVideoMode videoMode)
        {
            return SizeToResolution(size.Width, size.Height, videoMode);
        }

        public static OptionsResolution SizeToResolution(int width, int height)
        {
            return SizeToResolution(width, height, OptionsVideoMode.VideoMode_PAL);
        }

        public static OptionsResolution SizeToResolution(int width, int height, OptionsVideoMode videoMode)
        {
            // Enum.IsDefined with a string looks for a member of exactly that name, so 1920 by
            // 1080 matches Res_1920_1080.
            string enumValueName = string.Format("Res_{0}_{1}", width, height);

            if (Enum.IsDefined(typeof(OptionsResolution), enumValueName))
            {
                return (OptionsResolution)Enum.Parse(typeof(OptionsResolution), enumValueName);
            }

            // The exact name is tried first even in NTSC mode, so a size with a PAL height still
            // resolves. Otherwise the height is mapped back: 720x480 gives 480*288/240 = 576 and
            // so Res_720_576.
            if (videoMode == OptionsVideoMode.VideoMode_NTSC)
            {
                enumValueName = string.Format("Res_{0}_{1}", width, height * 288 / 240);

                if (Enum.IsDefined(typeof(OptionsResolution), enumValueName))
                {
                    return (OptionsResolution)Enum.Parse(typeof(OptionsResolution), enumValueName);
                }
            }

            // Any size with no matching member name ends here.
            return OptionsResolution.Res_Automatic;
        }

        /// <summary>
        /// Any other value, including SampleRate_Unknown, falls back to 48000 Hz.
        /// </summary>
        public static int SampleRateToInt(OptionsSampleRate sampleRate)
        {
            switch (sampleRate)
            {
                case OptionsSampleRate.SampleRate_32:
                    return 32000;

                case OptionsSampleRate.SampleRate_44:
                    return 44100;

                case OptionsSampleRate.SampleRate_48:
                    return 48000;

                default:
                    return 48000;
            }
        }

        /// <summary>
        /// Only the exact listed rates match; 22050, for example, gives SampleRate_Unknown.
        /// </summary>
        public static OptionsSampleRate IntToSampleRate(int value)
        {
            switch (value)
            {
                case 32000:
                    return OptionsSampleRate.SampleRate_32;


                case 44100:
                    return OptionsSampleRate.SampleRate_44;


                case 48000:
                    return OptionsSampleRate.SampleRate_48;

                default:
                    return OptionsSampleRate.SampleRate_Unknown;
            }


        }


        /// <summary>
        /// Returns the nominal rate; any enum value without a case gives 29.97.
        /// </summary>
        public static double FrameRateToDouble(OptionsFrameRate fps)
        {
            switch (fps)
            {
                case OptionsFrameRate.FrameRate_23_976:
                    return 23.976;
                case OptionsFrameRate.FrameRate_24:
                    return 24.0;
                case OptionsFrameRate.FrameRate_25:
                    return 25.0;
                case OptionsFrameRate.FrameRate_29_97:
                    return 29.970;
                case OptionsFrameRate.FrameRate_50:
                    return 50.0;
                case OptionsFrameRate.FrameRate_59_94:
                    return 59.94;
                default:
                    return 29.97;
            }
        }

        /// <summary>
        /// Example: 30000/1001 = 29.97003 rounds to 29.97, and 60000/1001 rounds to 59.94. A value
        /// such as 30.0 matches nothing and falls back to FrameRate_29_97.
        /// </summary>
        public static OptionsFrameRate DoubleToFrameRate(double value)
        {
            // Compares after rounding to two decimals, so 23.976 (and 24000/1001) rounds to 23.98.
            if (Math.Round(value, 2) == 23.98)
            {
                return OptionsFrameRate.FrameRate_23_976;
            }
            else if (Math.Round(value, 2) == 24.00)
            {
                return OptionsFrameRate.FrameRate_24;
            }
            else if (Math.Round(value, 2) == 25.00)
            {
                return OptionsFrameRate.FrameRate_25;
            }
            else if (Math.Round(value, 2) == 29.97)
            {
                return OptionsFrameRate.FrameRate_29_97;
            }
            else if (Math.Round(value, 2) == 50.00)
            {
                return OptionsFrameRate.FrameRate_50;
            }
            else if (Math.Round(value, 2) == 59.94)
            {
                return OptionsFrameRate.FrameRate_59_94;
            }
            else
            {
                return OptionsFrameRate.FrameRate_29_97;
            }
        }

        #endregion
    }
}
