/*
 * Runs a delegate elsewhere and makes the caller wait for it, either on a new background thread
 * that is joined or synchronously on a given Dispatcher. Exceptions from the delegate are caught
 * there and rethrown on the calling thread. The generic overloads return the result through a
 * captured local.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.Framework.Wpf
{
    internal static class Blocking
    {
        public static T Invoke<T>(Func<T> func)
        {
            var retVal = default(T);
            Invoke(() => retVal = func());
            return retVal;
        }

        public static T Invoke<T>(Func<T> func, Dispatcher d)
        {
            var retVal = default(T);
            Invoke(() => retVal = func(), d);
            return retVal;
        }

        public static void Invoke(Action act)
        {
            Exception exceptionInAsyncThread = null;
            // The thread is a background thread, so it does not keep the process alive; Join
            // blocks the caller until act returns or throws.
            var thread = new Thread(() =>
                {
                    try
                    {
                        act();
                    }
                    catch (Exception e)
                    {
                        exceptionInAsyncThread = e;
                    }
                }) { IsBackground = true };

            thread.Start();
            thread.Join();

            if (exceptionInAsyncThread != null)
            {
                throw exceptionInAsyncThread;
            }
        }

        public static void Invoke(Action act, Dispatcher d)
        {
            // A null dispatcher falls back to the thread-based overload.
            if (d == null)
            {
                Invoke(act);
                return;
            }

            Exception exceptionInAsyncThread = null;
            ThreadStart wrappedAct = () =>
            {
                try
                {
                    act();
                }
                catch (Exception e)
                {
                    exceptionInAsyncThread = e;
                }
            };
            // Dispatcher.Invoke returns only after wrappedAct has run on the dispatcher thread, so
            // any captured exception is already set by then.
            d.Invoke(wrappedAct);
            if (exceptionInAsyncThread != null)
            {
                throw exceptionInAsyncThread;
            }
        }
    }
}
