using System;

namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// An action asked of the views, with an optional payload.
    /// </summary>
    public class UIActionEventArgs<T> : EventArgs
    {
        public UIActionTypes ActionType { get; set; }
    }
}
