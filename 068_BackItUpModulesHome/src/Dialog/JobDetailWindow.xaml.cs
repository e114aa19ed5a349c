/*
 * Shows a read-only dialog describing one backup or sync job, binds it to itself and reports the
 * user's follow-up choice through Action. The two-argument constructor sets UIJobItem, whose
 * setter sets Job, and every display property reads Job, so the dialog needs that constructor.
 * IsValidPath decides, by job type and target, whether a path counts as usable, and paths that
 * fail are shown with a localized invalid marker appended. OpenCommand either starts a valid path
 * and stays open, or closes the dialog with Restore or Edit for the caller to read.
 */
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Models;
using BIUCore.Models;
using System;
using System.ComponentModel;
using System.Windows;
using Utilities.Common;
using Utilities.Extensions;
using Alphaleonis.Win32.Filesystem;

namespace BackItUp.Modules.Home.Dialog
{
    /// <summary>
    /// JobDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class JobDetailWindow : BackItUp.Theme.CustomControl.NormalWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Action stays None when the window closes by any route other than OnOpen.
        /// </summary>
        public enum JobDetailAction
        {
            None,
            Restore,
            Edit
        }

        private UIJobItem uiJobItem;
        private Job job;

        #region Properties
        public JobDetailAction Action { get; private set; }

        public UIJobItem UIJobItem
        {
            get { return uiJobItem; }
            private set
            {
                uiJobItem = value;
                OnPropertyChanged("UIJobItem");
                // Job is taken from the item's InnerJobUtility, so setting the item raises change
                // notices for both properties.
                Job = uiJobItem.InnerJobUtility;
            }
        }

        public Job Job
        {
            get { return job; }
            private set
            {
                job = value;
                OnPropertyChanged("Job");
            }
        }

        /// <summary>
        /// The computed properties raise no change notices; they are correct in bindings because
        /// Job is set before DataContext is assigned.
        /// </summary>
        public string LastRunTime
        {
            get { return Job.LastRunTime.ToString(); }
        }

        public string NextRunTime
        {
            get
            {
                // Null when either time is missing or the next run is earlier than the last; for
                // example, last 10:00 and next 09:00 gives a negative difference, so nothing is
                // shown.
                if (Job.NextRunTime.IsNull() || Job.LastRunTime.IsNull())
                {
                    return null;
                }
                if ((Job.NextRunTime - Job.LastRunTime) < TimeSpan.Zero)
                {
                    return null;
                }

                return Job.NextRunTime.ToString();
            }
        }

        public string Status
        {
            get
            {
                // A null error and a Success code both show the success text; any other code shows
                // the error message.
                if (Job.Error.IsNull())
                {
                    return ResourceProvider.LoadString("IDS_EXECUTED_SUCCESSFULL_TEXT");
                }
                if (Job.Error.ErrorCode == BIUCore.Error.ErrorCode.Success)
                {
                    return ResourceProvider.LoadString("IDS_EXECUTED_SUCCESSFULL_TEXT");
                }

                return Job.Error.Message;
            }
        }

        public string JobType
        {
            get { return Job.GetDisplayedJobType(); }
        }

        public string UserAccount
        {
            get
            {
                if ((Job is BackupJob))
                {
                    // The null-conditional chain gives null when the extended target or its
                    // service info is missing.
                    return ((Job as BackupJob).ExtendJobTarget?.OnlineServiceInfo?.UserName);
                }

                return null;
            }
        }

        /// <summary>
        /// Only for Backup job
        /// </summary>
        public string TargetFolder
        {
            get
            {
                string path = Job.GetTargetFolderPath();
                // A local-drive backup whose folder was removed still shows its path, followed by
                // the invalid text in parentheses.
                if (!IsValidPath(path))
                {
                    path = path + '(' + ResourceProvider.LoadString("IDS_INVALID_PATH") + ')';     // must display the root for user.
                }
                return path;
            }
        }

        /// <summary>
        /// Only for Backup job: whether GetTargetFolderPath gives it a folder or address (a copy set's folder, a cloud job's address)
        /// </summary>
        public bool HasTargetFolder
        {
            // Checks only for an empty path, not IsValidPath, so an invalid folder still counts as
            // present.
            get { return !string.IsNullOrEmpty(Job.GetTargetFolderPath()); }
        }

        /// <summary>
        /// Only for Sync job
        /// </summary>
        public string SyncLeftFolder
        {
            get
            {
                if (Job.Type != BIUCore.Models.JobType.Sync)
                {
                    return null;
                }
                string path = (Job as SyncJob).LeftPath;
                if (!IsValidPath(path))
                {
                    path = path + '(' + ResourceProvider.LoadString("IDS_INVALID_PATH") + ')';     // must display the root for user.
                }
                return path;
            }
        }

        /// <summary>
        /// Only for Sync job
        /// </summary>
        public string SyncRightFolder
        {
            get
            {
                if (Job.Type != BIUCore.Models.JobType.Sync)
                {
                    return null;
                }
                string path = (Job as SyncJob).RightPath;
                if (!IsValidPath(path))
                {
                    path = path + '(' + ResourceProvider.LoadString("IDS_INVALID_PATH") + ')';     // must display the root for user.
                }
                return path;
            }
        }

        public System.Windows.Input.ICommand OpenCommand { get; set; }

        #endregion Properties

        public JobDetailWindow():base()
        {
            InitializeComponent();
            // The command receives its CommandParameter as the string passed to OnOpen.
            OpenCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<string>(OnOpen);
        }

        private void OnOpen(string pathOrUrl)
        {
            // Case-insensitive: "Snapshot" sets Restore and closes; a valid path starts a process
            // and keeps the window open; any other string sets Edit and closes.
            if (string.Compare(pathOrUrl, "Snapshot", true) == 0)
            {
                this.Action = JobDetailAction.Restore;
            }
            else
            if (IsValidPath(pathOrUrl))
            {
                Utility.OnStartProcess(pathOrUrl);
                return;
            }
            else
            {
                this.Action = JobDetailAction.Edit;
            }
            this.Close();
        }

        public JobDetailWindow(Window owner, UIJobItem uiJobItem) : this()
        {
            Owner = owner;

            if (uiJobItem.IsNull() || uiJobItem.InnerJobUtility.IsNull())
            {
                // Checked before UIJobItem is set, because its setter reads InnerJobUtility.
                throw new ArgumentNullException("Job");
            }

            UIJobItem = uiJobItem;
            DataContext = this;
        }

        private bool IsValidPath(string pathOrUrl)
        {
            bool isValidPath = true;
            // Job types other than Backup and Sync are treated as valid, so OnOpen starts a
            // process for any parameter.
            switch (Job.Type)
            {
                case BIUCore.Models.JobType.Backup:
                    BackupJob bi = Job as BackupJob;
                    if (bi.JobTarget == JobTarget.ExtendDrive || bi.JobTarget == JobTarget.LocalDrive)
                    {
                        // Drive targets must exist as directories; other targets, such as cloud
                        // addresses, pass when non-empty.
                        isValidPath = Alphaleonis.Win32.Filesystem.Directory.Exists(pathOrUrl);
                    }
                    else
                    {
                        isValidPath = !string.IsNullOrEmpty(pathOrUrl);
                    }
                    break;
                case BIUCore.Models.JobType.Sync:
                    // Directory here is also the AlphaFS type, through the using directive.
                    isValidPath = Directory.Exists(pathOrUrl);
                    break;
            }
            return isValidPath;
        }

        #region Property changed notification
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
