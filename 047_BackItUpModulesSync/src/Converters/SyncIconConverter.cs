/*
 * Converts a sync type, given as the enum or its name, into the icon stored under a matching
 * application resource key. A null value yields boxed false rather than an image.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using BIUCore.Models;

namespace BackItUp.Modules.Sync.Converters
{
    public class SyncIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return (false);
            }

            SyncType incomingSyncType = SyncType.TwoWayMerge;
            // TryParse overwrites the initial value, so text that doesn't parse reaches the switch
            // as the enum's zero value.
            bool testParsedIsEnum = Enum.TryParse(value.ToString(), out incomingSyncType);
            // Any member without a case keeps this two-way merge icon.
            var partialKey = "IMG_Sync11";
            switch (incomingSyncType)
            {
                case SyncType.TwoWayMerge:
                    partialKey = "IMG_Sync11";
                    break;
                case SyncType.SyncLeftToRight:
                    partialKey = "IMG_SyncToRight";
                    break;
                case SyncType.SyncRightToLeft:
                    partialKey = "IMG_SyncToLeft";
                    break;
                case SyncType.OneWayPrimaryToBackup:
                    partialKey = "IMG_SyncPtoS";
                    break;
            }

            // Yields null when the key is missing or the resource is not a BitmapImage.
            var iconResource = Application.Current.TryFindResource(partialKey) as BitmapImage;

            return (iconResource);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Icons cannot be mapped back to sync types.
            throw new NotSupportedException();
        }
    }
}
