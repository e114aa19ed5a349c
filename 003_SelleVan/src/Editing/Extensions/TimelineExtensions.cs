/*
 * Timeline-wide helpers: finding or creating empty video and audio tracks, rebinding or removing
 * items by asset, linking video items with their audio counterparts, locating the first non-empty
 * video track, and shifting or shift-removing items on every track. The track searches run over
 * indexes from Count − 3, or Count − 2 for the non-empty search, down to 1, so index 0 is never
 * examined. When no track qualifies, a new VideoTrack is added and its own AudioTrack serves audio
 * requests. Asset rebinding goes through the CheckItemAssetID overloads and uses their false
 * result to correct loop indexes.
 */
using SelleVan.Movie.Interface;
using SelleVan.Assets.Interface;
using System.Collections.Generic;
using SelleVan.Common;
using System;
using SelleVan.Editing.Internal;

namespace SelleVan.Editing.Extensions
{
    public static class TimelineExtensions
    {
        /// <summary>
        /// Return the first empty video tract of not all the tracks are unempty
        /// </summary>
        /// <param name="timeline">The timeline used to get empty video track</param>
        public static VideoTrack GetEmptyVideoTrack(this Timeline timeline)
        {
            // With 6 tracks this checks indexes 3, 2 and 1; with fewer than 4 the loop does not
            // run and a new track is always created.
            for (int i = timeline.Tracks.Count - 3; i > 0; i--)
            {
                VideoTrack videoTrack = timeline.Tracks[i] as VideoTrack;
                // A candidate must be visible and hold no items.
                if (videoTrack != null && videoTrack.IsVisible && videoTrack.Items.Count == 0) // Empty video track must be visible
                {
                    return videoTrack;
                }
            }

            // The returned track is the one just passed to AddTrack.
            VideoTrack newTrack = new VideoTrack(string.Empty);
            timeline.AddTrack(newTrack);
            return newTrack;
        }

        /// <summary>
        /// Return the first empty audio tract of not all the tracks are unempty
        /// </summary>
        /// <param name="timeline">The timeline used to get empty audio track</param>
        public static AudioTrack GetEmptyAudioTrack(this Timeline timeline)
        {
            // Prefers an audio track paired with a video track, then the music track, then the
            // narration track, each only if visible and empty.
            for (int i = timeline.Tracks.Count - 3; i > 0; i--)
            {
                VideoTrack videoTrack = timeline.Tracks[i] as VideoTrack;
                if (videoTrack != null && videoTrack.AudioTrack.IsVisible && videoTrack.AudioTrack.Items.Count == 0) // Empty video track must be visible
                {
                    return videoTrack.AudioTrack;
                }
            }
            if (timeline.MusicTrack.IsVisible && timeline.MusicTrack.Items.Count == 0)
            {
                return timeline.MusicTrack;
            }
            if (timeline.NarrationTrack.IsVisible && timeline.NarrationTrack.Items.Count == 0)
            {
                return timeline.NarrationTrack;
            }

            // When nothing is free, a new video track is added just to obtain its paired
            // AudioTrack.
            VideoTrack newTrack = new VideoTrack(string.Empty);
            timeline.AddTrack(newTrack);
            return newTrack.AudioTrack;
        }

        /// <summary>
        /// Get empty audio track by index
        /// </summary>
        /// <param name="timeline">The timeline used to get empty audio track</param>
        /// <param name="index">Current index of the track count calculated</param>
        internal static AudioTrack GetEmptyAudioTrackByIndex(this Timeline timeline, int index)
        {
            // Count − 3 is the divisor, so within the range scanned only i = Count − 3 maps to 0
            // and every other i maps to itself; with 7 tracks the divisor is 4, i = 4 answers
            // index 0 and i = 2 answers index 2. With 3 tracks the divisor is 0, but the loop
            // never runs, so no division happens.
            int eachTrackCount = timeline.Tracks.Count - 3;
            for (int i = timeline.Tracks.Count - 3; i > 0; i--)
            {
                if (i % eachTrackCount == index)
                {
                    // In express mode the track at Count − 4 is excluded, e.g. index 3 with 8
                    // tracks.
                    if (!(timeline.MovieMode == MovieMode.ExpressMode && i == timeline.Tracks.Count - 3 - 1))
                    {
                        VideoTrack videoTrack = timeline.Tracks[i] as VideoTrack;
                        if (videoTrack != null && videoTrack.AudioTrack.IsVisible && videoTrack.AudioTrack.Items.Count == 0) // Empty video track must be visible
                        {
                            return videoTrack.AudioTrack;
                        }
                    }
                }
            }
            // The music and narration fallbacks do not depend on the index.
            if (timeline.MusicTrack.IsVisible && timeline.MusicTrack.Items.Count == 0)
            {
                return timeline.MusicTrack;
            }
            if (timeline.NarrationTrack.IsVisible && timeline.NarrationTrack.Items.Count == 0)
            {
                return timeline.NarrationTrack;
            }

            VideoTrack newTrack = new VideoTrack(string.Empty);
            timeline.AddTrack(newTrack);
            return newTrack.AudioTrack;
        }

        /// <summary>
        /// Get empty video track by index
        /// </summary>
        /// <param name="timeline">The timeline used to get empty video track</param>
        /// <param name="index">Current index of the track count calculated</param>
        internal static VideoTrack GetEmptyVideoTrackByIndex(this Timeline timeline, int index)
        {
            // Same index matching as the audio version, without the express-mode exclusion.
            int eachTrackCount = timeline.Tracks.Count - 3;
            for (int i = timeline.Tracks.Count - 3; i > 0; i--)
            {
                if (i % eachTrackCount == index)
                {
                    VideoTrack videoTrack = timeline.Tracks[i] as VideoTrack;
                    if (videoTrack != null && videoTrack.IsVisible && videoTrack.Items.Count == 0) // Empty video track must be visible
                    {
                        return videoTrack;
                    }
                }
            }

            // Any index with no matching empty track produces a new track.
            VideoTrack newTrack = new VideoTrack(string.Empty);
            timeline.AddTrack(newTrack);
            return newTrack;
        }

        /// <summary>
        /// The cast uses as, so a movie that is not a Timeline arrives as null and is ignored by
        /// the overload's null check.
        /// </summary>
        public static void UpdateItemsAssetID(this IMovie movie)
        {
            UpdateItemsAssetID(movie as Timeline);
        }

        /// <summary>
        ///  Update all items in timeline asset ID used to load correct asset
        /// </summary>
        public static void UpdateItemsAssetID(this Timeline timeline)
        {
            if (timeline != null)
            {
                MovieMode movieMode = timeline.MovieMode;
                foreach (Track track in timeline.Tracks)
                {
                    // A for loop is used because a failed check removes the item; i-- re-examines
                    // the slot, so if item 2 fails, the old item 3 becomes item 2 and is checked
                    // next.
                    for (int i = 0; i < track.Items.Count; i++)
                    {
                        VisualItem visualItem = track.Items[i];
                        if (visualItem is AVFileItem)
                        {
                            if (!(visualItem as AVFileItem).CheckItemAssetID(timeline))
                            {
                                i--;
                            }
                        }
                        else if (visualItem is ImageItem)
                        {
                            if (!(visualItem as ImageItem).CheckItemAssetID(timeline))
                            {
                                i--;
                            }
                        }
                        else if (visualItem is PlaceholderItem)
                        {
                            (visualItem as PlaceholderItem).CheckItemAssetID(timeline);
                        }
                        else if (visualItem is CompositeItem)
                        {
                            (visualItem as CompositeItem).CheckItemAssetID(timeline);
                        }
                    }

                    // Each video track's paired AudioTrack is checked as well, but only its
                    // AVFileItems.
                    if (track is VideoTrack)
                    {
                        AudioTrack audioTrack = (track as VideoTrack).AudioTrack;
                        for (int i = 0; i < audioTrack.Items.Count; i++)
                        {
                            VisualItem visualItem = audioTrack.Items[i];
                            if (visualItem is AVFileItem && !(visualItem as AVFileItem).CheckItemAssetID(timeline))
                            {
                                i--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove all items with specific AssetID in timeline
        /// </summary>
        /// <param name="timeline">The target timeline</param>
        /// <param name="assetIDList">List of assetID to be removed</param>
        /// <param name="removeFunc">Delegate called to remove items that the assetID matches</param>
        public static void RemoveItemsByAssetID(this Timeline timeline, IList<AssetId> assetIDList, Action<VisualItem> removeFunc = null)
        {
            // Video-track removals use RedistributeTimeAfterRemove in express mode and GapTime
            // otherwise; audio-track removals below always use GapTime.
            TrackOperateMode trackOperateMode = (timeline.MovieMode == MovieMode.ExpressMode) ? TrackOperateMode.RedistributeTimeAfterRemove : TrackOperateMode.GapTime;
            foreach (AssetId assetID in assetIDList)
            {
                // AllTracks is walked rather than Tracks, and audio tracks are handled when they
                // appear there as AudioTrack instances.
                foreach (Track track in timeline.AllTracks)
                {
                    // Remove item in Video Track
                    if (track is VideoTrack)
                    {
                        // Items are copied into a new list first, so removing one does not change
                        // the collection being enumerated.
                        foreach (VisualItem visualItem in new List<VisualItem>(track.Items))
                        {
                            if (visualItem.AssetID == assetID)
                            {
                                // A supplied removeFunc replaces the track removal entirely,
                                // leaving the caller to decide how the item goes.
                                if (removeFunc != null)
                                {
                                    removeFunc(visualItem);
                                }
                                else
                                {
                                    track.Remove(visualItem, trackOperateMode);
                                }
                            }
                            else if (visualItem is CompositeItem)
                            {
                                // A composite whose own AssetID does not match stays; each
                                // matching nested item is swapped for a black image that takes
                                // over its start time, duration and frame rate.
                                CompositeItem compositeItem = (visualItem as CompositeItem);
                                TimeSpan compositeItemTotalDuration = new TimeSpan(visualItem.Duration);
                                foreach (VisualItem nestedItem in new List<VisualItem>(compositeItem.NestedItems))
                                {
                                    if (nestedItem.AssetID == assetID)
                                    {
                                        // A black background asset is requested for each matching
                                        // nested item; if creation returns null the nested item
                                        // stays in place.
                                        AssetId blackBackgroundAssetId = TimelineHelpers.CreateBlackBackgroundImage(timeline.MyLibrary, timeline.MySetting.AspectRatio.DoubleValue);
                                        if (blackBackgroundAssetId != null)
                                        {
                                            ImageItem blackImageItem = new ImageItem(blackBackgroundAssetId, nestedItem.StartTime, nestedItem.Duration, nestedItem.FrameRate);
                                            compositeItem.ReplaceItem(nestedItem, blackImageItem, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Remove item in Audio Track
                    else if (track is AudioTrack)
                    {
                        foreach (VisualItem visualItem in new List<VisualItem>(track.Items))
                        {
                            if (visualItem.AssetID == assetID)
                            {
                                track.Remove(visualItem, TrackOperateMode.GapTime);
                            }
                        }
                    }
                }
            }
        }

        public static void UpdateItemsFrameRate(this IMovie movie, double oldFrameRate, double newFrameRate)
        {
            UpdateItemsFrameRate(movie as Timeline, oldFrameRate, newFrameRate);
        }

        public static void UpdateItemsFrameRate(this Timeline timeline, double oldFrameRate, double newFrameRate)
        {
        }

        /// <summary>
        /// Build the linkage information between video item and audio item
        /// </summary>
        /// <param name="timeline">Timeline</param>
        internal static void BuildItemsLinkageInformation(this Timeline timeline)
        {
            if (timeline == null)
            { 
                return;
            }

            // Only video tracks and their paired audio tracks are linked; every video source item
            // is compared with every audio source item of the same pair.
            foreach (Track track in timeline.Tracks)
            {
                VideoTrack videoTrack = track as VideoTrack;
                if (videoTrack != null)
                {
                    AudioTrack audioTrack = videoTrack.AudioTrack;
                    if (audioTrack != null)
                    {
                        foreach (VisualItem visualItem in videoTrack.Items)
                        {
                            SourceItem vSourceItem = visualItem as SourceItem;
                            if (vSourceItem != null)
                            {
                                foreach (VisualItem audioVisualItem in audioTrack.Items)
                                {
                                    SourceItem aSourceItem = audioVisualItem as SourceItem;
                                    // A pair needs equal Name and equal StartTime, and the link is
                                    // set both ways; if several audio items match, the video item
                                    // ends up linked to the last one, while each matching audio
                                    // item links back to it.
                                    if (aSourceItem != null && vSourceItem.Name == aSourceItem.Name && vSourceItem.StartTime == aSourceItem.StartTime)
                                    {
                                        vSourceItem.LinkedItem = aSourceItem;
                                        aSourceItem.LinkedItem = vSourceItem;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get first non-empty video track index
        /// </summary>
        /// <returns>If first non-empty video track is invisible, return -1; If locked, return -2 else return track index</returns>
        public static int GetFirstNonEmptyVideoTrackIndex(this Timeline timeline)
        {
            // Hidden items are checked before locking, so a track that is both hidden and locked
            // gives −1; since the search never returns index 0, a result of 0 means no timeline or
            // no non-empty video track.
            if (timeline != null)
            {
                VideoTrack firstNonEmptyVideoTrack = GetFirstNonEmptyVideoTrack(timeline);
                if (firstNonEmptyVideoTrack != null)
                {
                    if (!firstNonEmptyVideoTrack.IsItemsVisible)
                    {
                        return -1;
                    }
                    else if (firstNonEmptyVideoTrack.IsItemsLocked)
                    {
                        return -2;
                    }
                    return timeline.Tracks.IndexOf(firstNonEmptyVideoTrack);
                }
            }
            return 0;
        }

        /// <summary>
        /// Get first non-empty video track
        /// </summary>
        internal static VideoTrack GetFirstNonEmptyVideoTrack(this Timeline timeline)
        {
            if (timeline != null)
            {
                // Starts at Count − 2, one index higher than the empty-track searches, so with 6
                // tracks it checks 4 down to 1 and returns the highest-index video track whose
                // DurationWithInvisibleItems is above 0.
                for (int i = timeline.Tracks.Count - 2; i > 0; i--)
                {
                    Track currentTrack = timeline.Tracks[i];
                    if (currentTrack is VideoTrack && currentTrack.DurationWithInvisibleItems > 0)
                    {
                        return currentTrack as VideoTrack;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shift all items with all tracks
        /// </summary>
        /// <param name="timeline"></param>
        /// <param name="offset"></param>
        public static void ShiftAllItems(this Timeline timeline, long startTime, long offset)
        {
            if (timeline != null)
            {
                foreach (Track track in timeline.Tracks)
                {    
                    // Locked tracks keep their items in place; a video track and its paired audio
                    // track are checked separately, so one can shift while the other stays.
                    if (!track.IsItemsLocked)
                    {
                        track.Shift(startTime, offset);
                    }
                    
                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;
                        if (!videoTrack.AudioTrack.IsItemsLocked)
                        {
                            videoTrack.AudioTrack.Shift(startTime, offset);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Shift remove all items in all tracks
        /// </summary>
        /// <param name="timeline"></param>
        /// <param name="offset"></param>
        public static void ShiftRemove(this Timeline timeline, long startTime, long offset)
        {
            if (timeline != null)
            {
                foreach (Track track in timeline.Tracks)
                {
                    // Unlike ShiftAllItems, lock state is not consulted: every track and each
                    // video track's AudioTrack gets ShiftRemove.
                    track.ShiftRemove(startTime, offset);
                    if (track is VideoTrack)
                    {
                        VideoTrack videoTrack = track as VideoTrack;
                        
                        videoTrack.AudioTrack.ShiftRemove(startTime, offset);
                    }
                }
            }
        }
    }
}
