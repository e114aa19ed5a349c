using System;
using System.Threading;
using System.Windows.Threading;
using Ellemex.DuplicateManager;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// A subclass of <see cref="ThreadWithDispatcher"/> for foreground threads.
    /// </summary>
    public sealed class ForegroundThreadWithDispatcher : ThreadWithDispatcher, IDisposable
    {
        /// <summary>
        /// Constructs a new <see cref="ForegroundThreadWithDispatcher"/>.
        /// </summary>
        public ForegroundThreadWithDispatcher(String name, ApartmentState state)
            : base(name, state, ThreadPriority.Normal, false)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="ForegroundThreadWithDispatcher"/>.
        /// </summary>
        public ForegroundThreadWithDispatcher(String name, ApartmentState state, ThreadPriority priority)
            : base(name, state, priority, false)
        {
        }

        /// <summary>
        /// Free all managed resources in <see cref="IDisposable"/>.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }


    /// <summary>
    /// A subclass of <see cref="ThreadWithDispatcher"/> for background threads.
    /// </summary>
    public class BackgroundThreadWithDispatcher : ThreadWithDispatcher
    {
        /// <summary>
        /// Constructs a new <see cref="BackgroundThreadWithDispatcher"/>.
        /// </summary>
        public BackgroundThreadWithDispatcher(string name, ApartmentState state)
            : base(name, state, ThreadPriority.Normal, true)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="BackgroundThreadWithDispatcher"/>.
        /// </summary>
        public BackgroundThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority)
            : base(name, state, priority, true)
        {
        }
    }

    /// <summary>
    /// A wrapper around a thread with a WPF dispatcher.
    /// </summary>
    public class ThreadWithDispatcher
    {
        private Thread workerThread;
        private EventWaitHandle workerThreadStarted = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Constructs a new <see cref="ThreadWithDispatcher"/>.
        /// </summary>
        protected ThreadWithDispatcher(String name, ApartmentState state, ThreadPriority priority, bool isBackgroundThread)
        {
            this.workerThread = new Thread(WorkerThreadFunction)
            {
                Name = name,
            };
            this.workerThread.SetApartmentState(state);
            this.workerThread.Priority = priority;
            this.workerThread.IsBackground = isBackgroundThread;
            this.workerThread.Start();
        }

        /// <summary>
        /// A reference to the <see cref="Dispatcher"/> for this thread.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                // Copy the field first: Close may null it concurrently, and a local keeps the null
                // check and the wait on the same handle.
                var e = this.workerThreadStarted;
                if (e != null)
                {
                    try
                    {
                        // Blocks until the worker's dispatcher has run its first queued item, so
                        // FromThread below never sees a thread whose dispatcher isn't created yet.
                        e.WaitOne();
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.Trace(exception);
                    }
                }

                // Returns null once the thread has exited or Close has nulled the thread, which is
                // why every caller checks for null.
                return Dispatcher.FromThread(this.workerThread);
            }
        }

        /// <summary>
        /// The thread hosting the dispatcher.
        /// </summary>
        public Thread Thread
        {
            get { return this.workerThread; }
        }

        /// <summary>
        /// Raised when the host thread has been terminated.
        /// </summary>
        public event EventHandler<EventArgs> Terminated;

        /// <summary>
        /// Synchronously invokes method on the host thread.
        /// </summary>
        public T Invoke<T>(Func<T> method)
        {
            return this.Invoke<T>(DispatcherPriority.Normal, method);
        }

        /// <summary>
        /// Synchronously invokes method on the host thread.
        /// </summary>
        public void Invoke(Action method)
        {
            this.Invoke(DispatcherPriority.Normal, method);
        }

        /// <summary>
        /// Synchronously invokes method on the host thread.
        /// </summary>
        public T Invoke<T>(DispatcherPriority priority, Func<T> method)
        {
            var dispatcher = this.Dispatcher;
            object returnObject = null;
            if (dispatcher != null)
            {
                // The delegate goes through CatchedMethod, so an exception on the host thread is
                // traced and the caller gets default(T) instead of the exception.
                returnObject = dispatcher.Invoke(priority, new Func<T>(() => this.CatchedMethod(method)));
            }

            // A null from a reference type, a failed call or a missing dispatcher all end up as
            // default(T).
            if (returnObject == null)
            {
                return default(T);
            }

            return (T)returnObject;
        }

        /// <summary>
        /// Synchronously invokes method on the host thread.
        /// </summary>
        public void Invoke(DispatcherPriority priority, Action method)
        {
            var dispatcher = this.Dispatcher;
            if (dispatcher != null)
            {
                // With no dispatcher the action is silently skipped and nothing runs.
                dispatcher.Invoke(priority, new Action(() => this.CatchedAction(method)));
            }
        }

        /// <summary>
        /// Asynchronously invokes method on the host thread.
        /// </summary>
        public DispatcherOperation BeginInvoke(Action method)
        {
            var dispatcher = this.Dispatcher;
            if (dispatcher != null)
            {
                // Returns null if the dispatcher is gone; callers must not assume a
                // DispatcherOperation comes back.
                return dispatcher.BeginInvoke(new Action(() => this.CatchedAction(method)), null);
            }

            return null;
        }

        /// <summary>
        /// Asynchronously invokes method on the host thread.
        /// </summary>
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Action method)
        {
            var dispatcher = this.Dispatcher;
            if (dispatcher != null)
            {
                return dispatcher.BeginInvoke(new Action(() => this.CatchedAction(method)), priority, null);
            }

            return null;
        }

        /// <summary>
        /// This method throws an exception if the calling thread does not match the callers thread.
        /// </summary>
        public void VerifyAccess()
        {
            var dispatcher = this.Dispatcher;

            dispatcher?.VerifyAccess();
        }

        /// <summary>
        /// Returns whether the caller thread is the dispatcher's thread.
        /// </summary>
        public bool CheckAccess()
        {
            Dispatcher dispatcher = this.Dispatcher;
            return dispatcher != null && dispatcher.CheckAccess();
        }

        private void WorkerThreadFunction()
        {
            // Reading CurrentDispatcher on this thread is what creates its dispatcher; this has to
            // happen before the start event is set.
            var dispatcher = Dispatcher.CurrentDispatcher;

            // Scheduel a delegate to set the start event.
            dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                if (this.workerThreadStarted != null)
                {
                    // Set at Send priority from inside the loop, so waiters are released only once
                    // Dispatcher.Run is actually pumping.
                    this.workerThreadStarted.Set();
                }
            }), DispatcherPriority.Send);

            // Run dispatcher dispatch loop.
            Dispatcher.Run();

            // Now we are shutting down...
            if (this.Terminated != null)
            {
                // Runs on the worker thread after the loop exits; handlers must not expect the
                // dispatcher to process anything now.
                this.Terminated(this, EventArgs.Empty);
            }
        }

        private void CatchedAction(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        private T CatchedMethod<T>(Func<T> method)
        {
            try
            {
                return method();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }

            return default(T);
        }

        /// <summary>
        /// Free resources and join host thread.
        /// </summary>
        public void Close()
        {
            // The wait comes first because shutting down before the dispatcher exists would leave
            // FromThread null and the thread would keep running.
            var tmpWorkerThreadStarted = this.workerThreadStarted;
            if (tmpWorkerThreadStarted != null)
            {
                // Wait for the event to ensure the thread has set up the Dispatcher.
                tmpWorkerThreadStarted.WaitOne();
                tmpWorkerThreadStarted.Close();
                // With the event nulled, later calls to the Dispatcher getter skip the wait
                // instead of touching a closed handle.
                this.workerThreadStarted = null;
            }

            var tmpWorkerThread = this.workerThread;
            if (tmpWorkerThread != null)
            {
                var dispatcher = Dispatcher.FromThread(tmpWorkerThread);
                if (dispatcher != null)
                {
                    // Shutdown is queued at Normal priority, so work already queued at higher
                    // priority runs first; Join then blocks until Terminated has fired.
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
                    tmpWorkerThread.Join();
                }

                this.workerThread = null;
            }
        }
    }
}
