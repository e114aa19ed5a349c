/*
 * A Track that reports TrackType.AutoTracking and returns AssetType.None as its supported item
 * asset types.
 */
using System;
using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    public class AutoTrackingTrack : Track, IUndoableList<VisualItem>, IUndoableObject
    {
        public AutoTrackingTrack(string name) : base(name) { }

        public override AssetType SupportedItemAssetTypes
        {
            get { return AssetType.None; }
        }

        public override TrackType Type
        {
            get { return TrackType.AutoTracking; }
        }
    }
}
