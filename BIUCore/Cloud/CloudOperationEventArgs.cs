using System;

namespace BIUCore.Cloud
{
    /// <summary>
    /// How an account operation ended: whether it succeeded, and the error it failed with.
    /// </summary>
    public class CloudOperationEventArgs : EventArgs
    {
        public CloudOperationEventArgs(bool isSucceeded, Exception exception)
        {
            IsSucceeded = isSucceeded;
            Exception = exception;
        }

        public bool IsSucceeded { get; private set; }

        public Exception Exception { get; private set; }
    }
}
