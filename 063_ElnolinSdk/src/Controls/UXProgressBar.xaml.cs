/*
 * Draws a progress bar as a row of Border thumbs built in code inside the PART_Track template
 * part, and plays a storyboard once on each thumb as the value moves past it. Initialize sizes and
 * creates the thumbs from the track's actual size and resets the thumb index. It runs on Loaded or
 * on first becoming visible, and again from SetValue whenever the value fails to rise.
 * ValueChanged and SizeChanged both go through SetValue, which advances CurrentThumbIndex and
 * animates thumbs until the index catches up with the value, so the fields below carry state
 * between calls.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Globalization;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// Progress bar drawn as a row of square thumbs; each thumb animates once when the value passes
    /// the midpoint of its share of the range from Minimum to Maximum.
    /// </summary>
    public class UXProgressBar : ProgressBar
    {
        #region Properties

        /// <summary>
        /// Set by Initialize and 0 until it succeeds; with 0, indexWidth in SetValue is infinite,
        /// the loop's right-hand side is Infinity minus Infinity, which is NaN, and no thumb fires.
        /// </summary>
        private int NumberOfThumbs { get; set; }
        /// <summary>
        /// One-based index of the next thumb to animate, matching the names Thumb1, Thumb2 and so
        /// on; after the last thumb fires it rests at NumberOfThumbs + 1.
        /// </summary>
        private int CurrentThumbIndex { get; set; }
        /// <summary>
        /// Last value handed to SetValue; a new value that is not greater than this triggers a
        /// rebuild of the track.
        /// </summary>
        private double PreviousValue { get; set; }
        private bool IsTrackInitialized { get; set; }

        #endregion

        #region Constructor

        public UXProgressBar()
        {
            this.CurrentThumbIndex = 1;
            this.PreviousValue = this.Minimum;

            this.Loaded += this.self_Loaded;
            this.ValueChanged += this.self_ValueChanged;
            this.IsVisibleChanged += this.self_IsVisibleChanged;
            this.SizeChanged += this.self_SizeChanged;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Loaded can arrive before the track has a size, in which case Initialize returns early
        /// and the visibility handler gets another chance.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.IsTrackInitialized)
            {
                this.Initialize();
            }
        }

        private void self_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true && !this.IsTrackInitialized)
            {
                this.Initialize();
            }
        }

        private void self_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.SetValue(e.NewValue);
        }

        #endregion

        #region Methods

        private void SetValue(double value)
        {
            // Animated thumbs cannot be reversed, so a drop or a repeated value rebuilds the
            // thumbs and resets the index to 1; the loop below then replays animations up to the
            // new value.
            if (value <= this.PreviousValue)
            {
                this.Initialize();
            }

            this.PreviousValue = value;
            // Each thumb owns (Maximum - Minimum) / NumberOfThumbs of the range; a thumb fires once
            // the value passes the middle of its slot. Example: range 0 to 100 and 10 thumbs give
            // slots of 10, so thumb 3 fires above 25.
            double indexWidth = (this.Maximum - this.Minimum) / this.NumberOfThumbs;
            // A single large jump can fire several thumbs in one call; the second test stops the
            // index from passing the thumb count.
            while ((value - this.Minimum > (indexWidth * this.CurrentThumbIndex) - indexWidth / 2) &&
                this.CurrentThumbIndex <= this.NumberOfThumbs)
            {
                StackPanel track = this.GetTemplateChild("PART_Track") as StackPanel;

                // The key is looked up exactly as spelled; if it or the track is missing, no
                // animation runs but the index still advances.
                var storyboard = this.TryFindResource("IndicatorStorybord") as Storyboard;
                if (track != null && storyboard != null)
                {
                    Border currentThumb = null;
                    foreach (var thumb in track.Children.OfType<Border>())
                    {
                        if (thumb.Name.Equals("Thumb" + this.CurrentThumbIndex.ToString(CultureInfo.InvariantCulture)))
                        {
                            currentThumb = thumb;
                            break;
                        }
                    }

                    if (currentThumb != null && currentThumb.RenderTransform != null)
                    {
                        // A clone is begun on each thumb so every thumb runs its own storyboard
                        // instance.
                        currentThumb.BeginStoryboard(storyboard.Clone());
                    }
                }

                // The index moves on even when nothing was animated, so a skipped thumb is not
                // retried until the next rebuild.
                if (this.CurrentThumbIndex <= this.NumberOfThumbs)
                {
                    this.CurrentThumbIndex += 1;
                }
            }
        }

        private void self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Passing the same value always meets the not-greater test in SetValue, so a resize
            // rebuilds the thumbs at the new size and replays them up to the current value.
            this.SetValue(this.PreviousValue);
        }

        private void Initialize()
        {
            var track = this.GetTemplateChild("PART_Track") as StackPanel;
            // On this early return the index and IsTrackInitialized are left unchanged.
            if (track == null || this.ActualWidth <= 0 || track.ActualHeight <= 0)
            {
                return;
            }

            track.Children.Clear();
            this.CurrentThumbIndex = 1;
            // Horizontal margin on each side of a thumb, reduced to 3 for tracks under 20 high.
            double thumbOffsetX = 4;
            if (track.ActualHeight < 20)
            {
                thumbOffsetX = 3;
            }

            double height = track.ActualHeight - (2 * thumbOffsetX + 1);
            if (height <= 0)
            {
                this.IsTrackInitialized = false;
                return;
            }
            double width = height + 1;
            // Example: track height 30 gives offset 4, thumb height 21 and width 22, so each thumb
            // uses 30 pixels and a 300-wide bar holds 10 thumbs; the cast truncates any remainder.
            this.NumberOfThumbs = (int)(this.ActualWidth / (width + 2 * thumbOffsetX));

            for (int i = 0; i < this.NumberOfThumbs; i++)
            {
                var thumb = new Border
                {
                    Name = "Thumb" + (i + 1).ToString(CultureInfo.InvariantCulture),
                    Visibility = Visibility.Visible,

                    Width = width,
                    Height = height,

                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(1),
                    Margin = new Thickness(thumbOffsetX, 0, thumbOffsetX, 0),
                    VerticalAlignment = VerticalAlignment.Center,

                    Background = this.TryFindResource("IndicatorBackgroundBrush") as LinearGradientBrush,
                    BorderBrush = this.TryFindResource("IndicatorBorderBrush") as LinearGradientBrush,

                    RenderTransformOrigin = new Point(0.5, 0.5),
                    RenderTransform = this.TryFindResource("IndicatorTransformGroup") as TransformGroup
                };

                track.Children.Add(thumb);
            }

            track.HorizontalAlignment = HorizontalAlignment.Center;
            // Forces a synchronous layout pass so the new thumbs are measured and arranged at
            // once.
            this.UpdateLayout();
            this.IsTrackInitialized = true;
        }

        #endregion
    }
}
