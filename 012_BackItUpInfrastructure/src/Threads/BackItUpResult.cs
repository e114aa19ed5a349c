using System;
using BIUCore.Error;
using System.Threading;

namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// Starts out completed. A step that finishes asynchronously must set IsCompleted to false
    /// before returning and true when done, or the worker will not wait for it.
    /// </summary>
    public class BackItUpResult : IAsyncResult
    {
        public BackItUpResult(ErrorCode code = ErrorCode.Successful)
        {
            this.Code = code;
            this.IsCompleted = true;
        }

        #region IAsyncResult
        /// <summary>
        /// The worker's pipeline result reports this code and carries the last step's result in
        /// DataContext.
        /// </summary>
        public ErrorCode Code { get; set; }
        public object DataContext { get; set; }

        public string Message { get; set; }
        /// <summary>
        /// From IAsyncResult
        /// </summary>
        public object AsyncState { get; set; }
        /// <summary>
        /// From IAsyncResult, We didn't use it
        /// </summary>
        public WaitHandle AsyncWaitHandle { get; set; }
        /// <summary>
        /// From IAsyncResult, We didn't use it
        /// </summary>
        public bool CompletedSynchronously { get; set; }
        /// <summary>
        /// From IAsyncResult
        /// </summary>
        public bool IsCompleted { get; set; }
        #endregion
    }
}
