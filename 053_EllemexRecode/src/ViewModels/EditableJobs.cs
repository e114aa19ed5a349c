/*
 * Keeps the observable list of jobs being edited and ties each add or remove to the job's cache. A
 * job that is not WAITING is snapshotted on Add so RestoreFromCache can roll its edits back.
 * WAITING jobs have their cache cleared instead, and removal or clearing always clears the cache
 * before dropping the job.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.Logs;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// A collection of *all* jobs that are currently editable
	/// </summary>
	public class EditableJobs
	{
		public ObservableCollection<JobVMBase> Items { get; private set; }

		public EditableJobs()
		{
			Items = new ObservableCollection<JobVMBase>();
		}

		public bool Contains(JobVMBase item)
		{
			return Items.Contains(item);
		}

		public void Remove(JobVMBase item)
		{
			if (Items.Contains(item))
			{
				item.ClearCache();
				Items.Remove(item);
			}
		}

		/// <summary>
		/// With an insertIndex of -1 the job is appended; any other value is passed to Insert,
		/// which throws if it is out of range.
		/// </summary>
		public void Add(JobVMBase item, int insertIndex = -1)
		{
			if (item.State != RecodeJobState.WAITING)
				item.SaveToCache();
			else
				item.ClearCache();
			if (insertIndex == -1)
				Items.Add(item);
			else
				Items.Insert(insertIndex, item);
		}

		public void Clear()
		{
			foreach (var jobVM in Items)
			{
				jobVM.ClearCache();
			}
			Items.Clear();
		}

		/// <summary>
		/// Every job is logged, but only non-WAITING jobs are restored. All jobs stay in Items.
		/// </summary>
		public void RestoreFromCache(bool reportPropertiesChange)
		{
			// Working on a copy (adds flexibility for the future)
			foreach (JobVMBase jobVM in Items.ToArray())
			{
				Locator.Instance.SimpleLogger.WriteLine("Cancel editing a job: " + EncodingJobsLog.GetJobBriefInfo(jobVM.Job), true);
				if (jobVM.State != RecodeJobState.WAITING)
					jobVM.RestoreFromCache(reportPropertiesChange);
			}
		}
	}
}
