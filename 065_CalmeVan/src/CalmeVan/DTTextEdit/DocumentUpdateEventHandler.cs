/*
 * Delegate signature for handlers of a document update, taking the sender and its
 * DocumentUpdateEventArgs.
 */
namespace CalmeVan.DTTextEdit
{
    public delegate void DocumentUpdateEventHandler(object sender, DocumentUpdateEventArgs e);
}
