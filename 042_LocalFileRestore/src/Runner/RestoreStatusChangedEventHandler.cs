/*
 * Declares the callback signature for restore status changes, with sender and event arguments.
 */
namespace LocalFileRestore.Runner
{
    public delegate void RestoreStatusChangedEventHandler(object sender, RestoreStatusChangedEventArgs e);
}
