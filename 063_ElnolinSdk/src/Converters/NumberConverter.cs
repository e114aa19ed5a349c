using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Converters
{
    /// <summary>
    /// Turns entered digits into a number (an int); text that is no whole number gives null.
    /// </summary>
    public class NumberConverter : IConverter
    {
        public object Convert(string value)
        {
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
            {
                return number;
            }

            return null;
        }
    }
}
