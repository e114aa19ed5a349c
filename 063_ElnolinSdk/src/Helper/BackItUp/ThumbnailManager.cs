/*
 * Downloads thumbnails with up to five calls running at once and hands each image to the action
 * given with its request. Requests are matched by thumbnail URI. The callback, posted to the
 * dispatcher, removes the finished call, delivers its image unless the call was cancelled, and
 * starts more queued calls. Revocation, the main window closing and closing with auto-run each
 * cancel every queued and running call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class ThumbnailManager
    {
        /// <summary>
        /// Cap on calls running at once; ExecuteCall fills up to this many.
        /// </summary>
        private const int ThreadCount = 5;
        private Dispatcher dispatcher;
        private Queue<CloudCall> queue = new Queue<CloudCall>();
        private IList<CloudCall> executingCalls = new List<CloudCall>();

        public ThumbnailManager(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            CallManager.Instance.Revoked += CallManager_Revoked;
            Application.Current.MainWindow.Closing += this.MainWindow_Closing;

            var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
            mainViewModel.ClosingWithAutoRun += mainViewModel_ClosingWithAutoRun;
        }

        /// <summary>
        /// Posts the whole batch to the dispatcher, then requests one thumbnail per file in the
        /// dictionary's enumeration order.
        /// </summary>
        public void DownloadThumbnails(IDictionary<File, System.Action<BitmapImage>> files)
        {
            this.dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var fileKeyValuePair in files)
                {
                    this.DownloadThumbnail(fileKeyValuePair.Key, fileKeyValuePair.Value);
                }
            }));
        }

        public void DownloadThumbnail(File file, System.Action<BitmapImage> action)
        {
            // A second request for a URI that is already queued or running, and not cancelled, is
            // dropped, and its action never receives an image.
            CloudCall call = this.queue.Union(this.executingCalls).FirstOrDefault(cal => !cal.IsCanceled && cal.GetUri() == file.Thumbnail);
            if (call == null)
            {
                // The action travels in Data and is read back in Callback.
                call = new GetThumbnailCall(file.Thumbnail);
                call.Data = action;
                call.Callback = this.Callback;

                this.queue.Enqueue(call);
                this.ExecuteCall();
            }
        }

        /// <summary>
        /// Marks the first non-cancelled call for this URI: a queued call is dropped when it is
        /// dequeued, and a running call's image is not delivered.
        /// </summary>
        public void CancelDownload(File file)
        {
            CloudCall call = this.queue.Union(this.executingCalls).FirstOrDefault(cal => !cal.IsCanceled && cal.GetUri() == file.Thumbnail);
            if (call != null)
            {
                call.IsCanceled = true;
            }
        }

        private void Callback(CloudCall call)
        {
            this.dispatcher.BeginInvoke(new Action(() =>
            {
                // A result for an untracked call is ignored, but queued calls are still started.
                CloudCall cal = this.executingCalls.FirstOrDefault(cloudCall => cloudCall == call);
                if (cal != null)
                {
                    this.executingCalls.Remove(cal);
                    if (!cal.IsCanceled)
                    {
                        GetThumbnailCall getThumbnailCall = cal as GetThumbnailCall;
                        Action<BitmapImage> ac = cal.Data as Action<BitmapImage>;
                        if (ac != null && getThumbnailCall != null)
                        {
                            ac(getThumbnailCall.Image);
                        }
                    }
                }

                this.ExecuteCall();
            }));
        }

        private void ExecuteCall()
        {
            // Cancelled calls are dequeued and dropped without being sent, so their actions never
            // run.
            while (this.queue.Count > 0 && this.executingCalls.Count < ThreadCount)
            {
                CloudCall call = this.queue.Dequeue();
                if (!call.IsCanceled)
                {
                    this.executingCalls.Add(call);
                    CallManager.Instance.RequestCall(call, true);
                }
            }
        }

        /// <summary>
        /// Only marks the calls; ExecuteCall and Callback drop them later.
        /// </summary>
        private void Cancel()
        {
            this.dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (CloudCall call in this.queue.Union(this.executingCalls))
                {
                    call.IsCanceled = true;
                }
            }));
        }

        private void CallManager_Revoked(object sender, EventArgs e)
        {
            this.Cancel();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // An earlier handler has already stopped the close, so downloads continue.
            if (e.Cancel)
            {
                return;
            }

            this.Cancel();
        }

        private void mainViewModel_ClosingWithAutoRun(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            this.Cancel();
        }
    }
}
