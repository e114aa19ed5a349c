/*
 * Tests tasks that coordinate with other processes through ISimpleIpc, and the multicore worker
 * set. RecordingIpc keeps every broadcast message and lets a test raise MessageReceived with a
 * chosen sender id. RunToEnd adds one task to a new scheduler and waits for Completed before
 * disposing the scheduler. This way each task has finished before the test reads its counters or
 * the recorded messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.Framework.SmmBasics.Tests
{
    public class WorkerTaskTests
    {
        private sealed class RecordingIpc : ISimpleIpc
        {
            public readonly List<SimpleIpcMessage> Sent = new List<SimpleIpcMessage>();

            /// <summary>
            /// The sender id is fixed at 1, so a message injected with this id looks like one this
            /// process sent itself.
            /// </summary>
            public int SenderId { get { return 1; } }

            public event EventHandler<ISimpleIpcEventArgs> MessageReceived;

            public void Broadcast(SimpleIpcMessage message)
            {
                lock (Sent)
                {
                    Sent.Add(message);
                }
            }

            public void Receive(SimpleIpcMessage message, int senderId)
            {
                // The event is raised without a null check, so a task must have subscribed before
                // a message is injected.
                MessageReceived(this, new Args { Message = message, SenderId = senderId });
            }

            private sealed class Args : ISimpleIpcEventArgs
            {
                public SimpleIpcMessage Message { get; set; }

                public int SenderId { get; set; }
            }
        }

        private sealed class OneChunkMutexTask : MutexTask
        {
            public int Chunks;

            /// <summary>
            /// The start message is TaskMustRefresh and the end message is TaskFinished, as the
            /// recorded order below confirms.
            /// </summary>
            public OneChunkMutexTask(ISimpleIpc ipc, string name, bool broadcastEnd)
                : base(TaskPriority.Normal, ipc, SimpleIpcMessage.TaskMustRefresh, SimpleIpcMessage.TaskFinished, name, 200, broadcastEnd)
            {
            }

            protected override bool ProcessChunk()
            {
                Chunks++;
                // One chunk is the whole job, so Chunks shows whether the task ran at all.
                return false;
            }
        }

        private static void RunToEnd(Task task)
        {
            var done = new ManualResetEventSlim(false);
            task.Completed += (s, e) => done.Set();
            // Disposing the scheduler after the wait stops its threads from outliving the test.
            using (var scheduler = new TaskScheduler(null, "test"))
            {
                scheduler.Add(task);
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void MutexTask_RunsWithTheLockAndAnnouncesIt_ButNotWhileAnotherHoldsIt()
        {
            var ipc = new RecordingIpc();
            var name = Guid.NewGuid().ToString("N");
            var first = new OneChunkMutexTask(ipc, name, true);
            RunToEnd(first);
            Assert.Equal(1, first.Chunks);
            // With the lock gained, the task announces its start, runs its chunk and, because
            // broadcastEnd is true, announces its end.
            Assert.Equal(new[] { (int)SimpleIpcMessage.TaskMustRefresh, (int)SimpleIpcMessage.TaskFinished }, ipc.Sent.Select(m => (int)m));

            // The lock is given back at the end: a second task of the same name runs, and one
            // that may not announce its end stays silent about it.
            var second = new OneChunkMutexTask(ipc, name, false);
            RunToEnd(second);
            Assert.Equal(1, second.Chunks);
            // Only a start message was added, because broadcastEnd false suppresses the end
            // message.
            Assert.Equal(3, ipc.Sent.Count);

            // While the lock is held elsewhere the task ends unrun and announces nothing.
            using (var held = new Semaphore(1, 1, "Local\\SmmMutexTask." + name))
            {
                // WaitOne(0) confirms that this thread took the semaphore under the same name
                // without waiting, so the lock is now held elsewhere.
                Assert.True(held.WaitOne(0));
                var third = new OneChunkMutexTask(ipc, name, true);
                RunToEnd(third);
                Assert.Equal(0, third.Chunks);
                // The task is aborted instead of waiting for the lock, and it sends no start
                // message.
                Assert.True(third.IsAborted);
                Assert.Equal(3, ipc.Sent.Count);
                held.Release();
            }
        }

        [Fact]
        public void BlockingTask_HoldsForItsTime_AndEndsOnTheOtherProcesssMessage()
        {
            var ipc = new RecordingIpc();
            // The task blocks for 150 ms, and the false argument means it does not listen for a
            // stop message.
            var timed = new BlockingTask(TaskPriority.Blocking, ipc, SimpleIpcMessage.BlockScanningButIsWiteLocking, SimpleIpcMessage.StopBlockScanning, "b", 150, false);
            Assert.Equal(TimeSpan.FromMilliseconds(150), timed.RestTime);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            RunToEnd(timed);
            // The bound is 140 rather than 150 to allow for timer granularity.
            Assert.True(watch.ElapsedMilliseconds >= 140);
            // Once the wait is over, no rest time remains.
            Assert.Equal(TimeSpan.Zero, timed.RestTime);
            Assert.Equal(new[] { (int)SimpleIpcMessage.BlockScanningButIsWiteLocking, (int)SimpleIpcMessage.StopBlockScanning }, ipc.Sent.Select(m => (int)m));

            // At 60000 ms only a message can end this task within the test's timeouts, and true
            // makes it listen for one.
            var listening = new BlockingTask(TaskPriority.Lowest, ipc, SimpleIpcMessage.ResumeThumbnailExtraction, SimpleIpcMessage.KwikBlockThumbnailExtraction, "l", 60000, true);
            var done = new ManualResetEventSlim(false);
            var active = new ManualResetEventSlim(false);
            listening.Completed += (s, e) => done.Set();
            // Any state change means the task is running, so messages are injected only after
            // this.
            listening.StateChanged += (s, e) => active.Set();
            using (var scheduler = new TaskScheduler(null, "test"))
            {
                scheduler.Add(listening);
                Assert.True(active.Wait(TimeSpan.FromSeconds(10)));
                // The message carries this process's own sender id, so it is ignored and the task
                // keeps blocking.
                ipc.Receive(SimpleIpcMessage.ResumeThumbnailExtraction, ipc.SenderId);
                Assert.False(done.Wait(200));
                // The same message from sender 2 ends the block.
                ipc.Receive(SimpleIpcMessage.ResumeThumbnailExtraction, 2);
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            // The count is still the two messages of the timed task, so the listening task
            // broadcast nothing.
            Assert.Equal(2, ipc.Sent.Count);
        }

        /// <summary>
        /// Adds one item per Process call and returns false when its slice is used up. OnCompleted
        /// counts how often the worker's end is reported.
        /// </summary>
        private sealed class SummingWorker : MulticoreWorkerBase
        {
            private readonly IEnumerator<int> items;
            public int Sum;
            public int Completions;

            public SummingWorker(IEnumerable<int> items)
                : base(null)
            {
                this.items = items.GetEnumerator();
            }

            protected override bool Process()
            {
                if (!items.MoveNext())
                {
                    return false;
                }
                Sum += items.Current;
                return true;
            }

            protected override void OnCompleted()
            {
                Completions++;
            }
        }

        [Fact]
        public void MulticoreWorkerSet_SharesTheBatchAmongWorkers_AndEndsWhenAllEnded()
        {
            var items = Enumerable.Range(1, 100).ToList();
            // The factory builds one worker for each slice the set cuts from the batch.
            using (var set = new MulticoreWorkerSet<int>(null, true, slice => new SummingWorker(slice)))
            {
                // Reset starts the batch, and the loop polls IsRunning until it is false or the
                // deadline passes.
                set.Reset(items);
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (set.IsRunning && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(5);
                }
                Assert.False(set.IsRunning);
                var workers = set.Workers.OfType<SummingWorker>().ToList();
                // One worker per processor is expected, capped at the 100 items.
                Assert.Equal(Math.Min(Environment.ProcessorCount, 100), workers.Count);
                // 1 to 100 sums to 5050, so every item went to exactly one worker.
                Assert.Equal(5050, workers.Sum(w => w.Sum));
                Assert.All(workers, w => Assert.Equal(1, w.Completions));

                // Without multicore support the next batch has one worker.
                set.IsMulticoreSupport = false;
                set.Reset(items.Take(10));
                deadline = DateTime.UtcNow.AddSeconds(10);
                while (set.IsRunning && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(5);
                }
                // 1 to 10 sums to 55, all handled by the single worker of the new batch.
                Assert.Equal(55, set.Workers.OfType<SummingWorker>().Single().Sum);
            }
        }
    }
}
