/*
 * Shows the progress of one file transfer in a progress list. The subclass supplies the
 * transaction, and the Transaction property subscribes to that transaction's Changed event the
 * first time a progress property reads it. It also moves the subscription whenever the subclass
 * returns a different transaction. Each Changed event raises change notices for the four values
 * that come from the transaction, so bound views read them again. Cancel goes to the subclass's
 * CancelTask, and the other progress members return fixed values.
 */
using System;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.DeviceOperations;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Progress entry of a file transfer (export): reads the items done and the bytes of the item in
    /// progress from the transfer's transaction; Cancel hands over to the subclass, which cancels its
    /// tasks.
    /// </summary>
    internal abstract class CopyTaskProgressInfoViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// The transaction whose Changed event is subscribed to. It is kept so that the handler can
        /// be removed from it once the subclass supplies another one.
        /// </summary>
        private DeviceTransaction observedTransaction;

        /// <summary>
        /// The transfer shown; Export is the one kind there is.
        /// </summary>
        public OperationType OperationType { get; protected set; }

        protected abstract DeviceTransactionBase DeviceTransaction { get; }

        protected abstract void CancelTask();

        private DeviceTransaction Transaction
        {
            get
            {
                // A DeviceTransactionBase that is not a DeviceTransaction gives null here, which
                // the properties below treat as no transfer: an empty description, 0 percent and
                // not done.
                var transaction = this.DeviceTransaction as DeviceTransaction;
                // This is a reference comparison, so the subscription moves only when the subclass
                // hands back a different object, and it is never subscribed twice to the same one.
                if (transaction != this.observedTransaction)
                {
                    if (this.observedTransaction != null)
                    {
                        this.observedTransaction.Changed -= this.Transaction_Changed;
                    }

                    this.observedTransaction = transaction;
                    if (transaction != null)
                    {
                        transaction.Changed += this.Transaction_Changed;
                    }
                }

                return transaction;
            }
        }

        private void Transaction_Changed(object sender, EventArgs e)
        {
            // These names must match the properties below; the members that return fixed values
            // are left out because they never change.
            this.ReportPropertyChanged("Description", "ToolTip", "TotalProgress", "IsSuccessfullyDone");
        }

        #region IProgressInfo

        /// <summary>
        /// The name of the file being copied.
        /// </summary>
        public string Description
        {
            get
            {
                var transaction = this.Transaction;
                var item = transaction != null ? transaction.CurrentItem : null;
                return item != null ? item.FileName + item.Extension : string.Empty;
            }
        }

        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public string ProgressDetails
        {
            get { return string.Empty; }
        }

        public string ProgressBubble
        {
            get { return string.Empty; }
        }

        public string ToolTip
        {
            get { return this.Description; }
        }

        /// <summary>
        /// Percent of all items, the item in progress counted by its bytes.
        /// </summary>
        public int TotalProgress
        {
            get
            {
                var transaction = this.Transaction;
                if (transaction == null || transaction.TotalCount == 0)
                {
                    return 0;
                }

                // With 4 items, 1 processed and the current item at 50 of 200 bytes: current is
                // 0.25, done is 1.25, and 1.25 × 100 / 4 = 31.25, which gives 31. A zero
                // CurrentTotal counts as 0 instead of being divided by, and Math.Min keeps the
                // result at or below 100.
                double current = transaction.CurrentTotal > 0 ? (double)transaction.CurrentElapsed / transaction.CurrentTotal : 0;
                double done = Math.Min(transaction.ProcessedCount + current, transaction.TotalCount);
                return (int)(done * 100 / transaction.TotalCount);
            }
        }

        public bool IsIndeterminate
        {
            get { return false; }
        }

        public bool IsCancelButtonHidden
        {
            get { return false; }
        }

        public bool IsSuccessfullyDone
        {
            get
            {
                var transaction = this.Transaction;
                // Done only when every counted item is processed; an empty transfer with
                // TotalCount 0 never counts as done.
                return transaction != null && transaction.TotalCount > 0 && transaction.ProcessedCount == transaction.TotalCount;
            }
        }

        public bool HasTotalRemainTime
        {
            get { return false; }
        }

        public TimeSpan TotalRemainTime
        {
            get { return TimeSpan.Zero; }
        }

        public ICommand CancelCommand
        {
            get
            {
                // A new command is built each time the property is read; it can always run, and it
                // only calls CancelTask.
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => { return true; },
                    ExecuteCallback = (a) => { this.CancelTask(); }
                };
            }
        }

        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        #endregion
    }
}
