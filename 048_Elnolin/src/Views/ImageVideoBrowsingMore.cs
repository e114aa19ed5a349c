using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
    /// <summary>
    /// The "More" menu of the image and video browsing modes; one subclass serves the image keys, one the video keys.
    /// </summary>
    public abstract class ImageVideoBrowsingMore : CompositionItemsContainer
    {
        /// <summary>
        /// Whether the menu serves the video modes (false: the image modes).
        /// </summary>
        public abstract bool IsVideo { get; }
    }
}
