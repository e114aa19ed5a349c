/*
 * Holds the queue's worker on a blocking command, then queues a never-remove command with another
 * command behind it. It releases the worker and counts how often the never-remove command ran.
 */
using System;
using System.Threading;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The player's command queue drops superseded commands but runs a never-remove command once.
    /// </summary>
    public class ControllerCommandQueueTests
    {
        private class Queue : ControllerCommandQueue<object>
        {
            public Queue() : base(new object(), () => "test", "test", 10)
            {
            }
        }

        /// <summary>
        /// Signals Started when the worker reaches it, then waits up to ten seconds for Release;
        /// later commands pile up behind it meanwhile.
        /// </summary>
        private class Blocking : ControllerCommand<object>
        {
            public readonly ManualResetEvent Started = new ManualResetEvent(false);
            public readonly ManualResetEvent Release = new ManualResetEvent(false);

            public override void Execute(object controller)
            {
                Started.Set();
                Release.WaitOne(TimeSpan.FromSeconds(10));
            }
        }

        /// <summary>
        /// Counts its runs with Interlocked, because the worker thread increments the count while
        /// the test thread reads it.
        /// </summary>
        private class NeverRemove : ControllerCommand<object>
        {
            public int Runs;

            public override bool IsNeverRemove
            {
                get { return true; }
            }

            public override void Execute(object controller)
            {
                Interlocked.Increment(ref Runs);
            }
        }

        private class Other : ControllerCommand<object>
        {
            public override void Execute(object controller)
            {
            }
        }

        [Fact]
        public void NeverRemoveCommand_WithAnotherCommandQueuedAfterIt_RunsOnce()
        {
            var queue = new Queue();
            var blocking = new Blocking();
            var neverRemove = new NeverRemove();
            try
            {
                queue.Enqueue(blocking);
                // Waiting for Started makes sure the next two commands are queued while the worker
                // is busy.
                Assert.True(blocking.Started.WaitOne(TimeSpan.FromSeconds(10)));

                queue.Enqueue(neverRemove);
                queue.Enqueue(new Other());
                blocking.Release.Set();

                Assert.True(queue.WaitUntilEmpty(TimeSpan.FromSeconds(10)));
                // The short pause lets any second run that would follow the emptied queue show up
                // before the count is read.
                Thread.Sleep(200);
                Assert.Equal(1, neverRemove.Runs);
            }
            finally
            {
                // Release is set again and the queue stopped even on failure, so the worker thread
                // does not linger.
                blocking.Release.Set();
                queue.Stop();
            }
        }
    }
}
