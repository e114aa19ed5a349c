/*
 * Decides whether a recode context-menu entry is shown for a list of media items. The entry is
 * visible only when the list holds at least one usable video or audio item and the helper's recode
 * installation check returns true.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class MediaItemRecodeContextMenuEntryVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoFileCount = 0;
            var audioFileCount = 0;
            // Only values matching IEnumerable<object> are inspected. Anything else, including
            // null or a non-generic collection, keeps both counts at zero and collapses the entry.
            if (value is IEnumerable<object> mediaList)
            {
                // An item qualifies when it is not offline, or when it is a LibraryItemViewModel
                // whose IsOneDriveFileOffline is true.
                videoFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Video 
                    && (item.IsFileOffline == false
                    || (item as LibraryItemViewModel)?.IsOneDriveFileOffline == true))
                    .Count();
                audioFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Audio
                    && (item.IsFileOffline == false
                    || (item as LibraryItemViewModel)?.IsOneDriveFileOffline == true))
                    .Count();
            }

            var result =  videoFileCount == 0 && audioFileCount == 0 ? Visibility.Collapsed : Visibility.Visible;
            // The installation check runs only when a qualifying item exists, so a collapsed
            // result skips it.
            if(result == Visibility.Visible)
            {
                if(false == SolutionExplorerHelper.IsEllemexRecodeInstalled())
                {
                    result = Visibility.Collapsed;
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members
    }
}
