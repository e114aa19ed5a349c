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
        // 040's names of the same actions.
        ApplyTransitionForAll = ApplySelectedTransitionToAllClipsInTrack,
        SetAllImageDuration = SetDurationForAllInTrack,
        UpdateWaveform = NotifyDrawWaveform,
        Select = UpdateSelectItem,
        // 040's other actions.
        Add = 11,
        ApplyTransition = 12,
        PlayPositionChanged = 13,
        SelectSubItem = 14,
    }
    
}
