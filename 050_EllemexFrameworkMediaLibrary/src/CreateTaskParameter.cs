/*
 * Holds the start key, maximum key and task scheduler given to a task when it is created; the
 * constructor fixes the start key and scheduler, while the maximum key stays publicly settable.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using Ellemex.Framework.SmmBasics;

    internal class CreateTaskParameter
    {
        public CreateTaskParameter(long startKey, long maxKey, TaskScheduler scheduler)
        {
            this.StartKey = startKey;
            this.MaxKey = maxKey;
            this.Scheduler = scheduler;
        }

        public long StartKey
        {
            get;
            private set;
        }

        public long MaxKey
        {
            get;
            set;
        }

        public TaskScheduler Scheduler
        {
            get;
            private set; 
        }
    }
}
