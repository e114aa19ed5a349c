// Stand-in for the WinRT Windows.UI.Notifications.ToastNotification of the Windows toast service:
// the toast's XML content and its expiry.
using System;

namespace Windows.UI.Notifications
{
    public sealed class ToastNotification
    {
        public ToastNotification(string content)
        {
            Content = content;
        }

        public string Content { get; }

        public DateTimeOffset? ExpirationTime { get; set; }
    }
}
