/*
 * Turns a numeric aspect ratio into a display label. A double within 1% of a ratio in the lookup
 * table gets that ratio's name, any other double is shown as a plain number, and non-double input
 * yields an empty string. Conversion is one-way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ellemex.Recode.Converters
{
    class AspectRatioToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is double)
                {
                    //allow 1% difference when comparing
                    double aspectRatio = (double)value;
                    // The tolerance scales with the value. For 1.78 the delta is 0.0178, and 16/9
                    // (1.7778) differs by 0.0022, so the result is "16:9".
                    double delta = aspectRatio * 0.01;
                    foreach (KeyValuePair<double,string> kv in _table)
                    {
                        if (Math.Abs(kv.Key - aspectRatio) <= delta)
                        {
                            return kv.Value;
                        }
                    }
                    // No table entry matched, so 1.85 is printed as "1.85", using the current
                    // culture's decimal separator.
                    return String.Format("{0:0.##}",aspectRatio);
                }
            }
            catch (System.Exception)
            {
            }
            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static Dictionary<double, string> _table = new Dictionary<double,string>(){
            {1.0, "1:1"},
            {2.0, "2:1"},
            {2.35, "2.35:1"},
            {1.5, "3:2"},
            {4.0/3.0, "4:3"},
            {5.0/3.0, "5:3"},
            {1.25, "5:4"},
            {7.0/3.0, "7:3"},
            {1.6, "8:5"},
            {8.0/9.0, "8:9"},
            {12.0/11.0, "12:11"},
            {14.0/9.0, "14:9"},
            {16.0/9.0, "16:9"},
            {16.0/11.0, "16:11"},
            {16.0/15.0, "16:15"}};
        
    }
}
