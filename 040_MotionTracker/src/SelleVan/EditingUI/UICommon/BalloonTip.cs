/*
 * Defines a control that displays its Content in a separate BalloonWindow positioned next to it,
 * shown and hidden by IsBalloonVisible. All settings are dependency properties; the window is
 * bound to this control and reads them for style, placement, offsets, timeout and clipping.
 * Visibility changes are acted on only while the control is loaded: on load the current value is
 * reapplied, and on unload the window is closed. When the window unloads by itself, for example on
 * timeout or a click, IsBalloonVisible is reset to false, and that value flows back through the
 * two-way binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SelleVan.EditingUI.UICommon
{
    [ContentProperty("Content")]
    public class BalloonTip : Control
    {
        public static readonly DependencyProperty WindowStyleProperty = DependencyProperty.Register(
             "WindowStyle", typeof(Style), typeof(BalloonTip));

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
             "Content", typeof(object), typeof(BalloonTip));

        public static readonly DependencyProperty HorizontalArrowOffsetProperty = DependencyProperty.Register(
             "HorizontalArrowOffset", typeof(double), typeof(BalloonTip));

        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(
             "HorizontalOffset", typeof(double), typeof(BalloonTip));

        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
             "VerticalOffset", typeof(double), typeof(BalloonTip));

        public static readonly DependencyProperty ArrowPlacementProperty = DependencyProperty.Register(
             "ArrowPlacement", typeof(BalloonTipArrowPlacement), typeof(BalloonTip));

        /// <summary>
        /// This is registered without metadata, so it defaults to TimeSpan.Zero, which
        /// BalloonWindow treats as no timeout.
        /// </summary>
        public static readonly DependencyProperty TimeoutProperty = DependencyProperty.Register(
             "Timeout", typeof(TimeSpan), typeof(BalloonTip));

        public static readonly DependencyProperty ClippingElementProperty = DependencyProperty.Register(
             "ClippingElement", typeof(FrameworkElement), typeof(BalloonTip));

        /// <summary>
        /// It binds two-way by default, so the resets to false made in this class propagate back to
        /// the bound source.
        /// </summary>
        public static readonly DependencyProperty IsBalloonVisibleProperty = DependencyProperty.Register(
             "IsBalloonVisible", typeof(bool), typeof(BalloonTip),
             new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsBalloonVisible_Changed));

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

        public bool IsBalloonVisible
        {
            get { return (bool)GetValue(IsBalloonVisibleProperty); }
            set { SetValue(IsBalloonVisibleProperty, value); }
        }

        public BalloonTip()
        {
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // The call is deferred through the dispatcher so that a value set before loading,
            // which the IsLoaded guard ignored, is applied once the control is in the tree.
            Dispatcher.BeginInvoke((Action)(() => IsBalloonVisible_Changed()));
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closes and drops the window on unload; the null check makes this do nothing when the
            // window has already gone away.
            Dispatcher.BeginInvoke((Action)(() =>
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
        /// The window is created lazily on first show and then reused: hiding keeps the instance,
        /// and only the window's own unload clears this reference.
        /// </summary>
        private BalloonWindow balloonWindow;

        private static void IsBalloonVisible_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as BalloonTip;
            if (self != null)
                self.IsBalloonVisible_Changed();
        }

        /// <summary>
        /// Hook for subclasses, called on every applied change to true, even when CanShowTip then
        /// refuses to show the tip.
        /// </summary>
        protected virtual void AfterBalloonVisibleChange()
        {
        }

        protected virtual bool CanShowTip()
        {
            return true;
        }

        /// <summary>
        /// For example, true with CanShowTip true shows the window, creating it if needed. True
        /// with CanShowTip false, or a value of false, only hides an existing window.
        /// </summary>
        private void IsBalloonVisible_Changed()
        {
            if (!IsLoaded)
                return;

            if (IsBalloonVisible)
            {
                AfterBalloonVisibleChange();
            }

            if (IsBalloonVisible && CanShowTip())
            {
                if (balloonWindow == null)
                {
                    balloonWindow = new BalloonWindow(this);
                    balloonWindow.Unloaded += balloonWindow_Unloaded;
                }

                balloonWindow.Show();
            }
            else
            {
                if (balloonWindow != null)
                    balloonWindow.Hide();
            }
        }

        /// <summary>
        /// Setting false here runs the change handler while the reference is still set. The handler
        /// is then detached and the reference cleared, so the next show creates a fresh window.
        /// </summary>
        private void balloonWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (balloonWindow != null)
            {
                IsBalloonVisible = false;
                balloonWindow.Unloaded -= balloonWindow_Unloaded;
                balloonWindow = null;
            }
        }
    }
}
