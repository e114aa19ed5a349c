/*
 * Draws progress as a row of ProgressBarIndicator "thumbs" that it creates itself inside the
 * template's PART_Track panel, sized from PART_TrackContainer. In normal mode each thumb inflates
 * once Value reaches the middle of the slice of Minimum..Maximum it stands for. In indeterminate
 * mode a private dependency property, IndeterminateVal, is animated toward 100 over and over, and
 * every change of it recomputes a small lit block that moves along the row and wraps around.
 * Loaded, visibility, size, value and IsIndeterminate changes all funnel into ArrangeThumbs, the
 * animation start/stop pair and AdjustThumbIllumination, which uses each thumb's Tag as a cache of
 * its last lit state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Represents the windows-7-like progress bar control
    /// </summary>
    public partial class UXProgressBar : ProgressBar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UXProgressBar"/> class.
        /// </summary>
        public UXProgressBar()
        {
            // Set before any handler can run, because StartIndeterminateAnimation divides by Speed
            // when it computes the sweep duration.
            Speed = 1.0d;

            //wire up some event handlers:
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            ValueChanged += OnValueChanged;
            IsVisibleChanged += OnIsVisibleChanged;
            SizeChanged += OnSizeChanged;

            // Loads the markup half of this partial class.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the speed of the indeterminate mode. <c>1.0d</c> specifies the original speed, 
        /// <c>2.0d</c> is twice as fast.
        /// </summary>
        /// <value>
        /// The indeterminate speed.
        /// </value>
        public double Speed { get; set; }

        #region Calculation

        private double ValuePerThumb
        {
            // Thumbs are spaced over Maximum minus Minimum. For example, Minimum 0 and
            // Maximum 100 with 8 thumbs gives 12.5 per thumb. Zero thumbs give an infinite result.
            get { return (Maximum - Minimum) / NumberOfThumbs; }
        }

        /// <summary>
        /// Example: Minimum 0, Maximum 100 and 8 thumbs put thumb 0 at 6.25, thumb 3 at 43.75 and
        /// thumb 7 at 93.75.
        /// </summary>
        private double ThumbValue(int i)
        {
            //the 0.5 states in which state the thumb should be with respect to the progressbar's current value:
            //a thumb is illuminated once the value reaches the middle of the range the thumb stands for.
            return Minimum + ValuePerThumb * (i + 0.5);
        }

        /// <summary>
        /// Width of the moving lit block in indeterminate mode: a third of the thumbs, but at least
        /// one, so 8 thumbs give 2 and 2 thumbs give 1.
        /// </summary>
        private int NumberOfAnimatedThumbsForIndeterminate
        {
            get
            {
                var value = NumberOfThumbs / 3;
                if (value == 0) value = 1;
                return value;
            }
        }

        #endregion Calculation

        #region Event Handlers

        /// <summary>
        /// Used to observe the inherited IsIndeterminate property; the handler is added on Loaded
        /// and removed on Unloaded.
        /// </summary>
        private static readonly DependencyPropertyDescriptor IsIndeterminatePropertyDescriptor =
            DependencyPropertyDescriptor.FromProperty(IsIndeterminateProperty, typeof(UXProgressBar));

        /// <summary>
        /// Subscribes to IsIndeterminate changes, builds the thumbs once the template parts exist,
        /// then shows the state of the current mode.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsIndeterminatePropertyDescriptor != null)
                IsIndeterminatePropertyDescriptor.AddValueChanged(this, OnIsIndeterminateChanged);

            // Building the thumbs needs the template parts and a laid-out container; once done,
            // later loads skip it and only size changes rebuild.
            if (!IsTrackInitialized)
                ArrangeThumbs();

            if (IsIndeterminate)
                StartIndeterminateAnimation();
            else
                AdjustThumbIllumination();
        }

        /// <summary>
        /// Pairs with OnLoaded, so that loading the control again does not hook the IsIndeterminate
        /// handler twice.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (IsIndeterminatePropertyDescriptor != null)
                IsIndeterminatePropertyDescriptor.RemoveValueChanged(this, OnIsIndeterminateChanged);
            StopIndeterminateAnimation();
        }

        /// <summary>
        /// Acts only when the control becomes visible; hiding it leaves any running animation in
        /// place.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldValue = (bool)e.OldValue;
            var newValue = (bool) e.NewValue;
            if (oldValue == newValue) return;
            if (!newValue) return;

            if (!IsTrackInitialized)
                ArrangeThumbs();

            if (IsIndeterminate)
                StartIndeterminateAnimation();
            else
                AdjustThumbIllumination();
        }

        private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //at indeterminate run the update is done by using the thumbval property
            if (!IsIndeterminate)
                AdjustThumbIllumination();
        }

        /// <summary>
        /// A new size can change the thumb count, and the sweep duration depends on ActualWidth, so
        /// the animation is restarted rather than left running.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeThumbs();
            if (IsIndeterminate)
            {
                StopIndeterminateAnimation();
                StartIndeterminateAnimation();
            }
            else AdjustThumbIllumination();
        }

        /// <summary>
        /// Starting or stopping the animation alone does not redraw, so the thumbs are recomputed
        /// right after; once stopped, they again follow Value.
        /// </summary>
        private void OnIsIndeterminateChanged(object sender, EventArgs e)
        {
            if (IsIndeterminate)
                StartIndeterminateAnimation();
            else
                StopIndeterminateAnimation();
            AdjustThumbIllumination();
        }

        #endregion Event Handlers

        #region Thumb Illumination

        /// <summary>
        /// One flag per thumb, true when ThumbValue(i) is at or below value. With 0..100, 8 thumbs
        /// and value 50, thumbs 0 to 3 (6.25..43.75) are lit and thumb 4 (56.25) is not.
        /// </summary>
        private List<bool> CalculateIlluminationNormalMode(double value)
        {
            var states = new List<bool>(NumberOfThumbs);

            for (var i = 0; i < NumberOfThumbs; i++)
            {
                states.Add(ShallThumbBeIlluminatedInNormalMode(i, value));
            }
            return states;
        }

        /// <summary>
        /// The animated value runs 0..100 and is first mapped into Minimum..Maximum. Trace with
        /// 0..100 and 8 thumbs: value 50 gives index 4, nMax 6, nMin 4, so thumbs 5 and 6 light;
        /// value 95 gives index 7, nMax 9 wraps to 1, nMin 7, so thumbs 0 and 1 light.
        /// </summary>
        private List<bool> CalculateIlluminationIndeterminateMode(double value)
        {
            value = value/100.0d*(Maximum - Minimum) + Minimum;

            // Controls the start of the gap.
            var nMaxThumb = (int) ((value - Minimum)/ValuePerThumb) + NumberOfAnimatedThumbsForIndeterminate;

            // Controls the end of the gap.
            var nMinThumb = nMaxThumb - NumberOfAnimatedThumbsForIndeterminate;
            // A start below zero wraps to the end of the row so the lit block stays contiguous
            // across the seam.
            if (nMinThumb < 0) nMinThumb += NumberOfThumbs;

            // Roll-over
            if (nMaxThumb >= NumberOfThumbs) nMaxThumb -= NumberOfThumbs;

            var states = new List<bool>(NumberOfThumbs);
            for (var i = 0; i < NumberOfThumbs; i++)
            {
                states.Add(ShallThumbBeIlluminatedInIndeterminateMode(i, nMinThumb, nMaxThumb));
            }
            return states;
        }

        /// <summary>
        /// Picks the mode's states, then touches only thumbs whose cached Tag differs, so a redraw
        /// costs nothing for unchanged thumbs.
        /// </summary>
        private void AdjustThumbIllumination()
        {
            var states = IsIndeterminate ?
                CalculateIlluminationIndeterminateMode(IndeterminateVal) :
                CalculateIlluminationNormalMode(Value);

            for (var i = 0; i < NumberOfThumbs; i++)
            {
                var thumb = GetThumb(i);

                //small optimization: only if state was changed set the illumination state of the thumb
                if ((bool)thumb.Tag != states[i])
                {
                    SetThumbIlluminate(i, states[i]);
                    thumb.Tag = states[i];
                }
            }
        }

        /// <summary>
        /// Lights the half-open range (nMin, nMax]. When the block has wrapped (nMin not below
        /// nMax), it lights the tail after nMin plus the head up to nMax; with a single thumb both
        /// are 0 and it is always lit.
        /// </summary>
        private static bool ShallThumbBeIlluminatedInIndeterminateMode(int i, int nMin, int nMax)
        {
            if (nMin < nMax)
            {
                return (i > nMin) && !(i > nMax);
            }
            return (i > nMin) || !(i > nMax);
        }

        private bool ShallThumbBeIlluminatedInNormalMode(int i, double value)
        {
            return ThumbValue(i) <= value;
        }

        /// <summary>
        /// IsInflated is what changes a thumb's look; the Tag cache is kept by the caller.
        /// </summary>
        private void SetThumbIlluminate(int thumbNumber, bool state)
        {
            var thumb = GetThumb(thumbNumber);

            thumb.IsInflated = state;
        }

        #endregion Thumb Illumination

        #region Indeterminate Animation

        /// <summary>
        /// Duration in seconds is ActualWidth / (78.75 * Speed): width 315 at Speed 1 gives 4 s per
        /// sweep, at Speed 2 gives 2 s. The animation runs from the property's base value to 100
        /// and repeats forever.
        /// </summary>
        private void StartIndeterminateAnimation()
        {
            if (double.IsNaN(ActualWidth)) return;
            var duration = ActualWidth/(78.75d*Speed);

            var animation =
                new DoubleAnimation(100.0d, TimeSpan.FromSeconds(duration))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };
            // Each animated tick changes IndeterminateVal and so runs IndeterminateValChanged.
            BeginAnimation(IndeterminateValProperty, animation);
        }

        private void StopIndeterminateAnimation()
        {
            // Passing null removes the animation, so IndeterminateVal falls back to its base
            // value.
            BeginAnimation(IndeterminateValProperty, null);
        }

        private double IndeterminateVal
        {
            get { return (double)GetValue(IndeterminateValProperty); }
            set { SetValue(IndeterminateValProperty, value); }
        }

        /// <summary>
        /// A dependency property is needed so DoubleAnimation can drive it; its change callback is
        /// what redraws the thumbs during the animation.
        /// </summary>
        private static readonly DependencyProperty IndeterminateValProperty =
            DependencyProperty.Register("IndeterminateVal", typeof(double), typeof(UXProgressBar),
                                        new FrameworkPropertyMetadata(IndeterminateValChanged));

        // ReSharper disable InconsistentNaming
        private static void IndeterminateValChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        // ReSharper restore InconsistentNaming
        {
            var w = (UXProgressBar) d;
            w.AdjustThumbIllumination();
        }

        #endregion Indeterminate Animation

        #region Assistent Methods

        /// <summary>
        /// Looks thumbs up by their "Thumb&lt;index&gt;" name in PART_Track, using the invariant
        /// culture to match the names ArrangeThumbs gives; returns null when the template has no
        /// such panel.
        /// </summary>
        private ProgressBarIndicator GetThumb(int thumbNumber)
        {
            var thumbName = "Thumb" + thumbNumber.ToString(CultureInfo.InvariantCulture);
            var named = GetTemplateChild("PART_Track") as Panel;
            if (named == null) return null;
            return named.Children.OfType<ProgressBarIndicator>().FirstOrDefault(b => b.Name.Equals(thumbName));
        }

        // ReSharper disable ImplicitlyCapturedClosure
        // ReSharper disable InconsistentNaming
        private void ArrangeThumbs()
        {
            // Fits as many thumbs as the container width allows, adds or removes thumbs at the end
            // of PART_Track to reach that count, and resizes all of them when the height changed.
            // It returns without change if either template part is missing or the container is too
            // short.
            var panel = GetTemplateChild("PART_Track") as Panel;
            var container = GetTemplateChild("PART_TrackContainer") as Panel;

            if (panel == null || container == null) return;

            double width = container.ActualWidth;
            double height = container.ActualHeight;

            if (double.IsNaN(width) || double.IsNaN(height)) return;

            // fillH is the horizontal margin on each side of a thumb and also sets its vertical
            // inset; short bars below 20 units use 3 instead of 4.
            double fillH = 4;
            if (height < 20)
            {
                fillH = 3;
            }

            // Example: height 25 gives fillH 4, h1 16, w1 17 and a slot of 25, so width 200 fits 8
            // thumbs; height 15 gives fillH 3, h1 8, w1 9 and a slot of 15.
            double h1 = (height - ((2 * fillH) + 1));
            double w1 = h1 + 1;

            if (h1 <= 0 || w1 <= 0) return;

            double allW = w1 + (2 * fillH);

            int oldThNum = NumberOfThumbs;
            // Truncates, so a partial slot at the right end stays empty.
            NumberOfThumbs = (int) (width/allW);

            //Only update the thumbs sizes when necessary
            bool updateThumbSizes = !(Math.Abs(containerHeightCache - height) < double.Epsilon);
            // The cache starts as NaN, so on the first call the comparison is false and all sizes
            // are updated.
            containerHeightCache = height;


            // New thumbs start with Tag false, matching their uninflated look, so
            // AdjustThumbIllumination sees them as unlit.
            if (oldThNum < NumberOfThumbs)
            {
                for (var i = oldThNum; i < NumberOfThumbs; i++)
                {
                    var newth = new ProgressBarIndicator
                                    {
                                        Name = "Thumb" + i.ToString(CultureInfo.InvariantCulture),
                                        Visibility = Visibility.Visible,
                                        Width = w1,
                                        Height = h1,
                                        Margin = new Thickness(fillH, 0, fillH, 0),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Tag = false
                                    };

                    panel.Children.Add(newth);
                }
            }
            else if (oldThNum > NumberOfThumbs)
            {
                // Thumbs sit in the panel by index, so surplus ones are taken from the tail and
                // the rest keep their names and cached state.
                panel.Children.RemoveRange(NumberOfThumbs, (oldThNum - NumberOfThumbs));
            }

            // Only existing thumbs need this; thumbs added above already got the current sizes.
            if (updateThumbSizes)
            {
                for (int nIndex = 0; nIndex < NumberOfThumbs; nIndex++)
                {
                    var child = (ProgressBarIndicator)panel.Children[nIndex];
                    child.Width = w1;
                    child.Height = h1;
                    child.Margin = new Thickness(fillH, 0, fillH, 0);
                }
            }

            // Forces a layout pass so the new thumbs are measured before callers go on to set
            // illumination.
            UpdateLayout();
            IsTrackInitialized = true;
            
            Logger.DebugFormat("Number of thumbs in UXProgressBar: {0}", NumberOfThumbs);
        }

        #endregion

        #region Instance Variables

        /// <summary>
        /// Count of thumbs now in PART_Track; zero until the first successful ArrangeThumbs.
        /// </summary>
        private int NumberOfThumbs;
        /// <summary>
        /// Set once ArrangeThumbs succeeds; lets Loaded and visibility changes skip rebuilding.
        /// </summary>
        private bool IsTrackInitialized;
        private Double containerHeightCache = Double.NaN;
        #endregion Instance Variables
    }
}
