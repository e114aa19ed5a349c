using System;
using System.Diagnostics;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Measures how long a block takes: <c>using (Profiler.CreateSample("name")) { ... }</c>
    /// writes the name and the elapsed time to the trace when the block ends.
    /// </summary>
    public static class Profiler
    {
        public static IDisposable CreateSample(string name)
        {
            return new Sample(name);
        }

        private sealed class Sample : IDisposable
        {
            private readonly string name;
            private readonly Stopwatch watch = Stopwatch.StartNew();

            public Sample(string name)
            {
                this.name = name;
            }

            public void Dispose()
            {
                if (watch.IsRunning)
                {
                    watch.Stop();
                    System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1} ms", name, watch.ElapsedMilliseconds), "Profiler");
                }
            }
        }
    }
}
