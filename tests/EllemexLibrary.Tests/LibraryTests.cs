/*
 * Checks three utilities. GenericCommand runs its ExecuteCallback subject to its
 * CanExecuteCallback, and allows anything when no callbacks are set. The IsNullOrEmpty extension
 * also accepts null and lazily filtered sequences. The two thread pools run every queued item,
 * even after one item throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Xunit;

namespace EllemexLibrary.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void GenericCommand_ExecutesOnlyWhenCanExecuteAllows()
        {
            var executed = new List<object>();
            // CanExecuteCallback casts its argument to int, so only int arguments may be passed to
            // this command.
            var command = new GenericCommand
            {
                CanExecuteCallback = p => (int)p > 0,
                ExecuteCallback = p => executed.Add(p)
            };
            Assert.True(command.CanExecute(1));
            Assert.False(command.CanExecute(0));
            command.Execute(5);
            Assert.Equal(new object[] { 5 }, executed);

            var noCallbacks = new GenericCommand();
            // With no callbacks, the command can always execute and Execute does nothing.
            Assert.True(noCallbacks.CanExecute(null));
            noCallbacks.Execute(null);
            // NullCommand.Default refuses every parameter.
            Assert.False(NullCommand.Default.CanExecute(null));
        }

        [Fact]
        public void IsNullOrEmpty_TellsEmptyFromFilledSequences()
        {
            Assert.True(((IEnumerable<int>)null).IsNullOrEmpty());
            Assert.True(new List<int>().IsNullOrEmpty());
            // A deferred Where with no matches counts as empty, so the check has to enumerate
            // instead of relying on a stored count.
            Assert.True(Enumerable.Empty<int>().Where(i => i > 0).IsNullOrEmpty());
            Assert.False(new[] { 1 }.Where(i => i > 0).IsNullOrEmpty());
            Assert.False(new List<string> { "a" }.IsNullOrEmpty());
        }

        [Fact]
        public void ThreadPools_RunEveryQueuedItem_AndSurviveAFailingOne()
        {
            const int count = 50;
            int done = 0;
            // count + 2 signals are expected: 50 from CustomThreadPool and one from each
            // SimpleTaskThreadPool call; the throwing item sends none.
            using (var all = new CountdownEvent(count + 2))
            {
                // This item is queued first, so every later item has to run after a failure in the
                // pool.
                CustomThreadPool.QueueUserWorkItem(() => { throw new InvalidOperationException(); });
                for (int i = 0; i < count; i++)
                {
                    // The state 1 is handed to the callback, so done reaches 50 only if each of
                    // the 50 items ran exactly once.
                    CustomThreadPool.QueueUserWorkItem(state => { Interlocked.Add(ref done, (int)state); all.Signal(); }, 1);
                }
                SimpleTaskThreadPool.QueueUserWorkItem("test", () => all.Signal());
                // With the extra true argument the call takes SimpleTaskThreadPool's other
                // overload, which must also run the item.
                SimpleTaskThreadPool.QueueUserWorkItem("own thread", () => all.Signal(), true);
                // The wait is capped at 20 seconds; false means at least one item never signalled.
                Assert.True(all.Wait(TimeSpan.FromSeconds(20)));
            }
            Assert.Equal(count, done);
        }
    }
}
