/*
 * Reports true only when exactly one item in a collection view's source or a provider's selection
 * is an online, in-library picture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;

using BasicSmmContracts = Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Converters
{
    public class SelectOneToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<IUIMediaItem> items = null;
            // examine which items are valid for button visibility and number of valid items is bigger than 0
            if (value is ICollectionView)
            {
                // A source that isn't an IEnumerable<IUIMediaItem> gives null, and the result is
                // false.
                items = (value as ICollectionView).SourceCollection as IEnumerable<IUIMediaItem>;
            } 
            else if (value is ISelectionProvider)
            {
                items = SelectionHelper.GetSelectedItems(value as ISelectionProvider) as IEnumerable<IUIMediaItem>;
            }
            // Count walks every item, and items of other kinds are ignored: one picture plus three
            // songs gives true, while two pictures give false.
            return items != null && items.Count(item => !item.IsFileOffline && item.IsInLibrary && item.MediaKind == BasicSmmContracts.MediaKind.Picture) == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
