/*
 * One star of a rating control, which finds its enclosing Rating by walking up the visual tree
 * and, when editable, pushes values into it. Hovering previews Level + 1 through RatingValue, and
 * leaving resets RatingValue to the Rating's RangeStart. Clicking the template's star button
 * commits Level + 1 to RatedValue. Nothing happens while IsEditable is false or no Rating ancestor
 * exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Elnolin.Sdk.Controls
{
    //------------------------------------------------------------------------
    /// <summary>
    /// The RatingItem control. 
    /// </summary>
    [TemplatePart(Name = "PART_RatingStar", Type = typeof(ButtonBase))]
    public class RatingItem : Control
    {
        #region Fields

        private Button ratingStar;
        public static readonly DependencyProperty RateValueProperty;
        public static readonly DependencyProperty LevelProperty;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers both dependency properties and points the default style key at this type, so
        /// the theme style for RatingItem supplies its template.
        /// </summary>
        static RatingItem()
        {
            RateValueProperty = DependencyProperty.Register("RateValue",
                typeof(double), typeof(RatingItem));

            LevelProperty = DependencyProperty.Register("Level",
                typeof(int), typeof(RatingItem));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(RatingItem),
                new FrameworkPropertyMetadata(typeof(RatingItem)));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Plain CLR property rather than a dependency property, so it cannot be bound or styled;
        /// it gates both hover preview and click.
        /// </summary>
        public bool IsEditable { get; set; }

        public double RateValue
        {
            get
            {
                return (double)GetValue(RateValueProperty);
            }
            set
            {
                SetValue(RateValueProperty, value);
            }
        }

        public int Level
        {
            get
            {
                return (int)GetValue(LevelProperty);
            }
            set
            {
                SetValue(LevelProperty, value);
            }
        }

        #endregion


        #region Public Methods


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The cast is to Button, so a template part that is another kind of ButtonBase leaves
            // the star unhooked.
            this.ratingStar = Template.FindName("PART_RatingStar", this) as Button;

            if (null != this.ratingStar)
            {
                this.ratingStar.Click += new RoutedEventHandler(ratingStar_Click);
            }
        }

        void ratingStar_Click(object sender, RoutedEventArgs e)
        {
            Rating rating = this.GetParentRating();

            if (null != rating && this.IsEditable)
            {
                // For example, the star with Level 2 sets RatedValue to 3.
                rating.RatedValue = this.Level + 1;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (this.IsEditable && (e.Property == IsMouseOverProperty))
            {
                var rating = this.GetParentRating();

                if (null != rating)
                {
                    // NewValue arrives boxed, so Equals(true) compares the bool value rather than
                    // references.
                    if (e.NewValue.Equals(true))
                    {
                        rating.RatingValue = Level + 1;
                    }
                    else
                    {
                        rating.RatingValue = rating.RangeStart;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the nearest Rating ancestor in the visual tree, or null when the item is not
        /// inside one.
        /// </summary>
        private Rating GetParentRating()
        {
            Rating rating = null;

            DependencyObject curr = VisualTreeHelper.GetParent(this);
            while (curr != null)
            {
                rating = curr as Rating;
                if (rating != null)
                {
                    break;
                }

                curr = VisualTreeHelper.GetParent(curr);
            }

            return rating;
        }
        #endregion // Public Methods
    }
}
