/*
 * Runs image rotations as a queue of ImageRotateTask jobs, one at a time, and shows the combined
 * outcome once the queue drains. AddRotateTask starts the first job of a batch, resets the failure
 * records and registers this object with the shared progress list. Each job's Completed event is
 * handled on the UI dispatcher. The handler removes the job, records any failure, then starts the
 * next queued job or shows the result. Closing the main window or running CancelCommand cancels
 * and closes every queued job. Unless the queue is already empty or the close is already
 * cancelled, closing the window first asks the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    class RotateProgressInfoViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// The single shared instance. The static field initializer creates it, so the
        /// constructor's main-window hook-up runs once, when the class is first used.
        /// </summary>
        public static RotateProgressInfoViewModel Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// The shared progress panel. This object is added to it when a batch starts and removed
        /// when the queue empties or a job reports Canceled.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        private static RotateProgressInfoViewModel instance = new RotateProgressInfoViewModel();
        /// <summary>
        /// Pending jobs in start order. The entry at index 0 is the one running, and the list is
        /// also the lock object for changes to the queue.
        /// </summary>
        private List<ImageRotateTask> rotateTasks = new List<ImageRotateTask>();
        /// <summary>
        /// Counts jobs that ended as Successful or Failed in the current batch. Canceled jobs are
        /// not counted, and the count returns to zero when a new batch starts.
        /// </summary>
        private int finishedTaskCout = 0;
        private List<IUIMediaItem> failedFiles = new List<IUIMediaItem>();
        private List<RotateFailedReason> failedReasons = new List<RotateFailedReason>();
        /// <summary>
        /// Copied from the most recent failed job, so it describes the last failure only.
        /// </summary>
        private bool isSingleFile = false;

        public RotateProgressInfoViewModel()
        {
            // The window hooks only work if the main window already exists and is a MainWindow;
            // otherwise this object never sees window closing.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }
        }

        /// <summary>
        /// Runs when a job finishes. The work is queued on the UI dispatcher, so the list updates,
        /// the progress panel calls and the message boxes all happen on the UI thread.
        /// </summary>
        void rotateTask_Completed(object sender, RotateTaskCompletedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ImageRotateTask imgRotateTask = sender as ImageRotateTask;
                if (imgRotateTask != null)
                {
                    imgRotateTask.CloseThread();
                    rotateTasks.Remove(imgRotateTask);
                }

                // A Canceled result or an emptied queue ends the progress entry. If a job
                // completes while others still wait, the entry stays.
                if (e.CompletedCode == RotateTaskCompletedCode.Canceled || rotateTasks.IsNullOrEmpty())
                {
                    progressInfoViewModel.Remove(this);
                }

                switch (e.CompletedCode)
                {
                    case RotateTaskCompletedCode.Failed:
                        failedReasons.Add(e.FailedReason);
                        failedFiles.AddRange(e.FailedFiles);
                        isSingleFile = e.IsSingleFile;
                        break;
                    case RotateTaskCompletedCode.Successful:
                        break;
                    case RotateTaskCompletedCode.Canceled:
                        break;
                    default:
                        break;
                }

                // Canceled jobs stop here, so no next job starts and no result box appears for
                // them.
                if (e.CompletedCode != RotateTaskCompletedCode.Canceled)
                {
                    finishedTaskCout++;
                    lock (rotateTasks)
                    {
                        if (!rotateTasks.IsNullOrEmpty())
                        {
                            // The next job is started only now, which keeps rotations strictly one
                            // after another.
                            ImageRotateTask t = rotateTasks.ElementAt(0);
                            if (t != null)
                            {
                                t.StartRotate();
                            }

                        }
                        else
                        {
                            // Shown only when the queue is empty, so the user sees one summary per
                            // batch.
                            ShowRotateResult();
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Does nothing when no job failed. Otherwise it shows a reason-specific message for a
        /// single-file job, a file list when every failure was ReadOnly, or else a count of the
        /// distinct failed files.
        /// </summary>
        private void ShowRotateResult()
        {
            if (failedReasons.IsNullOrEmpty())
                return;
            //Single file
            if (finishedTaskCout == 1 && isSingleFile)
            {
                if (failedReasons.ElementAt(0) == RotateFailedReason.ReadOnly)
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_READONLY);
                }
                else if (failedReasons.ElementAt(0) == RotateFailedReason.AccessDenied)
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_ACCESS);
                }
                else
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_GENERAL);
                }
                return;
            }
            //Multiple files
            IEnumerable<IUIMediaItem> distinctFiles = failedFiles.Distinct();
            if (failedReasons.All(item => item == RotateFailedReason.ReadOnly))
            {
                // Each path goes on its own line after the message text, for example "\r\nA\r\nB"
                // for two read-only files A and B.
                string errorFiles = distinctFiles.Aggregate(string.Empty, (current, item) => current + "\r\n" + GetFailedFilePath(item));
                UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_IOERROR_MULTI_FILES_WRITE_READONLY) + errorFiles, Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.OK);
            }
            else
            {
                UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_IOERROR_WRITE_WITH_ERROR_COUNT, distinctFiles.Count()));
            }
        }

        void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Does nothing if another handler has already cancelled the close or if no job is
            // pending.
            if (e.Cancel || rotateTasks.IsNullOrEmpty())
                return;
            if (UXMessageBox.Show(Strings.IDS_ROTATING_TASK_UNFINISHED, Elnolin.Sdk.Resources.Strings.IDS_ERROR, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }
            else
            {
                lock (rotateTasks)
                {
                    // The loop works on a copy, because removing items from the list it is
                    // enumerating would throw.
                    List<ImageRotateTask> removedTasks = new List<ImageRotateTask>(rotateTasks);
                    foreach (ImageRotateTask item in removedTasks)
                    {
                        rotateTasks.Remove(item);
                        if (item != null)
                        {
                            item.Cancel();
                            item.CloseThread();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a readable path for an error message. A file URI keeps its original string. A usb
        /// or psp URI is translated to a file path with platform separators. Other URIs become
        /// device name, separator, volume name, folder and file name.
        /// </summary>
        private static string GetFailedFilePath(IUIMediaItem item)
        {
            string failedFilePath = item.Uri.OriginalString;
            if (!item.Uri.IsFile)
            {
                // The check is done on AbsoluteUri, so it tests the scheme text case-insensitively
                // and also matches any scheme that merely begins with these letters.
                if (item.Uri.AbsoluteUri.StartsWith("usb", StringComparison.OrdinalIgnoreCase) ||
                    item.Uri.AbsoluteUri.StartsWith("psp", StringComparison.OrdinalIgnoreCase))
                {
                    var filePathUri = VolumeIdPathMapper.TranslateToFileUri(item.Uri);
                    if (filePathUri != null)
                    {
                        failedFilePath = filePathUri.OriginalString;
                        failedFilePath = failedFilePath.Replace(Path.AltDirectorySeparatorChar,
                            Path.DirectorySeparatorChar);
                    }

                }
                else
                {
                    string deviceVolumeDisplayName ="";
                    LibraryItemViewModel libraryItem = item as LibraryItemViewModel;
                    DeviceItem device = DeviceManager.Instance.GetConnectedDevice(item.Uri);
                    // If the item is not a LibraryItemViewModel or its device is not connected,
                    // the original URI string is kept.
                    if (libraryItem != null && device != null)
                    {
                        VolumeInfo volumeInfo =
                            device.Volumes.FirstOrDefault(volume => volume.Uri.OriginalString == libraryItem.RawDriveName);
                        if (volumeInfo != null)
                        {
                            deviceVolumeDisplayName = volumeInfo.VolumeDisplayName;
                        }
                        if (string.IsNullOrEmpty(deviceVolumeDisplayName))
                        {
                            // Fallback volume name: the last segment of the raw drive name after
                            // any trailing separator is trimmed, so "a/b/Card/" gives "Card".
                            string volumeName = libraryItem.RawDriveName.RemoveTrailingAltDirectorySeparator();
                            deviceVolumeDisplayName = volumeName.Substring(volumeName.LastIndexOf(Path.AltDirectorySeparatorChar) + 1);
                        }
                        // Folder and file names are appended without extra separators, so they are
                        // expected to carry their own.
                        failedFilePath = device.Name + Path.DirectorySeparatorChar + deviceVolumeDisplayName + libraryItem.RawFolderName + libraryItem.RawFileName;
                    }
                }
            }
            return failedFilePath;
        }

        /// <summary>
        /// Queues a rotation of the given items. If the queue was empty, a new batch begins: the
        /// counters and failure lists are cleared, the progress entry is added and this task starts
        /// at once. Later tasks only wait in the list.
        /// </summary>
        public void AddRotateTask(IEnumerable<IUIMediaItem> items, bool rotateLeft)
        {
            ImageRotateTask task = new ImageRotateTask(items, rotateLeft);
            task.Completed += rotateTask_Completed;
            lock (rotateTasks)
            {
                if (rotateTasks.Count() <= 0)
                {
                    finishedTaskCout = 0;
                    failedFiles.Clear();
                    failedReasons.Clear();
                    progressInfoViewModel.Add(this); 
                    // The task is started before it is added to the list. Its completion is
                    // handled later on the dispatcher, where it is looked up and removed.
                    task.StartRotate();
                }
                rotateTasks.Add(task);

            }
        }

        #region Base class members

        public string Description
        {
            get { return Strings.IDS_IMAGEEDIT_ROTATINGTASKNAME; }
        }

        /// <summary>
        /// These progress members hold fixed values. IsIndeterminate is true, so the panel shows
        /// activity without a percentage or a remaining time.
        /// </summary>
        public string ProgressInfo
        {
            get { return string.Empty; }
        }

        public int TotalProgress
        {
            get { return 0; }
        }

        public string ProgressDetails
        {
            get { return Strings.IDS_IMAGEEDIT_ROTATINGTASKNAME; }
        }

        public bool HasTotalRemainTime
        {
            get { return false; }
        }

        public TimeSpan TotalRemainTime
        {
            get { return  TimeSpan.Zero;}
        }

        /// <summary>
        /// Each read builds a new command. Executing it cancels and closes every queued job; when a
        /// job reports Canceled, the completion handler removes the progress entry.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                    ExecuteCallback = (a) =>
                        {
                            lock (rotateTasks)
                            {
                                // The loop iterates over a copy, for the same reason as in the
                                // window-closing handler.
                                List<ImageRotateTask> removedTasks = new List<ImageRotateTask>(rotateTasks);
                                foreach (ImageRotateTask item in removedTasks)
                                {
                                    rotateTasks.Remove(item);
                                    if (item != null)
                                    {
                                        item.Cancel();
                                        item.CloseThread();
                                    }
                                }
                            }
                        }
                };
            }
        }


        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        public bool IsIndeterminate
        {
            get
            {
                return true;
            }
        }

        public string ProgressBubble
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsCancelButtonHidden
        {
            get { return false; }
        }

        public bool IsSuccessfullyDone
        {
            get { return false; }
        }

        public string ToolTip
        {
            get { return null; }
        }
        #endregion Base class members
    }
}
