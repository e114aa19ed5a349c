using System;
using System.Collections.Generic;
using System.Threading;

namespace Utilities.Service
{
    /// <summary>
    /// Runs tasks on a timer: first after a delay, then at a fixed interval, until their
    /// cancellation token is cancelled.
    /// </summary>
    public class SchedulerService
    {
        private static readonly SchedulerService instance = new SchedulerService();
        private readonly Dictionary<Guid, Timer> timers = new Dictionary<Guid, Timer>();

        public static SchedulerService Instance
        {
            get { return instance; }
        }

        /// <summary>Runs the task (keyed by its id) after dueTime milliseconds, then every period milliseconds.</summary>
        public void ScheduleTask(int dueTime, int period, KeyValuePair<Guid, Action<CancellationToken>> task, CancellationToken cancellationToken)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    lock (timers)
                        timers.Remove(task.Key);
                    timer.Dispose();
                    return;
                }
                task.Value(cancellationToken);
            });
            lock (timers)
                timers[task.Key] = timer;
            timer.Change(dueTime, period);
        }
    }
}
