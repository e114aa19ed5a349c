using System;

namespace CalmeVan.DTTextEdit
{
    /// <summary>
    /// Raised by a DTTextBox whenever its text changes.
    /// </summary>
    public class DocumentUpdateEventArgs : EventArgs
    {
    }
}
