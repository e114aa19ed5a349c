using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;
using Xunit;

namespace RecodeCore.Tests
{
    public class JobStackTests
    {
        // A job of the stack that is no media job (no media to transcode, rip or burn).
        private sealed class PlainJob : JobVMBase
        {
            public PlainJob()
                : base(new RecodeJob())
            {
            }
        }

        [Fact]
        public void LoadingTheStackStartsTheJobLoopButAJobNotYetPendingGetsNoTask()
        {
            // No jobs kept from a last run; a new job is WAITING (not yet handed over to run).
            var stack = new RecodeJobStack(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"), "Jobs.xml"));
            var container = stack.CreateRunnableJobContainer();
            var job = new PlainJob();
            job.JobContainer = container;
            container.Jobs.Add(job);
            stack.Items.Add(container);
            Assert.Equal(JobStackMode.Idle, stack.CurrentMode);

            stack.Load();

            Assert.Equal(JobStackMode.Running, stack.CurrentMode);
            Assert.Equal(RecodeJobState.WAITING, job.State);
            Assert.Null(stack.CurrentTask);
        }
    }
}
