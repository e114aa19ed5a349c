/*
 * Chooses the label for a recode action from the media in a list. Video wording wins whenever a
 * video is present; otherwise audio wording is used; and an empty string results when neither kind
 * appears.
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
    public class MediaItemRecodeInfoStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoFileCount = 0;
            var audioFileCount = 0;
            // Non-list values, including null, leave both counts at zero and end in the empty
            // string.
            if (value is IEnumerable<object> mediaList)
            {
                videoFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Video)
                    .Count();
                audioFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Audio)
                    .Count();
            }

            // Example: 2 videos and 5 audio items give the plural video string, because audio is
            // consulted only when there are no videos. The video strings are returned without
            // formatting.
            if (videoFileCount >= 1)
            {
                if (videoFileCount == 1)
                {
                    return Strings.IDS_ENCODE_VIDEO_WITH_ELLEMEX_RECODE;
                }
                else
                {
                    return Strings.IDS_ENCODE_VIDEOS_WITH_ELLEMEX_RECODE;
                }
            }
            else if (audioFileCount >= 1)
            {
                // The generic media string receives the audio media-type name as {0}.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_ENCODE_MEDIA_WITH_ELLEMEX_RECODE, Strings.IDS_MEDIATYPE_AUDIO);
            }
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members
    }
}
