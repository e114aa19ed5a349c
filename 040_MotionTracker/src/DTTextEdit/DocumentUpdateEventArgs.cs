using System;

namespace DTTextEdit
{
    /// <summary>
    /// The update details of a DocumentUpdateEventHandler call: a replace or a clear.
    /// </summary>
    public class DocumentUpdateEventArgs : EventArgs
    {
        public DocumentUpdateEventArgs(UpdateType type)
        {
            this.Type = type;
        }

        public UpdateType Type { get; private set; }
    }
}
