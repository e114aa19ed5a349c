/*
 * Reports whether zoom and media item display mode changes are possible and whether their controls
 * are visible. It also holds the current display mode.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    public interface IBrowsingExtension
    {
        bool CanZoom { get; }

        bool IsZoomVisible { get; }

        bool CanChangeMediaItemDisplayMode{ get; }

        bool IsMediaItemDisplayModesSelectorVisible { get; }

        MediaItemDisplayMode MediaItemDisplayMode { get; set; }
    }
}
