/*
 * Counts the media items in a bound collection for each MediaKind and fills FormatString with
 * those counts, in the order MediaKinds lists them. Both properties must be set before binding, or
 * Convert throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary.Core.MediaItem;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Converters
{
    public class MediaItemsCountFormatToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (MediaKinds.IsNullOrEmpty())
            {
                throw new InvalidOperationException("No MediaKinds");
            }

            if (string.IsNullOrWhiteSpace(FormatString))
            {
                throw new InvalidOperationException("No FormatString");
            }

            var typeCounts = new int[MediaKinds.Count()];

            // A null value leaves every count at zero, which leads to the empty text below.
            if (value != null)
            {
                var items = value as IEnumerable;

                // Bug412824: try Collection View if fails
                if (items == null)
                {
                    var collectionView = value as ICollectionView;
                    if (collectionView != null)
                    {
                        items = collectionView.SourceCollection;
                    }
                }

                // Bug209645: try selected items if fails
                if (items == null)
                {
                    // As a last resort, the selected items of an ISelectionProvider are counted
                    // through SelectionHelper.
                    var selector = value as ISelectionProvider;
                    if (selector != null)
                    {
                        items = SelectionHelper.GetSelectedItems(selector);
                    }
                }

                if (items != null)
                {
                    var index = 0;
                    // The items are scanned once per kind, and elements that are not IUIMediaItem
                    // are skipped.
                    foreach (var mediaKind in MediaKinds)
                    {
                        typeCounts[index++] = items.OfType<IUIMediaItem>().Where(
                            item => item.MediaKind == mediaKind).
                            Count();
                    }
                }
            }

            // When nothing matched, IDS_EMPTY is shown instead of a string of zeros.
            if (typeCounts.Sum() == 0)
            {
                return Strings.IDS_EMPTY;
            }

            // Boxing the counts into an object array passes each count as its own format argument.
            // For example, with two kinds counted 3 and 1, "{0} + {1}" gives "3 + 1".
            return string.Format(CultureInfo.CurrentCulture, FormatString, typeCounts.OfType<object>().ToArray());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The TypeConverter lets XAML assign this list from an attribute string.
        /// </summary>
        [TypeConverter(typeof(Ellemex.Library.EnumValueListConverter<MediaKind>))]
        public IEnumerable<MediaKind> MediaKinds { get; set; }

        public string FormatString { get; set; }
    }
}
