using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    /// <summary>
    /// This class is an implementation of IValueConverter which is used to convert
    /// a codec value to a readable string
    /// </summary>
    class CodecToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-string input is treated as an empty string, and that is returned as is.
            string codec = value as string ?? String.Empty;
            string codecString;
            // Codec ids not in the map are shown unchanged, so new ids still display, just without
            // a friendly name.
            if (!_codecMap.TryGetValue(codec, out codecString))
            {
                codecString = codec;
            }

            return codecString;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Lookups are case-sensitive because the dictionary uses the default string comparer.
        /// </summary>
        private static Dictionary<string, string> _codecMap = new Dictionary<string, string>()
                                                                  {
                                                                      {"MPEG1", "MPEG-1"},
                                                                      {"MPEG2", "MPEG-2"},
                                                                      {"MPEG4_P2", "MPEG-4 Part 2"},
                                                                      {"MPEG4_H261", "H.261"},
                                                                      {"MPEG4_H263", "H.263"},
                                                                      {"MPEG4_H264", "H.264/MPEG-4 AVC"},
                                                                      {"DIVX", "DivX"},
                                                                      {"XVID", "Xvid"},
                                                                      {"THEORA", "Theora"},
                                                                      {"WMV", "Windows Media Video"},
                                                                      {"VC1", "VC-1"},
                                                                      {"AMR", "Adaptive Multi-Rate"},
                                                                      {"AMR-WB", "Adaptive Multi-Rate Wideband"},
                                                                      {"AC3", "AC3"},
                                                                      {"AAC", "Advanced Audio Coding"},
                                                                      {"MPEG1_L1", "MPEG-1 Audio Layer I"},
                                                                      {"MPEG1_L2", "MPEG-1 Audio Layer II"},
                                                                      {"MPEG1_L3", "MPEG-1 Audio Layer III"},
                                                                      {"VORBIS", "Vorbis"},
                                                                      {"MPEG4_ALS", "MPEG-4 Audio Lossless Coding"},
                                                                      {"ALAC", "Apple Lossless"},
                                                                      {"WMA_LL", "WMA lossless"},
                                                                      {"VP8", "VP8"},
                                                                      {"HDA", ""},
                                                                      {"HDA_HD", "HD Audio Plus"},
                                                                      {"HDA_HD_Lossless", "HD Audio Plus Master Audio"},
                                                                      {"MONKEYSAUDIO", "Monkey's Audio"}
                                                                  };
    }
}
