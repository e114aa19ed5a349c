using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Base of the cloud transfer managers: calls wait in Queue and move to ExecutingCalls when
    /// started, all on the dispatcher's thread. IsTransfering going from false to true raises
    /// TransferStarted, and back to false TransferFinished.
    /// </summary>
    public abstract class TransferManager
    {
        private readonly Queue<CloudCall> queue = new Queue<CloudCall>();
        private readonly List<CloudCall> executingCalls = new List<CloudCall>();
        private bool isTransfering;
        private bool hasFailedWithConnection;
        private bool hasFailedOtherwise;

        protected TransferManager(Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            Dispatcher = dispatcher;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler TransferStarted;

        public event EventHandler TransferFinished;

        public Dispatcher Dispatcher { get; private set; }

        protected Queue<CloudCall> Queue
        {
            get { return queue; }
        }

        protected IList<CloudCall> ExecutingCalls
        {
            get { return executingCalls; }
        }

        public bool IsTransfering
        {
            get
            {
                return isTransfering;
            }

            set
            {
                if (isTransfering == value)
                {
                    return;
                }

                isTransfering = value;
                var handler = value ? TransferStarted : TransferFinished;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// False when the only failures of the last transfer came from a lost connection (the
        /// result dialog is then left out).
        /// </summary>
        public virtual bool IsNeedShowResultDialog
        {
            get { return hasFailedOtherwise || !hasFailedWithConnection; }
        }

        /// <summary>
        /// A new transfer starts with no failures counted.
        /// </summary>
        protected void ResetFailures()
        {
            hasFailedWithConnection = false;
            hasFailedOtherwise = false;
        }

        /// <summary>
        /// Counts a failed call by its result: a lost connection or another cause.
        /// </summary>
        protected void CountFailure(CallResult result)
        {
            if (result == CallResult.NoConnection)
            {
                hasFailedWithConnection = true;
            }
            else
            {
                hasFailedOtherwise = true;
            }
        }

        /// <summary>
        /// Cancels the queued and running transfers.
        /// </summary>
        public void Cancel()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var call in Queue.Union(ExecutingCalls))
                {
                    call.IsCanceled = true;
                }
            }));
        }

        protected void OnProgressChanged(ProgressChangedEventArgs e)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
