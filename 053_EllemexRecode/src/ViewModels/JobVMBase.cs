using System;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// Base of the view models of one job in the job stack: it holds the job and the calls the job
    /// lists make on any job (start check, profile change, restore from the cache, dispose).
    /// </summary>
    public abstract class JobVMBase : ViewModelBase, IDisposable
    {
        protected JobVMBase(RecodeJob job)
        {
            Job = job;
        }

        public RecodeJob Job { get; protected set; }

        /// <summary>
        /// The container of the job stack that runs this job; null while the job is edited.
        /// </summary>
        public IRunnableJobContainer JobContainer { get; set; }

        public abstract RecodeCanStart CanStart();

        public abstract void RestoreFromCache(bool reportPropertiesChange);

        protected virtual void OnCurrentProfileHasChanged()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool releaseManagedResources)
        {
        }
    }
}
