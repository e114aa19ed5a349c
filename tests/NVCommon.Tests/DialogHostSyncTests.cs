/*
 * Checks that DialogHostSync.WaitForIdleAsync returns promptly, without blocking, while a pending
 * mark is set and the registered task has already finished.
 */
using System.Threading.Tasks;
using SelleVan.Common;
using Xunit;

namespace NVCommon.Tests
{
    public class DialogHostSyncTests
    {
        [Fact]
        public void WaitForIdleYieldsWhilePendingBehindAFinishedTask()
        {
            var finished = Task.FromResult(0);
            DialogHostSync.Register(finished);
            DialogHostSync.MarkPending();

            // Runs the call on another thread with a 2-second limit, so a blocking call fails the
            // test instead of hanging it. The pending mark and registration are cleared before the
            // asserts.
            var call = Task.Factory.StartNew(() => DialogHostSync.WaitForIdleAsync());
            bool returned = call.Wait(2000);
            DialogHostSync.ClearPending();
            DialogHostSync.Clear(finished);

            Assert.True(returned);
            // call.Result is the task that WaitForIdleAsync returned, and it too must finish
            // within 2 seconds.
            Assert.True(call.Result.Wait(2000));
        }
    }
}
