/*
 * Builds one RatingItem per level from 0 to Maximum - 1 and sets each star's RateValue from
 * RatingValue. Setting RatedValue copies it into RangeStart and RatingValue, which refreshes the
 * stars; changing Maximum or IsEditable rebuilds them all.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// A row of <see cref="RatingItem"/> stars. RatedValue is the rating (set by a click on a star);
    /// RatingValue is what the stars show (the hovered star while previewing); RangeStart is what
    /// they show again when the mouse leaves, the rated value.
    /// </summary>
    public class Rating : ItemsControl
    {
        /// <summary>
        /// Two-way by default, so a binding gets the rated value back without setting Mode.
        /// </summary>
        public static readonly DependencyProperty RatedValueProperty = DependencyProperty.Register(
            "RatedValue", typeof(double), typeof(Rating),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRatedValueChanged));

        public static readonly DependencyProperty RatingValueProperty = DependencyProperty.Register(
            "RatingValue", typeof(double), typeof(Rating),
            new FrameworkPropertyMetadata(0.0, (d, e) => ((Rating)d).UpdateItems()));

        /// <summary>
        /// No change callback: this class only writes it, from OnRatedValueChanged.
        /// </summary>
        public static readonly DependencyProperty RangeStartProperty = DependencyProperty.Register(
            "RangeStart", typeof(double), typeof(Rating), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Default 5; any change rebuilds every star.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int), typeof(Rating),
            new FrameworkPropertyMetadata(5, (d, e) => ((Rating)d).CreateItems()));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            "IsEditable", typeof(bool), typeof(Rating),
            new FrameworkPropertyMetadata(true, (d, e) => ((Rating)d).CreateItems()));

        /// <summary>
        /// Starts with the defaults: five editable stars, all empty.
        /// </summary>
        public Rating()
        {
            CreateItems();
        }

        public double RatedValue
        {
            get { return (double)GetValue(RatedValueProperty); }
            set { SetValue(RatedValueProperty, value); }
        }

        public double RatingValue
        {
            get { return (double)GetValue(RatingValueProperty); }
            set { SetValue(RatingValueProperty, value); }
        }

        public double RangeStart
        {
            get { return (double)GetValue(RangeStartProperty); }
            set { SetValue(RangeStartProperty, value); }
        }

        /// <summary>
        /// The number of stars.
        /// </summary>
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        private static void OnRatedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rating = (Rating)d;
            rating.RangeStart = (double)e.NewValue;
            // RatingValue is set last; its change callback then refreshes every star.
            rating.RatingValue = (double)e.NewValue;
        }

        private void CreateItems()
        {
            // Clears the items first, so any item added from outside is dropped; a Maximum of 0 or
            // less leaves no stars.
            Items.Clear();
            for (int level = 0; level < Maximum; level++)
            {
                Items.Add(new RatingItem { Level = level, IsEditable = IsEditable });
            }

            // The new stars are empty until this fills them from the current RatingValue.
            UpdateItems();
        }

        /// <summary>
        /// Each star shows the part of RatingValue that falls on it (0 to 1).
        /// </summary>
        private void UpdateItems()
        {
            foreach (var item in Items)
            {
                var star = item as RatingItem;
                // Items that are not a RatingItem are skipped.
                if (star != null)
                {
                    // Clamped to 0..1. Example: a RatingValue of 2.5 gives levels 0 and 1 a value
                    // of 1, level 2 a value of 0.5, and levels 3 and 4 a value of 0.
                    star.RateValue = Math.Max(0.0, Math.Min(1.0, RatingValue - star.Level));
                }
            }
        }
    }
}
