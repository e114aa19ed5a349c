/*
 * Exports a set of media items into their target folders as a chunked task. OnTaskStarted opens an
 * enumerator over the items, and each ProcessChunk call advances it by one item, copies that item
 * and raises StatusChanged before and after. ProcessItem creates the target folder, asks the
 * shared export transaction whether an existing file may be replaced, and checks free space minus
 * a reserve. It then copies photos in one call and other media block by block, raising
 * ProgressChanged. Abort is checked between blocks so a partial file can be deleted, and Cancel
 * marks the trailing unprocessed items as canceled.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.DeviceOperations;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Elnolin.ViewModels
{
    public class ExportFilesTask : Task
    {
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        public event EventHandler<StatusEventArgs> StatusChanged;

        /// <summary>
        /// Looked up from the ExportTaskManager singleton on every access, keyed by the Export
        /// operation type, and not cached here.
        /// </summary>
        public DeviceTransactionBase Transaction
        {
            get
            {
                return ExportTaskManager.Instance.Transactions[OperationType.Export];
            }
        }

        /// <summary>
        /// Reserve of 10 MiB (10,485,760 bytes) that must stay free on the target drive after the
        /// copy.
        /// </summary>
        private const long RetainSpace = 10 * 1024 * 1024L;

        /// <summary>
        /// Buffer size for non-photo copies: a 12 MiB file takes reads of 5, 5 and 2 MiB, then a
        /// zero-length read ends the loop.
        /// </summary>
        private const int BlockSize = 5 * 1024 * 1024;

        private readonly IEnumerable<IOperatingMediaItem> mediaItems;

        /// <summary>
        /// Null until OnTaskStarted runs and set back to null by OnTaskCompleted; ProcessChunk
        /// treats null as nothing left to do.
        /// </summary>
        private IEnumerator<IOperatingMediaItem> enumerator;

        private readonly IProgressInfoViewModel progressInfoViewModel =
            CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        private DateTime startTime;

        /// <summary>
        /// Set only by the block copy loop when it sees an abort, and reset before each item.
        /// </summary>
        private bool isCanceled;

        public ExportFilesTask(IEnumerable<IOperatingMediaItem> mediaItems) : base(TaskPriority.Normal)
        {
            if (mediaItems == null)
            {
                throw new ArgumentNullException("mediaItems");
            }
            this.mediaItems = mediaItems;
        }

        public override void Abort()
        {
            base.Abort();
        }

        /// <summary>
        /// Returns true while more items remain, so the base task keeps calling it; false ends the
        /// task.
        /// </summary>
        protected override bool ProcessChunk()
        {
            if (base.IsAborted)
            {
                return false;
            }
            try
            {
                // Short-circuit order matters: MoveNext is reached only when the task is not
                // aborted and the enumerator exists.
                bool isCompleted = base.IsAborted || enumerator == null || !enumerator.MoveNext();
                if (isCompleted)
                {
                    ReportStatus(TaskStatus.TaskCompleted);
                }
                else
                {
                    IOperatingMediaItem operatingItem = enumerator.Current;
                    ReportStatus(TaskStatus.StartProcessingItem, operatingItem);

                    // Cleared so a cancellation on an earlier item does not suppress ItemProcessed
                    // for this one.
                    isCanceled = false;

                    ProcessItem(enumerator.Current);

                    if (!isCanceled)
                    {
                        ReportStatus(TaskStatus.ItemProcessed, operatingItem);
                    }
                }
                // An abort seen during the item's copy ends the task even if the enumerator still
                // has items.
                if (base.IsAborted)
                {
                    isCompleted = true;
                    ReportStatus(TaskStatus.TaskCompleted);
                }
                return !isCompleted;
            }
            catch (Exception ex)
            {
                // Any exception here is traced and stops the task by returning false, without
                // raising a TaskCompleted status.
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        protected void ProcessItem(IOperatingMediaItem operatingItem)
        {
            if (operatingItem == null)
            {
                throw new ArgumentNullException("operatingItem");
            }
            // TargetPath is treated as a folder and created when missing; the file name is the
            // item's FileName plus Extension.
            string directory = operatingItem.TargetPath;
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            bool isOverwriting = false;
            string originalTargetFileName = operatingItem.FileName + operatingItem.Extension;
            string targetPath = Path.Combine(directory, originalTargetFileName);
            if (File.Exists(targetPath))
            {
                // If the transaction declines, the item is marked Skipped, SkippedFile records the
                // existing path, and nothing is copied.
                if (!Transaction.ShouldOverwrite(operatingItem.FileName + operatingItem.Extension))
                {
                    operatingItem.SkippedFile = new Uri(targetPath);
                    operatingItem.Result = ItemResult.Skipped;
                    return;
                }
                isOverwriting = true;
            }
            IOperatingMediaItem operatingMediaItem = operatingItem;
            // The entity's FileSize is captured before copying and written back at the end, so the
            // copy leaves it unchanged.
            long? originalFileSize = default(long?);
            if (operatingItem.FileEntity != null)
            {
                originalFileSize = operatingItem.FileEntity.FileSize;
            }
            long itemFileSize = operatingItem.FileSize;
            long free = 0L;
            long hasAvailable;
            try
            {
                // If DriveInfo fails, free stays 0 and hasAvailable becomes -10,485,760, so any
                // item is marked NotEnoughSpace.
                DriveInfo driveInfo = new DriveInfo(operatingItem.TargetPath);
                free = driveInfo.AvailableFreeSpace;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }

            hasAvailable = free - RetainSpace;
            // Example: with 100 MiB free, 90 MiB is usable; a 95 MiB item gets NotEnoughSpace, an
            // 80 MiB item is copied.
            if (itemFileSize >= hasAvailable)
            {
                operatingItem.Result = ItemResult.NotEnoughSpace;
            }
            else
            {
                try
                {
                    CopyResult copyResult = new CopyResult();
                    try
                    {
                        string resultFile = string.Empty;
                        if (operatingItem.MediaKind == MediaKind.Photo)
                        {
                            // Photos are copied in one call with overwrite allowed; no abort check
                            // runs, and progress is reported once at full size.
                            File.Copy(operatingItem.Uri.LocalPath, targetPath, true);
                            copyResult.Result = ItemResult.Successful;
                            ReportProgress(operatingItem.FileSize, operatingItem.FileSize);
                        }
                        else
                        {
                            using (System.IO.FileStream source =
                                new System.IO.FileStream(operatingItem.Uri.LocalPath, FileMode.Open, FileAccess.Read))
                            {
                                byte[] buffer = new byte[BlockSize];
                                // FileMode.Create truncates an existing target, which is why the
                                // overwrite decision is made before this point.
                                using (System.IO.FileStream target = new System.IO.FileStream(targetPath, FileMode.Create))
                                {
                                    long length = 0L;
                                    while (true)
                                    {
                                        int count = source.Read(buffer, 0, buffer.Length);
                                        if (count <= 0)
                                        {
                                            break;
                                        }
                                        target.Write(buffer, 0, count);
                                        // Flushed after every block, so the bytes counted in each
                                        // progress report have been handed to the file.
                                        target.Flush();
                                        length += count;
                                        ReportProgress(length, operatingItem.FileSize);
                                        // Abort is checked only after a block is written, so at
                                        // most one further block lands before the loop stops.
                                        if (base.IsAborted)
                                        {
                                            isCanceled = true;
                                            break;
                                        }
                                    }
                                }
                                // Runs after the target stream is disposed, so the partial file
                                // can be deleted.
                                if (isCanceled)
                                {
                                    File.Delete(targetPath);
                                    copyResult.Result = ItemResult.Canceled;
                                }
                                else
                                {
                                    copyResult.Result = ItemResult.Successful;
                                    ReportProgress(operatingItem.FileSize, operatingItem.FileSize);
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(resultFile))
                        {
                            copyResult.ResultFile = new Uri(resultFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        copyResult.Result = ItemResult.UnknownError;
                        // An int stored under "reason" in the exception's Data replaces
                        // UnknownError with that ItemResult value.
                        if (ex.Data.Contains("reason"))
                        {
                            int? reason = ex.Data["reason"] as int?;
                            if (reason.HasValue)
                            {
                                copyResult.Result = (ItemResult) reason.Value;
                            }
                        }
                    }
                    operatingItem.Result = copyResult.Result;
                    if (copyResult.Result != ItemResult.Successful)
                    {
                        operatingItem.Result = operatingMediaItem.Result;
                    }
                    else
                    {
                        // ResultFile is copied onto the item only when the copy succeeded.
                        operatingItem.ResultFile = copyResult.ResultFile;
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    operatingItem.Result = ItemResult.UnknownError;
                    if (ex.Data.Contains("reason"))
                    {
                        int? reason = ex.Data["reason"] as int?;
                        if (reason.HasValue)
                        {
                            operatingItem.Result = (ItemResult) reason.Value;
                        }
                    }
                }
            }
            // A successful copy onto a file the transaction allowed to be replaced is reported as
            // Overwriten instead.
            if (operatingItem.Result == ItemResult.Successful)
            {
                operatingItem.Result =
                    isOverwriting
                        ? ItemResult.Overwriten
                        : ItemResult.Successful;
            }

            if (originalFileSize.HasValue)
            {
                operatingMediaItem.FileEntity.FileSize = originalFileSize.Value;
            }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();
            // A fresh enumerator per start, so ProcessChunk walks the items from the first one
            // again.
            enumerator = mediaItems.GetEnumerator();
            startTime = DateTime.Now;
        }

        protected override void OnTaskCompleted()
        {
            try
            {
                base.OnTaskCompleted();
                // With the enumerator cleared, any later ProcessChunk call reports completion and
                // returns false.
                enumerator = null;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Aborts, then walks the items from the end, marking those still NotAvailable as Canceled.
        /// It stops at the first item with any other result; for results [Successful, NotAvailable,
        /// NotAvailable] only the last two change.
        /// </summary>
        public virtual void Cancel(bool isDisplayResult)
        {
            Abort();
            foreach (IOperatingMediaItem mi in mediaItems.Reverse())
            {
                if (mi.Result != ItemResult.NotAvailable)
                {
                    break;
                }

                mi.Result = ItemResult.Canceled;
                mi.IsDisplayResult = isDisplayResult;

                ReportStatus(TaskStatus.ItemProcessed, mi);
            }
            // Completion is raised here too, with no item attached.
            ReportStatus(TaskStatus.TaskCompleted, null);
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread; with no subscribers nothing is
        /// created or raised.
        /// </summary>
        protected void ReportStatus(TaskStatus status, IOperatingMediaItem item = null)
        {
            if (StatusChanged != null)
            {
                StatusEventArgs e = new StatusEventArgs(status, item);
                StatusChanged(this, e);
            }
        }

        /// <summary>
        /// Both values are byte counts, elapsed out of total, taken from the bytes written and the
        /// item's FileSize.
        /// </summary>
        protected void ReportProgress(long elapsed, long total)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, new ProgressEventArgs(elapsed, total));
            }
        }
    }
}
