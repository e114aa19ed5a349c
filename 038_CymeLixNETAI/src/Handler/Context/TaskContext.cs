/*
 * Shared state for one executor: each handler reads fields set by the one before it, such as
 * UploadedFileUrl, and writes its outcome to Result. The class implements both the upload and the
 * download context interfaces, so one object serves the whole chain. It lasts across retries, and
 * PrepareForRetry resets only the result, the download lists and the token source.
 */
namespace CymeLix.NET.AI.Handler.Context
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.NativeLayer;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public class TaskContext : IUploadFileHandlerContext, IDownloadFileHandlerContext
    {
        protected ExecutionStep _step = ExecutionStep.Pending;

        #region Constructors
        public TaskContext()
        {
        }
        #endregion

        #region Properties
        public ExecutionStep Step
        {
            get
            {
                return _step;
            }

            // Every set, even to the same value, invokes StepChangedCallback, which the executors
            // wire to their own ExecutionStep and OnStepChanged.
            set
            {
                _step = value;
                StepChangedCallback(this, new ExecuterEventArgs(_step));
            }
        }
        #region Download image
        /// <summary>
        /// A non-empty list makes both run handlers skip creating a task and mark their step as
        /// completed.
        /// </summary>
        public IList<string> RemoteFileURLs { get; set; } = new List<string>();
        #endregion
        #region Upload Fields
        public string LocalFilePath { get; set; }
        public string UploadedFileUrl { get; set; }
        public string UploadAddress { get; set; }
        #endregion
        #region Download Fields
        public string LocalFolderToSave { get; set; }
        #endregion
        public CancellationTokenSource CancellationTokenSource { get; set; }
        public HttpClientProxy HttpClientProxy { get; set; }
        public EllemexAPI_HttpProgressCallback ProgressCallback { get; set; }
        public EventHandler<ExecuterEventArgs> StepChangedCallback { get; set; }

        public int HttpRequestRetryCount => 3;
        public EventHandler<TaskStatusEventArgs> TaskStatusChangedCallback { get; set; }
        /// <summary>
        /// This starts as Running at the Pending step; handlers replace it as each step completes
        /// or fails.
        /// </summary>
        public ExecutionResult Result { get; set; } = ExecutionResult.Default();

        public IList<string> DownloadSuccessfulList { get; set; } = new List<string>();

        public IList<string> DownloadFailureList { get; set; } = new List<string>();

        public string Token { get; set; }
        public IList<string> DeprecatedApiList { get; set; } = new List<string>();
        #endregion

        #region Methods
        /// <summary>
        /// UploadedFileUrl, RemoteFileURLs, Token and DeprecatedApiList are kept, so the next run
        /// skips an upload that already succeeded; a null source is replaced with a new one.
        /// </summary>
        public virtual void PrepareForRetry(CancellationTokenSource cancellationTokenSource = null)
        {
            DownloadSuccessfulList.Clear();
            DownloadFailureList.Clear();
            CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
            Result = ExecutionResult.Default();
        }
        #endregion

    }
}
