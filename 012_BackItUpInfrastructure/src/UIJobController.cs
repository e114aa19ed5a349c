/*
 * Keeps an observable list of UI job wrappers in step with the backup and sync job lists held by
 * DataManager.UIJobManagerInstance, and tracks which wrapper is selected. It is a singleton
 * created on first access; Init performs a full reconcile and subscribes to the job manager's
 * list-modified event and the cloud manager's list-changed event, and Uninit detaches both
 * handlers. A full reconcile drops wrappers whose inner job has left the manager's lists, then
 * adds wrappers for jobs not yet wrapped. The event handlers add or remove single items on the WPF
 * dispatcher and then re-raise JobListModified. Wrappers come from UIJobFactory, and a null result
 * means the job is skipped.
 */
using BackItUp.Infrastructure.Models;
using BackItUp.NLogger;
using BIUCore;
using BIUCore.Cloud;
using BIUCore.Event;
using BIUCore.Models;
using Utilities;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace BackItUp.Infrastructure
{
	/// <summary>
	/// Derives from NotificationObject so that RaisePropertyChanged notifies bindings when UiJobs
	/// or CurrentJob changes.
	/// </summary>
	public class UIJobController : NotificationObject
	{
		#region Member Varables
		private ObservableCollection<UIJobItem> uiJobs = new ObservableCollection<UIJobItem>();
		private UIJobItem currentJob;
		#endregion

		#region Properties
		#region UiJobs
		/// <summary>
		/// Gets or sets UiJobs
		/// </summary>
		public ObservableCollection<UIJobItem> UiJobs
		{
			get { return uiJobs; }
			private set { uiJobs = value; RaisePropertyChanged("UiJobs"); }
		}
		#endregion

		#region CurrentJob
		/// <summary>
		/// Gets and sets the current job.
		/// </summary>
		/// <value>The current job.</value>
		public UIJobItem CurrentJob
		{
			get
			{
				return currentJob;
			}
			private set
			{
				// Switching to a different item resets the cached IsShutdownAutomatically setting
				// to false. Reassigning the same item leaves that setting alone but still raises
				// the change notification.
				if (currentJob != value)
				{
					AppSettings.Instance.SetCachedSetting("IsShutdownAutomatically", false);
				}
				currentJob = value;
				RaisePropertyChanged("CurrentJob");
			}
		}

		#endregion
		#endregion

		#region  UIEvents
		/// <summary>
		/// Re-raised from the job-manager handler with the original arguments, after the UI list
		/// has already been changed on the dispatcher.
		/// </summary>
		public event JobListModifiedEventHandler JobListModified = null;
		#endregion
		#region Singleton
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static UIJobController Instance
		{
			get
			{
				return Nested.instance;
			}
		}

		private UIJobController()
		{

		}

		/// <summary>
		/// The explicit static constructor makes the instance get created on first access to
		/// Instance rather than earlier.
		/// </summary>
		private class Nested
		{
			static Nested()
			{ }

			internal static readonly UIJobController instance = new UIJobController();
		}
		#endregion

		#region Public Method

		/// <summary>
		/// The list is built first and the handlers are subscribed afterwards; the null check
		/// guards only the job-manager subscription.
		/// </summary>
		public void Init()
		{
			UpdateUIJobs();
			if (DataManager.UIJobManagerInstance != null)
			{
				DataManager.UIJobManagerInstance.JobListModified += UIJobManagerInstance_JobListModified;
			}
			CloudManager.Instance.CloudListChanged += Instance_CloudListChanged;
		}

		public void Uninit()
		{
			if (DataManager.UIJobManagerInstance != null)
				DataManager.UIJobManagerInstance.JobListModified -= UIJobManagerInstance_JobListModified;
			CloudManager.Instance.CloudListChanged -= Instance_CloudListChanged;
		}

		/// <summary>
		/// Only additions to the cloud list matter here. The rescan is queued at Background
		/// priority on the UI dispatcher because it changes a collection bound to the UI.
		/// </summary>
		private void Instance_CloudListChanged(object sender, CloudManagerListChangedEventArgs e)
		{
			if (e.Type == CloudManagerListChangedEventArgs.ListChangedType.Added)
			{
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
				{
					AddUnloadedOnlineUIJobs();
				}));
			}
		}


		// called by UI when switch from Backups page to Settings, Add, Edit Backup page
		public void UpdateUIJobs()
		{
			// Removal runs before addition, so a job whose object was replaced in the manager's
			// list gets a fresh wrapper. Any exception ends the pass, is only logged at debug
			// level, and leaves the list partly updated.
			try
			{
				RemoveUIJobs();
				AddUIJobs();
			}
			catch (Exception e)
			{
				LogHelper.UILogger.Debug("Exception in UpdateUIJobs", e);
			}
		}

		private void RemoveUIJobs()
		{
			// Wrappers are collected first and removed afterwards, because removing from the
			// collection while enumerating it would throw.
			IList<UIJobItem> removeList = new List<UIJobItem>();

			foreach (UIJobItem item in UiJobs)
			{
				// Membership is checked with Contains on the manager's lists; burning jobs and any
				// other types are never removed here.
				switch (item.InnerJobUtility.Type)
				{
					case JobType.Backup:
						var innerBackupJob = item.InnerJobUtility as BackupJob;
						if (innerBackupJob != null && !DataManager.UIJobManagerInstance.BackupJobList.Contains(innerBackupJob))
						{
							removeList.Add(item);
						}
						break;

					case JobType.Sync:
						var innerSyncJob = item.InnerJobUtility as SyncJob;
						if (innerSyncJob != null && !DataManager.UIJobManagerInstance.SyncJobList.Contains(innerSyncJob))
						{
							removeList.Add(item);
						}
						break;

					case JobType.Burning:
						break;
				}


			}



			foreach (
				UIJobItem jobItem in removeList)
			{
				// Each dropped wrapper is disposed before it leaves the collection.
				jobItem.Dispose();
				lock (this)
				{
					UiJobs.Remove(jobItem);
				}
			}
		}

		private void AddUIJobs()
		{
			// Backup job

			foreach (BackupJob job in DataManager.UIJobManagerInstance.BackupJobList)
			{
				bool isExist = false;
				// Compares each wrapper's inner job with the manager's job using ==. The scan runs
				// over a ToList copy and does not stop at the first match, so it costs one full
				// pass per job.
				UiJobs.ToList().ForEach(i =>
				{
					if (i.InnerJobUtility.Type == JobType.Backup)
					{
						var innerJob = i.InnerJobUtility as BackupJob;
						if (innerJob != null && innerJob == job)
						{
							isExist = true;
						}
					}
				});

				if (!isExist)
				{
					try
					{
						var uijob = UIJobFactory.CreateUIJobItem(job);
						if (uijob == null)
						{
							// The continue skips this job; a factory exception is logged and the
							// loop moves on to the next backup job.
							continue;
						}
						UiJobs.Add(uijob);
					}
					catch (Exception e)
					{
						LogHelper.UILogger.Debug(e);
					}
				}
			}

			// Sync job
			foreach (SyncJob job in DataManager.UIJobManagerInstance.SyncJobList)
			{
				bool isExist = false;
				UiJobs.ToList().ForEach(i =>
				{
					if (i.InnerJobUtility.Type == JobType.Sync)
					{
						var innerJob = i.InnerJobUtility as SyncJob;
						if (innerJob != null && innerJob == job)
						{
							isExist = true;
						}
					}
				});

				if (!isExist)
				{
					// Unlike the backup loop, a factory exception here is not caught; it ends the
					// pass and UpdateUIJobs logs it.
					UIJobItem uijob = UIJobFactory.CreateUIJobItem(job);
					if (uijob != null)
					{
						lock (this)
						{
							UiJobs.Add(uijob);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds wrappers only for online backup jobs that are not yet wrapped. Sync jobs and
		/// non-online backups wait for the next full reconcile.
		/// </summary>
		private void AddUnloadedOnlineUIJobs()
		{
			// Backup job
			foreach (BackupJob job in DataManager.UIJobManagerInstance.BackupJobList)
			{
				bool isExist = false;
				UiJobs.ToList().ForEach(i =>
				{
					if (i.InnerJobUtility.Type == JobType.Backup)
					{
						var innerJob = i.InnerJobUtility as BackupJob;
						if (innerJob != null && innerJob == job)
						{
							isExist = true;
						}
					}
				});

				if (!isExist)
				{
					try
					{
						if (job.JobTarget != JobTarget.Online)
						{
							continue;
						}
						var uijob = UIJobFactory.CreateUIJobItem(job);
						if (uijob == null)
						{
							continue;
						}
						UiJobs.Add(uijob);
					}
					catch (Exception e)
					{
						LogHelper.UILogger.Debug(e);
					}
				}
			}
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Runs on whichever thread raises the event, so collection changes go through
		/// Dispatcher.Invoke, which waits until the UI thread has applied them.
		/// </summary>
		private void UIJobManagerInstance_JobListModified(object sender, JobListModifiedEventArgs e)
		{
			switch (e.Type)
			{
				case JobListModifiedEventArgs.ModifyType.Add:
					if (e.AttachedJob == null)
						return;
					// In the freemium version, an added backup job aimed at the online target
					// checked below gets no wrapper, and no JobListModified is raised for it.
					if (AppSettings.Instance.IsFreemiumVersion &&
						e.AttachedJob.Type == JobType.Backup)
					{
						var job = e.AttachedJob as BackupJob;
						if (job.JobTarget == JobTarget.Online && job.ExtendJobTarget.OnlineTarget == OnlineTarget.EllemexCloud)
						{
							return;
						}
					}

					// The wrapper is built before switching to the UI thread; a null result ends
					// handling without notifying subscribers.
					var newJob = UIJobFactory.CreateUIJobItem(e.AttachedJob);
					if (newJob == null)
						return;
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
						new Action(() =>
						{
							lock (this)
							{
								UiJobs.Add(newJob);
							}

							if (JobListModified != null)
							{
								JobListModified(this, e);
							}
						}));
					break;
				case JobListModifiedEventArgs.ModifyType.Remove:
					// Finds the wrapper whose ID compares equal to ModifiedJobID under
					// String.Compare's culture-sensitive rules; an unknown ID returns silently.
					var existJob = UiJobs.FirstOrDefault(item => String.Compare(item.ID, e.ModifiedJobID) == 0);
					if (existJob == null)
						return;
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
						new Action(() =>
						{
							lock (this)
							{
								// The wrapper is disposed and removed under the same lock, before
								// subscribers are notified.
								existJob.Dispose();
								UiJobs.Remove(existJob);
							}
							if (JobListModified != null)
							{
								JobListModified(this, e);
							}
						}));

					break;
			}
		}

		/// <summary>
		/// Walks every wrapper, flagging the matching one as selected and clearing all others.
		/// CurrentJob changes only when jobItem is in the list; passing null or an unknown item
		/// clears every flag but keeps the old CurrentJob.
		/// </summary>
		public void SetSelectedJob(UIJobItem jobItem)
		{
			foreach (UIJobItem item in UiJobs)
			{
				if (item == jobItem)
				{
					item.IsSelected = true;
					CurrentJob = item;
				}
				else
				{
					item.IsSelected = false;
				}
			}
		}
		#endregion
	}
}
