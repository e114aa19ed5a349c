/*
 * Runs one image task as a three-handler chain that shares a SingleImageTaskContext, then builds
 * an ImageExecutionResult from that context.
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
    /// Operating a task: 1. Upload the image, 2. Post the task and wait for it to complete, 3. Download the result.
    /// </summary>
    public class SingleImageTaskExecuter : BaseTaskExecuter
    {
        #region Constructors
        public SingleImageTaskExecuter(IImageTaskGenerator generator, string localImageFilePath, string uploadAddress, string localFolderToSaveImages) : base(generator)
        {
            // The token is fetched from the generator only once here, so every run of this
            // executor, retries included, uses the same token.
            _taskContext = new SingleImageTaskContext(_httpClientProxy, generator, generator.GetToken(),
            localImageFilePath, uploadAddress, localFolderToSaveImages, 
            new EllemexAPI_HttpProgressCallback(HttpProgressCallback), 
            new EventHandler<ExecuterEventArgs>(StepChangedCallback),
            new EventHandler<TaskStatusEventArgs>(TaskStatusChangedCallback),
            CancellationTokenSource);

            _handler = new UploadFileHander();
            var runTaskHandler = new RunSingleImageTaskHandler();
            var downloadFileHandler = new DownloadFileHander();

            // The order matters: the run handler needs the UploadedFileUrl that the upload step
            // sets, and the download handler reads the remote file list and LocalFolderToSave.
            _handler.SetNext(runTaskHandler);
            runTaskHandler.SetNext(downloadFileHandler);
        }
        #endregion

        #region Methods
        public override ExecutionResult Run()
        {
            _handler.HandleRequest(_taskContext);
            // The result is built from the context's final Result, whichever handler set it, with
            // the context's download lists attached.
            return new ImageExecutionResult(_taskContext.Result, _taskContext.DownloadSuccessfulList, _taskContext.DownloadFailureList){DeprecatedApiList = _taskContext.DeprecatedApiList};
        }
        #endregion
    }
}
