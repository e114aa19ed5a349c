using SelleVan.Assets.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// A video or audio file on a track. It is made from the asset, the start on the timeline and
    /// the trims; its source length is the asset's stream length in frames.
    /// </summary>
    public abstract class AVFileItem : MediaItem
    {
        protected AVFileItem()
        {
        }

        protected AVFileItem(AssetId assetID, long startTime, long nativeDuration, double frameRate, long leftOffset, long rightOffset)
            : base(assetID, startTime, nativeDuration, frameRate)
        {
            _leftOffset = leftOffset;
            _rightOffset = rightOffset;
            _leftOffset1X = leftOffset;
            _rightOffset1X = rightOffset;
        }

        protected AVFileItem(AVFileItem item)
            : base(item)
        {
        }

        /// <summary>
        /// A stream length in 100 ns units as frames at the frame rate, at least one.
        /// </summary>
        protected static long ToFrames(long duration, double frameRate)
        {
            long frames = (long)System.Math.Round(duration * frameRate / 10000000.0);
            return frames < 1 ? 1 : frames;
        }
    }
}
