/*
 * Defines a Prism event whose payload carries a selected job target together with its device
 * information; both payload properties are settable and start unset.
 */
namespace BackItUp.Infrastructure.Events
{
    using BackItUp.Infrastructure.Models;
    using BIUCore.Models;
    using Microsoft.Practices.Prism.Events;
    using System;

    public class BackupTargetSelectedEventArgs : EventArgs
    {
        public JobTarget JobTarget { get; set; }
        public BackupTargetDeviceInfo BackupTargetDeviceInfo { get; set;}
    }

    public class BackupTargetSelectedEvent : CompositePresentationEvent<BackupTargetSelectedEventArgs> { }
}
