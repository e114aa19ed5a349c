/*
 * One-way WPF converter that turns a DVD tree item into an enabled flag: false for categories that
 * are compressable items and for multi-angle titles that are not, true otherwise.
 */
using Ellemex.Recode.CommonContracts;
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ellemex.Recode.Helper
{
  public class DVDItemTypeToEnabledConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // An item that is both compressable and a multi-angle title takes this branch, so it stays
      // enabled.
      if (value is ICompressableItem)
      {
        if (value is IDvdCategory)
        {
          return false;
        }
      }
      else if (value is IMultiAngleTitle)
      {
        return false;
      }
      return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
