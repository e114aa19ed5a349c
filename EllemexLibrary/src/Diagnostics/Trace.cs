using System;
using System.Diagnostics;

namespace Ellemex.Library.Diagnostics
{
    /// <summary>
    /// Start-up and life-cycle marks: each mark is written to the trace listeners with the time
    /// elapsed since the first mark of the process.
    /// </summary>
    public static class Trace
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static void SetMark(string mark)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("[{0,8} ms] {1}", clock.ElapsedMilliseconds, mark), "Mark");
        }

        public static void Assert(bool condition)
        {
            System.Diagnostics.Trace.Assert(condition);
        }

        public static void Assert(bool condition, string message)
        {
            System.Diagnostics.Trace.Assert(condition, message);
        }
    }
}
