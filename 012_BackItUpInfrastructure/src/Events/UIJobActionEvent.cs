/*
 * Defines a Prism event carrying one UI job item supplied through the constructor; the property
 * stays publicly settable, so it can be replaced later.
 */
namespace BackItUp.Infrastructure.Events
{
    using BackItUp.Infrastructure.Models;
    using Microsoft.Practices.Prism.Events;
    using System;

    public class UIJobActionEventArgs : EventArgs
    {
        public UIJobItem UIJobItem { get; set; }
        public UIJobActionEventArgs(UIJobItem jobItem)
        {
            UIJobItem = jobItem;
        }
    }

    public class UIJobActionEvent : CompositePresentationEvent<UIJobActionEventArgs> { }
}
