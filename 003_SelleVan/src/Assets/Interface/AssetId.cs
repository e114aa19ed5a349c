namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// The handle the timeline keeps for a library asset. Each asset makes one for itself, so two
    /// ids are the same asset exactly when they are the same object.
    /// </summary>
    public sealed class AssetId
    {
        private readonly object _asset;

        internal AssetId(object asset)
        {
            _asset = asset;
        }

        /// <summary>
        /// The asset as an effect or transition; null for media.
        /// </summary>
        public IEffectAsset EffectAsset
        {
            get { return _asset as IEffectAsset; }
        }

        /// <summary>
        /// The asset as a media file; null for effects.
        /// </summary>
        public IMediaAsset MediaAsset
        {
            get { return _asset as IMediaAsset; }
        }

        public AssetType Type
        {
            get
            {
                if (_asset is IMediaAsset)
                {
                    return ((IMediaAsset)_asset).Type;
                }
                if (_asset is IEffectAsset)
                {
                    return ((IEffectAsset)_asset).Type;
                }
                return AssetType.None;
            }
        }
    }
}
