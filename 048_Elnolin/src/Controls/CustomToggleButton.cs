using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.Controls
{
    /// <summary>
    /// Because our ToggleButton brings up either mini-player
    /// or normal players window this might take a while.
    /// That comes us to situation when people click twice
    /// and expects to expand mini-player while the first
    /// actions somehow overtake information that it should only
    /// miniaturize Media Hub.
    /// </summary>
    public class CustomToggleButton : ToggleButton
    {
        public int DelayMilliseconds
        {
            get => (int)GetValue(DelayMillisecondsProperty);
            set => SetValue(DelayMillisecondsProperty, value);
        }

        public CustomToggleButton() => Loaded += self_Loaded;

        /// <summary>
        /// While a delay timer exists, every click only restarts it, so base.OnClick never runs and
        /// the button does not toggle. The tick can only check it, never uncheck it. With no timer,
        /// clicks toggle as usual.
        /// </summary>
        protected override void OnClick()
        {
            if (delayTimer != null)
            {
                delayTimer.Stop();
                delayTimer.Start();
            }
            else
            {
                base.OnClick();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
            => isSlowDoubleClickCanceled = true;

        /// <summary>
        /// The timer is created once, here, and only for a positive DelayMilliseconds. A value set
        /// after loading does not create or retime it.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            if (DelayMilliseconds > 0)
            {
                delayTimer = new DispatcherTimer();
                delayTimer.Interval = TimeSpan.FromMilliseconds(DelayMilliseconds);
                delayTimer.Tick += delayTimer_Tick;
            }
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            delayTimer.Stop();

            // A double click during the delay drops the pending check. The flag is cleared on
            // every tick so it cannot suppress a later single click.
            if (!isSlowDoubleClickCanceled)
            {
                IsChecked = true;
            }

            isSlowDoubleClickCanceled = false;
        }

        private static readonly System.Windows.DependencyProperty DelayMillisecondsProperty =
            System.Windows.DependencyProperty.Register("DelayMilliseconds", typeof(int), typeof(CustomToggleButton));
        private DispatcherTimer delayTimer;
        private bool isSlowDoubleClickCanceled;
    }
}
