/*
 * Presents a local backup job in the job list, choosing a copy or snapshot icon and turning edit,
 * delete and limitation checks into backup-specific actions. Edit opens the backup source view
 * with the existing job, and delete asks the user to confirm, then removes the job on a background
 * thread. The limitation check collects license limits for optical and snapshot backups before
 * deferring to the limitation controller.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BIUCore;
using BIUCore.Models;
using BackItUp.Infrastructure.Extensions;
using BackItUp.Infrastructure.Formatter;
using BackItUp.Infrastructure.Limitation;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Theme;
using BackItUp.NLogger;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Infrastructure.Models
{
	public class UIBackupJobItem : UIJobItem
	{
		/// <summary>
		/// The factory passes only BackupJob instances here; Adrive jobs get no icon from this
		/// constructor.
		/// </summary>
		public UIBackupJobItem(BIUCore.Models.Job job)
			: base(job)
		{
			var backupJob = job as BackupJob;

			IsLicenseLimited = backupJob.IsLicenseLimited;

			if (backupJob.JobTarget != JobTarget.Adrive)
			{
				if (backupJob.ExtendJobTarget.IsCopyBackup)
				{
					this.Icon = (System.Windows.Media.ImageSource)ResourceProvider.LoadImageSource("IMG_JOBLIST_COPY");
				}
				else
				{
					this.Icon = (System.Windows.Media.ImageSource) ResourceProvider.LoadImageSource("IMG_JOBLIST_SNAPSHOT");
				}
			}
		}

		protected override void InitCommands()
		{
			base.InitCommands();
		}

		protected override void OnEdit()
		{
			var backupJob = this.InnerJobUtility as BackupJob;

			if (backupJob.IsNull())
			{
				return;
			}

			var parameters = new NavigationParameters();

			var backupNaviInfo = new BackupNaviInfo
			{
				IsCreateNew = false,
				OriginalJob = backupJob
			};

			parameters.Add(StringConstant.PARAM_KEY_BACKUP_JOBUTILITY, backupNaviInfo);

			ViewController.Instance.GotoBackupSourcesViewViaParameters(parameters);

			base.OnEdit();
		}

		protected override void OnDelete()
		{
			this.SendEllemexGuideTrackingForDelete();
			var backupJob = this.InnerJobUtility as BackupJob;
			if (backupJob.IsNull())
			{
				return;
			}

			bool keepBackups;
			// If the dialog is not confirmed, the menu closes and nothing is deleted.
			var result = backupJob.ShowDeleteJobTaskDialog(out keepBackups);
			if (result != true)
			{
				this.IsOpenMenu = false;
				return;
			}

			this.IsInProgress = true;

			// Deletion runs on a worker: restore points are removed, and then the backup files
			// unless the user chose to keep them, but only after the job itself is deleted with
			// ErrorCode.OK.
			var bgWorker = new BackgroundWorker();
			bgWorker.DoWork += (s, e) =>
			{
				if (DataManager.UIJobManagerInstance.DeleteBackupJob(backupJob) == BIUCore.Error.ErrorCode.OK)
				{
					DataManager.RestorePointManager.DeleteAllRestorePoint(backupJob);
					if (!keepBackups)
					{
						DataManager.RestorePointManager.DeleteBackUpData(backupJob);
					}
				}
			};
			// IsInProgress clears when the worker finishes, whether or not the deletion succeeded.
			bgWorker.RunWorkerCompleted += (s, e) =>
			{
				this.IsInProgress = false;
			};
			bgWorker.RunWorkerAsync();

			// Runs right after the worker starts, not once the deletion has finished.
			base.OnDelete();
		}

		protected override string GetProcessInfo()
		{
			if (this.InnerJobUtility.IsNull())
			{
				return string.Empty;
			}

			return this.InnerJobUtility.GetBackupJobProgressDescription();
		}

		public override bool CheckLimitationAndGuideToUpgrade()
		{
			var backupJob = this.InnerJobUtility as BackupJob;

			if (backupJob.IsNull())
			{
				return base.CheckLimitationAndGuideToUpgrade();
			}

			// A copy backup to optical media yields only the optical limit, and a snapshot backup
			// to another target yields only the snapshot limit. A copy backup to a non-optical
			// target adds none, and the base check applies.
			var limitID = new List<BackItUp.Infrastructure.Limitation.BIULimitationID>();

			if (backupJob.JobTarget == JobTarget.Optical)
			{
				limitID.Add(BIULimitationID.BIULimitationID_BackupToODD);
			}

			if (!backupJob.ExtendJobTarget.IsCopyBackup)
			{
				limitID.Add(BIULimitationID.BIULimitationID_LicenseLim_BIU_Snapshot);
			}

			if (limitID.Count > 0)
			{
			return LimitationController.Instance.CheckLimitationAndGuideToUpgrade(limitID.ToArray());
			}
			return base.CheckLimitationAndGuideToUpgrade();
		}
	}
}
