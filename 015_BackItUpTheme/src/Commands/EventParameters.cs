/*
 * Pairs an event's sender with its EventArgs in one object, and both values can be replaced after
 * construction.
 */
using System;

namespace BackItUp.Theme.Commands
{
    public class EventParameters
    {
        public EventParameters(object sender, EventArgs e)
        {
            Sender = sender;
            EventArgs = e;
        }

        public object Sender { get; set; }

        public EventArgs EventArgs { get; set; }
    }
}
