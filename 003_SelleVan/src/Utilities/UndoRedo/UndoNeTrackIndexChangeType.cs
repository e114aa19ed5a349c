using SelleVan.Utilities.UndoRedo;

using MFEditing;
using SelleVan.EffectProperties;
using SelleVan.Editing.EditToolImpl;
using SelleVan.AssetsManager;
using SelleVan.Effects;
using SelleVan.Common;
using SelleVan.Assets;
using SelleVan.PlayerEngine;

namespace SelleVan.Utilities.UndoRedo
{
    /// <summary>
    /// Move is 0. The other two shift every attached item up or down together.
    /// </summary>
    public enum UndoNeTrackIndexChangeType
    {
        Move = 0,
        MoveUpAllAttached,
        MoveDownAllAttached,
    }

    
}
