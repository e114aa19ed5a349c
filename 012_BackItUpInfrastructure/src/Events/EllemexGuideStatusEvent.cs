/*
 * Defines a Prism event carrying a guide status that defaults to Disabled when the publisher
 * leaves it unset.
 */
namespace BackItUp.Infrastructure.Events
{
    using Microsoft.Practices.Prism.Events;
    using System;

    public class EllemexGuideStatusEventArgs : EventArgs
    {
        public EllemexGuideStatus Status { get; set; } = EllemexGuideStatus.Disabled;
    }

    public class EllemexGuideStatusEvent : CompositePresentationEvent<EllemexGuideStatusEventArgs> { }
}
