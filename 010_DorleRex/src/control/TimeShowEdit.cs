using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DorleRex.control
{
    /// <summary>
    /// A time field that shows a frame count as hh:mm:ss:ff at FrameRate. Typed text is taken into
    /// FrameCount by CommitText (also when the field loses focus); text that doesn't read as a time
    /// is dropped and the last value shows again.
    /// </summary>
    public class TimeShowEdit : TextBox
    {
        public static readonly DependencyProperty FrameCountProperty =
            DependencyProperty.Register("FrameCount", typeof(long), typeof(TimeShowEdit),
                new FrameworkPropertyMetadata(0L, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTimeChanged));

        public static readonly DependencyProperty FrameRateProperty =
            DependencyProperty.Register("FrameRate", typeof(double), typeof(TimeShowEdit),
                new FrameworkPropertyMetadata(30.0, OnTimeChanged));

        public long FrameCount
        {
            get { return (long)GetValue(FrameCountProperty); }
            set { SetValue(FrameCountProperty, value); }
        }

        public double FrameRate
        {
            get { return (double)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        public TimeShowEdit()
        {
            ShowTime();
        }

        /// <summary>
        /// Reads the typed text into FrameCount, then shows the value in its normal form.
        /// </summary>
        public void CommitText()
        {
            long frames;
            if (TryParse(Text, FrameRate, out frames))
            {
                FrameCount = frames;
            }
            ShowTime();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            CommitText();
            base.OnLostFocus(e);
        }

        private static void OnTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeShowEdit)d).ShowTime();
        }

        private void ShowTime()
        {
            Text = (string)new SelleVan.Common.TimeShowEditFrameCountTimeStringConverter()
                .Convert(new object[] { FrameCount, FrameRate }, typeof(string), null, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads "h:m:s:f" as a frame count; fewer parts count from the right ("f", "s:f", "m:s:f").
        /// </summary>
        internal static bool TryParse(string text, double frameRate, out long frames)
        {
            frames = 0;
            if (string.IsNullOrWhiteSpace(text) || frameRate <= 0)
                return false;
            string[] parts = text.Trim().Split(':');
            if (parts.Length > 4)
                return false;
            long[] values = new long[4];
            for (int i = 0; i < parts.Length; i++)
            {
                long value;
                if (!long.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out value))
                    return false;
                values[4 - parts.Length + i] = value;
            }
            if (values[3] >= Math.Ceiling(frameRate) || (parts.Length > 1 && values[2] >= 60) || (parts.Length > 2 && values[1] >= 60))
                return false;
            long seconds = values[0] * 3600 + values[1] * 60 + values[2];
            frames = (long)(seconds * frameRate) + values[3];
            return true;
        }
    }
}
