/*
 * Copies media items as a chunked task: the base Task calls ProcessChunk repeatedly, and each call
 * copies one item through DeviceOperationHelper.Copy and records the result on the item. Paths
 * that were written are collected, reported one by one through itemCopied, and handed together to
 * finishedAction from OnTaskCompleted unless a cancel asked for silence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ellemex.DeviceManagerLibrary;
using Elnolin.DeviceOperations;
using NMDataServicesLib;
using Task = Ellemex.Framework.SmmBasics.Task;
using TaskPriority = Ellemex.Framework.SmmBasics.TaskPriority;

namespace Elnolin.Helper
{
    /// <summary>
    /// Copies items between a device and this computer, one item a chunk, on DeviceTaskManager's
    /// scheduler: each item goes to the target the task works out for it; when the task ends, the
    /// finished action gets the files written.
    /// </summary>
    public class DeviceTask : Task
    {
        /// <summary>
        /// The caller's items are copied into this list, so later changes to the caller's sequence
        /// don't alter the task.
        /// </summary>
        private readonly List<IOperatingMediaItem> items;
        private readonly Func<IOperatingMediaItem, Uri> getTarget;
        private readonly Action<IOperatingMediaItem, string> itemCopied;
        private readonly Action<IEnumerable<string>> finishedAction;
        private readonly List<string> copiedFiles = new List<string>();
        private readonly bool deleteSource;
        /// <summary>
        /// Index of the next item to copy.
        /// </summary>
        private int next;
        private bool isCanceled;
        /// <summary>
        /// Read only in OnTaskCompleted, together with isCanceled.
        /// </summary>
        private bool notifyCanceled;

        public DeviceTask(OperationType operationType, DeviceItem device, IEnumerable<IOperatingMediaItem> items, Func<IOperatingMediaItem, Uri> getTarget,
            bool deleteSource, Action<IOperatingMediaItem, string> itemCopied, Action<IEnumerable<string>> finishedAction)
            : base(TaskPriority.Normal)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (getTarget == null)
            {
                throw new ArgumentNullException("getTarget");
            }

            this.OperationType = operationType;
            this.Device = device;
            this.items = items.ToList();
            this.getTarget = getTarget;
            this.deleteSource = deleteSource;
            this.itemCopied = itemCopied;
            this.finishedAction = finishedAction;
        }

        public OperationType OperationType { get; private set; }

        public DeviceItem Device { get; private set; }

        public IList<IOperatingMediaItem> Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// Stops the task after the item being copied. With notify the finished action still gets
        /// the files copied so far; without it, it is not called.
        /// </summary>
        public void Cancel(bool notify)
        {
            this.isCanceled = true;
            this.notifyCanceled = notify;
            // Abort comes from the base Task; the flags set first decide what OnTaskCompleted
            // reports.
            this.Abort();
        }

        protected override bool ProcessChunk()
        {
            // Once every item has been handled, no chunk is left.
            if (this.next >= this.items.Count)
            {
                return false;
            }

            // The index moves on before the copy, so a failing item is never tried again.
            var item = this.items[this.next++];
            try
            {
                var target = this.getTarget(item);
                // A missing source Uri or target marks the item Failed without a copy attempt.
                if (item.Uri == null || target == null)
                {
                    item.Result = ItemResult.Failed;
                }
                else
                {
                    // With deleteSource the source-delete flag makes the copy a move; otherwise no
                    // flags are passed.
                    var result = DeviceOperationHelper.Copy(this.Device, item.Uri, target, null,
                        this.deleteSource ? NMAbstractFileFlags.DELETE_SOURCE_FILE : 0, null);
                    item.Result = result.Result;
                    item.ResultFile = result.ResultFile;
                    if (result.ResultFile != null)
                    {
                        var path = result.ResultFile.IsAbsoluteUri && result.ResultFile.IsFile ? result.ResultFile.LocalPath : result.ResultFile.OriginalString;
                        item.TargetPath = path;
                        // Only items with a result file are collected and reported.
                        this.copiedFiles.Add(path);
                        if (this.itemCopied != null)
                        {
                            this.itemCopied(item, path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from getTarget, the copy or itemCopied, marks the item FailedByIO
                // and moves on. A throwing itemCopied comes after its path was already collected.
                Trace.TraceError("Device task: {0} not copied: {1}", item.Uri, ex.Message);
                item.Result = ItemResult.FailedByIO;
            }

            // More chunks follow while items remain: with three items, the call that copies the
            // third sets next to 3 and returns false.
            return this.next < this.items.Count;
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            if ((!this.isCanceled || this.notifyCanceled) && this.finishedAction != null)
            {
                // A copy of the list is handed over, so the callback can keep it.
                this.finishedAction(this.copiedFiles.ToList());
            }
        }
    }
}
