namespace Elnolin.DeviceOperations
{
    using System;
    using System.Collections.Generic;
    using Elnolin.Dialogs;
    using Elnolin.Sdk.Dialogs;

    /// <summary>
    /// Follows the copy tasks of one transfer: the items handed over (AddPendingTask), the item in
    /// progress and its bytes, the items done. Asks the user before an existing file is replaced and
    /// keeps a "for all" answer until the transfer ends.
    /// </summary>
    public class DeviceTransaction : DeviceTransactionBase
    {
        private readonly List<IOperatingMediaItem> pendingItems = new List<IOperatingMediaItem>();
        private readonly List<IOperatingMediaItem> processedItems = new List<IOperatingMediaItem>();
        private OverwriteType overwriteType = OverwriteType.None;

        public DeviceTransaction(OperationType operationType) : base(operationType)
        {
        }

        /// <summary>
        /// Raised when the item in progress, its bytes or the count of items done changes.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raised when the last pending item is done.
        /// </summary>
        public event EventHandler Completed;

        public IOperatingMediaItem CurrentItem { get; private set; }

        public long CurrentElapsed { get; private set; }

        public long CurrentTotal { get; private set; }

        public int TotalCount
        {
            get
            {
                lock (this.pendingItems)
                {
                    return this.pendingItems.Count + this.processedItems.Count;
                }
            }
        }

        public int ProcessedCount
        {
            get
            {
                lock (this.pendingItems)
                {
                    return this.processedItems.Count;
                }
            }
        }

        public void AddPendingTask(IEnumerable<IOperatingMediaItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            lock (this.pendingItems)
            {
                this.pendingItems.AddRange(items);
            }

            this.OnChanged();
        }

        /// <summary>
        /// item is the item the progress belongs to; null (or isCurrentItem) means the item in
        /// progress.
        /// </summary>
        public void ProcessTaskProgressChanged(IOperatingMediaItem item, ProgressEventArgs e, bool isCurrentItem)
        {
            if (e == null || (!isCurrentItem && item != this.CurrentItem))
            {
                return;
            }

            this.CurrentElapsed = e.Elapsed;
            this.CurrentTotal = e.Total;
            this.OnChanged();
        }

        /// <summary>
        /// Returns true when the status is final for the task (it completed), so its caller stops
        /// listening to it.
        /// </summary>
        public bool ProcessTaskStatusChanged(StatusEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            bool isFinal = false;
            bool isAllDone = false;
            switch (e.Status)
            {
                case TaskStatus.StartProcessingItem:
                    this.CurrentItem = e.Item;
                    this.CurrentElapsed = 0;
                    this.CurrentTotal = e.Item != null ? e.Item.FileSize : 0;
                    break;
                case TaskStatus.ItemProcessed:
                    lock (this.pendingItems)
                    {
                        if (e.Item != null && this.pendingItems.Remove(e.Item))
                        {
                            this.processedItems.Add(e.Item);
                        }
                    }

                    break;
                case TaskStatus.TaskCompleted:
                    isFinal = true;
                    lock (this.pendingItems)
                    {
                        isAllDone = this.pendingItems.Count == 0;
                    }

                    break;
            }

            this.OnChanged();

            if (isAllDone)
            {
                this.CurrentItem = null;
                this.overwriteType = OverwriteType.None;
                if (this.Completed != null)
                {
                    this.Completed(this, EventArgs.Empty);
                }
            }

            return isFinal;
        }

        /// <summary>
        /// Forgets the items done (after their results were shown).
        /// </summary>
        public void Reset()
        {
            lock (this.pendingItems)
            {
                this.processedItems.Clear();
            }

            this.CurrentItem = null;
            this.CurrentElapsed = 0;
            this.CurrentTotal = 0;
            this.OnChanged();
        }

        public override bool ShouldOverwrite(string fileName)
        {
            if (this.overwriteType == OverwriteType.NoAndRemember)
            {
                return false;
            }

            if (this.overwriteType == OverwriteType.YesAndRemember)
            {
                return true;
            }

            switch (FileReplaceDialog.Show(fileName, true))
            {
                case ReplaceDialogResults.Ok:
                    this.overwriteType = OverwriteType.YesThisTimeOnly;
                    return true;
                case ReplaceDialogResults.OkRememberResultForAll:
                    this.overwriteType = OverwriteType.YesAndRemember;
                    return true;
                case ReplaceDialogResults.Cancel:
                    this.overwriteType = OverwriteType.NoThisTimeOnly;
                    return false;
                case ReplaceDialogResults.CancelRememberResultForAll:
                    this.overwriteType = OverwriteType.NoAndRemember;
                    return false;
                default:
                    this.overwriteType = OverwriteType.None;
                    return false;
            }
        }

        private void OnChanged()
        {
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }
    }
}
