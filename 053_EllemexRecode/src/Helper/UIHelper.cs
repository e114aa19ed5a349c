/*
 * Shows the wait cursor while the UI thread is busy and clears it once the dispatcher reaches idle
 * work. Repeated calls during one busy period set up only one reset.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ellemex.Recode.Helper
{
    public static class UIHelper
    {
        public static class Utils
        {
            /// <summary>
            /// _isBusy is true from the first call until the idle callback clears it. Later calls
            /// in that period return early, so only one timer is pending at a time.
            /// </summary>
            private static bool _isBusy;

            /// <summary>
            /// Shows the wait cursor until the UI thread is idle again (called on the UI thread).
            /// </summary>
            public static void SetBusyState()
            {
                if (_isBusy)
                {
                    return;
                }
                _isBusy = true;
                Mouse.OverrideCursor = Cursors.Wait;
                // A zero interval at ApplicationIdle priority makes the callback run once the
                // dispatcher has no higher-priority work left. The cursor therefore stays until
                // pending layout, render and input work is done. The callback stops its own timer,
                // so it runs only once.
                var timer = new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, (sender, e) =>
                {
                    _isBusy = false;
                    Mouse.OverrideCursor = null;
                    ((DispatcherTimer)sender).Stop();
                }, Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher);
                timer.Start();
            }
        }
    }
}
