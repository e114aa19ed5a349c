/*
 * Runs image flip jobs one after another and shows them as one entry in the shared progress panel.
 * AddFlipTask wraps items in an ImageFlipTask. The first task of an empty queue resets the failure
 * tallies, adds this object to the progress view model and starts at once, while later tasks wait
 * in flipTasks. flipTask_Completed runs on the UI dispatcher: it removes the finished task,
 * records failures, starts the next queued task, and calls ShowFlipResult once the queue is empty.
 * Cancelling from the progress panel, or closing the main window after the user confirms, empties
 * the queue and stops each task.
 */
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Navigator;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.DeviceManagerLibrary;

namespace Elnolin.ViewModels
{
    internal class FlipProgressInfoViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// The progress panel this object adds itself to and removes itself from; it is taken from
        /// the composition container when the object is built.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();
        /// <summary>
        /// Waiting tasks plus the one running at index 0; the list object is also the lock for
        /// queue changes.
        /// </summary>
        private List<ImageFlipTask> flipTasks = new List<ImageFlipTask>();
        /// <summary>
        /// Counts tasks that ended other than by cancellation since the queue was last empty;
        /// ShowFlipResult checks it against 1.
        /// </summary>
        private int finishedTaskCout;
        private List<IUIMediaItem> failedFiles = new List<IUIMediaItem>();
        private List<FlipFailedReason> failedReasons = new List<FlipFailedReason>();
        /// <summary>
        /// Overwritten by each failed task, so it reflects the most recently failed one.
        /// </summary>
        private bool isSingleFile;

        public static FlipProgressInfoViewModel Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Hooks both closing events so unfinished flips can be confirmed or cancelled; if the main
        /// window is not a MainWindow at construction, nothing is hooked.
        /// </summary>
        public FlipProgressInfoViewModel()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Closing += MainWindow_Closing;
                mainWindow.ClosingWithAutoRun += MainWindow_Closing;
            }
        }

        private void flipTask_Completed(object sender, FlipTaskCompletedEventArgs e)
        {
            // BeginInvoke queues the body to run later on the UI thread, so the list and tallies
            // below are changed there.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    ImageFlipTask task = sender as ImageFlipTask;
                    if (task != null)
                    {
                        task.CloseThread();
                        flipTasks.Remove(task);
                    }

                    // This if statement will only very rarely be executed because the task that is cancelled will be removed before.
                    // In case of race condition, it is executed. e.g. The task A will be removed from the task list after A is cancelled. Then the first element is task B.
                    // However, before B is started, there is still a timing window so that A can be completed after it is cancelled and its completed event will be fired in case of
                    // the race condition.
                    if (e.CompletedCode == FlipTaskCompletedCode.Canceled || this.flipTasks.IsNullOrEmpty())
                    {
                        this.progressInfoViewModel.Remove(this);
                    }

                    switch (e.CompletedCode)
                    {
                        // A failed task adds one reason and all of its failed files; successful
                        // and cancelled tasks add nothing.
                        case FlipTaskCompletedCode.Failed:
                            this.failedReasons.Add(e.FailedReason);
                            this.failedFiles.AddRange(e.FailedFiles);
                            this.isSingleFile = e.IsSingleFile;
                            break;
                        case FlipTaskCompletedCode.Successful:
                            break;
                        case FlipTaskCompletedCode.Canceled:
                            break;
                    }

                    // Cancelled tasks are not counted and do not start the next task, since
                    // cancelling already empties the queue.
                    if (e.CompletedCode != FlipTaskCompletedCode.Canceled)
                    {
                        ++this.finishedTaskCout;

                        lock (this.flipTasks)
                        {
                            if (!this.flipTasks.IsNullOrEmpty())
                            {
                                // Start a flip task from the list.
                                ImageFlipTask item = this.flipTasks.ElementAt(0);
                                if (item != null)
                                {
                                    item.StartFlip();
                                }
                            }
                            else
                            {
                                // The queue has drained, so any recorded failures are reported
                                // once for the whole batch.
                                this.ShowFlipResult();
                            }
                        }
                    }
                }));
        }

        private void ShowFlipResult()
        {
            // Nothing is shown when every task succeeded.
            if (this.failedReasons.IsNullOrEmpty())
            {
                return;
            }

            // Example: one task that failed on a single read-only file gives a count of 1,
            // isSingleFile true and reason ReadOnly, so only the read-only message appears.
            if (this.finishedTaskCout == 1 && this.isSingleFile)
            {
                if (this.failedReasons.ElementAt(0) == FlipFailedReason.ReadOnly)
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_READONLY);
                }
                else if (this.failedReasons.ElementAt(0) == FlipFailedReason.AccessDenied)
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_ACCESS);
                }
                else
                {
                    UXMessageBox.Show(Strings.IDS_IOERROR_WRITE_GENERAL);
                }

                return;
            }

            // Distinct drops items reported by more than one task, using the items' own equality.
            IEnumerable<IUIMediaItem> fileList = this.failedFiles.Distinct();
            //Start: MHP19-9653 Failed to Flip file, pop up message without file name
            if (this.failedReasons.All(item => item == FlipFailedReason.ReadOnly))
            {
                // Puts each path on its own line, e.g. two files give "\r\n" + first path + "\r\n"
                // + second path after the message.
                string failedFilePath = fileList.Aggregate(string.Empty, (current, item) => current + "\r\n" + GetFailedFilePath(item));
                UXMessageBox.Show(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Strings.IDS_IOERROR_MULTI_FILES_WRITE_READONLY) + failedFilePath,
                        Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE,
                        MessageBoxButton.OK);
                return;
            }
            //End MHP19-9653 Failed to Flip file, pop up message without file name
            
            UXMessageBox.Show(
                string.Format(
                    CultureInfo.CurrentCulture,
                    Strings.IDS_IOERROR_WRITE_WITH_ERROR_COUNT,
                    fileList.Count()));
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Does nothing if another handler already cancelled the close or no flip is pending.
            if (e.Cancel || this.flipTasks.IsNullOrEmpty())
            {
                return;
            }

            // Choosing Cancel keeps the window open and the flips running.
            if (UXMessageBox.Show(Strings.IDS_FLIPING_TASK_UNFINISHED, Elnolin.Sdk.Resources.Strings.IDS_ERROR, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true; 
                return;
            }

            lock (this.flipTasks)
            {
                // Iterates a copy because tasks are removed from flipTasks inside the loop.
                foreach (var task in new List<ImageFlipTask>(this.flipTasks))
                {
                    this.flipTasks.Remove(task);
                    if (task != null)
                    {
                        task.Cancel();
                        task.CloseThread();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the displayable path of a failed file.
        /// </summary>
        /// <param name="item">The failed media item.</param>
        /// <returns>The path of the failed file.</returns>
        private static string GetFailedFilePath(IUIMediaItem item)
        {
            // The original URI text is the fallback whenever no better path can be built.
            string failedFilePath = item.Uri.OriginalString;
            if (!item.Uri.IsFile)
            {
                // Uris starting with usb or psp are mapped to a file Uri, and forward slashes
                // become the platform directory separator.
                if (item.Uri.AbsoluteUri.StartsWith("usb", StringComparison.OrdinalIgnoreCase) ||
                    item.Uri.AbsoluteUri.StartsWith("psp", StringComparison.OrdinalIgnoreCase))
                {
                    Uri fileUri = Ellemex.Framework.SmmBasics.VolumeIdPathMapper.TranslateToFileUri(item.Uri);
                    if (fileUri != null)
                    {
                        failedFilePath = fileUri.OriginalString;
                        failedFilePath = failedFilePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                    }
                }
                else 
                {
                    string driveNameFail = "";
                    // Other non-file Uris get a path from device name, volume name and raw folder
                    // and file names, but only when the item is a LibraryItemViewModel and its
                    // device is connected.
                    LibraryItemViewModel device = item as LibraryItemViewModel;
                    DeviceItem deviceInfo = DeviceManager.Instance.GetConnectedDevice(item.Uri);
                    if (device != null && deviceInfo != null)
                    {
                        VolumeInfo volumeInfo = deviceInfo.Volumes.FirstOrDefault(volume => volume.Uri.OriginalString == device.RawDriveName);
                        if (volumeInfo != null)
                        {
                            driveNameFail = volumeInfo.VolumeDisplayName;
                        }

                        // if display name is empty, use last code in raw drive name.
                        if (string.IsNullOrEmpty(driveNameFail))
                        {
                            // Fallback volume name: the trailing slash is removed, then the text
                            // after the last slash is kept, e.g. a raw drive name ending in
                            // "/vol1/" yields "vol1".
                            var driveName = device.RawDriveName.RemoveTrailingAltDirectorySeparator();
                            driveNameFail = driveName.Substring(driveName.LastIndexOf(Path.AltDirectorySeparatorChar) + 1);
                        }

                        failedFilePath = deviceInfo.Name + Path.DirectorySeparatorChar + driveNameFail + device.RawFolderName + device.RawFileName;
                    }
                }
            }

            return failedFilePath;
        }

        public void AddFlipTask(IEnumerable<IUIMediaItem> items, bool flipHorizontal)
        {
            var task = new ImageFlipTask(items, flipHorizontal);
            task.Completed += this.flipTask_Completed;

            lock (this.flipTasks)
            {
                // An empty queue means a new batch: tallies are reset, the panel entry is added,
                // and the task starts before it is added to the list.
                if (this.flipTasks.Count() <= 0)
                {
                    this.finishedTaskCout = 0;
                    this.failedFiles.Clear();
                    this.failedReasons.Clear();
                    this.progressInfoViewModel.Add(this);
                    task.StartFlip();
                }

                this.flipTasks.Add(task);
            }
        }

        #region IProgressInfo Member

        public string Description
        {
            get
            {
                return Strings.IDS_IMAGEEDIT_FLIPINGTASKNAME;
            }
        }

        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// No numeric progress is reported; IsIndeterminate returns true instead.
        /// </summary>
        public int TotalProgress
        {
            get
            {
                return 0;
            }
        }

        public string ProgressDetails
        {
            get
            {
                return Strings.IDS_IMAGEEDIT_FLIPINGTASKNAME;
            }
        }

        public bool HasTotalRemainTime
        {
            get
            {
                return false;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Each read builds a new command. Executing it empties the queue and cancels every task; a
        /// task that then completes as Canceled removes this entry from the panel in
        /// flipTask_Completed.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        lock (this.flipTasks)
                        {
                            foreach (var task in new List<ImageFlipTask>(this.flipTasks))
                            {
                                this.flipTasks.Remove(task);
                                if (task != null)
                                {
                                    task.Cancel();
                                    task.CloseThread();
                                }
                            }
                        }
                    }
                };
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                return NullCommand.Default;
            }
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
            get
            {
                return false;
            }
        }


        public bool IsSuccessfullyDone
        {
            get
            {
                return false;
            }
        }

        //MHA-54754
        public string ToolTip { get { return null; } }
        #endregion

        /// <summary>
        /// Created when the type is first used, so Instance and the window-closing hooks share one
        /// object.
        /// </summary>
        private static FlipProgressInfoViewModel instance = new FlipProgressInfoViewModel();
    }
}
