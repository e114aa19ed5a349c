/*
 * Wraps one TransferTask as an IProgressInfo entry for the shared progress view. The constructor
 * subscribes to the task's four events. A state change into Downloading adds the entry to the
 * progress view, and progress events update TotalProgress and TotalRemainTime. A content-size
 * change triggers a free-space check, which can stop the task or switch the download folder.
 * Completion removes the entry and, unless the connection was lost, detaches all four handlers. A
 * static handler closes open no-connection message boxes once the network is available again.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Input;
    using Ellemex.Library;
    using Elnolin.Plugins.AppStore.Dialogs;
    using Elnolin.Plugins.AppStore.Properties;
    using Elnolin.Plugins.AppStore.Resources;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.ViewModels;
    using NetworkFileTransferLibrary;

    public class ProductDownloadOperation : ViewModelBase, IProgressInfo
    {
        /// <summary>
        /// The progress info view.
        /// </summary>
        private readonly IProgressInfoViewModel progressInfoView = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

        /// <summary>
        /// The size of the system partition warning space
        /// </summary>
        private const long systemPartitionWarningSpace = 500 * 1024 * 1024;

        /// <summary>
        /// This is the single task this entry mirrors; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private TransferTask associatedTask;

        /// <summary>
        /// Holds the percentage of TotalSize downloaded, set from progress events and reset to 0 on
        /// completion.
        /// </summary>
        private int totalProgress;

        private TimeSpan totalRemainTime;

        /// <summary>
        /// Initializes static members of the <see cref="ProductDownloadOperation"/> class.
        /// </summary>
        static ProductDownloadOperation()
        {
            // The static constructor runs once, before the first instance exists, so exactly one
            // handler is attached however many operations are created, and it is never detached.
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
        }

        /// <summary>
        /// Handles the NetworkAvailabilityChanged event of the NetworkChange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NetworkAvailabilityEventArgs"/> instance containing the event data.</param>
        private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Without a WPF Application there are no windows to close, so nothing is done.
            var app = Application.Current;
            if (app != null)
            {
                app.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Availability is checked again when the queued call runs rather than relying
                    // on the event arguments, so a connection that dropped again in between leaves
                    // the dialogs open.
                    if (NetworkInterface.GetIsNetworkAvailable())
                    {
                        // This matches only loaded, visible message boxes whose title equals the
                        // caption string, which are the boxes associatedTask_Completed shows on
                        // ConnectionLost.
                        var noInternetDialogs = Application.Current.Windows.OfType<UXMessageBox>().Where(
                            window => window.IsLoaded && window.IsVisible && window.Title == Strings.IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CAPTION);

                        foreach (var window in noInternetDialogs)
                        {
                            window.Close();
                        }
                    }
                }));
            }
        }

        public ProductDownloadOperation(TransferTask task)
        {
            // The subscriptions below keep this object reachable from the task until
            // associatedTask_Completed detaches them.
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            this.associatedTask = task;
            this.associatedTask.Completed += this.associatedTask_Completed;
            this.associatedTask.ProgressChanged += this.associatedTask_ProgressChanged;
            this.associatedTask.StateChanged += this.associatedTask_StateChanged;
            this.associatedTask.ContentSizeChanged += this.associatedTask_ContentSizeChanged;
        }

        public string Description
        {
            get
            {
                // For example, a task titled "Fonts" is inserted at {0} of the localized format,
                // so that text must keep a valid {0} placeholder.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_APP_STORE_DOWNLOAD_PROGRESS_DESCRIPTION, this.associatedTask.Parameter.Title);
            }
        }

        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        public string ProgressDetails
        {
            get
            {
                return string.Empty;
            }
        }

        public int TotalProgress
        {
            get
            {
                return this.totalProgress;
            }

            private set
            {
                // Notifies only on an actual change, so repeated progress reports with the same
                // percentage do not refresh bindings.
                if (this.totalProgress != value)
                {
                    this.totalProgress = value;
                    this.ReportPropertyChanged("TotalProgress");
                }
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                return false;
            }
        }

        public bool HasTotalRemainTime
        {
            get
            {
                return true;
            }
        }

        public TimeSpan TotalRemainTime 
        {
            get
            {
                return this.totalRemainTime;
            }

            private set
            {
                if (this.totalRemainTime != value)
                {
                    this.totalRemainTime = value;
                    this.ReportPropertyChanged("TotalRemainTime");
                }
            }
        }

        private void associatedTask_ContentSizeChanged(object sender, EventArgs e)
        {
            // The check needs the remaining bytes. For example, a ContentSize of 300 MB with 100
            // MB already downloaded gives a size of 200 MB.
            long size = 0;

            var task = sender as TransferTask;
            if (task != null)
            {
                size = task.ContentSize - task.DownloadedSize;
            }

            // A negative remainder skips the space check entirely.
            if (size >= 0)
            {
                this.CheckDiscSpace(task, size);
            }
        }

        /// <summary>
        /// Checks the disc space.
        /// </summary>
        private void CheckDiscSpace(TransferTask task, long size)
        {
            // On the drive holding the system directory, the download must also leave
            // 500*1024*1024 = 524,288,000 bytes free. On any other drive it only needs size bytes
            // free. Drives are compared by their first letter, case-insensitively.
            string localDic = NetworkFileTransferManager.Instance.LocalDirectory;
            string windowDriveLetter = GetDriveLetter(Environment.SystemDirectory);
            DriveInfo targetDriveInfo = new DriveInfo(GetDriveLetter(localDic));

            bool enoughSpaceToDownload = true;
            long missingSpace = 0;
            if (string.Compare(GetDriveLetter(localDic), windowDriveLetter, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // if the install path disk is the same with the OS disk, make sure there remain enough space of OS disk
                if ((targetDriveInfo.TotalFreeSpace - size) < systemPartitionWarningSpace)
                {
                    enoughSpaceToDownload = false;
                    missingSpace = (size - targetDriveInfo.TotalFreeSpace + systemPartitionWarningSpace) / 1024 / 1024;
                }
            }
            else if (targetDriveInfo.TotalFreeSpace < size)
            {
                enoughSpaceToDownload = false;
                // Example on another drive: 200 MB free and 300 MB to fetch gives 100 MB missing.
                // The two divisions truncate, so 100.9 MB is reported as 100.
                missingSpace = (size - targetDriveInfo.TotalFreeSpace) / 1024 / 1024;
            }

            if (!enoughSpaceToDownload)
            {
                // The first text is formatted with the drive letter and the second with the
                // missing megabytes.
                string warningContent = string.Format(Elnolin.Sdk.Resources.Strings.IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT, GetDriveLetter(localDic));
                string warningPromp = string.Format(Elnolin.Sdk.Resources.Strings.IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT_SINGLE_FILE, missingSpace);

                NotEnoughSpaceWarningDialog warningDialog = null;
                // Invoke blocks this thread until the modal dialog closes, so ReturnValue and
                // NewPath are read only after the user has chosen.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    warningDialog = NotEnoughSpaceWarningDialog.CreateNotEnoughSpaceWarningDialog(warningContent, warningPromp);
                    warningDialog.ShowDialog();
                });

                switch (warningDialog.ReturnValue)
                {
                    case NotEnoughSpaceWarningDialogReturnValue.Cancel:
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                task.Stop();
                            }));
                        break;
                    case NotEnoughSpaceWarningDialogReturnValue.Browsing:
                        // The new folder is saved to settings immediately, and
                        // ProductDownloadViewModel reads that setting at start-up. The manager's
                        // LocalDirectory is switched later through the dispatcher.
                        Settings.Default.DownloadPath = warningDialog.NewPath;
                        Settings.Default.Save();

                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                NetworkFileTransferManager.Instance.LocalDirectory = warningDialog.NewPath;
                            }));
                        break;
                    case NotEnoughSpaceWarningDialogReturnValue.TryAgain:
                        // TryAgain repeats the whole check with the same size. It may show the
                        // dialog again, recursing once per retry until space suffices or the user
                        // picks another option.
                        this.CheckDiscSpace(task, size);
                        break;
                    // Any other result leaves the task running unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// get windows drive letter 
        /// </summary>
        /// <param name="path">driver path</param>
        /// <returns>return the driver letter </returns>
        private static string GetDriveLetter(string path)
        {
            // Takes only the first character, uppercased, without parsing the path: "d:\Downloads"
            // gives "D", and a UNC or relative path yields its first character. Null or empty
            // input returns a single space.
            if (!string.IsNullOrEmpty(path))
            {
                return path.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture);
            }
            
            return " ";
        }

        /// <summary>
        /// Associated task completed
        /// </summary>
        private void associatedTask_Completed(object sender, TaskCompletedEventArgs e)
        {
            // The bar is reset first. Succeeded, Failed and Stopped tasks are dropped from the
            // manager, while ConnectionLost and any other code leave the task registered there.
            this.TotalProgress = 0;

            if (e.Code == TaskCompletedCode.Succeeded
                || e.Code == TaskCompletedCode.Failed
                || e.Code == TaskCompletedCode.Stopped)
            {
                NetworkFileTransferManager.Instance.RemoveTask(this.associatedTask.TaskId);
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The entry leaves the progress view for every completion code, on the UI thread.
                this.progressInfoView.Remove(this);

                if (e.Code == TaskCompletedCode.ConnectionLost)
                {
                    // May be there is already a No Internet Connection Dialog displaying
                    UXMessageBox.Show(
                        string.Format(CultureInfo.CurrentCulture, "{0}\r\n{1}", Strings.IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT1, Strings.IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CONTENT2),
                        Strings.IDS_PLUGIN_APP_STORE_NO_INTERNET_CONNECTION_DIALOG_CAPTION,
                        MessageBoxButton.OK);
                }
                else
                {
                    // For every code except ConnectionLost, all four handlers are detached. After
                    // a lost connection they stay attached, so if the task returns to Downloading,
                    // associatedTask_StateChanged adds this same object to the progress view
                    // again.
                    this.associatedTask.Completed -= this.associatedTask_Completed;
                    this.associatedTask.ProgressChanged -= this.associatedTask_ProgressChanged;
                    this.associatedTask.StateChanged -= this.associatedTask_StateChanged;
                    this.associatedTask.ContentSizeChanged -= this.associatedTask_ContentSizeChanged;
                }
            }));
        }

        private void associatedTask_StateChanged(object sender, TaskStateChangedEventArgs e)
        {
            // Only a transition into Downloading from another state adds the entry, so repeated
            // Downloading notifications do not add it twice.
            if (e.OldState != TaskState.Downloading && e.NewState == TaskState.Downloading)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => this.progressInfoView.Add(this)));
            }
        }

        private void associatedTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A zero or negative TotalSize or Speed would divide by zero or give a meaningless
            // time, so such reports are ignored and the previous values remain.
            if (e == null || e.Progress == null || e.Progress.TotalSize <= 0 || e.Progress.Speed <= 0)
            {
                return;
            }

            // For example, 30,000,000 of 120,000,000 bytes gives 25. A DownloadedSize at or past
            // TotalSize also sets the remaining time to zero below.
            this.TotalProgress = (int)(e.Progress.DownloadedSize * 100 / e.Progress.TotalSize);
            if (e.Progress.TotalSize <= e.Progress.DownloadedSize)
            {
                this.TotalRemainTime = TimeSpan.Zero;
            }
            else
            {
                // For example, 90,000,000 bytes left at a Speed of 1,000,000 gives 90; the
                // quotient is taken as seconds.
                this.TotalRemainTime = TimeSpan.FromSeconds((e.Progress.TotalSize - e.Progress.DownloadedSize) / e.Progress.Speed);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // A new command is built on every read. It is always enabled and simply stops the
                // task.
                return new GenericCommand
                {
                    CanExecuteCallback = e =>
                        {
                            return true;
                        },
                    ExecuteCallback = e =>
                        {
                            this.associatedTask.Stop();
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

        /// <summary>
        /// This and the following members return fixed values: no bubble text, cancel button shown,
        /// never marked done, no tooltip.
        /// </summary>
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

        public string ToolTip
        {
            get
            {
                return null;
            }
        }
    }
}
