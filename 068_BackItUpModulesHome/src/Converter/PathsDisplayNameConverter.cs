/*
 * Builds display text for job paths, with the parameter choosing the mode. "Source" joins the
 * non-empty source paths of a List<BackupSource> with commas, showing at most four of them.
 * "Target" shows the value's ToString. Exceptions are logged at debug level, and whatever text was
 * built before the failure is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using BackItUp.NLogger;
using BIUCore.Models;
using BIUCore.Utility;
using Utilities.Common;
using System.Windows.Data;

namespace BackItUp.Modules.Home.Converter
{
    public class PathsDisplayNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder path = new StringBuilder();
            if (value == null)
            {
                return path;
            }

            try
            {
                if (value == DependencyProperty.UnsetValue)
                {
                    return path;
                }

                string pathCheck = (string)parameter;
                int nCount = 0;
                // The limit only matters in the "Source" branch; the "Target" value of 1 and the
                // 9999 fallback are never checked.
                int nMaxShowCount = (pathCheck == "Source" ? 4 : (pathCheck == "Target" ? 1 : 9999));
                if (String.Compare("Source", pathCheck) == 0)
                {
                    List<BackupSource> pathList = value as List<BackupSource>;

                    if (pathList == null)
                    {
                        // A value that is not a List<BackupSource> yields an empty string.
                        return string.Empty;
                    }
                    foreach (var item in pathList)
                    {
                        // Empty paths are skipped and not counted. Example: sources A, B, "", C,
                        // D, E give "A,B,C,D".
                        if (!string.IsNullOrEmpty(item.SourcePath))
                        {
                            if (nCount >= nMaxShowCount) // only show maxCount items in Main UI
                            {
                                break;
                            }

                            if (path.Length > 0)
                            {
                                // A comma is added only between entries, so there is none before
                                // the first path or after the last.
                                path.Append(',');
                            }
                            path.Append(item.SourcePath);
                            nCount++;
                        }
                    }
                }
                else if (String.Compare("Target", pathCheck) == 0)
                {
                    // Any parameter other than "Source" or "Target" leaves the builder empty,
                    // giving an empty string.
                    path.Append(value.ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("PathsDisplayNameConverter exception", ex);
            }

            return path.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
