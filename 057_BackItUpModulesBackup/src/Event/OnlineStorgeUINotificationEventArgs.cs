using System;

namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// Tells the online storage view to open a sign-in page, or that there is no network.
    /// </summary>
    public class OnlineStorgeUINotificationEventArgs : EventArgs
    {
        public enum UIStatus
        {
            StartToNavigate,
            NetworkDisconnected
        }

        public UIStatus Status { get; set; }

        public Uri NavigationUri { get; set; }
    }
}
