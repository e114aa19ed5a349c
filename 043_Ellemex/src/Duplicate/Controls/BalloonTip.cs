using Ellemex.Duplicate.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Child XAML content of a BalloonTip becomes its Content, which the balloon window shows
    /// through its style.
    /// </summary>
    [ContentProperty("Content")]
    public class BalloonTip : Control
    {
        public static readonly DependencyProperty WindowStyleProperty =
           DependencyProperty.Register("WindowStyle", typeof(Style), typeof(BalloonTip));

        public Style WindowStyle
        {
            get { return (Style)GetValue(WindowStyleProperty); }
            set { SetValue(WindowStyleProperty, value); }
        }
        #region Content Property

        public static readonly DependencyProperty ContentProperty =
           DependencyProperty.Register("Content", typeof(object), typeof(BalloonTip));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        #endregion
        #region HorizontalArrowOffset Property

        public static readonly DependencyProperty HorizontalArrowOffsetProperty =
            DependencyProperty.Register("HorizontalArrowOffset", typeof(double), typeof(BalloonTip));

        public double HorizontalArrowOffset
        {
            get { return (double)GetValue(HorizontalArrowOffsetProperty); }
            set { SetValue(HorizontalArrowOffsetProperty, value); }
        }

        #endregion
        #region HorizontalOffset Property

        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(BalloonTip));

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        #endregion
        #region VerticalOffset Property

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register("VerticalOffset", typeof(double), typeof(BalloonTip));

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        #endregion

        #region ArrowPlacement Property

        public static readonly DependencyProperty ArrowPlacementProperty =
            DependencyProperty.Register("ArrowPlacement", typeof(BalloonTipArrowPlacement), typeof(BalloonTip));

        public BalloonTipArrowPlacement ArrowPlacement
        {
            get { return (BalloonTipArrowPlacement)GetValue(ArrowPlacementProperty); }
            set { SetValue(ArrowPlacementProperty, value); }
        }

        #endregion
        #region Timeout Property

        /// <summary>
        /// Gets or sets the duration that this BalloonTip should
        /// be visible on screen.
        /// </summary>
        public TimeSpan Timeout
        {
            get { return (TimeSpan)GetValue(TimeoutProperty); }
            set { SetValue(TimeoutProperty, value); }
        }

        /// <summary>
        /// Gets or sets the duration that the host tip should be
        /// visible on-screen. A zero value keeps the tip open.
        /// </summary>
        public static readonly DependencyProperty TimeoutProperty =
            DependencyProperty.Register("Timeout", typeof(TimeSpan), typeof(BalloonTip));

        #endregion // Timeout

        #region ClippingElement Property

        /// <summary>
        /// The element that is used to clip position of balloon tip
        /// </summary>
        public FrameworkElement ClippingElement
        {
            get { return (FrameworkElement)GetValue(ClippingElementProperty); }
            set { SetValue(ClippingElementProperty, value); }
        }


        public static readonly DependencyProperty ClippingElementProperty =
            DependencyProperty.Register("ClippingElement", typeof(FrameworkElement), typeof(BalloonTip));

        #endregion // ClippingElement

        #region IsBalloonVisible Property

        /// <summary>
        /// Setting this to true shows the balloon only when the control is loaded and the saved
        /// setting allows tips.
        /// </summary>
        public bool IsBalloonVisible
        {
            get { return (bool)GetValue(IsBalloonVisibleProperty); }
            set { SetValue(IsBalloonVisibleProperty, value); }
        }

        // This is v important - it needs to use BindsTwoWayByDefault as it allows for the balloon tip
        // to be closed and opened again later through the binding.
        public static readonly DependencyProperty IsBalloonVisibleProperty =
            DependencyProperty.Register("IsBalloonVisible", typeof(bool), typeof(BalloonTip),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(IsBalloonVisible_Changed)));

        #endregion // IsBalloonVisible

        /// <summary>
        /// Created lazily on first show and reset to null when the window unloads, so a later show
        /// builds a new window.
        /// </summary>
        private BalloonWindow balloonWindow;


        public BalloonTip()
        {
            this.Loaded += new RoutedEventHandler(self_Loaded);
            this.Unloaded += new RoutedEventHandler(self_Unloaded);
        }

        /// <summary>
        /// Deferred so the owner window has finished loading before the balloon is positioned and
        /// shown.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Show the balloon for the first time
                this.IsBalloonVisible = true;
                // Called directly because IsBalloonVisible may already be true, in which case the
                // set raises no change callback.
                this.IsBalloonVisible_Changed();
            }));
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Deferred so closing the balloon does not run inside the unload pass of the owning
            // tree.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // close the balloon window
                if (this.balloonWindow != null)
                {
                    this.balloonWindow.Close();
                    this.balloonWindow = null;

                    // Pushes false back through the two-way binding so the source reflects that
                    // the tip is gone.
                    this.IsBalloonVisible = false;
                }
            }));
        }

        private static void IsBalloonVisible_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BalloonTip bt = d as BalloonTip;
            if (bt != null)
                bt.IsBalloonVisible_Changed();
        }

        private void IsBalloonVisible_Changed()
        {
            // Changes before load are ignored; self_Loaded replays the current state once loaded.
            if (!this.IsLoaded)
                return;

            // check if visible
            if (this.IsBalloonVisible && IsShowBalloonTip())
            {
                if (this.balloonWindow == null)
                {
                    this.balloonWindow = new BalloonWindow(this);
                    // subscribe to the window unloaded event.  This is needed
                    // for the scenario where the user clicks the 'x' on the
                    // title bar to close the balloon window.  When that
                    // happens, we need to be able to set some bindings.
                    this.balloonWindow.Unloaded += new RoutedEventHandler(balloonWindow_Unloaded);
                }
                // Show is called on every true value, so it is also what brings back a window
                // hidden earlier.
                this.balloonWindow.Show();
            }
            else
            {
                // check if the window has been created.
                if (this.balloonWindow != null)
                    this.balloonWindow.Hide();
            }
        }

        /// <summary>
        /// Virtual so a subclass can decide visibility from something other than the shared user
        /// setting.
        /// </summary>
        protected virtual bool IsShowBalloonTip()
        {
            return Settings.Default.IsShowBalloonTip;
        }

        /// <summary>
        /// Stores the dismissal in the user settings, so every BalloonTip using the default check
        /// stays hidden afterwards.
        /// </summary>
        public virtual void CloseBalloonTip()
        {
            Settings.Default.IsShowBalloonTip = false;
        }

        private void balloonWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.balloonWindow != null)
            {
                this.IsBalloonVisible = false; // this is needed to hide the balloon if balloon is closed by the X

                // remove handler
                this.balloonWindow.Unloaded -= new RoutedEventHandler(balloonWindow_Unloaded);
                // Dropping the reference makes the next show create a fresh window, since a closed
                // window cannot be shown again.
                this.balloonWindow = null;
            }

        }
    }
}
