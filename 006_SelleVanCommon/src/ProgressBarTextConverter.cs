/*
 * Turns a progress bar's minimum, maximum and value into a whole percentage text.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace SelleVan.Common
{
    /// <summary>
    /// 进度条文本显示转化器
    /// </summary>
    public class ProgressBarTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                Double minimum = (Double) values[0];
                Double maximum = (Double) values[1];
                Double value = (Double) values[2];
                int text = 0;
                // Equal bounds count as complete, which avoids dividing by zero.
                if (DoubleUtilities.AreClose(minimum, maximum))
                {
                    text = 100;
                }
                else
                {
                    // Example: minimum 0, maximum 200 and value 50 give 25, shown as "25%";
                    // results are clamped to 0–100, and missing or non-double inputs give null.
                    text = (int) System.Math.Round((Double) ((value - minimum)/(maximum - minimum))*(Double) 100);
                }
                text = System.Math.Min(100, System.Math.Max(text, 0));
                return string.Format("{0}%", text);
            }
            catch { }
            return null;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
