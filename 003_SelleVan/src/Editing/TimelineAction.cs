using SelleVan.Movie.Interface;
using SelleVan.Editing.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// this enum defines the actions allowed on the timeline
    /// </summary>
    public enum TimelineAction
    {
        UpdateSelectItem,
        UnlockStoryboardTracks,
        CurrentTimeChanged,
        EffectPropertyChanged,
        /// <summary>
        /// These four match the four members of ApplyTransitionType.
        /// </summary>
        ApplySelectedTransitionToAllClipsInTrack,
        ApplySelectedTransitionToEmptyClipsInTrack,
        ApplyRandomTransitionToAllClipsInTrack,
        ApplyRandomTransitionToEmptyClipsInTrack,
        SetDurationForAllInTrack,
        NotifyDrawWaveform,
        UnGroupPiP,
    }
    
}
