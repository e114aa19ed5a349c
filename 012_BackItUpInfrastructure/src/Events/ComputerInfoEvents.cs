/*
 * Defines a Prism event carrying a single expiry flag, which is assigned only in the constructor
 * and not changed afterward.
 */
namespace BackItUp.Infrastructure.Events
{
    using Microsoft.Practices.Prism.Events;
    using System;

    public class Ellemex365StateEventArgs : EventArgs
    {
        public bool IsExpired { get; private set; }

        public Ellemex365StateEventArgs(bool isExpired)
        {
            this.IsExpired = isExpired;
        }
    }

    public class CheckEllemex365StateEvent : CompositePresentationEvent<Ellemex365StateEventArgs> { }
}
