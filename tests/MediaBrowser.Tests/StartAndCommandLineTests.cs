/*
 * Checks two start-up behaviours of the browser: parsing its command line through the shared
 * ArgumentProcessor instance, and CombinedMutex refusing a second holder while a first one is
 * alive.
 */
using Ellemex.Foundation;
using MiniHub.Helper;
using Xunit;

namespace MediaBrowser.Tests
{
    public class StartAndCommandLineTests
    {
        [Fact]
        public void CommandLineNamesTheHostAndTheKindsItBrowses()
        {
            var arguments = ArgumentProcessor.Instance;

            // Switches may start with a slash or a dash and carry a value after a colon. The
            // lower-case sortingorder switch still fills SortingOrder, so names match regardless
            // of case. A switch without a value reads as true. The comma-separated view list turns
            // on image and music but not video.
            arguments.Process(new[] { "ignored", "/OutPipeName:host-pipe", "-sortingorder:Ascending", "/SingleSelection", "/SupportedViews:Image, music" });

            Assert.Equal("host-pipe", arguments.OutPipeName);
            Assert.Equal("Ascending", arguments.SortingOrder);
            Assert.True(arguments.SingleSelection);
            Assert.True(arguments.IsImageBrowsingSupported);
            Assert.False(arguments.IsVideoBrowsingSupported);
            Assert.True(arguments.IsMusicBrowsingSupported);
            // No ClientApplication switch was given, so that property stays null.
            Assert.Null(arguments.ClientApplication);
        }

        [Fact]
        public void SecondStartYieldsWhileAnyGenerationRuns()
        {
            // A fresh GUID in the name keeps this test from meeting a mutex left by another run or
            // process.
            var name = "MediaBrowserTest" + System.Guid.NewGuid().ToString("N");
            using (var running = new CombinedMutex(name, new[] { "2019" }))
            {
                Assert.True(running.CreateNew);
                // The second list shares an entry with the first, and that is enough for it to
                // find the name already held.
                using (var second = new CombinedMutex(name, new[] { "", "2019", "2020" }))
                {
                    Assert.False(second.CreateNew);
                }
            }

            // Once both holders are disposed the name is free again, so a new holder reports
            // CreateNew even with the wider list.
            using (var afterExit = new CombinedMutex(name, new[] { "", "2019", "2020" }))
            {
                Assert.True(afterExit.CreateNew);
            }
        }
    }
}
