/*
 * Actions a toast notification can trigger: open the file explorer, bring the window to the front,
 * or open settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DorleRex.Helper;
using NotificationManager = Microsoft.Toolkit.Uwp.Notifications.ToastNotificationManagerCompat;

namespace DorleRex.ViewModels
{
    public enum ToastAction
    {
        OpenFileExplore, BringToFront, OpenSettings
    }
}
