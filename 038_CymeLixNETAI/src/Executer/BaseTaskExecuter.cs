/*
 * Runs an AI task through a chain of handlers and republishes what happens as events. A subclass
 * builds a context holding this executor's HttpClientProxy, CancellationTokenSource and three
 * callbacks, then links the handlers, and Run walks that chain synchronously. Handlers report back
 * through the context: a step change reaches StepChangedCallback, which sets ExecutionStep and
 * raises OnStepChanged; native HTTP progress reaches HttpProgressCallback and then
 * OnProgressChanged; each status poll reaches OnTaskStatusChanged. Cancel and PrepareForRetry act
 * on the token source that is shared with the context.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using CymeLix.NET.AI.Handler.Context;
using CymeLix.NET.AI.Task.Generator;
using CymeLix.NET.AI.Task.TaskStatus;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.Utils;
using CymeLix.NET.AI.Task.Uploader;
using CymeLix.NET.AI.Handler;
using CymeLix.NET.Utils.WebRequest;

namespace CymeLix.NET.AI.Executer
{
    public abstract class BaseTaskExecuter
    {
        protected const int HttpRequestRetryCount = 3;
        public event EventHandler<ExecuterEventArgs> OnStepChanged;
        public event EventHandler<TaskStatusEventArgs> OnTaskStatusChanged;
        
        public event EventHandler<ExecuterEventArgs> OnProgressChanged;

        public ITaskGenerator TaskGenerator  { get; private set;}
        /// <summary>
        /// This is initialized before the subclass constructor body runs, so that constructor can
        /// hand the same instance to the context; cancelling it reaches every handler that
        /// registered on its token.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource { get; private set;} = new CancellationTokenSource();
        private ExecutionStep _executionStep;
        public ExecutionStep ExecutionStep
        {
            get => _executionStep;
            // Each assignment raises OnStepChanged, even when the value has not changed.
            protected set
            {
                _executionStep = value;
                NotifyStepChanged();
            }
        }

        protected HttpClientProxy _httpClientProxy = new HttpClientProxy();
        protected Handler.Handler _handler;
        protected TaskContext _taskContext;
        public BaseTaskExecuter(ITaskGenerator generator)
        {
            TaskGenerator = generator;
        }

        /// <summary>
        /// Run blocks until the whole chain finishes, status polling included, so this moves it
        /// onto a thread-pool thread; the events are then raised on that thread.
        /// </summary>
        public async System.Threading.Tasks.Task<ExecutionResult> RunAsync()
        {
            return await System.Threading.Tasks.Task.Run(delegate() 
            {
                return Run();
            });
        }

        public abstract ExecutionResult Run();

        /// <summary>
        /// Once a token source is cancelled it stays cancelled, and every handler's CanHandle would
        /// then refuse the run, so a retry needs a fresh source that is shared with the context
        /// again.
        /// </summary>
        public virtual bool PrepareForRetry()
        {
            CancellationTokenSource = new CancellationTokenSource();
            _taskContext.PrepareForRetry(CancellationTokenSource);
            return true;
        }

        public virtual void Cancel()
        {
            CancellationTokenSource.Cancel();
        }

        protected void NotifyStepChanged()
        {
            if (OnStepChanged != null)
            {
                var eventArgs = new ExecuterEventArgs(ExecutionStep);
                OnStepChanged(this, eventArgs);
            }
        }

        protected void NotifyTaskStatusChanged(string taskId, DefaultTaskStatusResult defaultTaskResult)
        {
            if(OnTaskStatusChanged != null)
            {
                var eventArgs = new TaskStatusEventArgs(taskId, defaultTaskResult);
                OnTaskStatusChanged(this, eventArgs);
            }
        }

        protected void NotifyProgressChanged(HttpProgressType type, HTTPPROGRESSSTATUS httpProgressStatus)
        {
            if (OnProgressChanged != null)
            {
                var section = new ProgressSection() {
                    HttpProgressType = type, 
                    CompletedBytes = httpProgressStatus.CompletedBytes, 
                    TotalBytes = httpProgressStatus.TotalBytes,
                };

                OnProgressChanged(this, new ExecuterEventArgs(ExecutionStep, section));
            }
        }

        /// <summary>
        /// This always returns 0 to the native caller; the progress status is forwarded together
        /// with the current ExecutionStep.
        /// </summary>
        protected virtual int HttpProgressCallback(nint pUserData, HttpProgressType type, nint lpParam1, ref HTTPPROGRESSSTATUS lpParam2)
        {
            NotifyProgressChanged(type, lpParam2);

            return 0;
        }

        protected virtual void StepChangedCallback(object sender, ExecuterEventArgs e)
        {
            this.ExecutionStep = e.ExecutionStep;
        }
        protected virtual void TaskStatusChangedCallback(object sender, TaskStatusEventArgs e)
        {
            NotifyTaskStatusChanged(e.TaskId, e.DefaultTaskResult);
        }
    }
}
