/*
 * Three display converters, none of which converts back. HeaderItemDateConverter formats a
 * DateTime with the current culture's month-day pattern, shortening the month name to three
 * letters, and puts the year on a second line. PlayToTooltipConverter builds a device tooltip from
 * the device's name, with a different text while the view model's DualPlaybackController is
 * switching. PlayToMainScreenTextConverter turns a device name into a centered, wrapped TextBlock.
 * A parenthesized dotted-number group is shown in normal weight and the rest of the text in
 * DemiBold.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Windows;

namespace Elnolin.Converters
{
    public class HeaderItemDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
            {
                // Input that is not a DateTime returns the boolean false, not a string.
                return false;
            }
            return ((DateTime)value).ToString(MyDatePattern, CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The patterns are cached in statics on first use, using the culture current at that
        /// moment. A later culture change does not alter the pattern, although month names still
        /// follow CultureInfo.CurrentCulture when formatting.
        /// </summary>
        private static string myMonthDayPattern;
        private static string myDatePattern;

        private static string MyMonthDayPattern
        {
            get
            {
                if (myMonthDayPattern == null)
                {
                    string newPattern = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
                    // Any run of three or more M's, in either case, becomes exactly MMM, the
                    // abbreviated month name. For example, "MMMM d" becomes "MMM d", while a
                    // numeric "MM/dd" is left unchanged.
                    var myRegex = new Regex("MMM+", RegexOptions.IgnoreCase);
                    newPattern = myRegex.Replace(newPattern, "MMM");
                    myMonthDayPattern = newPattern;
                }
                return myMonthDayPattern;
            }
        }
        private static string MyDatePattern
        {
            get
            {
                if (myDatePattern == null)
                {
                    // For example, "MMM d" becomes "MMM d", a newline, then "yyyy", so the year
                    // appears on its own line.
                    myDatePattern = MyMonthDayPattern + "\n" + "yyyy";
                }
                return myDatePattern;
            }
        }
    }

    /// <summary>
    /// Converts Device name and source to tooltip string.
    /// </summary>
    public class PlayToTooltipConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Fewer than three values returns null. Only values[0] (the device) and values[1]
                // (the view model) are used.
                if (values is null || values.Length < 3)
                {
                    return null;
                }

                if (values[0] is not MediaController.PlayTo.IPlayToDeviceItem)
                {
                    return null;
                }

                var device = values[0] as MediaController.PlayTo.IPlayToDeviceItem;
                var deviceName = device.Name;

                // If values[1] is of another type, the as cast gives null, which Tooltip treats as
                // not switching.
                var viewModel = values[1] as Elnolin.Sdk.ViewModels.PlayToViewModel;

                return Tooltip(deviceName, viewModel);
            }
            catch (Exception ex)
            {
                // The exception is reported through Trace.Fail and the MHStackTrace tracer. An
                // empty tooltip is returned instead of letting the exception reach the binding.
                System.Diagnostics.Trace.Fail(ex.ToString());
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);

                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string Tooltip(string name, Elnolin.Sdk.ViewModels.PlayToViewModel playToViewModel)
        {
            bool status = false;
            if ((playToViewModel is not null)
                && (playToViewModel.DualPlaybackController is not null)
                && playToViewModel.DualPlaybackController.IsSwitching)
            {
                status = true;
            }

            // Switching selects the connecting text; otherwise the plain device text is used. The
            // name is the only format argument.
            string format = status ? Elnolin.Sdk.Resources.Strings.IDS_DLNA_CONNECTING_TO : Elnolin.Sdk.Resources.Strings.IDS_DLNA_TOOLTIP_DEVICE;
            string result = string.Format(CultureInfo.CurrentCulture, format, name);
            // Removes one trailing period, if present. For example, "Name." becomes "Name", but
            // "Name.." becomes "Name.".
            if (result.Length > 0 && result[result.Length - 1] == '.')
            {
                result = result.Substring(0, result.Length - 1);
            }

            return result;
        }
    }

    public class PlayToMainScreenTextConverter : System.Windows.Data.IValueConverter
    {
        private static readonly System.Windows.Thickness padding = new System.Windows.Thickness(20, 20, 20, 20);

        /// <summary>
        /// Captures three groups: the text before, a parenthesized group of four dot-separated
        /// numbers of 1–3 digits, and the text after. Because (.*) is greedy, when there are
        /// several such groups, the last one becomes group 2.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex regexForIp =
            new System.Text.RegularExpressions.Regex(@"(.*)(\([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\))(.*)");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var textBlock = new System.Windows.Controls.TextBlock();

            var doubleDeviceName = value as string;
            // Null, empty or whitespace input returns an empty TextBlock without any of the layout
            // settings below.
            if (!string.IsNullOrWhiteSpace(doubleDeviceName))
            {
                var match = regexForIp.Match(doubleDeviceName);

                textBlock.TextWrapping = TextWrapping.Wrap;
                textBlock.Padding = padding;
                textBlock.TextAlignment = TextAlignment.Center;
                textBlock.LineHeight = 25;

                // This pattern always has four groups (group 0 plus three captures), so Success
                // decides the branch. Without a match, the whole name is shown in DemiBold.
                if (match.Success && match.Groups.Count == 4)
                {
                    var firstRun = new System.Windows.Documents.Run(match.Groups[1].ToString());
                    firstRun.FontWeight = FontWeights.DemiBold;
                    textBlock.Inlines.Add(firstRun);

                    textBlock.Inlines.Add(match.Groups[2].ToString());

                    var thirdRun = new System.Windows.Documents.Run(match.Groups[3].ToString());
                    thirdRun.FontWeight = FontWeights.DemiBold;
                    textBlock.Inlines.Add(thirdRun);
                }
                else
                {
                    var run = new System.Windows.Documents.Run(doubleDeviceName);
                    run.FontWeight = FontWeights.DemiBold;
                    textBlock.Inlines.Add(run);
                }
            }

            return textBlock;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
