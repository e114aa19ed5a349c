/*
 * Track index change kinds for undo; Invalid is -1, so the zero default means Move.
 */
using SelleVan.Utilities.UndoRedo;

using MFEditing;
using SelleVan.EffectProperties;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Assets;

namespace SelleVan.Utilities.UndoRedo
{
    public enum UndoNeTrackIndexChangeType
    {
        Invalid = -1,
        Move = 0,
        MoveUpAllAttached,
        MoveDownAllAttached,
    }

    
}
