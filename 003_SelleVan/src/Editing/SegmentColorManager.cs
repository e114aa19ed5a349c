/*
 * Supplies the colors and border width for segment masks. It holds eleven fill colors at one fixed
 * translucency and eleven opaque border colors with the same RGB values in the same order, so one
 * index gives a matching pair. Each palette is built on its first request and kept in a static
 * field, and Color_to_Uint packs a Color into the 32-bit ARGB value that the engine mask
 * properties take.
 */
namespace SelleVan.Editing
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using SelleVan.Common;

    public class SegmentColorManager
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private SegmentColorManager()
        {
        }

        private static IList<Color> _maskColors = null;
        private static IList<Color> _borderColors = null;

        /// <summary>
        /// Packs alpha into the top byte, then red, green and blue; A=77, R=255, G=59, B=48 gives
        /// 0x4DFF3B30. With alpha 128 or more the shifted int is negative, and the cast to uint
        /// keeps its bit pattern when arithmetic is unchecked, which is the default.
        /// </summary>
        public static uint Color_to_Uint(Color color)
        {
            return (uint)((color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B));
        }

        public static Color GetMaskColor(int index)
        {
            if (_maskColors == null)
            {
                // 77 of 255 is about 30% opacity.
                byte alpha = 77;

                _maskColors = new List<Color>();
                _maskColors.Add(Color.FromArgb(alpha, 255, 59, 48));
                _maskColors.Add(Color.FromArgb(alpha, 255, 149, 0));
                _maskColors.Add(Color.FromArgb(alpha, 255, 204, 0));
                _maskColors.Add(Color.FromArgb(alpha, 40, 205, 65));
                _maskColors.Add(Color.FromArgb(alpha, 0, 199, 190));
                _maskColors.Add(Color.FromArgb(alpha, 89, 173, 196));
                _maskColors.Add(Color.FromArgb(alpha, 85, 190, 240));
                _maskColors.Add(Color.FromArgb(alpha, 0, 122, 255));
                _maskColors.Add(Color.FromArgb(alpha, 88, 86, 214));
                _maskColors.Add(Color.FromArgb(alpha, 175, 82, 222));
                _maskColors.Add(Color.FromArgb(alpha, 255, 45, 167));
            }

            // Wraps with modulo, so index 13 gives 13 % 11 = 2, the third color. A negative index
            // gives a negative remainder, which the list indexer rejects, so callers must pass
            // zero or more.
            return _maskColors[index % _maskColors.Count];
        }

        public static Color GetBorderColor(int index)
        {
            if (_borderColors == null)
            {
                _borderColors = new List<Color>();
                _borderColors.Add(Color.FromArgb(255, 255, 59, 48));
                _borderColors.Add(Color.FromArgb(255, 255, 149, 0));
                _borderColors.Add(Color.FromArgb(255, 255, 204, 0));
                _borderColors.Add(Color.FromArgb(255, 40, 205, 65));
                _borderColors.Add(Color.FromArgb(255, 0, 199, 190));
                _borderColors.Add(Color.FromArgb(255, 89, 173, 196));
                _borderColors.Add(Color.FromArgb(255, 85, 190, 240));
                _borderColors.Add(Color.FromArgb(255, 0, 122, 255));
                _borderColors.Add(Color.FromArgb(255, 88, 86, 214));
                _borderColors.Add(Color.FromArgb(255, 175, 82, 222));
                _borderColors.Add(Color.FromArgb(255, 255, 45, 167));
            }

            return _borderColors[index % _borderColors.Count];
        }

        /// <summary>
        /// Scales the border with the longer side of the timeline frame: under 720 gives 1, 720 to
        /// 1079 gives 2, 1080 to 1919 gives 3, and 1920 or more gives 6. A 1920x1080 timeline has a
        /// longer side of 1920 and gets 6.
        /// </summary>
        public static int GetBorderWidth()
        {
            uint width = EditingSolution.TrackerOption.timeline.width;
            uint height = EditingSolution.TrackerOption.timeline.height;
            uint larger = width > height ? width : height;
            int border_width = 2;

            if (larger < 720)
            {
                border_width = 1;
            }
            else if (larger >= 720 && larger < 1080)
            {
                border_width = 2;
            }
            else if (larger >= 1080 && larger < 1920)
            {
                border_width = 3;
            }
            else
            {
                border_width = 6;
            }

            return border_width;
        }
    }
}
