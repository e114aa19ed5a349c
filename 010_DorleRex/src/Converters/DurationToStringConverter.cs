/*
 * Formats a TimeSpan as an optional day count followed by hours, minutes, seconds and a frame
 * number within the current second, for display from bindings or from code. Both static Convert
 * overloads and the binding Convert route into Format, and the binding one takes its prefix from
 * the converter parameter. The frame rate comes from the main window's active playback controller
 * when one exists, and otherwise from the recording frame-rate setting.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace DorleRex.Converters
{
    /// <summary>
    ///  Convert a time span to a string for display.
    /// </summary>
    public class DurationToStringConverter : IValueConverter
    {
        /// <summary>
        /// Builds the text in stages: days first, then one of the clock layouts, then the prefix,
        /// and finally an all-zero fallback if nothing was written.
        /// </summary>
        private static string Format(TimeSpan timeSpan, string prefix)
        {
            StringBuilder builder = new StringBuilder();

            CultureInfo culture = CultureInfo.CurrentCulture;
            // Whole days are truncated from TotalDays and taken off the span, so Hours below holds
            // only the rest; for example 1 day 2 h 3 min 4.5 s at 60 fps gives "1 Day 02:03:04:30"
            // with a colon separator.
            int days = (int)timeSpan.TotalDays;
            if (days > 0)
            {
                builder.AppendFormat(culture, "{0} {1} ", days, days == 1 ? "Day" : "Days");
                timeSpan = timeSpan.Subtract(TimeSpan.FromDays(days));
            }

            // Always show time.
            // The last field is the frame within the current second, based on the frame rate.
            double frameInMilliseconds = (int)CommonSettings.Instance.RecordingVideoFrameRate == 0 ? 30 : 60;
            // A controller's rate replaces the setting-based default of 30 or 60 whenever the main
            // window exposes one.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null && mainWindow.VideoPlaybackViewModel != null && mainWindow.VideoPlaybackViewModel.CurrentPlaybackController != null)
            {
                frameInMilliseconds = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.FrameRate;
            }
            // Scales the millisecond part to a frame index, for example 500 ms at 30 fps gives 15.
            int frameMilliseconds = (int)Math.Round(frameInMilliseconds * timeSpan.Milliseconds / 1000.0);
            if (timeSpan.Hours > 0 || days > 0)
            {
                builder.AppendFormat(culture, "{0:00}{1}{2:00}{1}{3:00}{1}{4:00}", timeSpan.Hours, culture.DateTimeFormat.TimeSeparator,
                    timeSpan.Minutes, timeSpan.Seconds, frameMilliseconds);

            }
            else if (timeSpan.Minutes > 0 || timeSpan.Seconds > 0)
            {
                builder.AppendFormat(culture, "00:{0:00}{1}{2:00}{1}{3:00}", timeSpan.Minutes, culture.DateTimeFormat.TimeSeparator,
                    timeSpan.Seconds, frameMilliseconds);
            }
            else if (frameMilliseconds > 0)
            {
                // Reached only for spans under one second whose frame index rounds above zero, and
                // it writes the same layout as the branch above.
                builder.AppendFormat(culture, "00:{0:00}{1}{2:00}{1}{3:00}", timeSpan.Minutes, culture.DateTimeFormat.TimeSeparator,
                    timeSpan.Seconds, frameMilliseconds);
            }


            // The prefix goes only onto non-empty output, so the zero fallback never carries it.
            if (builder.Length > 0 && !string.IsNullOrEmpty(prefix))
            {
                builder.Insert(0, prefix);
            }

            // Empty output means no days, hours, minutes, seconds or frames, as with 10 ms at 30
            // fps, which rounds to frame 0.
            if (builder.Length == 0)
            {
                builder.AppendFormat(culture, "00:00:{0:00}{1}{2:00}", 0, culture.DateTimeFormat.TimeSeparator, 0);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert time span to string with default rules.
        /// </summary>
        public static string Convert(TimeSpan value)
        {
            return Convert(value, null);
        }

        /// <summary>
        /// Convert time span to string of a given prefix.
        /// </summary>
        public static string Convert(TimeSpan value, string prefix)
        {
            return Format(value, prefix);
        }

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Trace.Assert(value is TimeSpan, "Invalid usage of DurationToStringConverter");
            // A parameter that is not a string gives no prefix, and the cast throws for a value
            // that is not a TimeSpan.
            return Format((TimeSpan)value, parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
