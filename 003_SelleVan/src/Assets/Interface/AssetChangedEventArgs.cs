using SelleVan.AssetsManager;
using System;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// A library asset was replaced by NewMedia.
    /// </summary>
    public class AssetChangedEventArgs : EventArgs
    {
        public AssetChangedEventArgs(FileAsset newMedia)
        {
            NewMedia = newMedia;
        }

        public FileAsset NewMedia { get; private set; }
    }
}
