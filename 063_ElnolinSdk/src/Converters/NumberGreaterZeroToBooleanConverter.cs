/*
 * Reports true when a collection view's source or a provider's selection holds at least one media
 * item that is online, in the library, and of music, picture or video kind; anything else gives
 * false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

using Ellemex.MediaLibrary;

using BasicSmmContracts = Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Converters
{
    public class NumberGreaterZeroToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<IUIMediaItem> items = null;

            // examine which items are valid for button visibility and number of valid items is bigger than 0
            if (value is ICollectionView)
            {
                // The cast succeeds only if the source is an IEnumerable<IUIMediaItem>, which
                // through covariance includes sequences of any reference type implementing it; an
                // ObservableCollection<object> gives null and therefore false.
                items = (value as ICollectionView).SourceCollection as IEnumerable<IUIMediaItem>;
            }
            else if (value is ISelectionProvider)
            {
                items = SelectionHelper.GetSelectedItems(value as ISelectionProvider) as IEnumerable<IUIMediaItem>;
            }
            // Any stops at the first matching item, so one playable track among many offline ones
            // is enough for true.
            return items != null && items.Any(item => !item.IsFileOffline
                                                        && item.IsInLibrary
                                                        && ( item.MediaKind == BasicSmmContracts.MediaKind.Music
                                                          || item.MediaKind == BasicSmmContracts.MediaKind.Picture
                                                          || item.MediaKind == BasicSmmContracts.MediaKind.Video
                                                        ));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
