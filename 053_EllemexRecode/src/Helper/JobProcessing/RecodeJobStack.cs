using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// The jobs of the application: the containers that run or wait to run (Items), the jobs being
    /// edited (ActiveJobs) and the devices and profiles they use (JobManager).
    /// </summary>
    public class RecodeJobStack
    {
        public RecodeJobStack()
        {
            JobManager = new RecodeJobManager();
            ActiveJobs = new EditableJobs();
            Items = new ObservableCollection<IRunnableJobContainer>();
            CurrentMode = JobStackMode.Idle;
        }

        public RecodeJobManager JobManager { get; private set; }

        public EditableJobs ActiveJobs { get; private set; }

        public ObservableCollection<IRunnableJobContainer> Items { get; private set; }

        public JobStackMode CurrentMode { get; set; }

        /// <summary>
        /// Whether the devices and profiles were loaded; without them no job can be made.
        /// </summary>
        public bool IsInitOk
        {
            get { return JobManager.AllDevices.Any(); }
        }

        /// <summary>
        /// Takes a job off the stack: out of the editable jobs and out of its container; a
        /// container left without jobs is removed (and disposed when asked).
        /// </summary>
        public void DeleteStackItem(JobVMBase job, bool askConfirmation = true, bool dispose = false)
        {
            ActiveJobs.Remove(job);
            var container = job.JobContainer;
            if (container != null)
            {
                container.Jobs.Remove(job);
                job.JobContainer = null;
                if (container.Jobs.Count == 0)
                {
                    RemoveContainer(container, dispose);
                }
            }
            if (dispose)
            {
                job.Dispose();
            }
        }

        public void RemoveContainer(IRunnableJobContainer container, bool dispose)
        {
            Items.Remove(container);
            if (dispose)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Stops every container that still runs; the stack then only ends.
        /// </summary>
        public void DoFinalize()
        {
            CurrentMode = JobStackMode.Terminating;
            foreach (var container in Items.ToArray())
            {
                container.Stop(false);
            }
        }
    }
}
