/*
 * Picks the UI wrapper for a job by its type; backup jobs targeting Adrive get the online item,
 * and job types not listed yield null.
 */
using BIUCore.Models;

namespace BackItUp.Infrastructure.Models
{
	public class UIJobFactory
	{
		public static UIJobItem CreateUIJobItem(BIUCore.Models.Job job)
		{
			switch (job.Type)
			{
				case JobType.BackupJob:
				{
					var backupJob = job as BackupJob;
					if (backupJob != null && backupJob.JobTarget == JobTarget.Adrive)
					{
						return new UIOnlineBackupJobItem(job);	
					}
					return new UIBackupJobItem(job);
				}
				case JobType.SyncJob:
					return new UISyncJobItem(job);
				case JobType.MobileJob:
					return new UIMobileJobItem(job);
			}
			return null;
		}
	}
}
