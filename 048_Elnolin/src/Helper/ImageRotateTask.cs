/*
 * Rotates a set of media items left or right on a background MTA thread and reports the outcome
 * through the Completed event. Items whose URI is not a local file and does not contain "USB" are
 * copied into a temporary folder. The copy gets a rotate operation through ImageEditHistory and is
 * then copied back to the device. One item takes a separate path that works out the failure reason
 * from the exception, while several items are counted and a reason is picked at the end. Cancel
 * only sets a flag that the worker reads between items, and CloseThread shuts down the worker
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.DataModel;
using Elnolin.DeviceOperations;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Each instance owns one background thread and keeps the item list and rotation direction
    /// fixed at construction, so a new instance is needed for a different selection.
    /// </summary>
    class ImageRotateTask
    {
        /// <summary>
        /// The URI is upper-cased before matching, so a non-file URI containing "usb" in any case
        /// is edited in place instead of through a temporary copy.
        /// </summary>
        public const string USBDeviceKey = "USB";
        /// <summary>
        /// Raised at the end of a run from inside the queued work, so handlers run on the
        /// background thread and must marshal any UI work themselves.
        /// </summary>
        public event EventHandler<RotateTaskCompletedEventArgs> Completed;

        /// <summary>
        /// Created in the constructor and set to null by CloseThread, so StartRotate must not be
        /// called after CloseThread.
        /// </summary>
        private BackgroundThreadWithDispatcher backgroundThread;

        /// <summary>
        /// Polled only before each item and when the final code is chosen, so an item already being
        /// rotated still finishes after Cancel.
        /// </summary>
        private bool isCanceled;

        private bool isRotateLeft;

        /// <summary>
        /// Enumerated several times (the device check, Count, First or foreach, and the read-only
        /// query), so it should be a collection that yields the same items each time.
        /// </summary>
        private IEnumerable<IUIMediaItem> items;

        public ImageRotateTask(IEnumerable<IUIMediaItem> items, bool isRotateLeft)
        {
            this.items = items;
            this.isRotateLeft = isRotateLeft;
            // The thread name identifies this worker, and MTA is the apartment state the rotation
            // work runs under.
            backgroundThread = new BackgroundThreadWithDispatcher("Elnolin.Helper.ImageRotateTask", ApartmentState.MTA);
        }

        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
            protected set
            {
                isCanceled = value;
            }
        }

        /// <summary>
        /// Does not interrupt the worker; the Canceled code is reported at the next check point.
        /// </summary>
        public void Cancel()
        {
            this.IsCanceled = true;
        }

        /// <summary>
        /// isSingleFile lets handlers know which path produced the result; with no subscribers the
        /// result is dropped.
        /// </summary>
        private void OnCompleted(RotateTaskCompletedCode completedCode, RotateFailedReason failedReason, IEnumerable<IUIMediaItem> failedFiles, bool isSingleFile)
        {
            if (Completed != null)
            {
                Completed.Invoke(this, new RotateTaskCompletedEventArgs(completedCode, failedReason, failedFiles, isSingleFile));
            }
        }

        /// <summary>
        /// Returns at once; all work, including the temp-folder setup, runs on the background
        /// thread in the order it was queued.
        /// </summary>
        public void StartRotate()
        {
            backgroundThread.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                string tempFolder = "";
                string tempFile = "";
                IUIMediaItem tempPhotoItem;
                RotateTaskCompletedCode completedCode = RotateTaskCompletedCode.Successful;
                IList<IUIMediaItem> failedFiles = new List<IUIMediaItem>();
                RotateFailedReason failedReason = RotateFailedReason.General;
                // A temporary folder is made only if at least one item has a non-file URI; for
                // all-local selections tempFolder stays empty and cleanup is skipped.
                if(!(from item in this.items where !item.Uri.IsFile select item).IsNullOrEmpty())
                {
                    tempFolder = DeviceOperationHelper.GenerateTempFolder();
                }

                // A lone item gets a precise failure reason (read-only, access denied or general)
                // taken from the exception it raised.
                if (this.items.Count() == 1)
                {
                    if (this.isCanceled == true)
                    {
                        OnCompleted(RotateTaskCompletedCode.Canceled, failedReason, failedFiles, true);
                        return;
                    }

                    IUIMediaItem item = this.items.First();
                    tempPhotoItem = null;

                    try
                    {
                        // Example: a device URI for an item with FileName "a" and Extension ".jpg"
                        // is copied to tempFolder\a.jpg and edited there.
                        if (!item.Uri.IsFile && !item.Uri.OriginalString.ToUpperInvariant().Contains(USBDeviceKey))
                        {
                            // If this copy fails, the failure is recorded but tempPhotoItem stays
                            // null, so the steps below run on the original item.
                            try
                            {
                                tempFile = System.IO.Path.Combine(tempFolder, item.FileName + item.Extension);
                                DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), item.Uri, new Uri(tempFile), item);
                                tempPhotoItem = new GenericMediaItem(tempFile, true);
                            }
                            catch(Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                failedFiles.Add(item);
                                failedReason = RotateFailedReason.General;
                            }
                        }

                        // Edits the temporary copy when one exists, otherwise the item itself;
                        // disposing the history closes it once the single operation is added.
                        using (ImageEditHistory imageEditHistory = new ImageEditHistory(tempPhotoItem != null ? tempPhotoItem : item))
                        {
                            if (isRotateLeft)
                            {
                                imageEditHistory.Add(new RotateLeftOperation());
                            }
                            else
                            {
                                imageEditHistory.Add(new RotateRightOperation());
                            }
                        }

                        // Copying back happens only for items that went through a temporary copy.
                        if (tempPhotoItem != null && !string.IsNullOrEmpty(tempFile))
                        {
                            // Only an ItemResult of SUCCESS counts; any other result marks the
                            // item as failed without throwing.
                            if (DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), new Uri(tempFile), item.Uri, tempPhotoItem).Result == ItemResult.SUCCESS)
                            {
                                var libraryItem = item as LibraryItemViewModel;
                                if (libraryItem != null)
                                {
                                    // The temp file's UTC last-write time is passed so the library
                                    // item can refresh its thumbnail.
                                    System.IO.FileInfo file = new System.IO.FileInfo(tempFile);
                                    if (file != null)
                                        libraryItem.RefreshThumbnail(file.LastWriteTimeUtc);
                                }
                            }
                            else
                            {
                                failedFiles.Add(item);
                                failedReason = RotateFailedReason.General;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reason precedence: a read-only target wins over security or access
                        // exceptions, which win over General.
                        MHStackTrace.Instance.Trace(ex);
                        failedFiles.Add(item);
                        if(FileOperations.IsReadOnly(item.Uri))
                        {
                            failedReason = RotateFailedReason.ReadOnly;
                        }
                        else if (ex is System.Security.SecurityException || ex is System.UnauthorizedAccessException)
                        {
                            failedReason = RotateFailedReason.AccessDenied;
                        }
                        else
                        {
                            failedReason = RotateFailedReason.General;
                        }
                    }

                    // The temporary folder is removed whether or not the item succeeded.
                    if (!string.IsNullOrEmpty(tempFolder))
                    {
                        DeviceOperationHelper.DeleteFolder(tempFolder);
                    }

                    // Cancel overrides failure, so a Cancel that arrives during the single item
                    // still reports Canceled.
                    if (isCanceled)
                    {
                        completedCode = RotateTaskCompletedCode.Canceled;
                    }
                    else if (!failedFiles.IsNullOrEmpty())
                    {
                        completedCode = RotateTaskCompletedCode.Failed;
                    }
                    OnCompleted(completedCode, failedReason, failedFiles, true);
                    return;
                }
                // Counts failed items in the multi-item path and is later compared with the number
                // of read-only items.
                int error = 0;
                foreach (IUIMediaItem item in this.items)
                {
                    if (isCanceled)
                    {
                        // Returns straight away, reporting only the failures collected before the
                        // cancel.
                        OnCompleted(RotateTaskCompletedCode.Canceled, failedReason, failedFiles, false);
                        return;
                    }
                    else if (FileOperations.IsReadOnly(item.Uri))
                    {
                        // Read-only items are not attempted at all; they are counted as failures
                        // and skipped.
                        error++;
                        failedFiles.Add(item);
                        continue;
                    }

                    tempPhotoItem = null;
                    try
                    {
                        if (!item.Uri.IsFile && !item.Uri.OriginalString.ToUpperInvariant().Contains(USBDeviceKey))
                        {
                            try
                            {
                                tempFile = System.IO.Path.Combine(tempFolder, item.FileName + item.Extension);
                                DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), item.Uri, new Uri(tempFile), item);
                                tempPhotoItem = new GenericMediaItem(tempFile, true);
                            }
                            catch (Exception ex)
                            {
                                // Unlike the single-item path, a failed copy to the temporary
                                // folder skips this item entirely.
                                MHStackTrace.Instance.Trace(ex);
                                error++;
                                failedFiles.Add(item);
                                continue;
                            }
                        }

                        using (ImageEditHistory imageEditHistory = new ImageEditHistory(tempPhotoItem != null ? tempPhotoItem : item))
                        {
                            if (isRotateLeft)
                            {
                                imageEditHistory.Add(new RotateLeftOperation());
                            }
                            else
                            {
                                imageEditHistory.Add(new RotateRightOperation());
                            }
                        }

                        if (tempPhotoItem != null && !string.IsNullOrEmpty(tempFile))
                        {
                            
                            // As in the single-item path, a copy back that returns anything but
                            // SUCCESS is counted as a failure.
                            if(DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(item.Uri), new Uri(tempFile), item.Uri, tempPhotoItem).Result == ItemResult.SUCCESS)
                            {
                                var libraryItem = item as LibraryItemViewModel;
                                if (libraryItem != null)
                                {
                                    System.IO.FileInfo file = new System.IO.FileInfo(tempFile);
                                    if (file != null)
                                        libraryItem.RefreshThumbnail(file.LastWriteTimeUtc);
                                }
                            }
                            else
                            {
                                error++;
                                failedFiles.Add(item);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any other exception fails just this item, and the loop continues with
                        // the next one.
                        MHStackTrace.Instance.Trace(ex);
                        error++;
                        failedFiles.Add(item);
                    }
                }

                if (!string.IsNullOrEmpty(tempFolder))
                {
                    DeviceOperationHelper.DeleteFolder(tempFolder);
                }

                if(error > 0)
                {
                    // Read-only status is checked again here rather than reused from the loop, and
                    // the lazy query is evaluated twice below.
                    var tempItem = from item in items
                                   where FileOperations.IsReadOnly(item.Uri)
                                   select item;

                    // ReadOnly is chosen only when every failure is a read-only item. For example,
                    // 2 errors with 2 read-only items gives ReadOnly, but 3 errors with 2
                    // read-only items gives General.
                    if (!tempItem.IsNullOrEmpty() && tempItem.Count() == error)
                    {
                        failedReason = RotateFailedReason.ReadOnly;
                    }
                    else
                    {
                        failedReason = RotateFailedReason.General;
                    }
                }

                // Cancel set after the last item still wins over any recorded errors.
                if (isCanceled)
                {
                    completedCode = RotateTaskCompletedCode.Canceled;
                }
                else if(error > 0)
                {
                    completedCode = RotateTaskCompletedCode.Failed;
                }
                OnCompleted(completedCode, failedReason, failedFiles, false);
            }));
        }

        /// <summary>
        /// closes the background thread, must be called before app's db disposed, because this will wait for thread till is closed
        /// </summary>
        public void CloseThread()
        {
            // Setting the field to null makes a second call do nothing.
            if (backgroundThread != null)
            {
                backgroundThread.Close();

                backgroundThread = null;
            }
        }
    }
}
