/*
 * Handler signature for OnlineStorgeUINotificationEventArgs notifications, taking the sender and
 * its arguments.
 */
namespace BackItUp.Modules.Backup.Event
{
    public delegate void OnlineStorgeUINotificationEventHandler(object sender, OnlineStorgeUINotificationEventArgs e);
}
