/*
 * One block of CustomProgressBar. When its template is applied, it clones the
 * "StoryboardAnimation" resource, times the copy with its own Duration and BeginTime, and starts
 * it against its two template borders. The parent sets both properties before the template is
 * applied. Neither property has a change callback, so later changes take effect only when
 * UpdateAnimation runs again.
 */
using DorleRex.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DorleRex.control
{
    [TemplatePart(Name = "PART_GreyBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_GreenBorder", Type = typeof(Border))]
    public sealed class CustomProgressBarChild : Control
    {
        private static readonly string GreyBorderName = "PART_GreyBorder";
        private static readonly string GreenBorderName = "PART_GreenBorder";

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(Duration),
                typeof(CustomProgressBarChild), new UIPropertyMetadata(default(Duration)));

        public static readonly DependencyProperty BeginTimeProperty =
            DependencyProperty.Register("BeginTime", typeof(TimeSpan?),
                typeof(CustomProgressBarChild), new UIPropertyMetadata(null));

        static CustomProgressBarChild()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomProgressBarChild), new FrameworkPropertyMetadata(typeof(CustomProgressBarChild)));
        }

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public TimeSpan? BeginTime
        {
            get { return (TimeSpan?)GetValue(BeginTimeProperty); }
            set { SetValue(BeginTimeProperty, value); }
        }

        /// <summary>
        /// The running clone, kept so it can be stopped and removed before a replacement starts.
        /// </summary>
        private Storyboard animation = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.UpdateAnimation();
        }

        private void UpdateAnimation()
        {
            // If no resource with that key is found, nothing changes: the block stays static, or
            // an earlier animation keeps running.
            Storyboard template = TryFindResource("StoryboardAnimation") as Storyboard;
            if (template != null)
            {
                if (animation != null)
                {
                    animation.Stop();
                    animation.Remove();
                    animation = null;
                }

                // Cloning gives this block its own Storyboard, so setting timing on it leaves the
                // shared resource and the other blocks untouched.
                animation = template.Clone();
                
                animation.Duration = this.Duration;
                // The delay is put on the storyboard, not on its children, so a delayed block still
                // runs a whole Duration instead of being cut off where the first cycle ends.
                animation.BeginTime = this.BeginTime;

                // The storyboard's target names are resolved through a NameScope: one is created
                // on this control if none exists, attached to the storyboard, and the two borders
                // are registered in it under their part names.
                if (NameScope.GetNameScope(this) == null)
                {
                    NameScope.SetNameScope(this, new NameScope());
                }
                NameScope.SetNameScope(animation, NameScope.GetNameScope(this));

                this.RegisterName(GreyBorderName, this.FindChildByName(GreyBorderName));
                this.RegisterName(GreenBorderName, this.FindChildByName(GreenBorderName));

                // Starts the clone on this control; a non-null BeginTime delays the start.
                this.BeginStoryboard(animation);
            }
        }
    }
}
