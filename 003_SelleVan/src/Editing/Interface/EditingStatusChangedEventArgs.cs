using System;

namespace SelleVan.Editing.Interface
{
    /// <summary>
    /// The editing status changed from OldStatus to NewStatus.
    /// </summary>
    public class EditingStatusChangedEventArgs : EventArgs
    {
        public EditingStatusChangedEventArgs(EditingStatus oldStatus, EditingStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public EditingStatus OldStatus { get; private set; }

        public EditingStatus NewStatus { get; private set; }
    }
}
