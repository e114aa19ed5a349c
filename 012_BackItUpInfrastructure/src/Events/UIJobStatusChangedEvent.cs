/*
 * A Prism event typed on its own class, so each published payload is an event instance exposing a
 * settable Job.
 */
namespace BackItUp.Infrastructure.Events
{
    using BackItUp.Infrastructure.Models;
    using BIUCore.Core;
    using BIUCore.Models;
    using Microsoft.Practices.Prism.Events;

    public class UIJobStatusChangedEvent : CompositePresentationEvent<UIJobStatusChangedEvent>
    {
        public Job Job { get; set; }
    }
}
