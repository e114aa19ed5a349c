/*
 * Exposes each user-visible text as a static read-only property that fetches it from the running
 * WPF application's resources at the moment it is read. Every property passes its own name as the
 * key to GetString, which is the only place the lookup happens. Nothing is cached, so a dictionary
 * merged in later is used by the next read. No change notification is raised, so a binding or
 * caller that has already read a value keeps the old text until it reads again.
 */
using System.Windows;

namespace MotionTracker.MTResources
{
    /// <summary>
    /// The Motion Tracker's strings. Each is looked up by its key in the application's merged string
    /// dictionary (Strings/StringResources-XXX.xaml); a key with no text shows the key itself.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Example: GetString("Trim") returns the text stored under Trim, or "Trim" itself when no
        /// text is found.
        /// </summary>
        public static string GetString(string key)
        {
            // Application.Current is null when no Application object exists in the process, and
            // then every text is its key.
            var app = Application.Current;
            // TryFindResource searches the application's resources, including merged dictionaries,
            // and returns null instead of throwing when the key is absent. The as cast also turns
            // a resource that isn't a string into null.
            var text = app != null ? app.TryFindResource(key) as string : null;
            // Because the fallback is the key, a missing text shows up on screen rather than as an
            // exception or an empty caption.
            return text ?? key;
        }

        /// <summary>
        /// Each property name and its key string must stay identical. Renaming only one of them
        /// makes the caption show the key instead of the text.
        /// </summary>
        public static string AssetsManagerAdvancedAudioFiltersGroupName => GetString("AssetsManagerAdvancedAudioFiltersGroupName");

        public static string AssetsManagerAudioEffectTemplatesGroupName => GetString("AssetsManagerAudioEffectTemplatesGroupName");

        public static string AssetsManagerAudioGroupName => GetString("AssetsManagerAudioGroupName");

        public static string AssetsManagerFrequencyFiltersGroupName => GetString("AssetsManagerFrequencyFiltersGroupName");

        public static string AssetsManagerGroupAll => GetString("AssetsManagerGroupAll");

        public static string AssetsManagerGroupArrow => GetString("AssetsManagerGroupArrow");

        public static string AssetsManagerGroupBubbles => GetString("AssetsManagerGroupBubbles");

        public static string AssetsManagerGroupEmoji => GetString("AssetsManagerGroupEmoji");

        public static string AssetsManagerGroupFavorites => GetString("AssetsManagerGroupFavorites");

        public static string AssetsManagerGroupFields => GetString("AssetsManagerGroupFields");

        public static string AssetsManagerGroupFrames => GetString("AssetsManagerGroupFrames");

        public static string AssetsManagerGroupLines => GetString("AssetsManagerGroupLines");

        public static string AssetsManagerGroupLove => GetString("AssetsManagerGroupLove");

        public static string AssetsManagerGroupMasks => GetString("AssetsManagerGroupMasks");

        public static string AssetsManagerGroupNews => GetString("AssetsManagerGroupNews");

        public static string AssetsManagerGroupTransitionPack1 => GetString("AssetsManagerGroupTransitionPack1");

        public static string AssetsManagerGroupVignettes => GetString("AssetsManagerGroupVignettes");

        public static string AssetsManagerMediaFileCategoryName => GetString("AssetsManagerMediaFileCategoryName");

        public static string AssetsManagerPictureGroupName => GetString("AssetsManagerPictureGroupName");

        public static string AssetsManagerVideoGroupName => GetString("AssetsManagerVideoGroupName");

        /// <summary>
        /// Each lookup is independent, so the order of these properties has no effect on behaviour.
        /// </summary>
        public static string AutoTracking => GetString("AutoTracking");

        public static string EditingVideo => GetString("EditingVideo");

        public static string Fixed => GetString("Fixed");

        public static string Tracker => GetString("Tracker");
    

        /// <summary>
        /// Keys with the EditingUI prefix are looked up in exactly the same way. Adding a caption
        /// means adding both a property here and a text under the same key in every string
        /// dictionary, or that language shows the key.
        /// </summary>
        public static string EditingAudio => GetString("EditingAudio");

        public static string EditingUIAddFixedArea => GetString("EditingUIAddFixedArea");

        public static string EditingUIAddTrack => GetString("EditingUIAddTrack");

        public static string EditingUIApplyToNewlyAddedClips => GetString("EditingUIApplyToNewlyAddedClips");

        public static string EditingUIClipMenuAdSpotter => GetString("EditingUIClipMenuAdSpotter");

        public static string EditingUIClipMenuAudioStream => GetString("EditingUIClipMenuAudioStream");

        public static string EditingUIClipMenuCopy => GetString("EditingUIClipMenuCopy");

        public static string EditingUIClipMenuCut => GetString("EditingUIClipMenuCut");

        public static string EditingUIClipMenuDelete => GetString("EditingUIClipMenuDelete");

        public static string EditingUIClipMenuDeleteAllEffects => GetString("EditingUIClipMenuDeleteAllEffects");

        public static string EditingUIClipMenuDeleteAllKeyframes => GetString("EditingUIClipMenuDeleteAllKeyframes");

        public static string EditingUIClipMenuDeleteAndCloseGap => GetString("EditingUIClipMenuDeleteAndCloseGap");

        public static string EditingUIClipMenuDeleteKeyframe => GetString("EditingUIClipMenuDeleteKeyframe");

        public static string EditingUIClipMenuDetect => GetString("EditingUIClipMenuDetect");

        public static string EditingUIClipMenuFade => GetString("EditingUIClipMenuFade");

        public static string EditingUIClipMenuFadeIn => GetString("EditingUIClipMenuFadeIn");

        public static string EditingUIClipMenuFadeOut => GetString("EditingUIClipMenuFadeOut");

        public static string EditingUIClipMenuGoNextKeyframe => GetString("EditingUIClipMenuGoNextKeyframe");

        public static string EditingUIClipMenuGoPreviousKeyframe => GetString("EditingUIClipMenuGoPreviousKeyframe");

        public static string EditingUIClipMenuHideEffectTracks => GetString("EditingUIClipMenuHideEffectTracks");

        public static string EditingUIClipMenuHideWaveform => GetString("EditingUIClipMenuHideWaveform");

        public static string EditingUIClipMenuKeyframes => GetString("EditingUIClipMenuKeyframes");

        public static string EditingUIClipMenuLabel => GetString("EditingUIClipMenuLabel");

        public static string EditingUIClipMenuMusicGrabber => GetString("EditingUIClipMenuMusicGrabber");

        public static string EditingUIClipMenuPaste => GetString("EditingUIClipMenuPaste");

        public static string EditingUIClipMenuScene => GetString("EditingUIClipMenuScene");

        public static string EditingUIClipMenuSelectAllKeyframes => GetString("EditingUIClipMenuSelectAllKeyframes");

        public static string EditingUIClipMenuSelectKeyframe => GetString("EditingUIClipMenuSelectKeyframe");

        public static string EditingUIClipMenuSetDuration => GetString("EditingUIClipMenuSetDuration");

        public static string EditingUIClipMenuSetKeyframe => GetString("EditingUIClipMenuSetKeyframe");

        public static string EditingUIClipMenuSetTransition => GetString("EditingUIClipMenuSetTransition");

        public static string EditingUIClipMenuShowEffectTracks => GetString("EditingUIClipMenuShowEffectTracks");

        public static string EditingUIClipMenuShowWaveform => GetString("EditingUIClipMenuShowWaveform");

        public static string EditingUIClipMenuUnlink => GetString("EditingUIClipMenuUnlink");

        /// <summary>
        /// Out of alphabetical order, but since every property makes its own lookup, the position
        /// changes nothing.
        /// </summary>
        public static string EditingUIClipMenuTimeStretch => GetString("EditingUIClipMenuTimeStretch");

        public static string EditingUIDetectMenuBeatDetection => GetString("EditingUIDetectMenuBeatDetection");

        public static string EditingUIEditPageFileBrowserFilter => GetString("EditingUIEditPageFileBrowserFilter");

        public static string EditingUIHideTrack => GetString("EditingUIHideTrack");

        public static string EditingUIMenuAddToFavorites => GetString("EditingUIMenuAddToFavorites");

        public static string EditingUIMenuClipMarker => GetString("EditingUIMenuClipMarker");

        public static string EditingUIMenuDeleteAllBeatMarker => GetString("EditingUIMenuDeleteAllBeatMarker");

        public static string EditingUIMenuDeleteAllClipMarker => GetString("EditingUIMenuDeleteAllClipMarker");

        public static string EditingUIMenuDeleteClipMarker => GetString("EditingUIMenuDeleteClipMarker");

        public static string EditingUIMenuNextClipMarker => GetString("EditingUIMenuNextClipMarker");

        public static string EditingUIMenuPreviousClipMarker => GetString("EditingUIMenuPreviousClipMarker");

        // The captions of 040's views for commands that no caption of the code names (each shows its key):
        // the presets' my-effect removals and the preview's choice among the effects under the cursor.
        public static string EditingUIMenuRemoveAllMyEffects => GetString("EditingUIMenuRemoveAllMyEffects");

        public static string EditingUIMenuRemoveMyEffect => GetString("EditingUIMenuRemoveMyEffect");

        public static string EditingUIMenuSelectEffect => GetString("EditingUIMenuSelectEffect");

        /// <summary>
        /// The beat and clip marker keys follow the same rule: each string is found only by its
        /// exact key, which is case-sensitive in a resource dictionary lookup.
        /// </summary>
        public static string EditingUIMenuSetBeatMarker => GetString("EditingUIMenuSetBeatMarker");

        public static string EditingUIMenuSetClipMarker => GetString("EditingUIMenuSetClipMarker");

        public static string EditingUIProcessing => GetString("EditingUIProcessing");

        public static string EditingUIRemoveAllTrackers => GetString("EditingUIRemoveAllTrackers");

        public static string EditingUIRemoveFromAllClips => GetString("EditingUIRemoveFromAllClips");

        public static string EditingUIRemoveFromThisClipOnly => GetString("EditingUIRemoveFromThisClipOnly");

        public static string EditingUIRemoveOtherTrackers => GetString("EditingUIRemoveOtherTrackers");

        public static string EditingUIRemoveTrack => GetString("EditingUIRemoveTrack");

        public static string EditingUIRenameTrack => GetString("EditingUIRenameTrack");

        public static string EditingUIRidBlackBars => GetString("EditingUIRidBlackBars");

        public static string EditingUIShowTrack => GetString("EditingUIShowTrack");

        /// <summary>
        /// The text is returned unchanged, so whatever uses it as a file name gets the bare key
        /// when the dictionary has no entry.
        /// </summary>
        public static string EditingUISnapshotFileName => GetString("EditingUISnapshotFileName");

        public static string EditingUIUndoRidBlackBars => GetString("EditingUIUndoRidBlackBars");

        public static string MetaData => GetString("MetaData");

        /// <summary>
        /// Like every other property, this returns a new lookup result on each access, never a
        /// stored value.
        /// </summary>
        public static string Trim => GetString("Trim");
    }
}
