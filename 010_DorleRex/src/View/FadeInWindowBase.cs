/*
 * Builds two 500 ms opacity storyboards, one fading to 1 and one fading to 0, and lets a
 * left-button press drag the window. Both target an element named fadeInRoot, which must exist in
 * the name scope of the object passed to Begin; derived windows start and stop them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DorleRex.View
{
    /// <summary>
    /// Simple Fades in a view when opened
    /// </summary>
    public class FadeInWindowBase : Window
    {
        public Storyboard FadeInStoryboard { get; set; }
        public Storyboard FadeoutStoryboard { get; set; }
        public FadeInWindowBase()
        {
            SetFadeInStoryboard();
        }

        private void SetFadeInStoryboard()
        {
            // When both To and By are set, WPF uses To and ignores By, so each fade runs from the
            // current opacity to its target.
            DoubleAnimation fadeInAnimation = new DoubleAnimation()
            {
                By = 1,
                To = 1,
                Duration = new Duration(TimeSpan.FromMilliseconds(500)),
            };
            FadeInStoryboard = new Storyboard();
            FadeInStoryboard.Children.Add(fadeInAnimation);
            Storyboard.SetTargetName(fadeInAnimation, "fadeInRoot");
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            DoubleAnimation fadeoutAnimation = new DoubleAnimation()
            {
                By = -1,
                To = 0,
                Duration = new Duration(TimeSpan.FromMilliseconds(500)),
            };
            FadeoutStoryboard = new Storyboard();
            FadeoutStoryboard.Children.Add(fadeoutAnimation);
            Storyboard.SetTargetName(fadeoutAnimation, "fadeInRoot");
            Storyboard.SetTargetProperty(fadeoutAnimation, new PropertyPath(UIElement.OpacityProperty));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove moves the window while the left button stays down. Derived classes that
            // override this without calling base lose dragging.
            this.DragMove();
        }
    }
}
