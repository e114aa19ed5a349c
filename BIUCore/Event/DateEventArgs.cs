using System;

namespace BIUCore.Event
{
    /// <summary>The date has changed: the day that has begun.</summary>
    public class DateEventArgs : EventArgs
    {
        public DateEventArgs(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; private set; }
    }
}
