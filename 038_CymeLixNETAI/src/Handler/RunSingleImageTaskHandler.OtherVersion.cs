/*
 * Creates the remote image task from the uploaded file's URL and polls its status until the task
 * ends. Each poll result goes to TaskStatusChangedCallback. A Done status yields a Completed
 * result holding the task's remote download files, and any other ending yields an error result.
 * The shared token is registered to cancel the remote task, guarded so that a finished task is not
 * cancelled.
 */
namespace CymeLix.NET.AI.Handler
{
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Handler.Context;
    using CymeLix.NET.AI.Task;
    using CymeLix.NET.AI.Task.TaskStatus;
    using CymeLix.NET.NativeLayer;
    using CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.UIError;
    using CymeLix.NET.Utils;

    public class RunSingleImageTaskHandler : Handler
    {
        #region Fields
        private SingleImageTaskContext _context;
        private BaseTask _baseTask;
        #endregion
        #region Constructors
        public RunSingleImageTaskHandler()
        {
        }
        #endregion

        #region Methods
        public override void HandleRequest(IHandlerContext context)
        {
            _context = context as SingleImageTaskContext;
            base.HandleRequest(context);
        }
        /// <summary>
        /// Pre-checking before execution
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override bool CanHandle(IHandlerContext context)
        {
            var result = _context != null
                && _context.HttpClientProxy != null
                && !_context.CancellationTokenSource.IsCancellationRequested
                && !string.IsNullOrEmpty(_context.UploadedFileUrl);

            if (!result)
                CreateErrorResult(_context);

            return result;
        }

        protected override void ProcessRequest(IHandlerContext context)
        {
            _context.Step = ExecutionStep.Execute;

            // A non-empty remote list means there is already something to download, so no new task
            // is created.
            if (_context.RemoteFileURLs.Count > 0)
            {
                CreateStepCompletedResult(_context);
                return;
            }

            _context.ImageTaskGenerator.UpdateTuSignedUrl(_context.UploadedFileUrl);
            _baseTask = _context.ImageTaskGenerator.CreateTask();

            var createTaskResult = _baseTask.Execute();
            // This is checked before the success test so that a deprecated-API response is also
            // named in DeprecatedApiList; either way the step fails.
            if(createTaskResult.CheckResponseHeader() == UIErrorCode.APIDeprecated)
            {
                _context.DeprecatedApiList.Add("create task");
                _context.Result = new ImageExecutionResult(ExecutionResultType.Failed, _context.Step, innerError: createTaskResult);
                return;
            }

            if (!createTaskResult.IsSuccessful())
            {
                _context.Result = new ImageExecutionResult(ExecutionResultType.Failed, _context.Step, innerError: createTaskResult);
                return;
            }

            // The cancel callback is registered only once the task exists, so Cancel has a task to
            // cancel.
            _context.CancellationTokenSource.Token.Register(Cancel);
            DefaultTaskStatusResult taskStatusResult = null;
            int retryCount = 0;

            while (true)
            {
                // This shares the lock with Cancel, so a cancel cannot run between a query and the
                // Done check; after Done is seen, IsCancelAvailable stays false and a later Cancel
                // leaves the finished task alone.
                lock (this)
                {
                    taskStatusResult = _baseTask.QueryTaskStatus() as DefaultTaskStatusResult;
                    if (taskStatusResult == null)
                        break;

                    if (taskStatusResult.Status == Status.Done)
                    {
                        IsCancelAvailable = false;
                    }
                }

                _context.TaskStatusChangedCallback(this, new TaskStatusEventArgs(_baseTask.TaskId, taskStatusResult));
                // When a query has no error, polling continues until the status is Done, Failed or
                // Canceled, and each such poll resets the error counter.
                if (taskStatusResult.Error.Type == ErrorType.NoError)
                {
                    if (taskStatusResult.Status == Status.Done ||
                        taskStatusResult.Status == Status.Failed ||
                        taskStatusResult.Status == Status.Canceled)
                        break;

                    retryCount = 0;
                }
                else
                {
                    if (taskStatusResult.Error.Type != ErrorType.HttpClient)
                        break;

                    // The post-increment is compared against a limit of 3, so the checks see 0, 1,
                    // 2 and 3 and continue, then 4 stops the loop; the fifth consecutive
                    // HTTP-client error therefore ends polling. Errors of any other type end it at
                    // once.
                    if (retryCount++ > _context.HttpRequestRetryCount)
                        break;
                }

                // This blocks the thread for RetryQueryTaskStatusDelayTime between polls.
                Utility.DelayTime(RetryQueryTaskStatusDelayTime).ConfigureAwait(false).GetAwaiter().GetResult();
            }


            // A null result, a Failed or Canceled status, or a status left by an error exit all
            // become an error result here.
            if (taskStatusResult == null || taskStatusResult.Status != Status.Done)
            {
                CreateErrorResult(_context, taskStatusResult);
                return;
            }

            _context.Result = new ImageExecutionResult(ExecutionResultType.Completed, _context.Step, null, taskStatusResult.RemoteDownloadFiles);
        }

        private void Cancel()
        {
            lock (this) // If canceling is called before download, download will be canceled.
            {
                if (IsCancelAvailable)
                    _baseTask?.Cancel();
            }
        }
        #endregion
    }
}
