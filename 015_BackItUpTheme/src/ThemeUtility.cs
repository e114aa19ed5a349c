using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using BackItUp.Theme.Converters;
using BackItUp.Theme.CustomControl;
using BackItUp.NLogger;
using Utilities;
using Utilities.Common;

namespace BackItUp.Theme
{
    public static class ThemeUtility
    {

        /// <summary>
        /// This function adds ... in between to given path.
        /// </summary>
        /// <returns>string</returns>
        public static string PathEllipsis(string path, int maxLength)
        {
            // Blank path or no need to trim and return unchanged
            if (string.IsNullOrEmpty(path) || maxLength >= path.Length)
            {
                return path;
            }

            // Find the last dir separator (can be / or \) 
            char[] dirSeparators = new char[] { '\\', '/' };
            int lastIndex = path.LastIndexOfAny(dirSeparators);

            // Filename too long, return as is
            if (lastIndex < 0 || path.Length - lastIndex >= maxLength)
            {
                return path;
            }

            // First chunk of string
            string ellipsis = "...";
            // The backward search starts maxLength minus the tail length past the start. For
            // example, "C:\Users\me\Documents\report.txt" with maxLength 20 has lastIndex 21 and
            // starts at 9, finds the separator at 8, and gives "C:\Users\...\report.txt". The
            // added "..." is not counted against maxLength.
            int firstIndex = path.LastIndexOfAny(dirSeparators, lastIndex - path.Length + maxLength);
            // If no earlier separator is found, or the only one is at index 0, the result is just
            // "..." plus the last segment.
            if (firstIndex > 0)
            {
                ellipsis = path.Substring(0, firstIndex + 1);
                ellipsis += "...";
            }

            // Add last dir and filename
            ellipsis += path.Substring(lastIndex, path.Length - lastIndex);

            return ellipsis;
        }

        /// <summary>
        /// This method converts given Size in bytes to highest units. (calls to FileSizeToStringConverter).
        /// </summary>
        public static string GetStringForSizeInHighestUnit(long sizeInBytes)
        {
            return FileSizeToStringConverter.Parse(sizeInBytes);
        }

        /// <summary>
        /// To measure text
        /// </summary>
        public static double GetTextMetrics(string source, Typeface face, double fontSize)
        {
            if (string.IsNullOrEmpty(source) || fontSize <= 0 || face == null)
            {
                return 0d;
            }

            double width = 0;
            try
            {
                GlyphTypeface glyphTypeface = null;

                if (!face.TryGetGlyphTypeface(out glyphTypeface) || glyphTypeface == null)
                {
                    // This is thrown only to reach the catch below, so a face without glyph data
                    // gets the 7.5 fallback width.
                    throw new OperationCanceledException();
                }

                foreach (char c in source)
                {
                    ushort glyphIndex;
                    // A character missing from the map leaves glyphIndex at 0 and is measured as
                    // glyph 0. Advance widths are in em units, so an advance of 0.5 at font size
                    // 12 adds 6.
                    glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out glyphIndex);
                    width += glyphTypeface.AdvanceWidths[glyphIndex] * fontSize;
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Error("Failed", e);
                //If any exception occurs set it to 7.5 (minimum)
                width = 7.5;
            }

            return width;
        }
    }
}
