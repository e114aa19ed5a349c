/*
 * Decides whether a subtitle item's edit control shows on the timeline. It returns Visible only
 * when the item passes the language filter, is selected, covers the reference frame, and has text
 * or is open for editing. Any failed cast, including an unset first value, yields Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

using DorleRex.Timeline;
using DorleRex.ViewModels;

namespace DorleRex.Converters
{
    /// <summary>
    /// split item visibility convert with time position in timeline
    /// </summary>
    public class EditControlVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            try
            {
                SubtitleItem dataItem = (SubtitleItem)values[0];
                if (dataItem == null)
                    return Visibility.Collapsed;

                var subtitleLanguage = (ViewSubtitleLanguage) values[5];
                var itemIsTranslate = dataItem.TranslateItem != null;

                // Items with a TranslateItem are hidden in TranslateOnly mode, and items without
                // one are hidden in Subtitle mode; other modes let both kinds through.
                if ((itemIsTranslate && subtitleLanguage == ViewSubtitleLanguage.TranslateOnly) || (!itemIsTranslate && subtitleLanguage == ViewSubtitleLanguage.Subtitle))
                    return Visibility.Collapsed;

                var playbackTimeframe = (long)values[1];
                var showAllSubtitlesInTimeline = (bool) values[6];
                var curFocus = (bool) values[7];
                var currentBorderControlFrameExcludeDragDistance = (long) values[8];
                // The reference frame is values[8] when all subtitles are shown or the control has
                // focus, and otherwise the playback frame in values[1].
                if (showAllSubtitlesInTimeline|| curFocus)
                {
                    // The range is inclusive at both ends, so an item from 100 to 200 counts at
                    // frame 200.
                    if (dataItem.IsSelected && currentBorderControlFrameExcludeDragDistance >= dataItem.StartTimeFrame && currentBorderControlFrameExcludeDragDistance <= dataItem.EndTimeFrame)
                    {
                        var existText = !string.IsNullOrEmpty(dataItem.Text);
                        var canEdit = (dataItem.CurrentStatus == EditStatus.Open);
                        if (existText || canEdit)
                        {
                            return Visibility.Visible;
                        }
                    }

                    return Visibility.Collapsed;   
                }
                else
                {
                    if (dataItem.IsSelected && playbackTimeframe >= dataItem.StartTimeFrame && playbackTimeframe <= dataItem.EndTimeFrame)
                    {
                        var existText = !string.IsNullOrEmpty(dataItem.Text);
                        var canEdit = (dataItem.CurrentStatus == EditStatus.Open);
                        if (existText || canEdit)
                        {
                            return Visibility.Visible;
                        }
                       
                    }

                    return Visibility.Collapsed;
                }

              
            }
            catch { }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] typeTarget, object param, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
