/*
 * Turns five byte counts (image, video, music, other, free) into segment widths, marker
 * visibilities and tick lines for a capacity chart. A change to any size, or a resize of
 * CapacityChart, runs CalculateWidth. It splits CapacityChart's current width in proportion to
 * each size, picks a unit so the total reads as at most ten units, and builds one RulerLine per
 * tenth of that unit. The computed values are plain properties, so the method ends by raising
 * PropertyChanged for each of them and for Ruler, which is how bindings pick them up. FreeSize
 * only enters the total and gets no width of its own.
 */
using Elnolin.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Globalization;

namespace Elnolin.Controls
{
    public partial class SizePercentageRulerControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// All five register a long that defaults to 0 and share the ValueChanged callback, so
        /// changing any one size recomputes the whole chart.
        /// </summary>
        public static readonly DependencyProperty ImageSizeSizeProperty =
            DependencyProperty.RegisterAttached("ImageSize", typeof(long), typeof(SizePercentageRulerControl), new PropertyMetadata((long)0, ValueChanged));
        public static readonly DependencyProperty VideoSizeSizeProperty =
            DependencyProperty.RegisterAttached("VideoSize", typeof(long), typeof(SizePercentageRulerControl), new PropertyMetadata((long)0, ValueChanged));
        public static readonly DependencyProperty MusicSizeSizeProperty =
            DependencyProperty.RegisterAttached("MusicSize", typeof(long), typeof(SizePercentageRulerControl), new PropertyMetadata((long)0, ValueChanged));
        public static readonly DependencyProperty OtherSizeProperty =
            DependencyProperty.RegisterAttached("OtherSize", typeof(long), typeof(SizePercentageRulerControl), new PropertyMetadata((long)0, ValueChanged));
        public static readonly DependencyProperty FreeSizeProperty =
            DependencyProperty.RegisterAttached("FreeSize", typeof(long), typeof(SizePercentageRulerControl), new PropertyMetadata((long)0, ValueChanged));

        /// <summary>
        /// Raised only at the end of CalculateWidth, because the width, visibility and Ruler
        /// properties below are plain properties that bindings cannot observe any other way.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public long ImageSize
        {
            get { return (long)GetValue(ImageSizeSizeProperty); }
            set { SetValue(ImageSizeSizeProperty, value); }
        }
        public long VideoSize
        {
            get { return (long)GetValue(VideoSizeSizeProperty); }
            set { SetValue(VideoSizeSizeProperty, value); }
        }
        public long MusicSize
        {
            get { return (long)GetValue(MusicSizeSizeProperty); }
            set { SetValue(MusicSizeSizeProperty, value); }
        }
        public long OtherSize
        {
            get { return (long)GetValue(OtherSizeProperty); }
            set { SetValue(OtherSizeProperty, value); }
        }
        public long FreeSize
        {
            get { return (long)GetValue(FreeSizeProperty); }
            set { SetValue(FreeSizeProperty, value); }
        }
        /// <summary>
        /// These are written only by CalculateWidth; setting one directly raises no notification.
        /// </summary>
        public double ImageWidth { get; set; }
        public Visibility Image { get; set; }
        public Visibility ImageEnd { get; set; }
        public double VideoWidth { get; set; }
        public Visibility VideoStart { get; set; }
        public Visibility Video { get; set; }
        public Visibility VideoEnd { get; set; }
        public double MusicWidth { get; set; }
        public Visibility MusicStart { get; set; }
        public Visibility Music { get; set; }
        public Visibility MusicEnd { get; set; }
        public double OtherWidth { get; set; }
        public Visibility OtherStart { get; set; }
        public Visibility Other { get; set; }
        /// <summary>
        /// Replaced with a new list on every recalculation rather than changed in place.
        /// </summary>
        public IList<RulerLine> Ruler { get; private set; }

        public SizePercentageRulerControl()
        {
            InitializeComponent();
        }

        private static void ValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // If these properties are set on an element of any other type, the cast yields null
            // and nothing is recalculated.
            var control = obj as SizePercentageRulerControl;
            if (control != null)
            {
                control.CalculateWidth();
            }
        }
        private void CapacityChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Widths and tick spacing scale with CapacityChart.ActualWidth, so they must be
            // recomputed on resize; before the first layout pass the width is 0 and CalculateWidth
            // returns early.
            CalculateWidth();
        }
        private void CalculateWidth()
        {
            var total = ImageSize + VideoSize + MusicSize + OtherSize + FreeSize;
            var totalWidth = CapacityChart.ActualWidth;
            // Returning here also skips the notifications, so bindings keep their previous values
            // while all sizes are 0 or the chart has no width yet.
            if (total <= 0 || totalWidth <= 0)
            {
                return;
            }

            // Each segment gets its share of the width; for example, ImageSize 250 of a total of
            // 1000 on a 400-pixel chart gives 100.
            ImageWidth = totalWidth * ImageSize / total;
            Image = ImageSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            // An End marker shows only when its own segment is nonzero and a later segment is
            // nonzero; MusicStart and OtherStart need their own size and an earlier nonzero size,
            // while VideoStart depends only on ImageSize.
            ImageEnd = ImageSize > 0 && (VideoSize > 0 || MusicSize > 0 || OtherSize > 0) ? Visibility.Visible : Visibility.Collapsed;

            VideoWidth = totalWidth * VideoSize / total;
            VideoStart = ImageSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            Video = VideoSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            VideoEnd = VideoSize > 0 && (MusicSize > 0 || OtherSize > 0) ? Visibility.Visible : Visibility.Collapsed;

            MusicWidth = totalWidth * MusicSize / total;
            MusicStart = (ImageSize > 0 || VideoSize > 0) && MusicSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            Music = MusicSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            MusicEnd = MusicSize > 0 && OtherSize > 0 ? Visibility.Visible : Visibility.Collapsed;

            OtherWidth = totalWidth * OtherSize / total;
            OtherStart = (ImageSize > 0 || VideoSize > 0 || MusicSize > 0) && OtherSize > 0 ? Visibility.Visible : Visibility.Collapsed;
            Other = OtherSize > 0 ? Visibility.Visible : Visibility.Collapsed;

            // The loop leaves oriTotal at no more than 10 in the chosen unit, and factor is the
            // power of ten that tick labels are multiplied by. Trace for 5000 bytes: 500 (factor
            // 10), then 50 (factor 100), then at factor 1000 it switches to KB with factor 1 and
            // oriTotal 50*100/1024 ≈ 4.88.
            double oriTotal = total, factor = 1;
            int unitIndex = 0;
            string[] units = { Strings.IDS_UNIT_BYTES, Strings.IDS_UNIT_KB, Strings.IDS_UNIT_MB, Strings.IDS_UNIT_GB };
            while (oriTotal > 10)
            {
                factor *= 10;
                // Multiplying by 100 undoes the two divisions by 10 already made, and dividing by
                // 1024 converts to the next unit. Once GB is reached, factor keeps growing, so
                // labels can read, for example, 20000 GB.
                if (factor == 1000 && unitIndex < units.Length - 1)
                {
                    factor = 1;
                    unitIndex++;
                    oriTotal = oriTotal * 100 / 1024;
                }
                else
                {
                    oriTotal /= 10;
                }
            }
            // Spacing for one tenth of a display unit; with oriTotal 4.88 on a 488-pixel chart,
            // ticks are 10 pixels apart.
            var gap = totalWidth / oriTotal / 10;

            double index = 0;
            Ruler = new List<RulerLine>();
            // There is one line per 0.1 step from 0 up to below oriTotal, so about 100 lines at
            // most. Because index is built by repeated 0.1 additions, whole-number lines are found
            // with a small tolerance rather than exact equality.
            while (index < oriTotal)
            {
                var round = Math.Round(index);
                // The title is the nearest whole unit times factor, formatted in the current
                // culture; for example, index 3 with factor 1 in KB gives "3 KB". Minor lines get
                // a title as well.
                var line = new RulerLine() { 
                    Title = (round * factor).ToString(CultureInfo.CurrentCulture) + " " + units[unitIndex],
                    IsMajorLine = Math.Abs(round - index) < 0.000001,
                    Width = gap,
                    IsFirst = index == 0
                };
                Ruler.Add(line);
                index += 0.1;
            }

            // Copying the handler before the null check means the delegate being invoked cannot
            // become null between the check and the calls.
            var props = PropertyChanged;
            if (props != null)
            {
                props(this, new PropertyChangedEventArgs("ImageWidth"));
                props(this, new PropertyChangedEventArgs("Image"));
                props(this, new PropertyChangedEventArgs("ImageEnd"));
                props(this, new PropertyChangedEventArgs("VideoWidth"));
                props(this, new PropertyChangedEventArgs("VideoStart"));
                props(this, new PropertyChangedEventArgs("Video"));
                props(this, new PropertyChangedEventArgs("VideoEnd"));
                props(this, new PropertyChangedEventArgs("MusicWidth"));
                props(this, new PropertyChangedEventArgs("MusicStart"));
                props(this, new PropertyChangedEventArgs("Music"));
                props(this, new PropertyChangedEventArgs("MusicEnd"));
                props(this, new PropertyChangedEventArgs("OtherWidth"));
                props(this, new PropertyChangedEventArgs("OtherStart"));
                props(this, new PropertyChangedEventArgs("Other"));
                props(this, new PropertyChangedEventArgs("Ruler"));
            }
        }
    }
    /// <summary>
    /// One tick of the scale, as filled in by CalculateWidth; Width is the spacing to the next
    /// tick.
    /// </summary>
    public struct RulerLine {
        public string Title { get; set; }
        public bool IsMajorLine { get; set; }
        public double Width { get; set; }
        public double Offset
        {
            get
            {
                // Half the width, negated; a 10-pixel gap gives -5.
                return -Width / 2;
            }
        }
        public bool IsFirst { get; set; }
    }
}
