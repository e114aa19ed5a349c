using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// This class is a preventive work-around to display proprely LogOn errors,it is be called each time an error is 
    /// displayed, adding 6 spaces ahead of the error string.
    /// </summary>
    public class LogOnErrorStringExtensionConverter : IValueConverter
    {
        #region IValueConverter Members

        // LogOnErrorStringExtensionConverter is just a work around it is not meant to be used elsewhere if logic behind
        // the strings to be added in front of the texts to be displayed change.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string textToDisplay = value as string;
            if (!string.IsNullOrEmpty(textToDisplay))
            {
                    // Six spaces are added only when the text is non-empty; null and empty pass
                    // through unchanged.
                    textToDisplay = "      " + textToDisplay;
            }

            return textToDisplay;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
