/*
 * Applies an arithmetic operation from the binding parameter to a double value, returning the
 * value unchanged whenever it cannot.
 */
using System;
using System.Globalization;


using System.Windows;
using System.Windows.Data;

namespace SelleVan.Common
{
    /// <summary>
    /// 用于数字的计算
    /// </summary>
    public class NumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {         
            if (value == null)
            {
                return value;
            }
            try
            {
                var a = (double)value;
                var mo = (string)parameter;

                string key = null;
                double val = Double.NaN;
                if (mo != null)
                {
                    // The parameter is "operator,number", split at the first comma only. Example:
                    // value 10 with "*,0.5" gives 5, and "P,2" gives 100.
                    string[] values = mo.Split(",".ToCharArray(), 2);
                    key = values[0];
                    if (values.Length > 1)
                    {
                        val = double.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                // With no parameter, no comma, or an unknown operator, the input is returned as
                // is; a non-double value or a bad number is logged and also returned unchanged.
                if (Double.IsNaN(val))
                {
                    return value;
                }
                switch (key)
                {
                    case "+": return a + val;
                    case "-": return a - val;
                    case "*": return a * val;
                    case "/":return a / val;
                    case "P":return Math.Pow(a, val);
                    // L is a logarithm of the value to the given base.
                    case "L":return Math.Log(a ,val);
                }
            }
            catch (Exception ex)
            {

                Console.WriteLine("convert error" + value + ",params" + parameter + ".message:" + ex.Message);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }    
   
}
