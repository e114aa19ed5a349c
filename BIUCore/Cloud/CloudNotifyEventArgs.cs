using System;

namespace BIUCore.Cloud
{
    /// <summary>
    /// An account operation's end: which operation and whether it succeeded.
    /// </summary>
    public class CloudNotifyEventArgs : EventArgs
    {
        public CloudNotifyEventArgs(CloudOperationType optType, bool isSucceeded)
        {
            OptType = optType;
            IsSucceeded = isSucceeded;
        }

        public CloudOperationType OptType { get; private set; }

        public bool IsSucceeded { get; private set; }
    }
}
