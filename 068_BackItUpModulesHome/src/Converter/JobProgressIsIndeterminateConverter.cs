/*
 * Decides whether a job's progress bar animates as indeterminate. The result starts as true and
 * stays true for unset bindings, for a null or non-UIJobItem first value and for in-progress jobs
 * in any state except Executing. It becomes false for an in-progress job that is Executing, where
 * measurable progress exists, and for any job that is not in progress. Exceptions are swallowed,
 * which leaves the result true.
 */
using BackItUp.Infrastructure.Models;
using BIUCore.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BackItUp.Modules.Home.Converter
{
    class JobProgressIsIndeterminateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = true;

            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return result;
            }

            try
            {
                UIJobItem jobItem = values[0] as UIJobItem;

                if (jobItem != null)
                {
                    // A job that is not in progress gets a determinate bar, so idle items never
                    // animate.
                    if (jobItem.IsInProgress)
                    {
                        switch (jobItem.InnerJobUtility.JobStatus.UIState)
                        {
                            case UIJobState.Indexing:
                                break;
                            case UIJobState.Quoting:
                                break;
                            case UIJobState.Scanning:
                                break;
                            case UIJobState.Cancelling:
                                break;
                            case UIJobState.NotActivated:
                                break;
                            case UIJobState.NotRun:
                                break;
                            case UIJobState.Failed:
                                break;
                            case UIJobState.Ignored:
                                break;
                            case UIJobState.Finished:
                                break;
                            // Executing is the only state that gives an in-progress job a
                            // determinate bar. The other cases are listed only to keep the result
                            // true.
                            case UIJobState.Executing:
                                result = false;
                                break;
                            case UIJobState.Getting_dest_cluster:
                                break;
                            case UIJobState.EntireBackupFinished:
                                break;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Conversion is one-way, so a two-way binding on this converter throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
