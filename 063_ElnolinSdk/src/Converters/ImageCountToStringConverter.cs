/*
 * Turns a collection view or a selection into a localized photo-count string. Items come from the
 * view's SourceCollection, or from SelectionHelper for an ISelectionProvider. Only IUIMediaItem
 * entries of kind Image are counted. The count picks the zero, one or many format string, and
 * subclasses can replace these strings through the virtual properties.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class ImageCountToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // A value that is neither an ICollectionView nor an ISelectionProvider leaves this
            // null, so the converter returns an empty string.
            IEnumerable theItems = null;
            if (value is ICollectionView)
                theItems = (value as ICollectionView).SourceCollection;
            else if (value is ISelectionProvider)
                theItems = SelectionHelper.GetSelectedItems(value as ISelectionProvider);

            var theResult = string.Empty;

            if (theItems == null)
                return theResult;

            // Counts image items only; entries that do not implement IUIMediaItem are skipped.
            var theVid = theItems.OfType<IUIMediaItem>()
                .Where(item => item.MediaKind == MediaKind.Image)
                .Count();

            // Example: 4 images use ManyPhotosFormatString with 4 as {0}. No images use
            // ZeroPhotosFormatString, which is formatted with no arguments.
            if (theVid > 0)
            {
                if (theVid == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, OnePhotoFormatString, theVid);
                }
                else
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ManyPhotosFormatString, theVid);
                }
            }
            else
            {
                theResult = string.Format(CultureInfo.CurrentCulture, ZeroPhotosFormatString);
            }

            return theResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members

        /// <summary>
        /// These are overridable so derived converters can substitute other wording while reusing
        /// the counting.
        /// </summary>
        protected virtual string ManyPhotosFormatString => Strings.IDS_MANY_PHOTOS;
        protected virtual string OnePhotoFormatString => Strings.IDS_ONE_PHOTO2;
        protected virtual string ZeroPhotosFormatString => Strings.IDS_ZERO_PHOTOS;
    }
}
