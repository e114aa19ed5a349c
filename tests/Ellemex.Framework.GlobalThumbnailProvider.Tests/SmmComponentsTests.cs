using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;
using Xunit;

namespace Ellemex.Framework.GlobalThumbnailProvider.Tests
{
    public class SmmComponentsTests
    {
        // The components as the library adapters get them: composed from the framework's assemblies beside the
        // program, with the configuration and the one IPC that SmmComponents supplies (the thumbnail providers need all
        // three; the stream provider takes the IPC as its broadcast channel).
        [Fact]
        public void TheFolderComposesTheMetadataAndThumbnailProvidersOverOneIpc()
        {
            try
            {
                Assert.IsType<SimpleIpc>(SmmComponents.SimpleIpc);
                Assert.Same(SmmComponents.SimpleIpc, SmmComponents.SimpleIpc);
                Assert.NotNull(SmmComponents.GlobalMetadataProvider);
                Assert.IsType<ThumbnailProvider>(SmmComponents.GlobalThumbnailProvider);
                Assert.IsType<ThumbnailStreamProvider>(SmmComponents.GlobalStreamThumbnailProvider);
            }
            finally
            {
                SmmComponents.Shutdown();
            }
        }
    }
}
