// Stand-in for ManagedUPnP's status notifications: what a discovery object reports while it runs.
using System;

namespace ManagedUPnP
{
    public enum NotifyAction
    {
        ServiceAdded
    }

    public class StatusNotifyActionEventArgs : EventArgs
    {
        public StatusNotifyActionEventArgs(NotifyAction notifyAction, object data)
        {
            NotifyAction = notifyAction;
            Data = data;
        }

        public NotifyAction NotifyAction { get; private set; }
        /// <summary>The Service added.</summary>
        public object Data { get; private set; }
    }

    public delegate void StatusNotifyActionEventHandler(object sender, StatusNotifyActionEventArgs a);
}
