/*
 * Context for the single-image chain; it adds the image task generator that the run handler uses
 * to create the remote task.
 */
namespace CymeLix.NET.AI.Handler.Context
{
    using System;
    using System.Threading;
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Task.Generator;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public class SingleImageTaskContext : TaskContext
    {
        #region Constructors
        /// <summary>
        /// This constructor leaves every callback null, but the Step setter calls
        /// StepChangedCallback directly, so that callback must be set before any handler runs.
        /// </summary>
        public SingleImageTaskContext() { }
        public SingleImageTaskContext(HttpClientProxy httpClientProxy, IImageTaskGenerator generator,
        string token, string localImageFilePath, string uploadAddress, string localFolderToSave, EllemexAPI_HttpProgressCallback progressCallback,
        EventHandler<ExecuterEventArgs> stepChangedCallback,
        EventHandler<TaskStatusEventArgs> taskStatusChangedCallback,
        CancellationTokenSource cancellationTokenSource = null)
        {
            HttpClientProxy = httpClientProxy;
            ImageTaskGenerator = generator;
            
            LocalFilePath = localImageFilePath;
            
            UploadAddress = uploadAddress;
            LocalFolderToSave = localFolderToSave;
            ProgressCallback = progressCallback;
            StepChangedCallback = stepChangedCallback;
            TaskStatusChangedCallback = taskStatusChangedCallback;
            // The handlers read IsCancellationRequested on this source in CanHandle, so it needs a
            // value; the executor passes its own source here.
            CancellationTokenSource = cancellationTokenSource;
            // The upload handler sends this as the bearer token.
            Token = token;
        }

        public IImageTaskGenerator ImageTaskGenerator { get; set; }
        #endregion
    }
}
