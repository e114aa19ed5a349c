/*
 * Runs a subtitle task through an upload handler and a run handler that share a
 * SubtitleTaskContext, and always returns a SubtitleExecutionResult.
 */
namespace CymeLix.NET.AI.Executer
{
    using System;
    using System.Threading;

    using CymeLix.NET.AI.Handler;
    using CymeLix.NET.AI.Handler.Context;
    using CymeLix.NET.AI.Task.Generator;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    /// <summary>
    /// Operating a task: 1. Upload the file, 2. Post the task and wait for it to complete.
    /// </summary>
    public class SubtitleTaskExecuter : BaseTaskExecuter
    {
        #region Constructors
        public SubtitleTaskExecuter(SubtitleTaskGenerator generator, string localImageFilePath, string uploadAddress, string localFolderToSaveImages) : base(generator)
        {
            // This uses the same wiring as the image executor: the executor's proxy, token source
            // and callbacks go into the context, and the token is read once here.
            _taskContext = new SubtitleTaskContext(_httpClientProxy, generator, generator.GetToken(),
            localImageFilePath, uploadAddress, localFolderToSaveImages,
            new EllemexAPI_HttpProgressCallback(HttpProgressCallback),
            new EventHandler<ExecuterEventArgs>(StepChangedCallback),
            new EventHandler<TaskStatusEventArgs>(TaskStatusChangedCallback),
            CancellationTokenSource);

            _handler = new UploadFileHander();
            var runTaskHandler = new RunSubtitleTaskHandler();
            // The chain ends with the run handler, so no file is downloaded; the subtitle info
            // list is the output.
            _handler.SetNext(runTaskHandler);
        }
        #endregion

        #region Methods
        public override ExecutionResult Run()
        {
            _handler.HandleRequest(_taskContext);
            // A result from RunSubtitleTaskHandler already carries the subtitle list; any other
            // ExecutionResult is wrapped with an empty list, so callers always receive one type.
            if(_taskContext.Result is SubtitleExecutionResult)
            {
                var result = _taskContext.Result as SubtitleExecutionResult;
                return new SubtitleExecutionResult(result, result.SubtitleInfoList)
                {
                    DeprecatedApiList = _taskContext.DeprecatedApiList
                };
            }
            else
            {
                return new SubtitleExecutionResult(_taskContext.Result)
                {
                    DeprecatedApiList = _taskContext.DeprecatedApiList
                };
            }
        }
        #endregion
    }
}
