/*
 * Uploads local files into existing File entries, one at a time. Each call is keyed by its local
 * path, and ExecuteCall sends the next one once nothing is executing, attaching a progress
 * handler. The callback, posted to the dispatcher, removes the finished call, starts the next one
 * and raises FileUploaded. That event is skipped for cancelled calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Threading;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class UploadManager : TransferManager
    {
        /// <summary>
        /// Maps a given MIME type to the one sent; a type without an entry is sent unchanged.
        /// </summary>
        private IDictionary<string, string> mimeTypeMap = new Dictionary<string, string>() { };

        public UploadManager(Dispatcher dispatcher) : base(dispatcher)
        {
        }

        public event EventHandler<FileUploadedEventArgs> FileUploaded;

        /// <summary>
        /// A local path that is already queued or uploading is ignored. The transfer flag turns on
        /// only when this file starts a new batch, and ExecuteCall runs directly rather than being
        /// posted.
        /// </summary>
        public void UploadFile(File file, string local, string mimeType)
        {
            if (!this.Exists(local))
            {
                if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                {
                    this.IsTransfering = true;
                }

                UploadFileCall uploadFileCall = new UploadFileCall(file, local, this.mimeTypeMap.ContainsKey(mimeType) ? this.mimeTypeMap[mimeType] : mimeType, 0);
                uploadFileCall.Callback = this.CallBack;
                this.Queue.Enqueue(uploadFileCall);
                this.ExecuteCall();
            }
        }

        /// <summary>
        /// Matches on the local path only, so one path cannot be queued twice, even for different
        /// File entries.
        /// </summary>
        public bool Exists(string local)
        {
            return this.Queue.Union(this.ExecutingCalls).OfType<UploadFileCall>().FirstOrDefault(call => call.Path == local) != null;
        }

        /// <summary>
        /// Finds the call by File reference, not by path. A cancelled call is still sent or keeps
        /// running; only its FileUploaded is suppressed.
        /// </summary>
        public void Cancel(File file)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                UploadFileCall uploadFileCall = this.Queue.Union(this.ExecutingCalls).OfType<UploadFileCall>().FirstOrDefault(call => call.File == file);
                if (uploadFileCall != null)
                {
                    uploadFileCall.IsCanceled = true;
                }
            }));
        }

        private void CallBack(CloudCall call)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudCall cloudCall = this.ExecutingCalls.FirstOrDefault(executingCall => executingCall == call);
                if (cloudCall != null)
                {
                    this.ExecutingCalls.Remove(cloudCall);
                    UploadFileCall uploadFileCall = cloudCall as UploadFileCall;
                    if (uploadFileCall != null)
                    {
                        uploadFileCall.ProgressChanged -= this.UploadFileCall_ProgressChanged;
                        // The next upload starts before the FileUploaded handlers for this one
                        // run.
                        this.ExecuteCall();
                        this.OnFileUploaded(uploadFileCall);
                    }
                }

                // Runs even for an untracked result, so the queue keeps moving.
                if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                {
                    this.IsTransfering = false;
                }
                else
                {
                    this.ExecuteCall();
                }
            }));
        }

        private void ExecuteCall()
        {
            // At most one upload runs at a time; while one is executing, this sends nothing.
            while (this.ExecutingCalls.Count < 1 && this.Queue.Count > 0)
            {
                CloudCall call = this.Queue.Dequeue();

                UploadFileCall uploadFileCall = call as UploadFileCall;
                if (uploadFileCall != null)
                {
                    uploadFileCall.ProgressChanged += this.UploadFileCall_ProgressChanged;
                }

                this.ExecutingCalls.Add(call);
                CallManager.Instance.RequestCall(call, true);
            }
        }

        /// <summary>
        /// RemainedCount counts non-cancelled uploads, queued or running: one running and two
        /// queued give 3.
        /// </summary>
        private void UploadFileCall_ProgressChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var exeCall = this.ExecutingCalls.FirstOrDefault() as UploadFileCall;
                if (exeCall != null)
                {
                    ProgressChangedEventArgs progressChangedEventArgs = new ProgressChangedEventArgs(
                        exeCall.File,
                        exeCall.UploadedSize,
                        exeCall.FileLength)
                    {
                        RemainedCount = this.Queue.Union(this.ExecutingCalls).OfType<UploadFileCall>().Count(item => !item.IsCanceled),
                    };
                    this.OnProgressChanged(progressChangedEventArgs);
                }
            }));
        }


        /// <summary>
        /// The error flag is set for any result other than Ok or Created, and the size reported is
        /// the uploaded size.
        /// </summary>
        private void OnFileUploaded(UploadFileCall call)
        {
            if (!call.IsCanceled)
            {
                var filesUploadedEvent = this.FileUploaded;
                if (filesUploadedEvent != null)
                {
                    call.File.Size = call.UploadedSize;
                    filesUploadedEvent(
                        this,
                        new FileUploadedEventArgs(call.Path, call.File, !(call.Result == CallResult.Ok || call.Result == CallResult.Created)));
                }
            }
        }
    }
}
