using System;
using System.Windows.Threading;

namespace Ellemex.Library.Extensions
{
    public static class DispatcherTimerExtensions
    {
        /// <summary>
        /// Starts the timer's interval anew (a running timer ticks one full interval from now).
        /// </summary>
        public static void Restart(this DispatcherTimer timer)
        {
            if (timer == null)
            {
                throw new ArgumentNullException("timer");
            }
            timer.Stop();
            timer.Start();
        }
    }
}
