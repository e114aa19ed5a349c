/*
 * Runs one remote image task for the uploaded file and polls it until it ends, as the Execute step
 * of a handler chain. The task comes from the context's ImageTaskGenerator, which is given the
 * uploaded URL first. After a successful start, a cancel callback is registered on the shared
 * token and the status is polled, with every non-null poll reported through
 * TaskStatusChangedCallback. Non-empty output URLs are appended to the context's RemoteFileURLs,
 * and the final status decides the result. The lock on this instance keeps Cancel from running in
 * the middle of a poll.
 */
using System.Threading.Tasks;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.AI.Handler.Context;
using CymeLix.NET.AI.Task;
using CymeLix.NET.AI.Task.TaskStatus;
using CymeLix.NET.NativeLayer;
using CymeLix.NET.UIError;
using CymeLix.NET.Utils;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Handler
{
    public class RunSingleImageTaskHandler : Handler
    {
        private SingleImageTaskContext _context;
        private BaseTask _baseTask;

        public override void HandleRequest(IHandlerContext context)
        {
            _context = context as SingleImageTaskContext;
            base.HandleRequest(context);
        }

        protected override bool CanHandle(IHandlerContext context)
        {
            bool canHandle = 
                _context != null 
                && _context.HttpClientProxy != null 
                && !_context.CancellationTokenSource.IsCancellationRequested 
                && !string.IsNullOrEmpty(_context.UploadedFileUrl);

            if (!canHandle)
            {
                // This call has one argument, so it resolves to the base CreateErrorResult; the
                // private overload below needs two.
                CreateErrorResult(_context);
            }

            return canHandle;
        }

        protected override void ProcessRequest(IHandlerContext context)
        {
            _context.Step = ExecutionStep.Execute;

            // This handler appends its own outputs to RemoteFileURLs, so a second run over the
            // same context completes here without creating another task.
            if (_context.RemoteFileURLs.Count > 0)
            {
                // ignore task;
                CreateStepCompletedResult(_context);
                return;
            }

            // The generator must hold the uploaded URL before CreateTask, because CreateTask
            // builds the native task from it.
            _context.ImageTaskGenerator.UpdateRemoteImageUrl(_context.UploadedFileUrl);
            _baseTask = _context.ImageTaskGenerator.CreateTask();
            Error error = _baseTask.Execute();

            // The deprecated-API header is checked first so that it is recorded in
            // DeprecatedApiList before the general failure branch.
            UIErrorCode typedValue = Extensions.CheckResponseHeader(error);
            if (typedValue == UIErrorCode.APIDeprecated)
            {
                _context.DeprecatedApiList.Add("create task");
                _context.Result = new ImageExecutionResult(ExecutionResultType.Failed, _context.Step, error);
                return;
            }
            else if (!Extensions.IsSuccessful(error))
            {
                _context.Result = new ImageExecutionResult(ExecutionResultType.Failed, _context.Step, error);
                return;
            }
            
            // Registered only after a successful start; if the token is already cancelled,
            // Register runs Cancel at once on this thread.
            _context.CancellationTokenSource.Token.Register(Cancel);

            DefaultTaskStatusResult taskResult = null;
            int httpErrorRetryCount = 0;

            while (true)
            {
                lock (this)
                {
                    taskResult = _baseTask.QueryTaskStatus() as DefaultTaskStatusResult;
                    if (taskResult == null)
                    {
                        break;
                    }

                    if (taskResult.Status == Status.Done)
                    {
                        // Once the task is Done, Cancel no longer calls the native cancel.
                        IsCancelAvailable = false;
                    }
                }
                
                _context.TaskStatusChangedCallback(this, new TaskStatusEventArgs(_baseTask.TaskId, taskResult));

                if (taskResult.Error.Type == ErrorType.NoError)
                {
                    if (taskResult.Status == Status.Done ||
                        taskResult.Status == Status.Failed ||
                        taskResult.Status == Status.Canceled)
                    {
                        break;
                    }

                    httpErrorRetryCount = 0;
                }
                else if (taskResult.Error.Type == ErrorType.HttpClient)
                {
                    // Postfix increment: with HttpRequestRetryCount 2, the counts 0, 1 and 2 pass,
                    // so three consecutive HTTP errors are polled again and the fourth ends the
                    // loop; a poll without an error resets the count.
                    if (httpErrorRetryCount++ > _context.HttpRequestRetryCount)
                    {
                        break;
                    }
                }
                else
                {
                    // Any other error type stops polling at once.
                    break;
                }

                Utility.DelayTime(3.0).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            if (taskResult != null)
            {
                // Outputs are added whatever the final status is.
                for (int i = 0; i < taskResult.OutputUrlList.Count; i++)
                {
                    string outputUrl = taskResult.OutputUrlList[i];
                    if (!string.IsNullOrEmpty(outputUrl))
                    {
                        _context.RemoteFileURLs.Add(outputUrl);
                    }
                }
            }
            
            if (taskResult == null || taskResult.Status != Status.Done)
            {
                CreateErrorResult(_context, taskResult);
            }
            else
            {
                _context.Result = new ImageExecutionResult(ExecutionResultType.Completed, _context.Step, taskResult?.Error);
            }
        }

        private void Cancel()
        {
            lock (this)
            {
                // The base default is true; only a Done poll turns it off.
                if (IsCancelAvailable)
                {
                    _baseTask?.Cancel();
                }
            }
        }

        /// <summary>
        /// Maps a Canceled task status to Canceled and everything else, including no status at all,
        /// to Failed, and carries the poll's error.
        /// </summary>
        private void CreateErrorResult(IHandlerContext context, DefaultTaskStatusResult taskResult)
        {
            ExecutionResultType resultType = ExecutionResultType.Failed;
            if (taskResult != null)
            {
                resultType = taskResult.Status == Status.Canceled ? ExecutionResultType.Canceled : ExecutionResultType.Failed;
            }

            context.Result = new ImageExecutionResult(resultType, context.Step, taskResult?.Error);
        }
    }
}
