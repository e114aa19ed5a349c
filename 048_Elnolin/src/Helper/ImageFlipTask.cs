/*
 * Flips one or more images horizontally or vertically on a dedicated MTA background thread and
 * reports the outcome through the Completed event. StartFlip queues a single pass over the items.
 * Non-file items whose URI does not contain "USB" in any letter case are copied into a temp
 * folder, flipped there through an ImageEditHistory, and copied back to the device; all other
 * items go straight to the edit history. One item and several items take separate paths that
 * classify failures differently. Cancel only sets a flag that the pass checks, and CloseThread
 * shuts the thread down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using IDeviceConnectorComLib;
using IMergedDeviceManagerComLib;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using NMDataServicesLib;
using Elnolin.DataModel;
using Elnolin.DeviceOperations;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Result of one StartFlip pass; IsSingleFile tells a handler whether the one-item path or the
    /// multi-item path produced it.
    /// </summary>
    internal class FlipTaskCompletedEventArgs : EventArgs
    {
        public FlipTaskCompletedEventArgs(FlipTaskCompletedCode completedCode, FlipFailedReason failedReason,
        IEnumerable<IUIMediaItem> failedFiles, bool isSingleFile)
        {
            CompletedCode = completedCode;
            FailedReason = failedReason;
            FailedFiles = failedFiles;
            IsSingleFile = isSingleFile;
        }

        public IEnumerable<IUIMediaItem> FailedFiles { get; set; }

        public bool IsSingleFile { get; set; }

        public FlipTaskCompletedCode CompletedCode { get; set; }

        public FlipFailedReason FailedReason { get; set; }
    }

    /// <summary>
    /// Flip task: flip the image
    /// </summary>
    internal class ImageFlipTask
    {
        /// <summary>
        /// Matched against the upper-cased URI string, so a URI containing "usb" in any case skips
        /// the temp-copy route.
        /// </summary>
        public const string USBDeviceKey = "USB";
        private BackgroundThreadWithDispatcher backgroundThread;
        /// <summary>
        /// Written by Cancel and read by the queued work before each item and again when the
        /// outcome is chosen.
        /// </summary>
        private bool isCanceled;
        private bool isFlipHorizontal;
        private IEnumerable<IUIMediaItem> items;

        public ImageFlipTask(IEnumerable<IUIMediaItem> items, bool isFlipHorizontal)
        {
            this.items = items;
            this.isFlipHorizontal = isFlipHorizontal;
            // Each task owns its thread, which stays alive until CloseThread.
            backgroundThread = new BackgroundThreadWithDispatcher("Elnolin.Helper.ImageFlipTask", ApartmentState.MTA);
        }

        public bool IsCanceled
        {
            get { return isCanceled; }
            protected set { isCanceled = value; }
        }

        /// <summary>
        /// Raised on the background thread, not on the caller's thread, so UI handlers must marshal
        /// back themselves.
        /// </summary>
        public event EventHandler<FlipTaskCompletedEventArgs> Completed;

        public void Cancel()
        {
            IsCanceled = true;
        }

        private void OnCompleted(FlipTaskCompletedCode completedCode, FlipFailedReason failedReason,
        IEnumerable<IUIMediaItem> failedFiles, bool isSingleFile)
        {
            // With no subscribers the result is dropped.
            if(Completed != null)
            {
                Completed.Invoke(this, new FlipTaskCompletedEventArgs(completedCode, failedReason, failedFiles,
                isSingleFile));
            }
        }

        public void StartFlip()
        {
            // BeginInvoke only queues the work and returns at once; results arrive later through
            // Completed.
            backgroundThread.BeginInvoke(DispatcherPriority.Normal, new Action(() => 
            {
                var tempImageFolder = "";
                var tempImagePath = "";
                IUIMediaItem convertedMediaItem;
                var completedCode = FlipTaskCompletedCode.Successful;
                IList<IUIMediaItem> failedMediaItems = new List<IUIMediaItem>();
                FlipFailedReason failedReason = FlipFailedReason.General;
                // The temp folder is created as soon as any item has a non-file URI, even when
                // every such URI contains "USB" and never uses it.
                if(!items.Where(item => !item.Uri.IsFile).IsNullOrEmpty())
                {
                    tempImageFolder = DeviceOperationHelper.GenerateTempFolder();
                }
                //Only selected one item
                if(items.Count() == 1)
                {
                    // A cancel before the single item starts reports Canceled with an empty failed
                    // list.
                    if(isCanceled)
                    {
                        OnCompleted(FlipTaskCompletedCode.Canceled, failedReason, failedMediaItems, true);
                        return;
                    }
                    var item = items.First();
                    convertedMediaItem = null;
                    try
                    {
                        /// for device item, copy to temp folder and convert it.
                        if(!item.Uri.IsFile && !item.Uri.OriginalString.ToUpperInvariant().Contains(ImageFlipTask.USBDeviceKey))
                        {
                                // If the download fails, the item is recorded as failed but
                                // execution continues: convertedMediaItem stays null, so the edit
                                // history below receives the original device item.
                                try
                                {
                                tempImagePath = Path.Combine(tempImageFolder, item.FileName + item.Extension);
                                // Pulls the device file into the temp folder, named FileName +
                                // Extension.
                                DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), item.Uri, new 
                                Uri(tempImagePath), item, 0, null);
                                convertedMediaItem = new GenericMediaItem(tempImagePath, true);
                            }
                            catch(Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                failedMediaItems.Add(item);
                                failedReason = FlipFailedReason.General;
                            }
                        }
                        // The flip is applied to the temp copy when one exists, otherwise to the
                        // item itself.
                        using(var history = new ImageEditHistory(convertedMediaItem ?? item))
                        {
                            if(isFlipHorizontal)
                            {
                                history.Add(new FlipHorizontalOperation());
                            }
                            else
                            {
                                history.Add(new FlipVerticalOperation());
                            }
                        }
                        // Copy-back runs only when a temp copy was actually made.
                        if(convertedMediaItem != null && !string.IsNullOrEmpty(tempImagePath))
                        {
                            // As in the multi-item path, a copy-back that finishes without
                            // SUCCESS is counted as a failure.
                            if(DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), new Uri(tempImagePath), 
                            item.Uri, convertedMediaItem, 4, null).Result == ItemResult.SUCCESS)
                            {
                                // Only library view models get a thumbnail refresh, stamped with
                                // the temp file's last write time.
                                var tempMediaItem = item as LibraryItemViewModel;
                                if(tempMediaItem != null)
                                {
                                    var tempFileInfo = new FileInfo(tempImagePath);
                                    if(tempFileInfo != null)
                                    {
                                        tempMediaItem.RefreshThumbnail(tempFileInfo.LastWriteTimeUtc);
                                    }
                                }
                            }
                            else
                            {
                                failedMediaItems.Add(item);
                                failedReason = FlipFailedReason.General;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // The reason is chosen in order: read-only wins, then security or access
                        // exceptions give AccessDenied, otherwise General. For example, an
                        // UnauthorizedAccessException on a writable file yields AccessDenied.
                        MHStackTrace.Instance.Trace(ex);
                        failedMediaItems.Add(item);
                        if(FileOperations.IsReadOnly(item.Uri))
                        {
                            failedReason = FlipFailedReason.ReadOnly;
                        }
                        else if(ex is SecurityException || ex is UnauthorizedAccessException)
                        {
                            failedReason = FlipFailedReason.AccessDenied;
                        }
                        else
                        {
                            failedReason = FlipFailedReason.General;
                        }
                    }
                    // The temp folder is removed whether the flip succeeded or failed.
                    if(!string.IsNullOrEmpty(tempImageFolder))
                    {
                        DeviceOperationHelper.DeleteFolder(tempImageFolder);
                    }
                    // Canceled takes precedence over Failed; the failed list is still passed along
                    // either way.
                    if(isCanceled)
                    {
                        completedCode = FlipTaskCompletedCode.Canceled;
                    }
                    else if(!failedMediaItems.IsNullOrEmpty())
                    {
                        completedCode = FlipTaskCompletedCode.Failed;
                    }
                    OnCompleted(completedCode, failedReason, failedMediaItems, true);
                    return;
                }

                //Selected multiple items
                int readOnlyFilesCount = 0;
                // From here on, readOnlyFilesCount counts every failed item, not just read-only
                // ones, and decides both the code and the reason at the end.
                foreach(var item in items)
                {
                    // Cancel stops before the next item; items already handled keep their flip,
                    // and the event carries the failures so far.
                    if(isCanceled)
                    {
                        OnCompleted(FlipTaskCompletedCode.Canceled, failedReason, failedMediaItems, false);
                        return;
                    }
                    // Read-only items are skipped before any copy or edit is attempted.
                    if(FileOperations.IsReadOnly(item.Uri))
                    {
                        readOnlyFilesCount++;
                        failedMediaItems.Add(item);
                        continue;
                    }
                    convertedMediaItem = null;
                    try
                    {
                        //for device item, copy to temp folder and convert it.
                        if(!item.Uri.IsFile && !item.Uri.OriginalString.ToUpperInvariant().Contains(ImageFlipTask.USBDeviceKey))
                        {
                            // Unlike the one-item path, a failed download skips the item entirely
                            // instead of flipping the original.
                            try
                            {
                                // tempImagePath is not reset between items, so the copy-back check
                                // below relies on convertedMediaItem, which is reset on each pass.
                                tempImagePath = Path.Combine(tempImageFolder, item.FileName + item.Extension);
                                DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), item.Uri, new 
                                Uri(tempImagePath), item, 0, null);
                                convertedMediaItem = new GenericMediaItem(tempImagePath, true);
                            }
                            catch(Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                readOnlyFilesCount++;
                                failedMediaItems.Add(item);
                                continue;
                            }
                        }
                        using(var history = new ImageEditHistory(convertedMediaItem ?? item))
                        {
                            if(isFlipHorizontal)
                            {
                                history.Add(new FlipHorizontalOperation());
                            }
                            else
                            {
                                history.Add(new FlipVerticalOperation());
                            }
                        }
                        if(convertedMediaItem != null && !string.IsNullOrEmpty(tempImagePath))
                        {
                            if(DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), new Uri(tempImagePath), item.Uri,
                            convertedMediaItem, 4, null).Result == ItemResult.SUCCESS)
                            {
                                var tempMediaItem = item as LibraryItemViewModel;
                                if(tempMediaItem != null)
                                {
                                    var tempFileInfo = new FileInfo(tempImagePath);
                                    if(tempFileInfo != null)
                                    {
                                        tempMediaItem.RefreshThumbnail(tempFileInfo.LastWriteTimeUtc);
                                    }
                                }
                            }
                            else
                            {
                                // A copy-back that does not return SUCCESS counts as a failure,
                                // though the item itself was flipped in the temp folder.
                                readOnlyFilesCount++;
                                failedMediaItems.Add(item);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        readOnlyFilesCount++;
                        failedMediaItems.Add(item);
                        continue;
                    }
                }

                if(!string.IsNullOrEmpty(tempImageFolder))
                {
                    DeviceOperationHelper.DeleteFolder(tempImageFolder);
                }
                // ReadOnly is reported only when every failure is explained by a read-only item.
                // With 2 read-only items and 1 failed copy, the count is 3 but only 2 items are
                // read-only, so the reason is General; with just the 2 read-only items it is
                // ReadOnly.
                if(readOnlyFilesCount > 0)
                {
                    // Read-only status is queried again for every item here rather than reused
                    // from the loop.
                    var readOnlyItems = items.Where(item => FileOperations.IsReadOnly(item.Uri));
                    if(!readOnlyItems.IsNullOrEmpty() && readOnlyItems.Count() == readOnlyFilesCount)
                    {
                        failedReason = FlipFailedReason.ReadOnly;
                    }
                    else
                    {
                        failedReason = FlipFailedReason.General;
                    }
                }
                // With no cancel and no failures, completedCode keeps its initial Successful
                // value.
                if(isCanceled)
                {
                    completedCode = FlipTaskCompletedCode.Canceled;
                }
                else if(readOnlyFilesCount > 0)
                {
                    completedCode = FlipTaskCompletedCode.Failed;
                }
                OnCompleted(completedCode, failedReason, failedMediaItems, false);
            }));
        }

        /// <summary>
        /// Nulling the field makes a second call a no-op.
        /// </summary>
        public void CloseThread()
        {
            if(backgroundThread != null)
            {
                backgroundThread.Close();
                backgroundThread = null;
            }
        }
    }
}
