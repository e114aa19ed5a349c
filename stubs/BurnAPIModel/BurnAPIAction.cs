// Stand-in for an action of the native burn engine: runs on a worker thread, reports to the
// BurnContext on its dispatcher, and ends with ActionSucceeded or ActionFailed.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public abstract class BurnAPIAction : IAction
    {
        protected readonly BurnContext Context;
        private volatile bool aborted;

        protected BurnAPIAction(BurnContext context)
        {
            Context = context;
        }

        public abstract ActionType ActionType { get; }

        protected bool IsAborted
        {
            get { return aborted; }
        }

        public bool Execute()
        {
            if (!OnContext(() => Context.ActionStarting(this)))
            {
                return false;
            }
            aborted = false;
            var thread = new Thread(Run) { IsBackground = true, Name = "BurnAPI " + ActionType };
            thread.Start();
            return true;
        }

        public void Abort()
        {
            aborted = true;
        }

        public void Dispose()
        {
            aborted = true;
        }

        private void Run()
        {
            BurnError result;
            string report = null;
            try
            {
                result = Perform();
            }
            catch (Exception e)
            {
                result = BurnError.WriteFailed;
                report = e.Message;
            }
            OnContext(() =>
            {
                if (result == BurnError.NoError)
                {
                    Context.ActionSucceeded(this);
                }
                else
                {
                    Context.LastError.FinalResult = result;
                    Context.LastError.FinalErrorReport = report ?? result.ToString();
                    Context.ActionFailed(this);
                }
                return true;
            });
        }

        /// <summary>
        /// Does the work on the worker thread; returns NoError on success.
        /// </summary>
        protected abstract BurnError Perform();

        protected T OnContext<T>(Func<T> call)
        {
            return Context.Dispatcher.CheckAccess() ? call() : (T)Context.Dispatcher.Invoke(call);
        }

        protected static string FolderOf(OpticalDevice device)
        {
            var recorder = device as BurnAPIDevice;
            if (recorder != null)
            {
                return recorder.Folder;
            }
            var image = device as BurnAPIImageRecorder;
            return image != null ? image.Folder : device.UniqueMountID;
        }

        internal static long FolderSize(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return 0;
            }
            return new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }
    }
}
