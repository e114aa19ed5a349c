/*
 * Defines a Prism event reporting an action type and the job it was applied to; both payload
 * properties are settable and start unset.
 */
namespace BackItUp.Infrastructure.Events
{
    using BackItUp.Infrastructure.Models;
    using BIUCore.Models;
    using Microsoft.Practices.Prism.Events;
    using System;

    public class JobActionCompletedEvent : CompositePresentationEvent<JobActionCompletedEventArgs> { }

    public class JobActionCompletedEventArgs : EventArgs
    {
        public ActionCommandType ActionType { get; set; }
        public Job JobUnderAction { get; set; }
    }
}
