/*
 * Yields a boolean from two bound values, with the target first and the output settings control
 * second. Only a DVD target whose control's data context is a rip-DVD job list holding a rip-DVD
 * job reports that job's burn-to-disc availability. Every other case returns true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ellemex.Recode.Controls;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Converters
{
    public class RecorderToTargetListVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //Validate only for rip DVD case
            var target = values[0] as Target;
            if (target?.ID == CommonContracts.Encoding.TargetType.Dvd)
            {
                var info = values[1] as GlobalOutputSettingsControl;
                if (info?.DataContext != null)
                {
                    var viewModel = info.DataContext as RipDvdJobListVM;
                    if (viewModel != null)//dataContext can be updated for specific book mark list view.So return default  visibility for the same.
                    {
                        var jobVM = viewModel.JobViewModel as RipDvdJobVM;
                        if (jobVM != null)
                        {
                            return jobVM.IsBurnToDiscAvailable;
                        }
                    }
                }
            }

            // True is the fallback whenever any link in the chain of casts is missing, for example
            // a non-DVD target or a data context of another type.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
