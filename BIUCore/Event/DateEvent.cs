using System;
using System.Threading;

namespace BIUCore.Event
{
    /// <summary>
    /// Tells its listeners when the date changes (at midnight, or when the clock is set to another
    /// day): it looks at the clock once a minute while anyone listens.
    /// </summary>
    public class DateEvent
    {
        private static readonly DateEvent sharedInstance = new DateEvent();
        private readonly object sync = new object();
        private EventHandler handlers;
        private Timer timer;
        private DateTime today;

        public static DateEvent SharedInstance
        {
            get { return sharedInstance; }
        }

        public void addEventHandler(EventHandler handler)
        {
            lock (sync)
            {
                handlers += handler;
                if (timer == null)
                {
                    today = DateTime.Today;
                    timer = new Timer(state => CheckDate(), null, 60000, 60000);
                }
            }
        }

        public void removeEventHandler(EventHandler handler)
        {
            lock (sync)
            {
                handlers -= handler;
                if (handlers == null && timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>Raises the event to each listener when the day is no longer the one seen last.</summary>
        internal void CheckDate()
        {
            EventHandler toCall;
            DateTime now = DateTime.Today;
            lock (sync)
            {
                if (now == today)
                    return;
                today = now;
                toCall = handlers;
            }
            if (toCall != null)
                toCall(this, new DateEventArgs(now));
        }
    }
}
