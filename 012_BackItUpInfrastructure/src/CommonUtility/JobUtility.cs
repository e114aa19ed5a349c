/*
 * Static helpers around the jobs held by the data manager's UI job manager. They decide whether a
 * job state counts as running, start a job, and find jobs by ID across the backup, sync and
 * mobile-backup lists. They also pick a header icon for a backup job and turn a job type into four
 * guide operation levels. StartOneJobCommand asks the user before replacing a different running
 * job, and it builds a tracking record from the run mapping that the callback passed to ForceStart
 * sends.
 */
using System;
using System.Linq;
using Utilities.Common;
using Utilities;
using Utilities.Extensions;

using BIUCore.Models;
using BIUCore;
using System.Windows.Media;
using BIUCore.Interface;
using BackItUp.NLogger;
using BackItUp.Infrastructure.EllemexAPIWrapper;
using BackItUp.Theme;
using BackItUp.Infrastructure.Models;
using Alphaleonis.Win32.Network.Management;
using System.Windows;

namespace BackItUp.Infrastructure.CommonUtility
{
	public class JobUtility
	{
		#region Job running
        
		public static bool GetIsJobRunning(UIJobState uiJobState)
		{
			// Relies on enum order: every state numbered below Success counts as running, while
			// Success and every state after it do not.
			if ((int)uiJobState < (int)UIJobState.Success)
			{
				return true;
			}
			return false;
		}
		#endregion

		public static void StartOneJobCommand(Job job)
		{
			if (null == job)
			{
				return;
			}

			try
			{
				// The tracking record is built before the running-job check, so both ForceStart
				// paths send the same levels; screen and error are 0 and both messages are empty.
				var operationTuple = JobTypeToEllemexGuideRunOperation(job.Type);
				
				EllemexGuideTracking tracking = new EllemexGuideTracking(operationTuple.Item1, operationTuple.Item2, operationTuple.Item3, operationTuple.Item4, 0, 0, string.Empty, string.Empty);

				// when job running at current , there are another running job
				Job runningJob = BIUCore.DataManager.UIJobManagerInstance.RunningJob;
				// When no job is running, or the job being started is the running one itself,
				// there is no prompt and the job goes straight to ForceStart.
				if (null != runningJob && job != runningJob)
				{
					string strTitle = ResourceProvider.LoadString("IDS_CANCEL_RUNNING_BACKUP");
					string strContent = ResourceProvider.LoadString("IDS_RUN_AT_THE_SAME_TIME");

					string yesButtonText = ResourceProvider.LoadString("IDS_YES_CANCEL_OLDJOB");
					string noButtonText = ResourceProvider.LoadString("IDS_NO_FINISH_OLDJOB");
					// Both job names are put into the message, and the old job's name goes into
					// both button labels.
					strContent = ResourceProvider.ReplacePlaceHolder(strContent, "[OLD_JOBNAME]", runningJob.JobName);
					strContent = ResourceProvider.ReplacePlaceHolder(strContent, "[NEW_JOBNAME]", job.JobName);

					yesButtonText = ResourceProvider.ReplacePlaceHolder(yesButtonText, "[OLD_JOBNAME]", runningJob.JobName);
					noButtonText = ResourceProvider.ReplacePlaceHolder(noButtonText, "[OLD_JOBNAME]", runningJob.JobName);

					// Only a result equal to true force-starts the new job; any other answer marks
					// it with SetTempAbortJob instead.
					if (TaskDialogHelper.ShowTaskDialog(strTitle, strContent, yesButtonText, noButtonText, null).Equals(true))
					{
						BIUCore.DataManager.UIJobManagerInstance.ForceStart(job, () => 
						{
							BackItUp.Infrastructure.EllemexAPIWrapper.EllemexGuideHelper.SendEllemexGuideTracking(tracking);
						});
					}
					else
					{
						// Abort the new job
						BIUCore.DataManager.UIJobManagerInstance.SetTempAbortJob(job);
					}
				}
				else
				{
					BIUCore.DataManager.UIJobManagerInstance.ForceStart(job, () => 
					{
						BackItUp.Infrastructure.EllemexAPIWrapper.EllemexGuideHelper.SendEllemexGuideTracking(tracking);
					});
				}
			}
			catch (Exception ex)
			{
				// Failures from the dialog or the job manager are logged and not rethrown, so
				// callers get no sign that the start failed.
				LogHelper.UILogger.Error("StartOneJobCommand", ex);
			}
		}

		/// <summary>
		/// A null or empty ID returns null. Otherwise the lists are searched in the order backup,
		/// sync, mobile backup, with a case-insensitive ID match, and the first match wins.
		/// </summary>
		public static Job GetJobByID(string id)
		{
			Job job = null;
			if (string.IsNullOrEmpty(id))
			{
				return job;
			}

			//BackupJob
			job = DataManager.UIJobManagerInstance.BackupJobList.FirstOrDefault(t => string.Compare(t.JobID, id, true) == 0);
			if (job != null)
			{
				return job;
			}
			// SyncJob
			job = DataManager.UIJobManagerInstance.SyncJobList.FirstOrDefault(t => string.Compare(t.JobID, id, true) == 0);
			if (job != null)
			{
				return job;
			}

			// MobileBackup
			job = DataManager.UIJobManagerInstance.MobileBackupJobList.FirstOrDefault(t => string.Compare(t.JobID, id, true) == 0);
			return job;
		}

		public static BackupJob GetSelectedBackupJobByID()
		{
			BackupJob job = null;
			// The ID comes from the cached SelectedJobID setting, which defaults to empty and then
			// gives null; only the backup list is searched.
			string id = Utilities.AppSettings.Instance.GetCachedSetting("SelectedJobID", string.Empty).ToString();
			if (string.IsNullOrEmpty(id))
			{
				return job;
			}
			
			//BackupJob
			job = DataManager.UIJobManagerInstance.BackupJobList.FirstOrDefault(t => string.Compare(t.JobID, id, true) == 0);
			return job;
		}

		/// <summary>
		/// Returns null for a null job and for any type other than Backup and Synchronization. For
		/// Backup, an online target is checked before the copy-backup flag, so an online copy
		/// backup gets the online icon.
		/// </summary>
		public static ImageSource GetHeaderIconByBackupjob(BackupJob backupJob)
		{
			ImageSource icon = null;
			if(null != backupJob)
			{
				switch (backupJob.Type)
				{
					case JobType.Backup:
					{
						if(backupJob.JobTarget == JobTarget.Online)
						{
							icon = ResourceProvider.LoadImageSource("IMG_BACKUP_STEPONLINE");
						}
						else if(backupJob.ExtendJobTarget.IsCopyBackup)
						{
							icon = ResourceProvider.LoadImageSource("IMG_BACKUP_STEPCOPY");
							
						}
						else
						{
							icon = ResourceProvider.LoadImageSource("IMG_BACKUP_STEPSNOPSHOT");
						}
						break;
					}
					case JobType.Synchronization:
					{
						icon = ResourceProvider.LoadImageSource("IMG_BACKUP_STEPSYNC");
						break;
					}
				}
			}

			return icon;
		}

		#region EllemexGuide tracker

		/// <summary>
		/// Levels three and four are always 0. Backup and MobileBackup share one mapping, and
		/// unmatched types map to SA with level two left at 0.
		/// </summary>
		public static Tuple<int, int, int, int> JobTypeToEllemexGuideRunOperation(JobType type)
		{
 			int contextOperationLevelOne = 0;
			int contextOperationLevelTwo = 0;
			int contextOperationLevelThree = 0;
			int contextOperationLevelFour = 0;

			switch (type)
			{
				case JobType.Backup:
				case JobType.MobileBackup:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Run;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.Backup;
					break;
				}
				case JobType.Restore:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Restore;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.Run;
					break;
				}
				case JobType.Synchronization:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Sync;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.RunSync;
					break;
				}
				default:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.SA;
					break;
				}
			}

			return new Tuple<int, int, int, int>(contextOperationLevelOne, contextOperationLevelTwo, contextOperationLevelThree, contextOperationLevelFour);
		}

		/// <summary>
		/// Uses the same layout as the run mapping, with cancel operations in level two.
		/// </summary>
		public static Tuple<int, int, int, int> JobTypeToEllemexGuideCancelOperation(JobType type)
		{
			int contextOperationLevelOne = 0;
			int contextOperationLevelTwo = 0;
			int contextOperationLevelThree = 0;
			int contextOperationLevelFour = 0;

			switch (type)
			{
				case JobType.Backup:
				case JobType.MobileBackup:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Run;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.CancelBackup;
					break;
				}
				case JobType.Restore:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Restore;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.Cancel;
					break;
				}
				case JobType.Synchronization:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.Sync;
					contextOperationLevelTwo = (int)EllemexGuideOperationLevelTwo.Cancel;
					break;
				}
				default:
				{
					contextOperationLevelOne = (int)EllemexGuideOperationLevelOne.SA;
					break;
				}
			}

			return new Tuple<int, int, int, int>(contextOperationLevelOne, contextOperationLevelTwo, contextOperationLevelThree, contextOperationLevelFour);
		}
		#endregion
	}
}
