/*
 * Times code blocks and writes a trace warning only for blocks that run longer than a set number
 * of milliseconds. CreateSample starts a stopwatch inside a new Sample. Disposing the sample stops
 * the watch and compares the elapsed time with the owner's threshold, reporting the owner's name
 * in the warning.
 */
using System;
using System.Diagnostics;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Measures blocks like <see cref="Profiler"/>, but reports only those that take longer than
    /// the threshold: <c>using (prof.CreateSample()) { ... }</c>.
    /// </summary>
    public class ThresholdProfiler
    {
        private readonly string name;
        private readonly int thresholdInMilliseconds;

        public ThresholdProfiler(string name, int thresholdInMilliseconds)
        {
            this.name = name;
            this.thresholdInMilliseconds = thresholdInMilliseconds;
        }

        public IDisposable CreateSample()
        {
            return new Sample(this);
        }

        private sealed class Sample : IDisposable
        {
            private readonly ThresholdProfiler owner;
            /// <summary>
            /// The watch starts when the sample is created, so the time measured runs from
            /// CreateSample to Dispose.
            /// </summary>
            private readonly Stopwatch watch = Stopwatch.StartNew();

            public Sample(ThresholdProfiler owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                // Once the watch is stopped this check fails, so a second Dispose does nothing and
                // a block is reported at most once.
                if (watch.IsRunning)
                {
                    watch.Stop();
                    // The comparison is strictly greater: with a threshold of 100, a block of 100
                    // ms is not reported and a block of 101 ms is.
                    if (watch.ElapsedMilliseconds > owner.thresholdInMilliseconds)
                    {
                        System.Diagnostics.Trace.TraceWarning("{0}: {1} ms (threshold {2} ms)", owner.name, watch.ElapsedMilliseconds, owner.thresholdInMilliseconds);
                    }
                }
            }
        }
    }
}
