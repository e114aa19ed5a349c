/*
 * Uploads the local file to the upload address with the bearer token and stores the returned file
 * URL in the context for the run handler. If a URL is already present from an earlier attempt, the
 * upload is skipped. The shared token is registered to abort the transfer through the proxy.
 */
namespace CymeLix.NET.AI.Handler
{
    using System.Collections.Generic;
    using System.Threading;
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Handler.Context;
    using CymeLix.NET.AI.Task.Uploader;
    using CymeLix.NET.NativeLayer;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.UIError;
    using CymeLix.NET.Utils;

    public class UploadFileHander : Handler
    {
        #region Fields
        IUploadFileHandlerContext _context;
        #endregion

        #region Constructors
        public UploadFileHander()
        {

        }
        #endregion

        #region Methods
        public override void HandleRequest(IHandlerContext context)
        {
            // The context is stored before the base call because CanHandle and ProcessRequest use
            // this field rather than their argument; a context that does not implement the
            // interface leaves the field null, and CanHandle rejects it.
            _context = context as IUploadFileHandlerContext;
            base.HandleRequest(context);
        }

        protected override bool CanHandle(IHandlerContext context)
        {
            var result = _context != null
                && _context.HttpClientProxy != null
                && !_context.CancellationTokenSource.IsCancellationRequested
                && !string.IsNullOrEmpty(_context.LocalFilePath)
                && !string.IsNullOrEmpty(_context.UploadAddress);

            if (!result)
                CreateErrorResult(_context);

            return result;
        }

        protected override void ProcessRequest(IHandlerContext context)
        {
            _context.Step = ExecutionStep.Upload;

            // Skipping still marks the step as completed, so a retry keeps the earlier upload.
            if (!string.IsNullOrEmpty(_context.UploadedFileUrl))
            {
                CreateStepCompletedResult(_context);
                return;
            }

            _context.CancellationTokenSource.Token.Register(Cancel);

            Dictionary<string, string> dicHeaders = new Dictionary<string, string>() { { "Authorization", $"Bearer {_context.Token}" } };
            var uploadFileResult = _context.HttpClientProxy.UploadFile(_context.LocalFilePath, _context.UploadAddress, dicHeaders, _context.ProgressCallback);
            // Item3 is checked with IsNull before its response header is read; a deprecated API is
            // recorded before the error result is created.
            if (!uploadFileResult.Item3.IsNull() && uploadFileResult.Item3.CheckResponseHeader() == UIErrorCode.APIDeprecated)
            {
                _context.DeprecatedApiList.Add("upload image");
                CreateErrorResult(_context, uploadFileResult.Item3);
                return;
            }

            if (!uploadFileResult.Item1)
            {
                CreateErrorResult(_context, uploadFileResult.Item3);
                return;
            }

            // The FileUrl from Item2 becomes UploadedFileUrl, which the run handler's CanHandle
            // requires.
            _context.UploadedFileUrl = uploadFileResult.Item2.FileUrl;
            CreateStepCompletedResult(_context);
        }

        private void Cancel()
        {
            _context?.HttpClientProxy?.Cancel();
        }
        #endregion
    }
}
