namespace CymeLix.NET.AI.Executer
{
    /// <summary>
    /// Runs a single upload through UploadFileHander and exposes the resulting web address after
    /// Run returns.
    /// </summary>
    public class UploadFileTaskExecuter : BaseTaskExecuter
    {
        public string UploadedFileUrl { get; set; }



        /// <summary>
        /// Init the parameter for task executer
        /// </summary>
        /// <param name="token">User token</param>
        /// <param name="localImageFilePath">Local image file path</param>
        /// <param name="uploadAddress">Upload image destination address</param>
        public UploadFileTaskExecuter(string token, string localImageFilePath, string uploadAddress)
           : base(null)
        {
            // The context is built once here, so every Run reuses the same file path, address,
            // token and cancellation source.
            _taskContext = new AI.Handler.Context.TaskContext()
            {
                HttpClientProxy = _httpClientProxy,
                LocalFilePath = localImageFilePath,
                UploadAddress = uploadAddress,
                ProgressCallback = HttpProgressCallback,
                StepChangedCallback = StepChangedCallback,
                TaskStatusChangedCallback = TaskStatusChangedCallback,
                CancellationTokenSource = CancellationTokenSource,
                Token = token
            };

            _handler = new AI.Handler.UploadFileHander();
        }



        /// <summary>
        /// Run the task of upload file.
        /// </summary>
        public override ExecutionResult Run()
        {
            _handler.HandleRequest(_taskContext);

            // Copied only after HandleRequest returns, so it stays null until Run has been called.
            UploadedFileUrl = _taskContext.UploadedFileUrl;

            // Deprecation notices gathered by the handler travel with the result.
            return new ExecutionResult(_taskContext.Result) { DeprecatedApiList = _taskContext.DeprecatedApiList };
        }
    }
}
