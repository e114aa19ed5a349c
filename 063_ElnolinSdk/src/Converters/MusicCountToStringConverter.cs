/*
 * Turns a collection view or a selection provider into a localized song-count label. The items
 * come from the view's SourceCollection, or from SelectionHelper for a provider, and only
 * LibraryItemViewModel entries of music kind are counted. The count picks one of three format
 * strings. These are exposed as virtual properties, so a subclass can swap the resource texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Ellemex.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;

using BasicSmmContracts = Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Converters
{
    public class MusicCountToStringConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }

            IEnumerable items = null;
            if (value is ICollectionView)
            {
                items = (value as ICollectionView).SourceCollection;
            }
            else if (value is ISelectionProvider)
            {
                items = SelectionHelper.GetSelectedItems(value as ISelectionProvider);
            }

            String countString = String.Empty;
            // A value that is neither a view nor a selection provider also ends here, with an
            // empty string.
            if (items == null)
            {
                return countString;
            }

            // The parameter is compared with the string "0" through Equals, so a numeric 0 does
            // not enter this branch.
            if (parameter != null && parameter.Equals("0"))
            {
                // Edge-case: has no selection, but should display '0 songs'
                ISelectionProvider selectionProvider = value as ISelectionProvider;
                if (selectionProvider != null && selectionProvider.IsEmptySelection)
                {
                    // The zero text is formatted without arguments, so it must not contain format
                    // placeholders.
                    return String.Format(CultureInfo.CurrentCulture, ZeroSongsFormatString);
                }
            }

            // Example: three music items and two pictures give a count of 3 and the many-songs
            // text formatted with 3. For a view this counts the whole source collection, not only
            // the filtered items.
            int count = items.OfType<LibraryItemViewModel>()
                             .Where( item => item.MediaKind == BasicSmmContracts.MediaKind.Music)
                             .Count();

            if (count > 0)
            {
                if (count == 1)
                {
                    countString = String.Format(CultureInfo.CurrentCulture, OneSongFormatString, count);
                }
                else
                {
                    countString = String.Format(CultureInfo.CurrentCulture, ManySongsFormatString, count);
                }
            }
            else
            {
                countString = String.Format(CultureInfo.CurrentCulture, ZeroSongsFormatString);
            }

            return countString;
        }

        /// <summary>
        /// This property is overridable so a derived converter can supply other wording; the
        /// many-songs and one-song texts receive the count as their first format argument.
        /// </summary>
        protected virtual String ManySongsFormatString
        {
            get
            {
                return Resources.Strings.IDS_MANY_SONGS;
            }
        }

        protected virtual String OneSongFormatString
        {
            get
            {
                return Resources.Strings.IDS_ONE_SONG;
            }
        }

        protected virtual String ZeroSongsFormatString
        {
            get
            {
                return Resources.Strings.IDS_ZERO_SONGS;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion Public Methods
    }
}
