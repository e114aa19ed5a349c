/*
 * Creates the remote subtitle task from the uploaded file's URL and polls its status until the
 * task ends, reporting each poll through TaskStatusChangedCallback. A Done status yields a
 * Completed SubtitleExecutionResult carrying the subtitle info list. Every other ending goes
 * through the local CreateErrorResult, which keeps Canceled apart from Failed. The shared token is
 * registered to cancel the remote task while cancelling is still available.
 */
namespace CymeLix.NET.AI.Handler
{
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Handler.Context;
    using CymeLix.NET.AI.Task;
    using CymeLix.NET.AI.Task.TaskStatus;
    using CymeLix.NET.NativeLayer;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.UIError;
    using CymeLix.NET.Utils;

    public class RunSubtitleTaskHandler : Handler
    {
        #region Fields
        private SubtitleTaskContext _context;
        private BaseTask _baseTask;
        #endregion
        #region Constructors
        public RunSubtitleTaskHandler()
        {
        }
        #endregion

        #region Methods
        public override void HandleRequest(IHandlerContext context)
        {
            _context = context as SubtitleTaskContext;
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

            // A non-empty remote file list completes this step without creating a task.
            if (_context.RemoteFileURLs.Count > 0)
            {
                CreateStepCompletedResult(_context);
                return;
            }            

            _context.SubtitleTaskGenerator.UpdateRemoteAudioUrl(_context.UploadedFileUrl);
            _baseTask = _context.SubtitleTaskGenerator.CreateTask();

            var createTaskResult = _baseTask.Execute();
            // This is checked before the success test so that the deprecated call is recorded in
            // DeprecatedApiList; both paths end the step as Failed.
            if (createTaskResult.CheckResponseHeader() == UIErrorCode.APIDeprecated)
            {
                _context.DeprecatedApiList.Add("create task");
                _context.Result = new SubtitleExecutionResult(ExecutionResultType.Failed, _context.Step, innerError: createTaskResult);
                return;
            }

            if (!createTaskResult.IsSuccessful())
            {
                _context.Result = new SubtitleExecutionResult(ExecutionResultType.Failed, _context.Step, innerError: createTaskResult);
                return;
            }

            // The cancel callback is registered only after the task is created, so Cancel acts on
            // that task.
            _context.CancellationTokenSource.Token.Register(Cancel);

            SubtitleTaskStatusResult subtitleTaskStatusResult = null;
            int retryCount = 0;

            while (true)
            {
                // This is held under the same lock as Cancel, so a cancel cannot interleave with a
                // query; once Done is seen, IsCancelAvailable turns false and a late Cancel will
                // not touch the finished task.
                lock (this)
                {
                    subtitleTaskStatusResult = _baseTask.QueryTaskStatus() as SubtitleTaskStatusResult;

                    if (subtitleTaskStatusResult == null)
                        break;

                    if (subtitleTaskStatusResult.Status == Status.Done)
                    {
                        IsCancelAvailable = false;
                    }
                }

                _context.TaskStatusChangedCallback(this, new TaskStatusEventArgs(_baseTask.TaskId, subtitleTaskStatusResult));
                if (subtitleTaskStatusResult.Error.Type == ErrorType.NoError)
                {
                    if (subtitleTaskStatusResult.Status == Status.Done ||
                        subtitleTaskStatusResult.Status == Status.Failed ||
                        subtitleTaskStatusResult.Status == Status.Canceled)
                        break;

                    // A good poll resets the counter, so only consecutive HTTP-client errors count
                    // toward the limit.
                    retryCount = 0;
                }
                else
                {
                    if (subtitleTaskStatusResult.Error.Type != ErrorType.HttpClient)
                        break;

                    // With a limit of 3, the post-increment lets errors that see counts 0 through
                    // 3 retry; the fifth error in a row sees 4 and stops polling. Errors that are
                    // not HTTP-client errors stop it at once.
                    if (retryCount++ > _context.HttpRequestRetryCount)
                        break;
                }

                Utility.DelayTime(3).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            if (subtitleTaskStatusResult == null || subtitleTaskStatusResult.Status != Status.Done)
            {
                CreateErrorResult(_context, subtitleTaskStatusResult);
                return;
            }

            // A Completed result carries no task error; the subtitle list comes from the last
            // status result.
            _context.Result = new SubtitleExecutionResult(ExecutionResultType.Completed, _context.Step, subtitleTaskStatusResult.SubtitleInfoList);
        }

        private void Cancel()
        {
            lock (this) // If canceling is called before download, download will be canceled.
            {
                if (IsCancelAvailable)
                    _baseTask?.Cancel();
            }
        }

        /// <summary>
        /// The result is Failed unless a status result exists and says Canceled. The engine error
        /// and task error come from the status result when there is one; otherwise the default
        /// engine error and a null task error are used. For example, a loop exit with no status
        /// result gives Failed with no errors.
        /// </summary>
        private void CreateErrorResult(IHandlerContext context, DefaultTaskStatusResult taskResult)
        {
            var resultType = ExecutionResultType.Failed;
            if (taskResult != null)
                resultType = taskResult.Status == Status.Canceled ? ExecutionResultType.Canceled : ExecutionResultType.Failed;

            var engineError = taskResult != null ? taskResult.EngineError : default(ERRORRESPONSERESULT);
            context.Result = new SubtitleExecutionResult(resultType, context.Step, taskResult?.Error, engineError);
        }
        #endregion
    }
}
