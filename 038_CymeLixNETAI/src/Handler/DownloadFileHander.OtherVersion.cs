/*
 * Downloads every URL in the context's remote list into LocalFolderToSave and records the outcome.
 * HandleRequest stores the context for CanHandle and ProcessRequest to use, and the shared
 * cancellation token can abort a download in progress through the proxy.
 */
namespace CymeLix.NET.AI.Handler
{
    using System.IO;
    using CymeLix.NET.AI.Executer;
    using CymeLix.NET.AI.Handler.Context;
    using CymeLix.NET.NativeLayer;
    using CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.UIError;
    using CymeLix.NET.Utils;

    public class DownloadFileHander : Handler
    {
        #region Fields
        IDownloadFileHandlerContext _context;
        #endregion

        #region Constructors
        public DownloadFileHander()
        {

        }
        #endregion

        #region Methods
        public override void HandleRequest(IHandlerContext context)
        {
            _context = context as IDownloadFileHandlerContext;
            base.HandleRequest(context);
        }

        protected override bool CanHandle(IHandlerContext context)
        {
            // This runs before the checks so that the Directory.Exists test below succeeds for a
            // folder that did not exist yet; it does nothing when the folder is already there.
            Directory.CreateDirectory(_context.LocalFolderToSave);

            var result = _context != null
                && _context.HttpClientProxy != null
                && !_context.CancellationTokenSource.IsCancellationRequested
                && _context.RemoteFileURLs != null
                && _context.RemoteFileURLs.Count > 0
                && Directory.Exists(_context.LocalFolderToSave);

            if (!result)
                CreateErrorResult(_context);

            return result;
        }

        protected override void ProcessRequest(IHandlerContext context)
        {
            // It's now possible to add more than one model to the "WHLiteStyleGetUrls" field
            // So there may be multiple files in the collection.
            if (_context == null || _context.RemoteFileURLs == null || _context.RemoteFileURLs.Count < 1)
            {
                CreateErrorResult(_context);
                return;
            }

            _context.Step = ExecutionStep.Download;
            // Cancelling the token from now on aborts the current download through the shared
            // proxy; if the token is already cancelled, Register runs Cancel at once.
            _context.CancellationTokenSource.Token.Register(Cancel);

            // Download those images.
            foreach (var url in _context.RemoteFileURLs)
            {
                var Imageinfo = url;

                // The local name is the last segment of the URL, so a URL ending in
                // /out/result.png is saved as result.png in the folder.
                var filename = $"{Path.GetFileName(url)}";

                var fullname = Path.Combine(_context.LocalFolderToSave, filename);

                var result = _context.HttpClientProxy.DownloadSingleFile(Imageinfo, fullname, progressCallBack: _context.ProgressCallback);
                
                // Item1 of the returned tuple is the success flag; a failure records the remote
                // URL, and a success records the local path.
                if (!result.Item1)
                    _context.DownloadFailureList.Add(Imageinfo);
                else
                    _context.DownloadSuccessfulList.Add(fullname);
            }

            // Only a run where every download succeeds completes the step; with 3 URLs and 1
            // failure, the result is Failed with 2 saved paths and 1 failed URL.
            if (_context.DownloadFailureList.Count < 1)
                CreateStepCompletedResult(_context);
            else
                _context.Result = new ImageExecutionResult(ExecutionResultType.Failed, _context.Step, null, _context.DownloadSuccessfulList, _context.DownloadFailureList);
        }

        private void Cancel()
        {
            _context?.HttpClientProxy?.Cancel();
        }
        #endregion
    }
}
