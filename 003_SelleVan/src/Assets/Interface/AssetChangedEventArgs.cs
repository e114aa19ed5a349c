using System;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// A library asset was replaced by NewMedia.
    /// </summary>
    public class AssetChangedEventArgs : EventArgs
    {
        public AssetChangedEventArgs(IMediaAsset newMedia)
        {
            NewMedia = newMedia;
        }

        public IMediaAsset NewMedia { get; private set; }
    }
}
