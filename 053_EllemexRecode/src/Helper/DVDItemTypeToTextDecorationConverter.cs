/*
 * One-way WPF converter that underlines DVD categories and gives any other value, null included,
 * no text decoration.
 */
using Ellemex.Recode.CommonContracts;
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Ellemex.Recode.Helper
{
  public class DVDItemTypeToTextDecorationConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is IDvdCategory)
      {
        return TextDecorations.Underline;
      }
      // Null leaves the bound TextDecorations empty.
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
