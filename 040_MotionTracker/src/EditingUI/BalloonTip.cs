/*
 * Wraps a separate balloon window in a control whose IsBalloonVisible flag drives it. Loading the
 * control, or any change to the flag, runs one handler. That handler creates the window on the
 * first show, reuses it afterwards, and hides it when the flag clears or the CanShowTip hook
 * refuses. When the window unloads, or the control unloads, the control drops its window reference
 * and resets the flag, so the next show builds a new window. Subclasses change this behaviour
 * through three virtual hooks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Child content written in XAML is assigned to the Content property.
    /// </summary>
    [ContentProperty("Content")]
    public class BalloonTip : Control
    {
        /// <summary>
        /// Created on the first show and set back to null when the window or this control unloads;
        /// null means no window exists.
        /// </summary>
        private BalloonWindow balloonWindow;

        /// <summary>
        /// Gets or sets style of balloon windows.
        /// </summary>
        public Style WindowStyle
        {
            get
            {
                return (Style)GetValue(WindowStyleProperty);
            }
            set
            {
                SetValue(WindowStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets balloon content.
        /// </summary>
        public object Content
        {
            get
            {
                return GetValue(ContentProperty);
            }
            set
            {
                SetValue(ContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets arrow horizontal offset.
        /// </summary>
        public double HorizontalArrowOffset
        {
            get
            {
                return (double)GetValue(HorizontalArrowOffsetProperty);
            }
            set
            {
                SetValue(HorizontalArrowOffsetProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets window horizontal offset.
        /// </summary>
        public double HorizontalOffset
        {
            get
            {
                return (double)GetValue(HorizontalOffsetProperty);
            }
            set
            {
                SetValue(HorizontalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets window vertical offset.
        /// </summary>
        public double VerticalOffset
        {
            get
            {
                return (double)GetValue(VerticalOffsetProperty);
            }
            set
            {
                SetValue(VerticalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets where the arrow is placed.
        /// </summary>
        public BalloonTipArrowPlacement ArrowPlacement
        {
            get
            {
                return (BalloonTipArrowPlacement)GetValue(ArrowPlacementProperty);
            }
            set
            {
                SetValue(ArrowPlacementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets time after which window automatically closes.
        /// </summary>
        public TimeSpan Timeout
        {
            get
            {
                return (TimeSpan)GetValue(TimeoutProperty);
            }
            set
            {
                SetValue(TimeoutProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets element that restricts position of window.
        /// </summary>
        public FrameworkElement ClippingElement
        {
            get
            {
                return (FrameworkElement)GetValue(ClippingElementProperty);
            }
            set
            {
                SetValue(ClippingElementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets value determining of whether balloon is visible.
        /// </summary>
        public bool IsBalloonVisible
        {
            get
            {
                return (bool)GetValue(IsBalloonVisibleProperty);
            }
            set
            {
                SetValue(IsBalloonVisibleProperty, value);
            }
        }

        /// <summary>
        /// These are plain registrations with no change callbacks, so setting them does not move an
        /// open window by itself. The window rereads the offsets, placement and clipping element
        /// each time it recomputes its position.
        /// </summary>
        public static readonly DependencyProperty WindowStyleProperty = DependencyProperty.Register("WindowStyle", typeof(Style), typeof(BalloonTip));
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(BalloonTip));
        public static readonly DependencyProperty HorizontalArrowOffsetProperty = DependencyProperty.Register("HorizontalArrowOffset", typeof(double),
            typeof(BalloonTip));
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset",
            typeof(double), typeof(BalloonTip));
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(BalloonTip));
        public static readonly DependencyProperty ArrowPlacementProperty = DependencyProperty.Register("ArrowPlacement", typeof(BalloonTipArrowPlacement), typeof(BalloonTip));
        /// <summary>
        /// The default is zero, which the window treats as no automatic close.
        /// </summary>
        public static readonly DependencyProperty TimeoutProperty = DependencyProperty.Register("Timeout", typeof(TimeSpan), typeof(BalloonTip));
        public static readonly DependencyProperty ClippingElementProperty = DependencyProperty.Register("ClippingElement",
            typeof(FrameworkElement), typeof(BalloonTip));
        /// <summary>
        /// Binds two-way by default, so when unloading resets the flag to false, a bound source
        /// sees the change too. The callback runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsBalloonVisibleProperty = DependencyProperty.Register("IsBalloonVisible", typeof(bool),
            typeof(BalloonTip), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsBalloonVisible_Changed));

        /// <summary>
        /// A flag set before loading takes effect only once Loaded fires, because the change
        /// handler skips unloaded controls.
        /// </summary>
        public BalloonTip()
        {
            Loaded += (self_Loaded);
            Unloaded += self_Unloaded;
        }

        /// <summary>
        /// Deferred through the dispatcher so the show runs after loading finishes, now that
        /// IsLoaded is true.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(IsBalloonVisible_Changed));
        }

        /// <summary>
        /// Deferred like loading. It closes any existing window, forgets it and clears the flag, so
        /// a later load starts hidden.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (balloonWindow != null)
                {
                    balloonWindow.Close();
                    balloonWindow = null;
                    IsBalloonVisible = false;
                }
            }));
        }

        /// <summary>
        /// Static property callback that forwards to the instance handler of the same name.
        /// </summary>
        private static void IsBalloonVisible_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BalloonTip self = d as BalloonTip;
            if (self != null)
                self.IsBalloonVisible_Changed();
        }

        /// <summary>
        /// Hook run after change handling whenever the flag is true, even if CanShowTip refused and
        /// nothing was shown.
        /// </summary>
        protected virtual void AfterBalloonVisibleChange()
        { }

        /// <summary>
        /// Hook that can veto showing; when it returns false, a true flag only hides any existing
        /// window.
        /// </summary>
        protected virtual bool CanShowTip()
        {
            return true;
        }

        /// <summary>
        /// Hook that the window calls after its Close command runs; the base version does nothing.
        /// </summary>
        public virtual void AfterCloseBalloon()
        {
        }

        private void IsBalloonVisible_Changed()
        {
            // Before loading there may be no owner window to attach to; the Loaded handler runs
            // this method again.
            if (!IsLoaded)
                return;

            if (IsBalloonVisible && CanShowTip())
            {
                // The window is reused across shows; only the first show, or a show after
                // unloading, creates one.
                if (balloonWindow == null)
                {
                    balloonWindow = new BalloonWindow(this);
                    balloonWindow.Unloaded += (balloonWindow_Unloaded);
                }

                balloonWindow.Show();
            }
            else
            {
                // Hiding keeps the window object for the next show rather than closing it.
                if (balloonWindow != null)
                {
                    balloonWindow.Hide();
                }
            }

            if (IsBalloonVisible)
                AfterBalloonVisibleChange();
        }

        /// <summary>
        /// Raised as the window unloads. The flag is cleared first, while the reference is still
        /// set, so the change handler still sees the window. Then the handler is detached and the
        /// reference dropped, so the next show creates a new window.
        /// </summary>
        private void balloonWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (balloonWindow != null)
            {
                IsBalloonVisible = false;
                balloonWindow.Unloaded -= (balloonWindow_Unloaded);
                balloonWindow = null;
            }
        }
    }
}
