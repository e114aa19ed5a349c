/*
 * Defines a Prism event whose mutable payload carries a single UI job item, null until a publisher
 * sets it.
 */
namespace BackItUp.Infrastructure.Events
{
    using BackItUp.Infrastructure.Models;
    using Microsoft.Practices.Prism.Events;
    using System;

    public class JobDetailEventArgs : EventArgs
    {
        public UIJobItem UIJobItem { get; set; }
    }

    public class JobDetailEvent : CompositePresentationEvent<JobDetailEventArgs> { }
}
