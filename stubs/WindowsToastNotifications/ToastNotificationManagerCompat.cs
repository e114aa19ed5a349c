// Stand-in for the desktop toast calls of Microsoft.Toolkit.Uwp.Notifications (ToastNotificationManagerCompat)
// over the Windows notification center. There is no notification center here: a shown toast is
// written to the console as its XML, History.Clear forgets the shown toasts, and OnActivated is
// raised only if something activates a toast (nothing on this machine does).
using System;
using System.Collections.Generic;
using Windows.UI.Notifications;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastNotificationActivatedEventArgsCompat : EventArgs
    {
        public string Argument { get; set; }
    }

    public sealed class ToastNotificationHistoryCompat
    {
        internal readonly List<ToastNotification> Shown = new List<ToastNotification>();

        public void Clear()
        {
            Shown.Clear();
        }
    }

    public static class ToastNotificationManagerCompat
    {
        public static ToastNotificationHistoryCompat History { get; } = new ToastNotificationHistoryCompat();

        public static event Action<ToastNotificationActivatedEventArgsCompat> OnActivated;

        internal static void Show(ToastNotification toast)
        {
            History.Shown.Add(toast);
            Console.WriteLine("Toast (expires " + toast.ExpirationTime + "): " + toast.Content);
        }
    }

    public static class ToastContentBuilderExtensions
    {
        /// <summary>
        /// Builds the toast from the builder's content, lets the caller adjust it, then shows it.
        /// </summary>
        public static void Show(this ToastContentBuilder builder, Action<ToastNotification> customize)
        {
            var toast = new ToastNotification(builder.GetToastContent().GetContent());
            customize?.Invoke(toast);
            ToastNotificationManagerCompat.Show(toast);
        }
    }
}
