/*
 * Exposes a zoom ratio with one event for its changes and another for preview changes;
 * ZoomRatioChangedType says whether a change adds, removes normally, removes by replacement or
 * modifies.
 */
using System;

namespace SelleVan.Editing
{
    public interface IStretchableItem
    {
        event EventHandler<ZoomRatioChangedEventArgs> ZoomRatioChanged;
        event EventHandler<ZoomRatioChangedEventArgs> ZoomRatioPreviewChanged;
        double ZoomRatio { get; }
    }

    public enum ZoomRatioChangedType
    {
        Add = 0,
        RemoveNormally = 1,
        RemoveByReplace = 2,
        Modify = 3,        
    }
}
