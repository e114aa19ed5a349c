/*
 * Signature of handlers receiving ShowDialogEventArgs with their sender.
 */
namespace BIUCore.Event
{
    public delegate void ShowDialogEventHandler(object sender, ShowDialogEventArgs e);
}
