/*
 * Sets the visibility of a job-related element from the job's ID and type. The element is hidden
 * for the default backup job. When the parameter is Restore or Copy, it is also collapsed for
 * automation jobs.
 */
using System;
using System.Windows.Data;

using System.Globalization;
using BackItUp.Infrastructure.Extensions;

using System.Windows;
using BIUCore.Models;
using BIUCore.Helpers;


namespace BackItUp.Infrastructure.Converters
{
    public class TypeToVisibilityHiddenMultiValueConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility=Visibility.Visible;
            // Exactly two values are expected, the selected job ID and its JobType; any other
            // count leaves the element visible.
            if (2 != values.Length)
            {
                return visibility;
            }

            var defaultbackup = BIUCore.DataManager.UIJobManagerInstance.DefaultBackupJob;
            string selectedJobId = values[0] as string;
            // The default backup job is hidden for every parameter, so the element keeps its
            // layout space. A non-string ID becomes null and matches only a default job whose
            // JobID is null.
            if ((defaultbackup != null) && (defaultbackup.JobID == selectedJobId))
            {
                return  Visibility.Hidden;
            }
            // Only the Restore and Copy parameters look at the job type. For them a Backup job
            // stays visible, either automation type is collapsed, and any other type is visible.
            // Other parameters return Visible.
            if (parameter.ToString().Equals("Restore") || parameter.ToString().Equals("Copy"))
            {
                // The exact type check skips the switch when the second value is not a boxed
                // JobType.
                if (values[1].GetType()==typeof(JobType))
                {
                    switch ((JobType)values[1])
                    {
                        case JobType.Backup:
                            visibility = Visibility.Visible;
                            break;
                        case JobType.LiveAutomation:
                            visibility = Visibility.Collapsed;
                            break;
                        case JobType.RestoreAutomation:
                            visibility = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }
                }
            }

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
