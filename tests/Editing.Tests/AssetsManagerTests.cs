using SelleVan.AssetsManager;
using Xunit;

namespace Editing.Tests
{
    /// <summary>
    /// The asset manager's rules for library assets: which media types count as media files.
    /// </summary>
    public class AssetsManagerTests
    {
        [Fact]
        public void AudioAndMusicFilesAreMediaAssets()
        {
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Audio));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Music));
            Assert.True(AssetHelper.IsMediaAsset(MediaTypes.Video));
            Assert.False(AssetHelper.IsMediaAsset(MediaTypes.VideoEffect));
        }
    }
}
