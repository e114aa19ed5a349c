/*
 * Declares three delegate signatures for document updates, render resource changes and the
 * auto-indent hook; each takes a sender and event arguments.
 */
using System;
namespace DTTextEdit
{
    public delegate void DocumentUpdateEventHandler(object sender, DocumentUpdateEventArgs e);
    internal delegate void ChangedRenderResourceEventHandler(object sender, ChangedRenderRsourceEventArgs e);
    public delegate void AutoIndentHookerHandler(object sender, System.EventArgs e);
}
