/*
 * Times one call of a delegate and, when the call ran longer than the allowed milliseconds, writes
 * a trace warning that names the message and the target's declaring type and method. Null
 * arguments turn the check off. The check runs in finally, so a slow call that throws is reported
 * too and its exception still propagates.
 */
using System;
using System.Diagnostics;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Runs a delegate and reports it when it took longer than its arguments allow.
    /// </summary>
    internal static class DelegateTimer
    {
        public static void Run(Delegate target, DelegateProfilerArguments arguments, Action call)
        {
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                call();
            }
            finally
            {
                watch.Stop();
                // A call lasting exactly MaxTimeInMilliseconds is not reported; only a longer one
                // is.
                if (arguments != null && watch.ElapsedMilliseconds > arguments.MaxTimeInMilliseconds)
                {
                    string text = string.Format("{0} {1}.{2} took {3} ms", arguments.Message,
                        target.Method.DeclaringType, target.Method.Name, watch.ElapsedMilliseconds);
                    System.Diagnostics.Trace.TraceWarning(text);
                    if (arguments.ShallShowAssertion)
                    {
                        // Debug.Fail only acts in builds with DEBUG defined, so other builds only
                        // write the trace warning.
                        Debug.Fail(text);
                    }
                }
            }
        }
    }
}
