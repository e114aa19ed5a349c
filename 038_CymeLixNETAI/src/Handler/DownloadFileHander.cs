/*
 * Downloads every remote file URL in the context into a local folder as one step of a handler
 * chain. HandleRequest stores the context as IDownloadFileHandlerContext before the base Handler
 * flow runs, and CanHandle and ProcessRequest read that stored field rather than their parameter.
 * Successes and failures are written back to the context, and a single failed download turns the
 * step's result into an error.
 */
using System.IO;
using System.Collections.Generic;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.NativeLayer;
using CymeLix.NET.Http;
using CymeLix.NET.AI.Handler.Context;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.UIError;

namespace CymeLix.NET.AI.Handler
{
    public class DownloadFileHander : Handler
    {
        /// <summary>
        /// This override has no initializer, so it starts false, unlike the base property, which
        /// starts true.
        /// </summary>
        public override bool IsCancelAvailable { get; protected set; }

        private IDownloadFileHandlerContext _context;
        private IList<string> _downloadImages = new List<string>();
        private IList<string> _failedImages = new List<string>();
        
        public override void HandleRequest(IHandlerContext context)
        {
            // Must happen before base.HandleRequest, because that call runs CanHandle and
            // ProcessRequest, which read this field.
            _context = context as IDownloadFileHandlerContext;
            base.HandleRequest(context);
        }

        protected override bool CanHandle(IHandlerContext context)
        {
            bool canHandle = _context != null && _context.HttpClientProxy != null
                && !string.IsNullOrEmpty(_context.LocalFolderToSave) && _context.RemoteFileURLs.Count > 0;

            if (!canHandle)
            {
                CreateErrorResult(_context);
            }

            return canHandle;
        }

        protected override void ProcessRequest(IHandlerContext context)
        {
            _context.Step = ExecutionStep.Download;

            foreach (var row in _context.RemoteFileURLs)
            {
                string fileName = Path.GetFileName(row);
                string localPath = Path.Combine(_context.LocalFolderToSave, fileName);
                if (_context.HttpClientProxy.DownloadFile(row, localPath, _context.ProgressCallback))
                {
                    // Successes record the local path, while failures below record the remote URL.
                    _downloadImages.Add(localPath);
                }
                else
                {
                    _failedImages.Add(row);
                }
            }

            _context.DownloadSuccessfulList = _downloadImages;
            _context.DownloadFailureList = _failedImages;

            // Any failure fails the whole step; CreateErrorResult reports Canceled instead when
            // the token was cancelled.
            if (_context.DownloadFailureList.Count > 0)
            {
                CreateErrorResult(_context);
            }
            else
            {
                CreateStepCompletedResult(_context);
            }
        }

        private void Cancel()
        {
        }
    }
}
