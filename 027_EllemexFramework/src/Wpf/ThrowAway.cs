/*
 * Runs a delegate fire-and-forget, on a new background thread when no Dispatcher is given and
 * queued with BeginInvoke otherwise. The caller never waits, and any exception is written to trace
 * output and swallowed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace Ellemex.Framework.Wpf
{
    internal static class ThrowAway
    {
        public static void Invoke(Action act)
        {
            Invoke(act, null);
        }

        public static void Invoke(Action act, Dispatcher d)
        {
            ThreadStart wrappedAct = () =>
                {
                    try
                    {
                        act();
                    }
                    catch (Exception e)
                    {
                        // Don't let exceptions kill the process
                        Trace.TraceInformation(e.ToString());
                    }
                };

            if (d == null)
            {
                new Thread(wrappedAct) { IsBackground = true }.Start();
                return;
            }

            // BeginInvoke only queues the call and returns at once.
            d.BeginInvoke(wrappedAct);
        }
    }
}
