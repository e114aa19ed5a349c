/*
 * Job list item for backup jobs whose target is an online storage account. The constructor picks
 * the icon and the matching cloud account from the job's online target, and refuses to build
 * without one. It then copies the account's identity and space into the job's CloudUser, and shows
 * the account email and a used-space figure. Cloud notifications, menu opening and changes to the
 * running flag keep the sign-in state, notification icon, menu visibility and usage current.
 * Deleting runs on a BackgroundWorker, and the item stays marked as running until it ends.
 */
using System;
using System.Windows.Input;
using BIUCore;
using BIUCore.Error;
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using Utilities.Common;
using System.Collections.Generic;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Extensions;
using Utilities.Extensions;
using System.Windows;
using BIUCore.Cloud;
using BIUCore.Cloud.WebDav;
using BackItUp.Infrastructure.Limitation;

namespace BackItUp.Infrastructure.Models
{
    public class UIOnlineBackupJobItem : UIBackupJobItem
    {
        #region Fields

        /// <summary>
        /// The account the job writes to. It is assigned in the constructor and is null before
        /// that, which matters because the base constructor already calls overridden members.
        /// </summary>
        private ICloud iCloud = null;
        
        #endregion Fields

        #region Properties

        private string usedSpace = string.Empty;
        public string UsedSpace
        {
            get { return usedSpace; }
            set
            {
                usedSpace = value;
                this.RaisePropertyChanged(() => this.UsedSpace);
            }
        }

        /// <summary>
        /// Mirrors whether the account is signed in, and is changed by the SignInSuccess and
        /// SignOut notifications.
        /// </summary>
        private bool isEnabled = false;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                this.RaisePropertyChanged(() => this.IsEnabled);
            }
        }

        #region Override

        /// <summary>
        /// Each time the item is set to not running, including the base constructor's call when the
        /// job is idle, the account text and used space are refreshed before the base setter raises
        /// notification.
        /// </summary>
        public override bool IsInProgress
        {
            get
            {
                return base.IsInProgress;
            }
            protected set
            {
                if (!value)
                {
                    SetStatusWhenNotInProgress();
                    RefreshUsedSpace();
                }

                base.IsInProgress = value;
            }
        }

        /// <summary>
        /// The base setter first swaps Run and Cancel and enables the entries; visibility then
        /// follows the sign-in state. When signed in, every entry except sign-in is shown; when
        /// signed out, only sign-in and Delete are shown. This reads iCloud, so it relies on the
        /// constructor having found an account.
        /// </summary>
        public override bool IsOpenMenu
        {
            get
            {
                return base.IsOpenMenu;
            }
            set
            {
                base.IsOpenMenu = value;

                foreach (var item in Commands)
                {
                    if (iCloud.IsSignedIn)
                    {
                        if (item.Type == ActionCommandType.LogonCommand)
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            item.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // EllemexCloud Delete command is enabled also.
                        if (item.Type == ActionCommandType.LogonCommand
                            || item.Type == ActionCommandType.DeleteCommand)
                        {
                            item.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        #endregion Override

        #region Commands
        /// <summary>
        /// Created in InitCommands but not added to the menu entries; it opens the job's online
        /// URL.
        /// </summary>
        public ICommand BrowseTargetCommand { get; private set; }
        
public ICommand LogonCommand { get; private set; }

		#endregion Commands

		#endregion Properties

		#region Override Methods
		public UIOnlineBackupJobItem(Job job)
			: base(job)
		{
			// The job is read as a BackupJob to take its license flag, its online target and the
			// account details used for the lookup below.
			var backupJob = job as BackupJob;
            this.IsLicenseLimited = backupJob.IsLicenseLimited;
            // The account is looked up per target: the Ellemex cloud uses its single instance,
            // Google Drive, Amazon and OneDrive match by target and email, and WebDAV services
            // match by host and user name.
            switch (backupJob.ExtendJobTarget.OnlineTarget)
            {
                case OnlineTarget.OnlineTarget_EllemexCloud:
                    Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_ELLEMEX");
					iCloud = BIUCore.DataManager.MyCloudInstance;
                    break;

				case OnlineTarget.OnlineTarget_GoogleDrive:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_GOOGLEDRIVE");
					iCloud = BIUCore.Cloud.CloudManager.Instance.FindCloudByEmail(backupJob.ExtendJobTarget.OnlineTarget, backupJob.Option.OnlineUserEmail);
					break;

				case OnlineTarget.OnlineTarget_AmazonCloud:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_AMAZON");
					IconWidth = 48;
					iCloud = BIUCore.Cloud.CloudManager.Instance.FindCloudByEmail(backupJob.ExtendJobTarget.OnlineTarget, backupJob.Option.OnlineUserEmail);
					break;

				case OnlineTarget.OnlineTarget_OneDrive:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_ONEDRIVE");
					iCloud = BIUCore.Cloud.CloudManager.Instance.FindCloudByEmail(backupJob.ExtendJobTarget.OnlineTarget, backupJob.Option.OnlineUserEmail);
					break;

				case OnlineTarget.OnlineTarget_WebDav_PCloud:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_PCLOUD");
					iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
					break;
				case OnlineTarget.OnlineTarget_WebDav_Qloud:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_QLOUD");
					iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
					break;
				case OnlineTarget.OnlineTarget_WebDav_MagentaCloud:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_MAGENTACLOUD");
					iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
					break;
				case OnlineTarget.OnlineTarget_WebDav_HiDrive:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_HIDRIVE");
					iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
					break;
				case OnlineTarget.OnlineTarget_WebDav_1and1:
					Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_1AND1");
					iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
					break;
				default:
                    // Targets not listed above are treated as custom WebDAV services. The icon
                    // comes from the custom type parsed from the service info, with the generic
                    // custom icon when neither known type matches.
                    switch(backupJob.ExtendJobTarget.OnlineServiceInfo?.ToWebDavCustomTypeEnum())
                    {
                        case WebDavCustomType.ownCloud:
                            Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_OWNCLOUD");
                            break;
                        case WebDavCustomType.nextCloud:
                            Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_NEXTCLOUD");
                            break;
                        default:
                            Icon = Utilities.Common.ResourceProvider.LoadImageSource("IMG_JOBLIST_CLOUD_WEBDAV_CUSTOM");
                            break;
                    }
                    iCloud = BIUCore.Cloud.WebDav.WebDavCloudManager.Instance.GetWebDavCloud(backupJob.ExtendJobTarget?.OnlineServiceInfo?.Host, backupJob.ExtendJobTarget?.OnlineServiceInfo?.UserName);
                    break;
            }

            // Without an account, the item cannot be built, so construction fails here.
            if (iCloud == null)
            {
                throw new ArgumentNullException("Create UIOnlineBackupJobItem exception: IMyCloud cannot be NULL");
            }

            // In this class, only IMyCloud accounts raise Notify; for other accounts, the
            // notification flag and IsEnabled are not updated after this point.
            IsEnabled = iCloud.IsSignedIn;
            if (iCloud is IMyCloud)
            {
                ((IMyCloud)iCloud).Notify += iCloud_Notify;
            }

			// Update properties.
			IsNotificationExist = GetIsNotificationIconExist();
			// InitCloudInfo fills CloudUser before the next two calls, which show its email and
			// use its space values as a fallback.
			InitCloudInfo();
            SetStatusWhenNotInProgress();
            RefreshUsedSpace();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Copies the account id, names and space figures from the cloud into the job's CloudUser;
        /// it does nothing when the job is not a BackupJob.
        /// </summary>
        private void InitCloudInfo()
        {
            var backupJob = InnerJobUtility as BackupJob;
            if (backupJob == null)
            {
                return;
            }

            backupJob.CloudUser.Email = iCloud.GetAccountIdentification(true);
            backupJob.CloudUser.FirstName = iCloud.GetFirstName(true);
            backupJob.CloudUser.LastName = iCloud.GetLastName(true);
            backupJob.CloudUser.UsedSpace = iCloud.GetUsedSpace(true);
            backupJob.CloudUser.CapacitySpace = iCloud.GetTotalSpace(true);
        }

        /// <summary>
        /// The sign-in entry is added before the base entries, so it comes first in the menu list.
        /// </summary>
        protected override void InitCommands()
        {
            this.LogonCommand = new DelegateCommand(this.OnLogon);
            this.Commands.Add(new ActionCommandInfo() { Type = ActionCommandType.LogonCommand, Name = Utilities.Common.ResourceProvider.LoadString("IDS_CLOUD_SIGNIN"), Command = this.LogonCommand });
            base.InitCommands();
            this.BrowseTargetCommand = new DelegateCommand(this.OnBrowseTarget);
        }

		/// <summary>
		/// Always checks the online storage limitation, and adds the WebDAV one for WebDAV targets;
		/// a job without a target fails the check.
		/// </summary>
		public override bool CheckLimitationAndGuideToUpgrade()
		{
			var job = this.InnerJobUtility as BackupJob;
			if (null == job || null == job.ExtendJobTarget)
			{
				return false;
			}
            System.Collections.Generic.List<BIULimitationID> limitationIds = new System.Collections.Generic.List<BIULimitationID>();
            limitationIds.Add(BIULimitationID.BIULimitationID_OnlineStorage);
			if (job.ExtendJobTarget.OnlineTarget.IsWebDavService())
            {
                limitationIds.Add(BIULimitationID.BIULimitationID_WebDAV);
            }
			return LimitationController.Instance.CheckLimitationAndGuideToUpgrade(limitationIds.ToArray());
		}
		/// <summary>
		/// While idle, the status line shows the account email kept in CloudUser.
		/// </summary>
		private void SetStatusWhenNotInProgress()
        {
            var backupJob = this.InnerJobUtility as BackupJob;
            if (backupJob == null)
            {
                return;
            }
            ProcessInfo = backupJob.CloudUser.Email;
        }

        /// <summary>
        /// Live figures are read with null-safe calls because iCloud is still null when the base
        /// constructor triggers this, and a missing or zero figure falls back to CloudUser.
        /// Progress becomes the floored used percentage: for example, 1234 used of 5000 gives
        /// 24.68, so Progress is 24. A total of zero or less sets Progress to 1 and empties
        /// UsedSpace.
        /// </summary>
        private void RefreshUsedSpace()
        {
            var backupJob = this.InnerJobUtility as BackupJob;
            if (backupJob == null)
            {
                return;
            }

            string usedSizeString = string.Empty;
            string totalSizeString = string.Empty;

            long? usedSize = null;
            long? totalSize = null;
            usedSize = this.iCloud?.GetUsedSpace(false);
            totalSize = this.iCloud?.GetTotalSpace(false);
            if (usedSize == null || usedSize == new long())
            {
                usedSize = backupJob.CloudUser.UsedSpace;
            }

            if (totalSize == null || totalSize == new long())
            {
                totalSize = backupJob.CloudUser.CapacitySpace;
            }

            if (totalSize <= 0)
            {
                Progress = 1;
            }
            else
            {
                var percent = Math.Floor(usedSize.Value / (double)totalSize.Value * 100);
                Progress = (int)percent;
            }

            usedSizeString = ((double)usedSize.Value).ToFileSizeWithValidNumber();
            totalSizeString = ((double)totalSize.Value).ToFileSizeWithValidNumber();
            if (totalSize <= 0)
            {
                this.UsedSpace = string.Empty;
            }
            else
            {
                // The [USED_SPACE] and [TOTAL_SPACE] markers in the localized template are
                // replaced by the formatted sizes.
                this.UsedSpace =
                Utilities.Common.ResourceProvider.LoadString("IDS_BACKUP_ONLINE_SPACE")
                .Replace("[USED_SPACE]", usedSizeString)
                .Replace("[TOTAL_SPACE]", totalSizeString);
            }
        }

        /// <summary>
        /// A signed-out account also shows the notification icon. The null check covers the base
        /// constructor's call, which is made before iCloud is assigned.
        /// </summary>
        protected override bool GetIsNotificationIconExist()
        {
            var result = base.GetIsNotificationIconExist();
            if (iCloud != null && !iCloud.IsSignedIn)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Only jobs whose target is Online produce a URL, and an empty URL means nothing is
        /// opened.
        /// </summary>
        protected void OnBrowseTarget()
        {
            var job = InnerJobUtility as BackupJob;
            if (job == null)
            {
                return;
            }
            string url = string.Empty;
            if (job.JobTarget == JobTarget.Online)
            {
                url = job.GetOnlineUrlString();
            }
            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            NLogger.LogHelper.UILogger.DebugFormat("Open url: {0}", url);
            Utility.OnStartProcess(url);
        }

        /// <summary>
        /// Hands the account and the target to the sign-in view; a job that is not a BackupJob is
        /// ignored.
        /// </summary>
        protected void OnLogon()
        {
            var job = InnerJobUtility as BackupJob;
            if (job == null)
            {
                return;
            }

            NLogger.LogHelper.UILogger.DebugFormat("null == cloud || !cloud.IsLogedIn(), need log in again");
            ViewController.Instance.SignInToOnlineStorage(iCloud, job.ExtendJobTarget.OnlineTarget);
        }

        /// <summary>
        /// The tracking record is sent before the dialog, so it goes out even when the user
        /// cancels. Declining the dialog only closes the menu.
        /// </summary>
        protected override void OnDelete()
        {
            SendEllemexGuideTrackingForDelete();

            var backupJob = InnerJobUtility as BackupJob;
            if (backupJob == null)
            {
                return;
            }
            bool isKeepBackups = true;
            if (true != backupJob.ShowDeleteJobTaskDialog(out isKeepBackups))
            {
                this.IsOpenMenu = false;
                return;
            }
            // Marking the item as running disables Edit and Delete in the menu while the worker
            // deletes.
            this.IsInProgress = true;
            BackgroundWorker bgWoker = new BackgroundWorker();
            // Restore points are removed only after the job itself is deleted without error, and
            // the backup data is removed too when the user chose not to keep backups.
            bgWoker.DoWork += (s, e) =>
             {
                 ErrorCode errorCode = DataManager.UIJobManagerInstance.DeleteBackupJob(backupJob);
                 if (ErrorCode.NoError == errorCode)
                 {
                     DataManager.RestorePointManager.DeleteAllRestorePoint(backupJob);
                     if (!isKeepBackups)
                     {
                         DataManager.RestorePointManager.DeleteBackUpData(backupJob);
                     }
                 }
             };
            // Clearing the flag runs the override's not-running path, which refreshes the account
            // text and used space.
            bgWoker.RunWorkerCompleted += (s, e) =>
             {
                 this.IsInProgress = false;
             };
            bgWoker.RunWorkerAsync();
        }

        /// <summary>
        /// Every notification recomputes the notification flag. Sign-on refreshes usage, and
        /// sign-in success or sign-out toggles IsEnabled.
        /// </summary>
        private void iCloud_Notify(object sender, CloudNotifyEventArgs e)
        {
            IsNotificationExist = GetIsNotificationIconExist();
            switch (e.OptType)
            {
                case CloudOperationType.LogOn:
                    RefreshUsedSpace();
                    break;
                case CloudOperationType.SignInSuccess:
                    IsEnabled = true;
                    break;
                case CloudOperationType.SignOut:
                    IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Checks the shared flag first, so a second call does not detach Notify again. It then
        /// lets the base class detach the job and date handlers and set the flag.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
                return;

            if (isDisposing)
            {
                if (iCloud != null && iCloud is IMyCloud)
                {
                    ((IMyCloud)iCloud).Notify -= iCloud_Notify;
                }
            }

            base.Dispose(isDisposing);
        }

        #endregion

    }
}
