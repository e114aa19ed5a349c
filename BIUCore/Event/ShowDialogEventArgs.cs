using System;

namespace BIUCore.Event
{
    /// <summary>
    /// A notification or question from a running job; the handler sets ResultCode to answer it.
    /// ActionUtility carries what the question is about (the disc job, the remote share, ...).
    /// </summary>
    public class ShowDialogEventArgs : EventArgs
    {
        public ActionType ActionType { get; set; }

        public ActionEvent ActionEvent { get; set; }

        public dynamic ActionUtility { get; set; }

        public ShowDialogResult ResultCode { get; set; }
    }
}
