/*
 * Produces an edit label for the videos in a media list. It chooses among four strings by whether
 * more than one video is present and whether the helper's video-editor installation check returns
 * true, and passes the video count as {0}.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Elnolin.Sdk.Converters
{
    public class VideoEditInfoStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoFileCount = 0;
            // A non-list value counts as zero videos and therefore takes the singular wording.
            if (value is IEnumerable<object>)
            {
                var mediaList = value as IEnumerable<object>;
                videoFileCount = mediaList.OfType<IUIMediaItem>()
                    .Where(item => item.MediaKind == MediaKind.Video)
                    .Count();
            }

            var result = "";
            // Zero and one videos share the singular strings. The installation check runs in
            // either branch, once per conversion.
            if (videoFileCount <= 1)
            {
                if (SolutionExplorerHelper.IsEllemexVideoInstalled())
                {
                    result = string.Format(CultureInfo.CurrentCulture, Strings.IDS_EDIT_VIDEO_WITH_ELLEMEX_VIDEO, videoFileCount);
                }
                else
                {
                    result = string.Format(CultureInfo.CurrentCulture, Strings.IDS_EDIT_VIDEO_WITH_SELLEVAN, videoFileCount);
                }
            }
            else
            {
                // Example: 3 videos with the check true give the installed plural string formatted
                // with 3; otherwise the other plural string is formatted with 3.
                if (SolutionExplorerHelper.IsEllemexVideoInstalled())
                {
                    result = string.Format(CultureInfo.CurrentCulture, Strings.IDS_EDIT_VIDEOS_WITH_ELLEMEX_VIDEO, videoFileCount);
                }
                else
                {
                    result = string.Format(CultureInfo.CurrentCulture, Strings.IDS_EDIT_VIDEOS_WITH_SELLEVAN, videoFileCount);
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
