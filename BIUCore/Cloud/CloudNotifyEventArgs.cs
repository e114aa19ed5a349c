using System;

namespace BIUCore.Cloud
{
    /// <summary>
    /// An account operation's end: which operation and how it ended.
    /// </summary>
    public class CloudNotifyEventArgs : EventArgs
    {
        public CloudNotifyEventArgs(CloudOperationType optType, CloudOperationEventArgs evtArgs)
        {
            OptType = optType;
            EvtArgs = evtArgs;
        }

        public CloudOperationType OptType { get; private set; }

        public CloudOperationEventArgs EvtArgs { get; private set; }
    }
}
