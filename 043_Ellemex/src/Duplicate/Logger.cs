/*
 * Thin wrapper over System.Diagnostics.Trace. Output goes to the configured trace listeners, and
 * exceptions are written in full through ToString.
 */
using System;
using System.Diagnostics;

namespace Ellemex.Duplicate
{
    public class Logger
    {
        public void WriteLine(String str)
        {
            Trace.WriteLine(str);
        }

        public void WriteTrace(String format, params Object[] args)
        {
            Trace.TraceInformation(format, args);
        }

        public void WriteException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
