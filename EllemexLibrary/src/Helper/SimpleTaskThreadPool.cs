using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Runs short named work items on background threads, and tells workers when the application
    /// is closing so that they stop waiting for the UI or the library thread.
    /// </summary>
    public static class SimpleTaskThreadPool
    {
        private static int isApplicationClosing;

        static SimpleTaskThreadPool()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => SetApplicationClosing();
            // Only a WPF application has an Application whose exit ends the work.
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework"))
            {
                HookApplicationExit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HookApplicationExit()
        {
            var application = Application.Current;
            if (application != null)
            {
                application.Dispatcher.ShutdownStarted += (s, e) => SetApplicationClosing();
            }
        }

        /// <summary>
        /// True once the application has begun to shut down.
        /// </summary>
        public static bool IsApplicationClosing
        {
            get { return Thread.VolatileRead(ref isApplicationClosing) != 0; }
        }

        private static void SetApplicationClosing()
        {
            Interlocked.Exchange(ref isApplicationClosing, 1);
        }

        public static void QueueUserWorkItem(Action action)
        {
            QueueUserWorkItem(null, action, false);
        }

        public static void QueueUserWorkItem(string name, Action action)
        {
            QueueUserWorkItem(name, action, false);
        }

        /// <summary>
        /// Queues the action; with ownThread it runs on a thread of its own, named after the item,
        /// for work that may block for long (such as releasing a remote device).
        /// </summary>
        public static void QueueUserWorkItem(string name, Action action, bool ownThread)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            WaitCallback run = state =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("SimpleTaskThreadPool: " + (name ?? "work item") + " failed: " + ex);
                }
            };
            if (ownThread)
            {
                new Thread(() => run(null)) { IsBackground = true, Name = name ?? "SimpleTaskThreadPool item" }.Start();
            }
            else
            {
                CustomThreadPool.QueueUserWorkItem(run, null);
            }
        }

        /// <summary>
        /// Waits until the dispatcher operation has run or was aborted, or the application closes.
        /// Returns true when the operation completed.
        /// </summary>
        public static bool WaitDispatchOperationOrAppClosing(DispatcherOperation operation)
        {
            if (operation == null)
            {
                return false;
            }
            while (!IsApplicationClosing)
            {
                var status = operation.Wait(TimeSpan.FromMilliseconds(100));
                if (status == DispatcherOperationStatus.Completed)
                {
                    return true;
                }
                if (status == DispatcherOperationStatus.Aborted)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
