using SelleVan.Common;
using SelleVan.Movie.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// Unknown is 0. The rest are grouped as timeline-wide, track, track item and effect item
    /// changes.
    /// </summary>
    public enum TimelineChangeAction
    {
        Unknown,

        TimelineDuration,
        TimelineFormat,

        AddTrack,
        RemoveTrack,
        AddTrackItem,
        RemoveTrackItem,
        AddEffectItem,
        RemoveEffectItem,
        EffectItemProperty,
        EffectItemPropertyWithNewKeyframe,
    }
}
