/*
 * Signature of handlers receiving cloud notifications, such as sign-out.
 */
namespace BIUCore.Cloud
{
    public delegate void CloudNotifyEventHandler(object sender, CloudNotifyEventArgs e);
}
