using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// Unblocking alternative for Invoke calls
    /// </summary>
    public static class NonBlocking
    {
        /// <summary>
        /// Without a dispatcher the work runs on a background thread while the caller keeps pumping
        /// messages.
        /// </summary>
        public static T Invoke<T>(Func<T> func)
        {
            return Invoke(func, null);
        }

        public static T Invoke<T>(Func<T> func, Dispatcher d)
        {
            var retVal = default(T);
            Invoke(() => retVal = func(), d);
            return retVal;
        }

        public static void Invoke(Action act)
        {
            Invoke(act, null);
        }

        /// <summary>
        /// Waits for the action by running a nested message pump, so a UI caller stays responsive
        /// while it waits.
        /// </summary>
        public static void Invoke(Action act, Dispatcher d)
        {
            // Under the covers, we're creating a DispatcherFrame, which is a nested
            // message pump. The message pump is being used to silently wait (and process messages)
            // without returning from the method call.
            DispatcherFrame dispatcherFrame = new DispatcherFrame();
            Exception exceptionInAsyncThread = null;
            ThreadStart wrappedAct = () =>
                {
                    try
                    {
                        act();
                    }
                    catch (Exception e)
                    {
                        // Kept so the exception surfaces on the calling thread after the nested
                        // pump exits.
                        exceptionInAsyncThread = e;
                    }
                    finally
                    {
                        // this action should run on the outer pump, exit the inner (nested) pump
                        dispatcherFrame.Continue = false;
                    }
                };
            if (d != null)
            {
                // Queued asynchronously; a synchronous Invoke onto the caller's own dispatcher
                // would run before the frame is pushed.
                d.BeginInvoke(wrappedAct);
            }
            else
            {
                new Thread(wrappedAct) { IsBackground = true }.Start();
            }

            //
            // This will return when somebody calls DispatcherFrame.Continue = false to exit the dispatch loop. 
            // Meaning, no one is pumping messages. In that case we will actually pump messages until the 
            // dispatcher loop really exits.            
            //
            try
            {
                // Blocks here until the wrapped action sets Continue to false; if the dispatcher
                // is shutting down, PushFrame can throw, and that is only traced.
                Dispatcher.PushFrame(dispatcherFrame);
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.Message);
            }

            if (exceptionInAsyncThread != null)
            {
                // Rethrown after the frame exits; the original stack trace is reset.
                throw exceptionInAsyncThread;
            }
        }

    }
}
