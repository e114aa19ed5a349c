/*
 * Maps a bool binding to Visibility for WPF: true becomes Visible and false becomes Hidden, which
 * keeps the element's layout space. ConvertBack returns null rather than a bool.
 */
using Ellemex;
using BraveRex.NAT;
using BraveRex.Resources;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Media.Animation;

namespace BraveRex
{
    #region bool to visibility converter.
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    #endregion
}
