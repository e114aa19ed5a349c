using System.Collections.Generic;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Collects the picture-in-picture templates the content reader finds.
    /// </summary>
    internal sealed class PipAssetCreator : AcmeMetadataSinkBase
    {
        private readonly IList<Asset> _assetList = new List<Asset>();

        public override IList<Asset> AssetList
        {
            get { return _assetList; }
        }
    }
}
