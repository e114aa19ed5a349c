/*
 * Declares the delegate type for handlers of account upgrade UI notifications.
 */
namespace BackItUp.Modules.Home.Event
{
    public delegate void AccountUpgradeUINotificationEventHandler(object sender, AccountUpgradeUINotificationEventArgs args);
}
