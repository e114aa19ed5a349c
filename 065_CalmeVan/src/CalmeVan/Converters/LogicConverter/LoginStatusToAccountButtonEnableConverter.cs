/*
 * Enables account buttons only in the settled states NotLoggedIn and LoggedIn, so they are
 * disabled in any other status, such as LoggingIn or LoggingOut.
 */
using CalmeVan.Account;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalmeVan.Converters.LogicConverter
{
    public class LoginStatusToAccountButtonEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            LoginStatus loginStatus = (LoginStatus)value;

            return loginStatus == LoginStatus.NotLoggedIn || loginStatus == LoginStatus.LoggedIn ? true : false;
        }

        /// <summary>
        /// Conversion is one-way; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
