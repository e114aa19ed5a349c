/*
 * Context for the subtitle chain; it adds the subtitle task generator, which the run handler
 * updates with the uploaded file's URL before creating the task.
 */
namespace CymeLix.NET.AI.Handler.Context
{
    using System;
    using System.Threading;
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Task.Generator;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public class SubtitleTaskContext : TaskContext
    {
        #region Constructors
        public SubtitleTaskContext(HttpClientProxy httpClientProxy, SubtitleTaskGenerator generator,
        string token, string localImageFilePath, string uploadAddress, string localFolderToSave, EllemexAPI_HttpProgressCallback progressCallback,
        EventHandler<ExecuterEventArgs> stepChangedCallback,
        EventHandler<TaskStatusEventArgs> taskStatusChangedCallback,
        CancellationTokenSource cancellationTokenSource = null)
        {
            HttpClientProxy = httpClientProxy;
            SubtitleTaskGenerator = generator;
            
            // This is stored as LocalFilePath, the file that the upload handler sends.
            LocalFilePath = localImageFilePath;
            
            UploadAddress = uploadAddress;
            LocalFolderToSave = localFolderToSave;
            ProgressCallback = progressCallback;
            StepChangedCallback = stepChangedCallback;
            TaskStatusChangedCallback = taskStatusChangedCallback;
            // The handlers read IsCancellationRequested on this source in CanHandle, so it needs a
            // value; the subtitle executor passes its own source, which its Cancel method also
            // uses.
            CancellationTokenSource = cancellationTokenSource;
            // This is the bearer token for the upload request.
            Token = token;
        }

        public SubtitleTaskGenerator SubtitleTaskGenerator { get; set; }
        #endregion
    }
}
