using System.Collections.Generic;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Collects the sample audio files the content reader finds.
    /// </summary>
    internal sealed class AudioAssetCreator : AcmeMetadataSinkBase
    {
        private readonly IList<Asset> _assetList = new List<Asset>();

        public override IList<Asset> AssetList
        {
            get { return _assetList; }
        }
    }
}
