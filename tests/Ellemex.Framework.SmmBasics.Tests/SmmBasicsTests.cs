/*
 * Tests the chunked TaskScheduler, property key equality and the named multi-reader single-writer
 * lock. CountingTask logs its name once per chunk and can block in ProcessChunk on a gate. This
 * lets a test hold the scheduler on one task while it queues others, which fixes the order that is
 * observed. The scheduler tests wait on events with timeouts instead of sleeping. The shared lists
 * are locked because chunks and events run on a thread other than the test's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Xunit;
using Task = Ellemex.Framework.SmmBasics.Task;

namespace Ellemex.Framework.SmmBasics.Tests
{
    public class SmmBasicsTests
    {
        /// <summary>
        /// ProcessChunk returns true while chunks remain. With chunks 2 it is called twice, and
        /// with 1 it is called once.
        /// </summary>
        private sealed class CountingTask : Task
        {
            private readonly List<string> log;
            private readonly ManualResetEventSlim gate;
            private int chunks;

            public CountingTask(string name, TaskPriority priority, int chunks, List<string> log, ManualResetEventSlim gate = null)
                : base(priority)
            {
                Name = name;
                this.chunks = chunks;
                this.log = log;
                this.gate = gate;
            }

            public string Name { get; private set; }

            protected override bool ProcessChunk()
            {
                if (gate != null)
                {
                    // The gate blocks the chunk until it is set. A ManualResetEventSlim stays set,
                    // so later chunks pass straight through.
                    gate.Wait();
                }
                lock (log)
                {
                    log.Add(Name);
                }
                // The decrement happens first: with chunks 2, the first call leaves 1 and returns
                // true, and the second leaves 0 and returns false, which ends the task.
                return --chunks > 0;
            }
        }

        [Fact]
        public void TaskScheduler_RunsHigherPriorityFirst_AndReportsStatesAndCompletion()
        {
            var log = new List<string>();
            var states = new List<TaskSate>();
            var gate = new ManualResetEventSlim(false);
            var scheduler = new TaskScheduler(null, "test");
            var first = new CountingTask("low", TaskPriority.Low, 2, log, gate);
            var started = new ManualResetEventSlim(false);
            // Each state is recorded, and the first change releases the test's wait below.
            first.StateChanged += (s, e) => { lock (states) { states.Add(e.TaskState); } started.Set(); };
            // Three completions are expected: low, normal and highest.
            var completed = new CountdownEvent(3);
            var completedTasks = new List<Task>();
            scheduler.TaskCompleted += (s, e) => { lock (completedTasks) { completedTasks.Add(e.Task); } completed.Signal(); };

            scheduler.Add(first);
            // Once this wait succeeds, low is inside its first chunk, blocked on the gate, before
            // the other tasks are queued.
            Assert.True(started.Wait(TimeSpan.FromSeconds(10)));
            // While "low" waits in its first chunk, two tasks of higher priority arrive; they run
            // before the second chunk of "low".
            scheduler.Add(new CountingTask("normal", TaskPriority.Normal, 1, log));
            scheduler.Add(new CountingTask("highest", TaskPriority.Highest, 1, log));
            // Opening the gate lets low finish its first chunk. The scheduler then picks the
            // waiting task with the highest priority.
            gate.Set();

            Assert.True(completed.Wait(TimeSpan.FromSeconds(10)));
            // low yields after its first chunk to highest and then normal, and finishes its second
            // chunk last.
            Assert.Equal(new[] { "low", "highest", "normal", "low" }, log);
            // Each of low's two runs is bracketed by Active and then Inactive.
            Assert.Equal(new[] { TaskSate.Active, TaskSate.Inactive, TaskSate.Active, TaskSate.Inactive }.Select(x => (int)x), states.Select(x => (int)x));
            Assert.True(first.IsCompleted);
            Assert.False(first.IsAborted);
            Assert.Equal(0, scheduler.Count);
            // low finishes last, so it is the third task reported.
            Assert.Same(first, completedTasks[2]);
        }

        [Fact]
        public void TaskScheduler_RemoveAbortsAQueuedTask_AndPushInGoesAheadOfItsPeers()
        {
            var log = new List<string>();
            var gate = new ManualResetEventSlim(false);
            var scheduler = new TaskScheduler(null, "test");
            // blocker holds the scheduler at the gate while the rest are queued, so the queue
            // alone decides their order.
            var blocker = new CountingTask("blocker", TaskPriority.Highest, 1, log, gate);
            var removed = new CountingTask("removed", TaskPriority.Normal, 5, log);
            var done = new CountdownEvent(4);
            scheduler.TaskCompleted += (s, e) => done.Signal();
            bool removedCompleted = false;
            removed.Completed += (s, e) => removedCompleted = true;

            scheduler.Add(blocker);
            scheduler.Add(new CountingTask("added", TaskPriority.Normal, 1, log));
            scheduler.Add(removed);
            // PushIn places pushed ahead of the Normal tasks that were added before it.
            scheduler.PushIn(new CountingTask("pushed", TaskPriority.Normal, 1, log));
            // The first Remove of a queued task succeeds; the second finds nothing and returns
            // false.
            Assert.True(scheduler.Remove(removed));
            Assert.False(scheduler.Remove(removed));
            gate.Set();

            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            // removed never runs, and pushed runs before added even though it arrived later.
            Assert.Equal(new[] { "blocker", "pushed", "added" }, log);
            // A removed task still raises Completed, though it never started.
            Assert.True(removedCompleted);
            Assert.False(removed.HasStarted);
        }

        [Fact]
        public void AbortedTask_StopsAfterItsCurrentChunk()
        {
            var log = new List<string>();
            var scheduler = new TaskScheduler(null, "test");
            var done = new ManualResetEventSlim(false);
            CountingTask task = null;
            task = new CountingTask("t", TaskPriority.Normal, 100, log);
            // The abort is requested when the task becomes Active, during its first chunk, so only
            // one of the 100 chunks runs.
            task.StateChanged += (s, e) => { if (e.TaskState == TaskSate.Active) task.Abort(); };
            task.Completed += (s, e) => done.Set();
            scheduler.Add(task);

            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            // The single log entry shows that the abort took effect at the chunk boundary, not in
            // the middle of a chunk.
            Assert.Single(log);
            Assert.True(task.IsAborted);
            Assert.True(task.IsCompleted);
        }

        [Fact]
        public void PropertyKeyFactory_SameKeyGivesEqualKeys_OtherKeysDiffer()
        {
            Assert.Equal(PropertyKeyFactory.Create(PredefinedPropertyKey.Title), PropertyKeyFactory.Create(PredefinedPropertyKey.Title));
            // Equal keys must also hash alike, or hash sets and dictionaries would treat them as
            // different.
            Assert.Equal(PropertyKeyFactory.Create(PredefinedPropertyKey.Title).GetHashCode(), PropertyKeyFactory.Create(PredefinedPropertyKey.Title).GetHashCode());
            Assert.NotEqual(PropertyKeyFactory.Create(PredefinedPropertyKey.Title), PropertyKeyFactory.Create(PredefinedPropertyKey.Album));
            // A predefined key and an extended key differ even though both come from the same
            // factory.
            Assert.NotEqual(PropertyKeyFactory.Create(PredefinedPropertyKey.Title), PropertyKeyFactory.Create(ExtendedPropertyKey.Rotation));
            Assert.Equal(PropertyKeyFactory.CreateFromCustomKey(".thus"), PropertyKeyFactory.CreateFromCustomKey(".thus"));
            // Custom keys compare by their text, so one differing character makes them different.
            Assert.NotEqual(PropertyKeyFactory.CreateFromCustomKey(".thus"), PropertyKeyFactory.CreateFromCustomKey(".thum"));
            var set = new HashSet<IPropertyKey> { PropertyKeyFactory.Create(PredefinedPropertyKey.Title) };
            // A separately created key is found in the set, so equality and hashing agree.
            Assert.Contains(PropertyKeyFactory.Create(PredefinedPropertyKey.Title), set);
        }

        [Fact]
        public void NamedMultiReaderSingleWriter_ReadersTogether_WriterAlone()
        {
            // A unique name keeps this lock apart from other runs, and a and b share it because
            // they use the same name.
            var name = "lock-" + Guid.NewGuid();
            var a = new NamedMultiReaderSingleWriter(name, false);
            var b = new NamedMultiReaderSingleWriter(name, false);
            a.EnterReader();
            Assert.True(a.IsCurrentThreadReader);
            // A second reader on another thread gets in while a is reading.
            var otherReader = new Thread(() => { b.EnterReader(); b.LeaveReader(); });
            otherReader.Start();
            Assert.True(otherReader.Join(TimeSpan.FromSeconds(5)));

            bool writerIn = false;
            var writer = new Thread(() => { b.EnterWriter(); writerIn = true; b.LeaveWriter(); });
            writer.Start();
            // After 300 ms the writer is still expected to be waiting, because a holds read
            // access.
            Assert.False(writer.Join(TimeSpan.FromMilliseconds(300)));
            Assert.False(writerIn);
            // Releasing the last reader lets the waiting writer in.
            a.LeaveReader();
            Assert.True(writer.Join(TimeSpan.FromSeconds(5)));
            Assert.True(writerIn);

            a.EnterWriter();
            Assert.True(a.IsCurrentThreadWriter);
            var reader = new Thread(() => { b.EnterReader(); b.LeaveReader(); });
            reader.Start();
            // While a writes, a reader on another thread must wait as well.
            Assert.False(reader.Join(TimeSpan.FromMilliseconds(300)));
            a.LeaveWriter();
            Assert.True(reader.Join(TimeSpan.FromSeconds(5)));
        }
    }
}
