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
        // 040's name of the same change.
        EffectChanged = EffectItemProperty,
        // 040's other change: the stabilizer settings.
        SetStabilizerConfig = 11,
    }
}
