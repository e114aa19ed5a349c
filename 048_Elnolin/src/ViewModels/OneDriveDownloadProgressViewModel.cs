/*
 * Queues OneDrive files for download on the local library's task scheduler and shows the whole
 * batch as a single entry in the shared progress list. All state is static: the first task of a
 * batch resets the counters, creates one instance of this view model, adds it to the progress list
 * and hooks the main window's Closing event. Task events are moved onto the UI dispatcher, where
 * they update the active task, the finished count and the percent, and raise property changes.
 * When the last task completes, the entry and the Closing hook are removed and any failed paths
 * are listed in one dialog. The instance properties only read the shared static fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using System.IO;
using System.Windows.Media.Imaging;

using Ellemex.FileScannerLib;

using Ellemex.Library;

using Elnolin.Core;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;

using Strings = Elnolin.Sdk.Resources.Strings;

using Elnolin.Sdk.ViewModels;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Dialogs;



namespace Elnolin.ViewModels
{
    public class OneDriveDownloadProgressViewModel : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// Resolved once from the composition container when the type is initialized.
        /// </summary>
        private static IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        /// <summary>
        /// Tasks queued or running; each is removed when it completes, so an empty list ends the
        /// batch.
        /// </summary>
        private static IList<OneDriveDownloadTask> tasks = new List<OneDriveDownloadTask>();
        private static IList<OneDriveDownloadTask> failedTasks = new List<OneDriveDownloadTask>();
        /// <summary>
        /// Paths of failed downloads for the closing report; cleared when a new batch starts.
        /// </summary>
        private static IList<string> failedFiles = new List<string>();
        /// <summary>
        /// Task that last reported InProgress; until one is set, Description shows generic text and
        /// ToolTip is null.
        /// </summary>
        private static OneDriveDownloadTask activeTask;

        private static OneDriveDownloadProgressViewModel progressInfo;

        /// <summary>
        /// Completions in the current batch, failures included; adding tasks.Count gives the batch
        /// size.
        /// </summary>
        private static int finishedCount = 0;
        private static int progress = 0;
        /// <summary>
        /// Checks the client once for the whole selection, then queues each item with check off so
        /// the message cannot repeat per item; one analytics event is sent per item.
        /// </summary>
        public static void Download(IEnumerable<LibraryItemViewModel> libraryItems)
        {
            if (!OneDriveHelper.IsOneDriveClientRunning())
            {
                UXMessageBox.Show(Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                return;
            }
            foreach (var libraryItem in libraryItems)
            {
                GAnalyticsHelper.TrackEvent
                (
                    "Happend Screen",
                    new string[] { "General", "Import", "Make Locally Available" }
                );
                Download(libraryItem, false);
            }
        }

        public static void Download(LibraryItemViewModel libraryItem, bool check = true)
        {
            if (check && !OneDriveHelper.IsOneDriveClientRunning())
            {
                UXMessageBox.Show(Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                return;
            }

            // A file already queued is skipped, so repeated requests add no second task.
            if (tasks.Any(t => t.File == libraryItem.FileEntity))
                return;

            var task = new OneDriveDownloadTask(libraryItem.FileEntity);
            task.Tag = libraryItem;
            task.StateChanged += Task_StateChanged;
            task.Completed += Task_Completed;
            task.ProgressChanged += Task_ProgressChanged;

            tasks.Add(task);
            // A count of one right after the add means a new batch starts, so the state left over
            // from the last batch is reset.
            if (tasks.Count == 1)
            {
                finishedCount = 0;
                progress = 0;
                activeTask = null;
                failedFiles.Clear();
                progressInfo = new OneDriveDownloadProgressViewModel();
                progressInfoViewModel.Add(progressInfo);
                // Hooked once per batch and unhooked in Task_Completed when the list empties.
                Application.Current.MainWindow.Closing += MainWindow_Closing;
            }
            else
            {
                // A task joining a running batch raises the total in Description, e.g. 2 finished
                // and 3 queued gives 3 of 5.
                if (progressInfo != null)
                    progressInfo.ReportPropertyChanged("Description");
            }

            // The task is already in tasks before scheduling, so its completion handler finds it
            // to remove.
            MediaLibraries.LocalLibrary.TaskScheduler.Add(task);
        }

        private static void Task_StateChanged(object sender, Ellemex.Framework.SmmBasics.TaskStateChangedEventArgs e)
        {
            if (progressInfo != null)
            {
                // The event may come from another thread; UI state changes on the dispatcher, and
                // progressInfo is checked again inside because the batch may end before the
                // callback runs.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (progressInfo != null && e.TaskState == Ellemex.Framework.SmmBasics.TaskSate.InProgress)
                    {
                        // A new file starts at 0 percent, not at the last file's value.
                        progress = 0;
                        activeTask = sender as OneDriveDownloadTask;
                    }
                    progressInfo.ReportPropertyChanged(new string[] { "Description", "ToolTip" });
                }));
            }
        }

        private static void Task_Completed(object sender, Ellemex.Framework.SmmBasics.TaskCompletedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var task = e.Task as OneDriveDownloadTask;

                finishedCount++;

                if (task.Failed)
                {
                    // If the task has no path, the item's local path is reported instead.
                    var file = task.Path;
                    if (string.IsNullOrEmpty(file))
                    {
                        var item = task.Tag as LibraryItemViewModel;
                        if (item != null)
                            file = item.Uri.LocalPath;
                    }
                    failedFiles.Add(file);
                }

                tasks.Remove(task);

                if (progressInfo != null)
                    progressInfo.ReportPropertyChanged(new string[] { "Description", "ToolTip" });

                // If the main window is gone, no cleanup or failure report takes place.
                if (tasks.Count == 0 && Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Closing -= MainWindow_Closing;

                    if (progressInfo != null)
                        progressInfoViewModel.Remove(progressInfo);

                    if (failedFiles.Count > 0)
                    {
                        // Failed paths are joined one per line, with no trailing line break.
                        var files = new StringBuilder();

                        for (int i = 0; i < failedFiles.Count; i++)
                        {
                            if (i > 0)
                                files.AppendLine();
                            files.Append(failedFiles[i]);
                        }

                        // Shown modally with the main window as owner, once per batch and only if
                        // something failed.
                        var window = new BackItUpDownloadFailure(
                            string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_DOWNLOAD_FAILURE_REPORT, failedFiles.Count),
                            files.ToString(),
                            BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_cancel_48.png"), BitmapCreateOptions.None, BitmapCacheOption.Default));
                        window.Title = Elnolin.Resources.Strings.IDS_DOWNLOAD_FAILURE_TITLE;
                        window.Owner = System.Windows.Application.Current.MainWindow;
                        window.ShowDialog();
                    }
                }
            }));
        }

        private static void Task_ProgressChanged(object sender, Ellemex.FileScannerLib.ProgressChangedEventArgs e)
        {
            // Percent of bytes downloaded, e.g. 30 of 120 gives 25; this runs on the caller's
            // thread and reports 0 if TotalLength is zero.
            progress = e.TotalLength == 0 ? 0 : (int)(e.DownloadedSize * 100 / e.TotalLength);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            {
                if (progressInfo != null)
                    progressInfo.ReportPropertyChanged(new string[] { "TotalProgress", "ToolTip" });
            }));
        }

        /// <summary>
        /// Returns at once if another handler has already cancelled. Otherwise the user chooses:
        /// Cancel keeps the window open, and OK aborts every queued task and lets it close.
        /// </summary>
        private static void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e.Cancel)
                return;

            if (UXMessageBox.Show(Elnolin.Resources.Strings.IDS_DOWNLOAD_ONE_DRIVE_FILE_UNFINISHED, Strings.IDS_ERROR, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            foreach (var task in tasks)
                task.Abort();
        }

        public string Description
        {
            get 
            {
                // The active task is still in tasks, so with 2 finished and 3 left this shows file
                // 3 of 5.
                if (activeTask ==  null)
                    return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_ONE_DRIVE_DOWNLOAD, Elnolin.Sdk.Resources.StringLoader.OneDrive);
                return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_ONE_DRIVE_DOWNLOAD_FORMAT, finishedCount + 1, finishedCount + tasks.Count, Elnolin.Sdk.Resources.StringLoader.OneDrive);
            }
        }

        /// <summary>
        /// The other IProgressInfo members return fixed values: no extra text, no remaining time,
        /// no cancel button hidden.
        /// </summary>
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

        public int TotalProgress
        {
            // Percent for the active file only, not for the whole batch.
            get { return progress; }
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
            get { return false; }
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
                // A new command is built on each read; it can always run and aborts every task
                // still queued.
                return new GenericCommand() { CanExecuteCallback = a => true, ExecuteCallback = a =>
                {
                    foreach (var task in tasks)
                    {
                        task.Abort();
                    }
                } };
            }
        }

        public ICommand GoBackCommand
        {
            get { return NullCommand.Default; }
        }

        public string ToolTip
        {
            get
            {
                // Shows the active file's name without its extension and its percent, e.g. 25
                // after 30 of 120 bytes.
                if (activeTask == null)
                    return null;
                return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_BIT_DOWNLOAD_TOOLTIP, Path.GetFileNameWithoutExtension(activeTask.File.FileName), progress);
            }
        }


    }
}
