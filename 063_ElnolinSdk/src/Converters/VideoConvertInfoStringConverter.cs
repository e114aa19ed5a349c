/*
 * Produces a recode label for the videos in a media list. It chooses the singular or plural string
 * from the number of IUIMediaItem entries of kind Video and passes that number as {0}.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class VideoConvertInfoStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoFileCount = 0;
            // Any value that is not an IEnumerable<object> counts as zero videos.
            if (value is IEnumerable<object> mediaList)
            {
                videoFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Video)
                    .Count();
            }

            // Zero and one both take the singular string, so an empty list yields the singular
            // text formatted with 0.
            if (videoFileCount <= 1)
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_ENCODE_VIDEO_WITH_ELLEMEX_RECODE, videoFileCount);
            }
            else
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_ENCODE_VIDEOS_WITH_ELLEMEX_RECODE, videoFileCount);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members
    }
}
