/*
 * Shows and hides a separate BalloonWindow whenever IsBalloonVisible changes, and exposes the
 * balloon's settings as dependency properties that the window reads while positioning itself. The
 * change callback and the Loaded handler both end in IsBalloonVisible_Changed. That method does
 * nothing until the control is loaded, creates the window on first show, and afterwards only hides
 * it. Unloading the control closes the window and drops it, and the window's own Unloaded clears
 * the field as well.
 */
using DorleRex.Helper;

using System;
using System.Windows;
using System.Windows.Controls;

namespace DorleRex.control
{
    [System.Windows.Markup.ContentProperty("Content")]
    public class BalloonTip : Control
    {
        public static readonly DependencyProperty WindowStyleProperty =
        DependencyProperty.Register("WindowStyle", typeof(Style),
        typeof(BalloonTip));
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object),
            typeof(BalloonTip));
        /// <summary>
        /// Subtracted from the balloon's left edge for every placement except Left and Right; with
        /// no metadata it starts at 0.
        /// </summary>
        public static readonly DependencyProperty HorizontalArrowOffsetProperty =
            DependencyProperty.Register("HorizontalArrowOffset", typeof(double),
            typeof(BalloonTip));
        /// <summary>
        /// Its sign also picks the anchor on the host: positive uses the host's left edge, negative
        /// its right edge, and zero its horizontal centre.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double),
            typeof(BalloonTip));
        /// <summary>
        /// Its sign picks the anchor row: positive uses the host's bottom edge, negative its top
        /// edge, and zero its centre; the value is then subtracted from the balloon's top.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(double),
            typeof(BalloonTip));
        public static readonly DependencyProperty ArrowPlacementProperty =
            DependencyProperty.Register("ArrowPlacement", typeof(BalloonTipArrowPlacement),
            typeof(BalloonTip));
        /// <summary>
        /// Defaults to TimeSpan.Zero, in which case the window starts no timer and stays until it
        /// is closed or hidden.
        /// </summary>
        public static readonly DependencyProperty TimeoutProperty =
            DependencyProperty.Register("Timeout", typeof(TimeSpan),
            typeof(BalloonTip));
        /// <summary>
        /// When set, the balloon's position is clamped so that it stays inside this element's
        /// screen bounds.
        /// </summary>
        public static readonly DependencyProperty ClippingElementProperty =
            DependencyProperty.Register("ClippingElement", typeof(FrameworkElement),
            typeof(BalloonTip));

        public Style WindowStyle
        {
            get { return (Style)GetValue(WindowStyleProperty); }
            set { SetValue(WindowStyleProperty, value); }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }


        public double HorizontalArrowOffset
        {
            get { return (double)GetValue(HorizontalArrowOffsetProperty); }
            set { SetValue(HorizontalArrowOffsetProperty, value); }
        }

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }


        public BalloonTipArrowPlacement ArrowPlacement
        {
            get { return (BalloonTipArrowPlacement)GetValue(ArrowPlacementProperty); }
            set { SetValue(ArrowPlacementProperty, value); }
        }

        public TimeSpan Timeout
        {
            get { return (TimeSpan)GetValue(TimeoutProperty); }
            set { SetValue(TimeoutProperty, value); }
        }


        public FrameworkElement ClippingElement
        {
            get { return (FrameworkElement)GetValue(ClippingElementProperty); }
            set { SetValue(ClippingElementProperty, value); }
        }


        public static readonly DependencyProperty IsBalloonVisibleProperty =
            DependencyProperty.Register("IsBalloonVisible", typeof(bool),
            typeof(BalloonTip), new FrameworkPropertyMetadata(false, IsBalloonVisible_Changed));

        public bool IsBalloonVisible
        {
            get { return (bool)GetValue(IsBalloonVisibleProperty); }
            set { SetValue(IsBalloonVisibleProperty, value); }
        }


        
        public BalloonTip()
        {
            Loaded += new RoutedEventHandler(self_Loaded);
            Unloaded += new RoutedEventHandler(self_Unloaded);
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            // A change made before loading was ignored by the IsLoaded check, so the current value
            // is applied here. It is queued on the dispatcher rather than run inline.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                IsBalloonVisible_Changed();
            }));
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Once the window is closed the field is dropped, so a later load builds a fresh
                // window.
                if (null != balloonWindow)
                {
                    balloonWindow.Close();
                    balloonWindow = null;
                }
            }));
        }

        /// <summary>
        /// Created on first show and reused across hide and show; it is null before that and after
        /// the window unloads.
        /// </summary>
        BalloonWindow balloonWindow;

        static void IsBalloonVisible_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BalloonTip balloonTrip)
                balloonTrip.IsBalloonVisible_Changed();
        }

        void IsBalloonVisible_Changed()
        {
            if (!IsLoaded) return;
            try
            {
                // The property and the overridable check must both agree; otherwise an existing
                // window is only hidden, not closed, so it can be shown again.
                if (IsBalloonVisible && IsShowBalloonTip())
                {
                    if (null == balloonWindow)
                    {
                        balloonWindow = new BalloonWindow(this);
                        // Lets the field be cleared when the window closes by itself, on timeout
                        // or the Close command, so the next show creates a new window.
                        balloonWindow.Unloaded += new RoutedEventHandler(balloonWindow_Unloaded);
                    }
                    balloonWindow.Show();
                }
                else if (null != balloonWindow)
                {
                    balloonWindow.Hide();
                }
            }
            catch (Exception ex)
            {
                // Failures while showing or hiding are not rethrown; only the exception message is
                // passed on.
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Subclasses can return false to keep the balloon hidden even while IsBalloonVisible is
        /// true.
        /// </summary>
        protected virtual bool IsShowBalloonTip()
        {
            return true;
        }


        /// <summary>
        /// Called by BalloonWindow after it closes through the Close command; the base does
        /// nothing.
        /// </summary>
        public virtual void CloseBalloonTip() { }

        void balloonWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != balloonWindow)
            {
                balloonWindow.Unloaded -= new RoutedEventHandler(balloonWindow_Unloaded);
                balloonWindow = null;
            }
        }
    }
}
