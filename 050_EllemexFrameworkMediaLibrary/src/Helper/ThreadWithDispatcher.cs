using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// Base class for WorkerThread. Do not construct this class directly
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification="Close is more appropriate here.")]
    public class ThreadWithDispatcher
    {
        #region Members
        /// <summary>
        /// Thread object
        /// </summary>
        private Thread workerThread;
        /// <summary>
        /// Synchronization object to signal that the thread is started and has created a dispatcher
        /// </summary>
        private EventWaitHandle workerThreadStarted = new EventWaitHandle(false, EventResetMode.ManualReset); 
        #endregion

        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <param name="priority"></param>
        /// <param name="isBackgroundThread"></param>
        protected ThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority, bool isBackgroundThread)
        {
            // The thread starts at once, so the dispatcher may not exist yet when the constructor
            // returns; callers reach it only through the Dispatcher property, which waits for the
            // start signal.
            workerThread = new Thread(WorkerThreadFunction);
            workerThread.Name = name;
            workerThread.SetApartmentState(state);
            workerThread.Priority = priority;
            workerThread.IsBackground = isBackgroundThread;
            // SetApartmentState must be called before Start; after Start it throws.
            workerThread.Start();
        }
        #endregion

        #region Access
        /// <summary>
        /// Dispatcher which is started on the Thread
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Dispatcher Dispatcher
        {
            get
            {
                // The field is copied to a local first because Close sets it to null; after Close
                // the wait is skipped and the lookup below returns null once the thread has been
                // cleared.
                EventWaitHandle wt = this.workerThreadStarted;
                if (wt != null)
                {
                    try
                    {
                        // Wait for signal: The Thread has been started. Dispatcher has been created.
                        wt.WaitOne();
                    }
                    catch (Exception ex)
                    {
                        // A failed wait (for example on a handle closed by Close) is logged, and
                        // the lookup still runs, so it may return null.
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
                // Returns null if the thread has not created a dispatcher or has already been shut
                // down.
                return Dispatcher.FromThread(workerThread);
            }
        }
        
        /// <summary>
        /// Worker thread object
        /// </summary>
        public Thread Thread { get { return this.workerThread; } }
        
        #endregion

        #region Event
        /// <summary>
        /// Thread has terminated event
        /// </summary>
        public event EventHandler<EventArgs> Terminated;
        #endregion

        #region Methods

        /// <summary> 
        /// Execute in background, just as with Dispatcher.Invoke 
        /// </summary> 
        public T Invoke<T>(Func<T> method)
        {
            return Invoke<T>(DispatcherPriority.Normal, method);
        }

        /// <summary> 
        /// Execute in background, just as with Dispatcher.Invoke 
        /// </summary> 
        public void Invoke(Action method)
        {
            this.Invoke(DispatcherPriority.Normal, method);
        }

        /// <summary> 
        /// Execute in background, just as with Dispatcher.Invoke 
        /// </summary> 
        public T Invoke<T>(DispatcherPriority priority, Func<T> method)
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                // Exceptions from the method are caught and logged on the worker thread, so a
                // failure reaches the caller as default(T), not as an exception.
                object returnValue = dispatcher.Invoke(priority, new Func<T>(() => this.CatchedMethod<T>(method)));
                // A null result from a reference-typed method falls through to default(T), which
                // is also null.
                if (returnValue != null)
                    return (T)returnValue;
            }
            else
            {
                // We may not yet have started or finished the thread
                return default(T);
            }
            return default(T);
        }

        /// <summary> 
        /// Execute in background, just as with Dispatcher.Invoke 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Invoke(DispatcherPriority priority, Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                // Runs synchronously; exceptions are logged on the worker thread and never reach
                // the caller. With no dispatcher the call is silently dropped.
                dispatcher.Invoke(priority, new Action(() => this.CatchedAction(method)));
            }
        }

        /// <summary>
        /// Execute in background, just as with Dispatcher.BeginInvoke 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DispatcherOperation BeginInvoke(Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                // Returns at once; a null return means the action was not queued.
                return dispatcher.BeginInvoke(new Action(() => CatchedAction(method)), null);
            }
            else
            {
                // We may not yet have started or finished the thread and the dispatcher
                // We return null which allows no connection
                return null;
            }
        }

        /// <summary>
        /// Execute in background, just as with Dispatcher.BeginInvoke 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                return dispatcher.BeginInvoke(new Action(() => CatchedAction(method)), priority, null);
            }
            else
            {
                // We may not yet have started or finished the thread and the dispatcher
                // We return null which allows no connection
                return null;
            }
        }

        /// <summary>
        /// Throws an InvalidOperationException if the calling thread does not have access to this Dispatcher.
        /// </summary>
        public void VerifyAccess()
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                // With no dispatcher this does nothing, so it never throws in that case.
                dispatcher.VerifyAccess();
            }
        }

        /// <summary>
        /// Returns a value indicating whether the calling thread has access to this Dispatcher.
        /// </summary>
        /// <returns>true if the calling thread has access to this; otherwise false. </returns>
        public bool CheckAccess()
        {
            Dispatcher dispatcher = Dispatcher;
            if (dispatcher != null)
            {
                return dispatcher.CheckAccess();
            }
            // With no dispatcher, no thread counts as having access.
            return false;
        }
        #endregion

        #region Implementation of ThreadWithDispatcher
        /// <summary>
        /// Main function of thread which starts the dispatcher and pumps messages
        /// </summary>
        private void WorkerThreadFunction()
        {
            // Inform engine that we are up and running - ASAP
            Dispatcher.CurrentDispatcher.BeginInvoke((ThreadStart)delegate
            {
                // Posted at Send priority, this runs as soon as Dispatcher.Run starts pumping, so
                // the signal means the dispatcher exists and is processing work.
                if (this.workerThreadStarted != null)
                {
                    this.workerThreadStarted.Set();
                }
            }, DispatcherPriority.Send);
            
            // Start the message pump
            Dispatcher.Run();

            // Inform human controller that we are down
            if (Terminated != null)
            {
                // Raised on the worker thread after the pump stops; handlers added after shutdown
                // are never called.
                Terminated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Wrap all functions called over dispatcher in exception handling.
        /// </summary>
        /// <param name="action"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CatchedAction(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Wrap all functions called over dispatcher in exception handling.
        /// </summary>
        /// <param name="method"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private T CatchedMethod<T>(Func<T> method)
        {
            try
            {
                return method.Invoke();
            }
            catch (Exception e)
            {
                // Failures are logged and turned into default(T), so callers cannot tell a failure
                // from a real default result.
                MHStackTrace.Instance.Trace(e);
            }
            return default(T);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Disposes all managed and unmanaged resources
        /// </summary>
        public void Close()
        {
            // Waiting first ensures the dispatcher exists before shutdown is requested; otherwise
            // FromThread could return null and the thread would never be stopped.
            if (this.workerThreadStarted != null)
            {
                // Wait for signal: The Thread has been started. Dispatcher has been created.
                workerThreadStarted.WaitOne();

                // Don't need anymore
                workerThreadStarted.Close();
                // Cleared so that later Dispatcher reads skip the wait on a closed handle.
                workerThreadStarted = null;
            }

            Thread thread = workerThread;
            if (thread != null)
            {
                Dispatcher dispatcher = Dispatcher.FromThread(thread);
                if (dispatcher != null)
                {
                    // destroys Thread and dispatcher
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);

                    // Await shutdown of thread before continuing with destruction
                    thread.Join();
                }
                // After Close every Invoke returns default and BeginInvoke returns null.
                workerThread = null;
            }
        }
        #endregion
    }
}
