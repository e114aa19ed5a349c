/*
 * Event data that pairs one of three UI statuses with a Uri that subscribers can use for
 * navigation.
 */
using System;

namespace BackItUp.Modules.Home.Event
{
    public class AccountUpgradeUINotificationEventArgs : EventArgs
    {
        public enum UIStatus
        {
            NetworkDisconnected,
            RefreshAccountInfo,
            StartToNavigate,
        }

        public UIStatus Status { get; set; }

        public Uri NavigationUri { get; set; }
    }
}
