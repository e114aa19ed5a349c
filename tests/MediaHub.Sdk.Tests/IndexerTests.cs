/*
 * Registers two test parts under one contract with view-mode metadata and installs a container
 * holding only them as the default CompositionHelper. The parts are then queried through a small
 * IndexerBase subclass. The constructor and Dispose swap the default in and back out around each
 * test.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Elnolin.Sdk;
using Elnolin.Sdk.Indexers;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The contract type shared by both test exports.
    /// </summary>
    public interface ITestPart
    {
    }

    /// <summary>
    /// Exported for exactly one view mode.
    /// </summary>
    [Export("Test.Contract", typeof(ITestPart))]
    [ExportMetadata("ViewMode", "MainViewMode.One")]
    public class SingleModePart : ITestPart
    {
    }

    /// <summary>
    /// IsMultiple lets the part carry several ViewMode values, and a lookup by any one of them
    /// finds it.
    /// </summary>
    [Export("Test.Contract", typeof(ITestPart))]
    [ExportMetadata("ViewMode", "MainViewMode.Two", IsMultiple = true)]
    [ExportMetadata("ViewMode", "MainViewMode.Three", IsMultiple = true)]
    public class ManyModesPart : ITestPart
    {
    }

    /// <summary>
    /// The indexers find the parts exported for a view mode: by a single view mode or by one of the
    /// view modes of a part exported for several; a view model part is created anew for each
    /// non-shared request.
    /// </summary>
    [Collection(CompositionCollection.Name)]
    public sealed class IndexerTests : System.IDisposable
    {
        private readonly CompositionHelper previous;

        public IndexerTests()
        {
            var helper = new CompositionHelper();
            helper.CreateContainer(new AggregateCatalog(new TypeCatalog(typeof(SingleModePart), typeof(ManyModesPart))));
            // OverrideDefault returns the previous default, which Dispose puts back so other tests
            // see the original container.
            previous = CompositionHelper.OverrideDefault(helper);
        }

        public void Dispose()
        {
            CompositionHelper.OverrideDefault(previous);
        }

        [Fact]
        public void PartsAreFoundByTheirViewModes()
        {
            var indexer = new TestIndexer();

            Assert.IsType<SingleModePart>(indexer["MainViewMode.One"]);
            Assert.IsType<ManyModesPart>(indexer["MainViewMode.Three"]);
            // An unknown view mode and a null one both give null rather than throwing.
            Assert.Null(indexer["MainViewMode.Unknown"]);
            Assert.Null(indexer[null]);
        }

        [Fact]
        public void NonSharedRequests_GiveNewInstances_RelatedRequestsGiveAllMatches()
        {
            var indexer = new TestIndexer();

            // Two non-shared requests for the same mode give different instances.
            Assert.NotSame(indexer.NonShared("MainViewMode.One"), indexer.NonShared("MainViewMode.One"));
            // Only ManyModesPart declares mode Two, so the related list holds exactly one part.
            Assert.Single(indexer.Related("MainViewMode.Two"));
            Assert.Empty(indexer.Related("MainViewMode.Unknown"));
        }

        private sealed class TestIndexer : IndexerBase<ITestPart>
        {
            public ITestPart NonShared(string viewMode) => GetNonSharedInstance(viewMode, "Test.Contract");

            public ITestPart[] Related(string viewMode) => GetAllRelatedInstance(viewMode, "Test.Contract").ToArray();

            /// <summary>
            /// Takes the first related part, or null when none match.
            /// </summary>
            protected override ITestPart GetInstance(string viewMode) => GetAllRelatedInstance(viewMode, "Test.Contract").FirstOrDefault();
        }
    }
}
