/*
 * Holds WPF binding converters for row shading, tree visibility, equality-to-boolean checks,
 * numeric addition, grid lengths, place names, and count and size summaries of item lists. Most
 * are one-way and throw NotImplementedException from ConvertBack. Several wrap their work in
 * try/catch and fall back to a fixed colour, string or zero when the input is null, empty or of an
 * unexpected shape.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Ellemex.Duplicate.Helper;
using System.Collections.ObjectModel;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Background color of the listview item
    /// </summary>
    public class BackgroundColorConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    SimilarDupItem similarDupItem = value as SimilarDupItem;
                    if (similarDupItem != null)
                    {
                        // Row shading needs the position among the rows on screen, so it is taken
                        // from the current view's list rather than from the item.
                        SimilarView similarView = Locator.GetCurrentView() as SimilarView;
                        if (similarView != null)
                        {
                            // Only visible items are counted, so hidden rows do not break the
                            // alternation. Index 0 gives white and index 1 gives the grey tint. An
                            // item not in the list gets -1, and (-1 + 1) % 2 is 0, so it is also
                            // tinted.
                            int index = similarView.CurrentItems.Where(dupItem => dupItem.IsVisible).ToList().IndexOf(similarDupItem);
                            if ((index + 1) % 2 == 0)
                                return "#f5f5f5";
                            return "#ffffff";
                        }
                        else
                            return "#ffffff";
                    }
                    else
                    {
                        if (value is FolderItem)
                            return "#ffffff";

                        // Values that are neither similar-duplicate items nor folders get the
                        // darker grey.
                        return "#FFDDDDDD";
                    }
                }
                catch { }
            }

            // Reached for null input and for any exception swallowed above.
            return "#ffffff";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
    /// <summary>
    /// TreeViewItem visibility
    /// </summary>
    public class FolderVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be null or an ObservableCollection<ItemBase>. Any other type makes
            // this cast throw, because nothing here catches it.
            ObservableCollection<ItemBase> items = (ObservableCollection<ItemBase>)value;
            if (items != null)
            {
                // Hides the node when it has no children or when its children are files, so only
                // nodes that hold folders can expand. A null collection falls through to Visible.
                if (items.Count <= 0 || items.ElementAt(0) is FileItem)
                    return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
    public class ValueEqualsParameterToBooleanConverter : IValueConverter
    {
        public object DefaultValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter is compared with the value's text. For example, an enum value
            // whose ToString is "Fast" matches the parameter "Fast".
            if (parameter is string && value != null)
            {
                return object.Equals(value.ToString(), parameter);
            }

            return object.Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isChecked = value as bool?;
            // Only a true value gives back the parameter. False, null or a non-bool value returns
            // DefaultValue.
            if(isChecked.HasValue && isChecked.Value)
            {
                return parameter;
            }
            return DefaultValue;
        }
    }
    public class AddConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The null fallback is a boxed int 0, while a successful result is a double.
                if (value == null || parameter == null)
                {
                    return 0;
                }
                // Both operands are parsed with the invariant culture, so "1.5" always uses a dot.
                // For example, value 2 with parameter "1.5" gives 3.5. Only InvalidCastException
                // is caught here.
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) + System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null || parameter == null)
                {
                    return 0;
                }
                // Mirrors Convert: value 3.5 with parameter "1.5" gives 2.
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) - System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }
        #endregion
    }
    public class GPSPlaceToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GPSPlace place = value as GPSPlace;
            if (place == null)
                return string.Empty;

            string str = string.Empty;
            // Each test assigns to str and then checks it, so the first non-empty field wins, in
            // the order city, county, region, state district, state, country. If every earlier
            // field is empty, str ends holding Country, whatever its value.
            if (string.IsNullOrEmpty(str = place.City))
            {
                if (string.IsNullOrEmpty(str = place.County))
                {
                    if (string.IsNullOrEmpty(str = place.Region))
                    {
                        if (string.IsNullOrEmpty(str = place.StateDistrict))
                        {
                            if (string.IsNullOrEmpty(str = place.State))
                            {
                                string.IsNullOrEmpty(str = place.Country);
                            }
                        }
                    }
                }
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class FileItemsCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    ObservableCollection<ItemBase> items = (ObservableCollection<ItemBase>)value;
                    // The label word comes from the first item's type only and defaults to photos
                    // for any type other than audio or video.
                    string type = Ellemex.Duplicate.Resources.Strings.IDS_PHOTOS;
                    if (items.ElementAt(0).Type == FileType.Audio)
                        type = Ellemex.Duplicate.Resources.Strings.IDS_AUDIOS;
                    else if (items.ElementAt(0).Type == FileType.Video)
                        type = Ellemex.Duplicate.Resources.Strings.IDS_VIDEOS;

                    long count = 0;
                    // The first element decides whether the whole list is treated as files or as
                    // folders. An empty list throws here and ends at the zero-photos fallback.
                    if (items.ElementAt(0) is FileItem)//files
                    {
                        // For a file list, only entries not marked deleted are counted.
                        return string.Format("{0} {1}", items.Count(i => !i.IsDeleted), type);
                    }
                    else//folder items
                    {
                        foreach (var item in items)
                        {
                            FolderItem folder = item as FolderItem;
                            if (folder != null)
                            {
                                // For a folder list, counts add up across folders. For example,
                                // folders with 3 and 2 undeleted files give "5" followed by the
                                // label.
                                count += folder.Files.Count(i => !i.IsDeleted);
                            }
                        }
                    }
                    return string.Format("{0} {1}", count, type);
                }
                catch { }
            }
            // Used for null input and for any swallowed exception, always with the photos label.
            return string.Format("{0} {1}", 0, Ellemex.Duplicate.Resources.Strings.IDS_PHOTOS);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class FileItemsSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    ObservableCollection<ItemBase> items = (ObservableCollection<ItemBase>)value;

                    long size = 0;
                    // As in the count converter, the first element decides between files and
                    // folders, and an empty list falls to the catch.
                    if (items.ElementAt(0) is FileItem)//files
                    {
                        foreach (var item in items)
                        {
                            if(!item.IsDeleted)
                                size += item.Size;
                        }
                        // Only undeleted files add to the byte total, which ItemBase.ByteToString
                        // then formats.
                        return string.Format("{0}", ItemBase.ByteToString(size));
                    }
                    else//folder items
                    {
                        foreach (var item in items)
                        {
                            FolderItem folder = item as FolderItem;
                            if (folder != null)
                            {
                                // Deleted files are filtered out per folder before their sizes are
                                // summed across all folders.
                                var files = folder.Files.Where(i => !i.IsDeleted);
                                foreach (var file in files)
                                {
                                    size += file.Size;
                                }
                            }
                        }
                    }
                    return string.Format("{0}", ItemBase.ByteToString(size));
                }
                catch { }
            }
            // This literal is used directly and is not produced by ByteToString.
            return string.Format("{0}", "0MB");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Converts a number to a grid length. The parameter is the muliplier.
    /// </summary>
    public class NumberToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double length = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                string param = parameter as string;
                if (param != null)
                {
                    // The parameter reads as "multiplier,offset". Parts after the second comma are
                    // ignored.
                    string[] parameters = param.Split(',');
                    if (parameters.Length > 0)
                    {
                        length = length * System.Convert.ToDouble(parameters[0], CultureInfo.InvariantCulture);
                    }

                    if (parameters.Length > 1)
                    {
                        // For example, value 5 with parameter "2,10" gives 5 * 2 + 10 = 20.
                        length = length + System.Convert.ToDouble(parameters[1], CultureInfo.InvariantCulture);
                    }
                }
                // Negative results are clamped to 0, so the GridLength is never negative.
                return new GridLength(Math.Max(0, length));
            }
            catch (InvalidCastException)
            {
            }
            // Reached only after an InvalidCastException. Parse errors of other kinds are not
            // caught.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
