using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Size checks of media items against the core settings.
    /// </summary>
    public static class MediaItemSizeExtensions
    {
        /// <summary>
        /// Whether the item is wider or taller than the image-edit size limit of the core settings
        /// (<see cref="ICoreSettings.ImageEditMaxSize"/>). Without core settings or a limit nothing is
        /// oversized.
        /// </summary>
        public static bool IsOversized(this IUIMediaItem item)
        {
            var coreSettings = CompositionHelper.Default.Container.GetExportedValueOrDefault<ICoreSettings>();
            int limit = coreSettings != null ? coreSettings.ImageEditMaxSize : 0;
            return item != null && limit > 0 && (item.Width > limit || item.Height > limit);
        }
    }
}
