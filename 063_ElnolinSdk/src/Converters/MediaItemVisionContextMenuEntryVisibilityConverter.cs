/*
 * Maps a sequence of media items to a menu entry Visibility. It returns Visible only when at least
 * one item is a usable video and the SolutionExplorerHelper video-installed check passes. Usable
 * means online, or a LibraryItemViewModel whose IsOneDriveFileOffline is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

using BasicSmmContracts = Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.Converters
{
    public class MediaItemVisionContextMenuEntryVisibilityConverter : IValueConverter
    {
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "songNumbers")]
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            int numberOfValidItems = 0;
            // Input that isn't an IEnumerable<object> leaves the count at zero, so the entry
            // collapses; elements that are not IUIMediaItem are skipped.
            var items = value as IEnumerable<object>;
            if ( items != null )
            {
                // examine which items are valid for menu entry and item count is bigger than 0
                numberOfValidItems = items.OfType<IUIMediaItem>()
                    .Where( item => item.MediaKind == BasicSmmContracts.MediaKind.Video &&
                    ( !item.IsFileOffline || item is LibraryItemViewModel && ( item as LibraryItemViewModel ).IsOneDriveFileOffline ) )
                    .Count();
            }

            Visibility vis = numberOfValidItems == 0 ? Visibility.Collapsed : Visibility.Visible;

            // Miracast and Soundbar remove context menu entries because this product does not come along with a video player
            if ( vis == Visibility.Visible && !SolutionExplorerHelper.IsEllemexVideoInstalled() )
            {
                vis = Visibility.Collapsed;
            }

            return vis;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
