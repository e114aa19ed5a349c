/*
 * Static style helper holding colour strings in #AARRGGBB form and one font family name, plus
 * methods that turn such strings into WPF Brush and FontFamily objects through converters shared
 * by all calls.
 */
using System;
using System.Windows.Media;
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.Controls
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.ComponentModel.TypeConverter.ConvertFromString(System.String)")]
    public static class DragDropFonts
    {

        public const string MediumColor = "#FFCDCDCD";
        public const string MediumGrayColor = "#CCDDDDDD";
        public const string LightGrayColor = "#9A8B8B8B";
        public const string MediumGray2Color = "#FF8B8B8B";
        public const string WhiteColor = "#FFFFFFFF";
        public const string GrayWhiteColor = "#9AFFFFFF";
        public const string GrayWhite1Color = "#E5FFFFFF";
        public const string BlackColor = "#FF000000";
        public const string DarkGrayColor = "#FF4A4A4A";
        public const string WhiteGrayColor = "#CCFFFFFF";

        public const string FontFamily = "Segoe UI"; 

        /// <summary>
        /// Created once when the class initialises and reused by every call to the two methods
        /// below.
        /// </summary>
        private static BrushConverter brushConverter = new BrushConverter();
        private static FontFamilyConverter familyConverter = new FontFamilyConverter();

        /// <summary>
        /// Parses any string the WPF brush syntax accepts, hex or named colour; an unrecognised
        /// string makes the converter throw rather than return null.
        /// </summary>
        public static Brush GetColorBrush(string color)
        {
            return (Brush)brushConverter.ConvertFromString(color);
        }

        public static FontFamily GetFontFamily(string family)
        {

            return (FontFamily)familyConverter.ConvertFromString(family);
        }
    }
}
