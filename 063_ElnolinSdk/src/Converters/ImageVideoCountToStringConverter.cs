/*
 * Builds a localized summary of how many photos and videos a collection view or selection holds.
 * Items come from an ICollectionView's SourceCollection, or from SelectionHelper for an
 * ISelectionProvider. Image and video items are counted separately, and the pair of counts selects
 * one of nine format strings exposed as virtual properties. Derived converters override those
 * properties to change the wording without touching the counting.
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
    public class ImageVideoCountToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Values of any other type leave this null and produce an empty string, not the
            // zero-zero text.
            IEnumerable theItems = null;
            if (value is ICollectionView)
                theItems = (value as ICollectionView).SourceCollection;
            else if (value is ISelectionProvider)
                theItems = SelectionHelper.GetSelectedItems(value as ISelectionProvider);

            var theResult = string.Empty;

            if (theItems == null)
                return theResult;

            // The two counts enumerate the items separately. Only IUIMediaItem entries are
            // considered, and media kinds other than Video and Image count toward neither.
            var theVid = theItems.OfType<IUIMediaItem>()
                .Where(item => item.MediaKind == MediaKind.Video)
                .Count();

            var thePic = theItems.OfType<IUIMediaItem>()
                .Where(item => item.MediaKind == MediaKind.Image)
                .Count();

            // Each count is classed as zero, one or many. When both are present, the photo count
            // is always {0} and the video count {1}; for example, 3 photos and 1 video use
            // ManyPhotosOneVideoFormatString with (3, 1).
            if (theVid > 0 && thePic > 0)
            {
                if (theVid == 1 && thePic == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, OnePhotoOneVideoFormatString, thePic, theVid);
                }
                else if (theVid == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ManyPhotosOneVideoFormatString, thePic, theVid);
                }
                else if (thePic == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, OnePhotoManyVideosFormatString, thePic, theVid);
                }
                else
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ManyPhotosManyVideosFormatString, thePic, theVid);
                }
            }
            else if (thePic > 0)
            {
                // Photos only: the photo count is the single argument {0}. For example, 5 images
                // give ManyPhotosZeroVideosFormatString with 5.
                if (thePic == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, OnePhotoZeroVideosFormatString, thePic);
                }
                else
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ManyPhotosZeroVideosFormatString, thePic);
                }
            }
            else if (theVid > 0)
            {
                // Videos only: the video count becomes {0}, since no photo count is passed here.
                if (theVid == 1)
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ZeroPhotosOneVideoFormatString, theVid);
                }
                else
                {
                    theResult = string.Format(CultureInfo.CurrentCulture, ZeroPhotosManyVideosFormatString, theVid);
                }
            }
            else
            {
                // No images or videos, including an empty or non-media collection, uses the
                // zero-zero string with no arguments.
                theResult = string.Format(CultureInfo.CurrentCulture, ZeroPhotosZeroVideosFormatString);
            }

            return theResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members

        #region Strings

        /// <summary>
        /// Each combination has overridable wording. A derived class replacing a string must keep
        /// the placeholder layout that the matching branch in Convert supplies.
        /// </summary>
        protected virtual string ManyPhotosManyVideosFormatString => Strings.IDS_MANY_PHOTOS_MANY_VIDEOS;
        protected virtual string OnePhotoManyVideosFormatString => Strings.IDS_ONE_PHOTO_MANY_VIDEOS;
        protected virtual string ManyPhotosOneVideoFormatString => Strings.IDS_MANY_PHOTOS_ONE_VIDEO;
        protected virtual string OnePhotoOneVideoFormatString => Strings.IDS_ONE_PHOTO_ONE_VIDEO;
        protected virtual string ZeroPhotosManyVideosFormatString => Strings.IDS_ZERO_PHOTOS_MANY_VIDEOS;
        protected virtual string ZeroPhotosOneVideoFormatString => Strings.IDS_ZERO_PHOTOS_ONE_VIDEO;
        protected virtual string ManyPhotosZeroVideosFormatString => Strings.IDS_MANY_PHOTOS_ZERO_VIDEOS;
        protected virtual string OnePhotoZeroVideosFormatString => Strings.IDS_ONE_PHOTO_ZERO_VIDEOS;
        protected virtual string ZeroPhotosZeroVideosFormatString => Strings.IDS_ZERO_PHOTOS_ZERO_VIDEOS;
        #endregion Strings
    }
}
