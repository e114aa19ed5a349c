/*
 * Runs a dedicated thread with its own WPF dispatcher loop so that derived classes can send work
 * to it. The constructor starts the thread, which queues a Send-priority callback that sets
 * workerThreadStarted and then enters Dispatcher.Run. The Dispatcher property waits for that
 * signal, so each Invoke, BeginInvoke and access check blocks until the loop is running.
 * Exceptions thrown by work sent through Invoke or BeginInvoke are logged and swallowed. Close
 * waits for startup, shuts the loop down and joins the thread, which raises Terminated just before
 * it ends.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace NorveBex.Util
{
    public class ThreadWithDispatcher
    {
        private Thread workerThread;

        /// <summary>
        /// Manual reset, so once the event is set every later wait returns at once.
        /// </summary>
        private EventWaitHandle workerThreadStarted = new EventWaitHandle(false,
            EventResetMode.ManualReset);


        /// <summary>
        /// The thread is already running before a derived constructor's body executes, and work can
        /// be queued as soon as this constructor returns.
        /// </summary>
        protected ThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority, bool isBackgroundThread)
        {
            workerThread = new Thread(WorkerThreadFunction);
            workerThread.Name = name;
            workerThread.SetApartmentState(state);
            workerThread.Priority = priority;
            workerThread.IsBackground = isBackgroundThread;
            workerThread.Start();
        }

        /// <summary>
        /// The catch covers a wait on an event that Close has just closed. After Close the field is
        /// null, so no wait happens.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get
            {
                try
                {
                    var e = workerThreadStarted;
                    e?.WaitOne();
                }
                catch (Exception exc)
                {
                    App.Logger.WriteLine(exc.Message);
                }

                return Dispatcher.FromThread(workerThread);
            }
        }

        public Thread Thread
        {
            get
            {
                return workerThread;
            }
        }

        /// <summary>
        /// Raised on the worker thread after its dispatcher loop has stopped.
        /// </summary>
        public event EventHandler<EventArgs> Terminated;
        public T Invoke<T>(Func<T> method)
        {
            return Invoke(DispatcherPriority.Normal, method);
        }

        public void Invoke(Action method)
        {
            Invoke(DispatcherPriority.Normal, method);
        }

        /// <summary>
        /// Runs method synchronously on the worker thread and returns its value. An exception
        /// inside method is logged and gives default(T), as does a null result, so a failure and a
        /// null result look the same to the caller.
        /// </summary>
        public T Invoke<T>(DispatcherPriority priority, Func<T> method)
        {
            Dispatcher dispatcher = Dispatcher;
            object retVal = null;
            if (dispatcher != null)
            {
                retVal = Dispatcher
                    .Invoke(priority, new Func<T>(() => CatchedMethod(method)));
            }

            if (retVal == null)
            {
                return default(T);
            }

            return (T)retVal;
        }

        public void Invoke(DispatcherPriority priority, Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            dispatcher?.Invoke(priority, new Action(() => CatchedAction(method)));
        }

        /// <summary>
        /// Queues method without waiting and returns the operation, or null when there is no
        /// dispatcher.
        /// </summary>
        public DispatcherOperation BeginInvoke(Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            return dispatcher?.BeginInvoke(new Action(() => CatchedAction(method)));
        }

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Action method)
        {
            Dispatcher dispatcher = Dispatcher;
            return dispatcher?.BeginInvoke(new Action(() => CatchedAction(method)), priority);
        }

        public void VerifyAccess()
        {
            Dispatcher dispatcher = Dispatcher;
            dispatcher?.VerifyAccess();
        }
        public bool CheckAccess()
        {
            Dispatcher dispatcher = Dispatcher;
            return (dispatcher != null) && dispatcher.CheckAccess();
        }

        /// <summary>
        /// Dispatcher.CurrentDispatcher creates this thread's dispatcher. The queued callback runs
        /// only once Dispatcher.Run processes the queue, so setting the event shows that the loop
        /// is live.
        /// </summary>
        private void WorkerThreadFunction()
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(new ThreadStart(() =>
            {
                if (workerThreadStarted != null)
                {
                    workerThreadStarted.Set();
                }
            }), DispatcherPriority.Send);

            Dispatcher.Run();
            if (Terminated != null)
            {
                Terminated(this, EventArgs.Empty);
            }
        }

        private void CatchedAction(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception exc)
            {
                App.Logger.WriteLine(exc.Message);
            }
        }
        private T CatchedMethod<T>(Func<T> method)
        {
            try
            {
                return method.Invoke();
            }
            catch (Exception exc)
            {
                App.Logger.WriteLine(exc.Message);
            }
            return default(T);
        }

        /// <summary>
        /// Waiting first makes sure the dispatcher exists before FromThread looks it up. Join
        /// returns only after the loop has stopped and Terminated has run. Closing and clearing the
        /// event makes later Dispatcher reads skip the wait.
        /// </summary>
        public void Close()
        {
            if (workerThreadStarted != null)
            {
                workerThreadStarted.WaitOne();
                workerThreadStarted.Close();
                workerThreadStarted = null;
            }

            if (workerThread != null)
            {
                Dispatcher dispatcher = Dispatcher.FromThread(workerThread);
                if (dispatcher != null)
                {
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
                    workerThread.Join();
                }
                workerThread = null;
            }
        }
    }
}
