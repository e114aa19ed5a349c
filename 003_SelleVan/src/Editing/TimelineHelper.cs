/*
 * Static helpers that build and repair timeline content. They create audio items linked to video
 * items, check a deserialized track layout, append a media file, copy an express-mode timeline
 * into an empty advanced one, and build crossfade and random transitions. They also fix overlaps,
 * gaps, text edges, cuts, merged fades and speed overwrites. Every method acts directly on the
 * tracks and items passed in, and the class keeps no state of its own. Video and audio items are
 * paired through LinkedItem, and the overlap and cut fixes apply the same trim or cut to an item's
 * linked partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.Editing.Extensions;
using SelleVan.Editing.Serialization;

using AudioTrack = SelleVan.Editing.AudioTrack;
using VideoTrack = SelleVan.Editing.VideoTrack;

namespace SelleVan.Editing
{
    /// <summary>
    /// This class is to provide some tools for timeline operation.
    /// </summary>
    public static class TimelineHelper
    {
        /// <summary>
        /// Create audio item from a video item
        /// </summary>
        /// <param name="videoItem">the video item for input</param>
        /// <returns>return one audio item if success, otherwise null</returns>
        public static AudioItem CreateAudioItemFromVideoItem(VideoItem videoItem)
        {
            if (videoItem != null)
            {
                IMediaAsset mediaAsset = videoItem.MediaAsset;

                // No audio item is made for a null item, for an item whose media asset is missing,
                // or for an asset with no audio stream.
                if (mediaAsset != null && mediaAsset.HasAudioStream)
                {
                    long leftoffset = videoItem.LeftOffset;
                    long duration = videoItem.Duration;
                    // Audio left after the item's left trim: the asset's audio stream duration is
                    // converted to a frame count at the item's frame rate, and the left offset is
                    // subtracted. Example: 120 audio frames with a left offset of 30 leaves 90. A
                    // left offset of 120 or more leaves nothing, and null is returned.
                    long mediaduration = RefTime.DurationToFrameCount(mediaAsset.AudioStreamDuration, videoItem.FrameRate) - leftoffset;
                    if (mediaduration <= 0)
                        return null;

                    // The audio item reuses the video item's asset ID, start, frame rate and both
                    // offsets, so it covers the same part of the media. It points back to the
                    // video item, and the next step sets the reverse link.
                    AudioItem audioItem = new AudioItem(mediaAsset.ID, videoItem.StartTime, videoItem.FrameRate, videoItem.LeftOffset, videoItem.RightOffset)
                    {
                        Name = videoItem.Name,
                        Label = videoItem.Label,
                        LinkedItem = videoItem,
                        IsSelected = videoItem.IsSelected
                    };

                    videoItem.LinkedItem = audioItem;

                    return audioItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Create audio items from a list of video items
        /// </summary>
        /// <param name="vItems">the video items parameter</param>
        /// <returns>return the audio item list if success, otherwise null</returns>
        public static IList<VisualItem> CreateAudioItemsFromVideoItems(IList<VisualItem> vItems)
        {
            // Only the created audio items are returned, in input order. The list is empty, not
            // null, when no item yields audio.
            var retVItems = new List<VisualItem>();

            AudioItem audioItem = null;
            long offset = 0;

            foreach (var vItem in vItems)
            {
                // Items that are not SourceItem are skipped entirely and are not shifted.
                SourceItem sourceItem = vItem as SourceItem;

                if (sourceItem != null)
                {
                    // Every source item, with or without audio, is moved later by the total
                    // overshoot of the audio items made so far. This changes the input items
                    // themselves.
                    sourceItem.StartTime += offset;

                    IMediaAsset mediaAsset = sourceItem.MediaAsset;

                    if (mediaAsset != null && mediaAsset.HasAudioStream)
                    {
                        long leftOffset = sourceItem.LeftOffset;
                        long duration = sourceItem.Duration;
                        long mediaDuration = RefTime.DurationToFrameCount(mediaAsset.AudioStreamDuration, sourceItem.FrameRate) - leftOffset;
                        if (mediaDuration <= 0)
                            continue;

                        long rightOffset = sourceItem.RightOffset;
                        // A positive right offset is recomputed from the audio's own remaining
                        // length instead of being copied from the video. Example: 150 audio frames
                        // left and a duration of 100 give a right offset of 50, while 80 frames
                        // left gives 0. A zero or negative right offset is passed on unchanged.
                        if (rightOffset > 0)
                        {
                            if (mediaDuration <= duration)
                            {
                                rightOffset = 0;
                            }
                            else
                            {
                                rightOffset = mediaDuration - duration;
                            }
                        }

                        audioItem = new AudioItem(mediaAsset.ID, sourceItem.StartTime, sourceItem.FrameRate, leftOffset, rightOffset)
                        {
                            Name = sourceItem.Name,
                            Label = sourceItem.Label,
                            LinkedItem = sourceItem,
                            IsSelected = sourceItem.IsSelected
                        };

                        sourceItem.LinkedItem = audioItem;

                        retVItems.Add(audioItem);

                        // When the new audio item's Duration exceeds its source item's, the excess
                        // is added to offset, so every later source item starts that much later.
                        // Example: audio of 110 against a video of 100 adds 10.
                        if (audioItem.Duration > sourceItem.Duration)
                        {
                            offset += (audioItem.Duration - sourceItem.Duration);
                        }
                    }                        
                }                
            }

            return retVItems;
        }

        /// <summary>
        /// Check whether the deserialized timeline is a valid serial timeline
        /// </summary>
        /// <param name="timeline">the serialized timeline</param>
        /// <returns>return true if it's a valid serial timeline, otherwise false</returns>
        internal static bool IsSerialTimelineValid(Serialization.Timeline timeline)
        {
            if (timeline == null)
            {
                return false;
            }

            // The accepted layout is an effect track at index 0, then at least two video tracks in
            // a row, then only audio tracks, at least two of them. That makes five tracks the
            // fewest possible, for example [effect, video, video, audio, audio].
            if (timeline.Tracks.Length < 5)
            {
                return false;
            }

            if (!(timeline.Tracks[0] is Serialization.EffectTrack))
            {
                return false;
            }

            int videoTrackCount = 0;

            int i = 1;

            // i is shared by both loops. The first loop stops at the first non-video track and the
            // second continues from there. Any non-audio track after that point, including another
            // video track, fails the check.
            for (; i < timeline.Tracks.Length; i++)
            {
                if (!(timeline.Tracks[i] is Serialization.VideoTrack))
                    break;

                videoTrackCount++;
            }

            //At least two video track, one for product, one for background.
            if (videoTrackCount < 2)
            {
                return false;
            }

            int audioTrackCount = 0;
            for (; i < timeline.Tracks.Length; i++)
            {
                if (timeline.Tracks[i] is Serialization.AudioTrack)
                {
                    audioTrackCount++;
                }
                else
                {
                    return false;
                }
            }

            //at least two audio track (audio track and narration track).
            if (audioTrackCount < 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends a media file to the end of the main video track as one undo step, and puts a
        /// linked audio item on its audio track when the media has audio. Returns false for a null
        /// timeline, for a path the library can't resolve, for an asset without media, or when any
        /// exception occurs.
        /// </summary>
        public static bool AddVideoToTimeline(Timeline t, string filePath)
        {
            if (t == null)
                return false;

            try
            {
                // Resolves the path through the timeline's library; a null result means the file
                // can't be used.
                var assetId = t.MyLibrary.GetMediaAsset(filePath);
                if (assetId == null)
                    return false;

                IMediaAsset extMedia = assetId.MediaAsset;
                if (extMedia == null)
                    return false;

                // Everything from here to Commit forms the single undo step opened with this name.
                t.UndoHistory.Start("Add video to timeline");

                //Add asset to Library
                t.MyLibrary.GetMediaAsset(filePath);

                //Get a valid position for insert
                long projectMaxDuration = Math.Max(t.MainVideoTrack.Duration, t.MainVideoTrack.AudioTrack.Duration);
                //Create a video and add to main videotrack directly

                VideoItem videoItem = new VideoItem(assetId, projectMaxDuration, t.MySetting.FrameRate.DoubleValue, 0, 0);

                // Both new items start at projectMaxDuration, the later end of the main video
                // track and its audio track. Example: video ending at 500 and audio ending at 620
                // puts both items at 620, so they start together.
                t.MainVideoTrack.Insert(videoItem, TrackOperateMode.AddToTail);

                if (extMedia.HasAudioStream)
                {
                    // The audio item gets the same asset, start, frame rate and zero offsets as
                    // the video item.
                    AudioItem audio = new AudioItem(assetId, projectMaxDuration, t.MySetting.FrameRate.DoubleValue, 0, 0);
                    t.MainVideoTrack.AudioTrack.Insert(audio, TrackOperateMode.AddToTail);
                    // The link is set in both directions so the overlap and cut fixes can apply
                    // the same trim or cut to both items.
                    videoItem.LinkedItem = audio;
                    audio.LinkedItem = videoItem;
                }

                t.UndoHistory.Commit();

                return true;
            }
            catch (Exception)
            {
                // Any exception from the lookup or the insertion is reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Fills an empty advanced timeline by cloning the express timeline's items track by track.
        /// The order is: effect track 0, the main video track with its linked audio, music,
        /// narration, then tracks Count-4 down to 1. Null arguments throw ArgumentNullException.
        /// </summary>
        public static void ExpressToAdvancedTimeline(Timeline expressTimeline, Timeline advancedTimeline)
        {
            if (expressTimeline == null)
                throw new ArgumentNullException("expressTimeline", "expressTimeline is null!");
            if (advancedTimeline == null)
                throw new ArgumentNullException("advancedTimeline", "advancedTimeline is null!");

            // Copying happens only from a non-empty source into an empty target, so a second call
            // after a copy does nothing.
            if (expressTimeline.Duration == 0 || advancedTimeline.Duration > 0)
                return;

            advancedTimeline.Height = expressTimeline.Height;

            // Track 0 of both timelines is taken as the effect track. If either one is not an
            // effect track, this part is skipped. Zero-length items are left out.
            EffectTrack sourceEffectTrack = expressTimeline.Tracks[0] as EffectTrack;
            EffectTrack destEffectTrack = advancedTimeline.Tracks[0] as EffectTrack;

            if (sourceEffectTrack != null && destEffectTrack != null)
            {
                foreach (VisualItem visualItem in sourceEffectTrack.Items)
                {
                    if (visualItem.Duration > 0)
                    {
                        destEffectTrack.Insert(visualItem.Clone() as VisualItem, TrackOperateMode.AddToTail);
                    }
                }
            }

            // The two main video tracks are paired; if either is missing, video and linked-audio
            // copying is skipped.
            VideoTrack elementVideoTrack = expressTimeline.MainVideoTrack;
            VideoTrack timelineVideoTrack = advancedTimeline.MainVideoTrack;

            if (timelineVideoTrack != null && elementVideoTrack != null)
            {
                foreach (VisualItem videoItem in elementVideoTrack.Items)
                {
                    SourceItem element = videoItem as SourceItem;
                    if (element != null)
                    {
                        SourceItem timelineVideoItem = element.Clone() as SourceItem;

                        if (timelineVideoItem != null)
                        {
                            // A cross fade-in is cloned again and pointed at the item that is
                            // currently last in the destination track. That item is read before
                            // this clone is inserted, so the transition crosses from the
                            // previously copied item.
                            if (element.FadeInTransition != null && element.FadeInTransition.TransitionType == TransitionType.Cross)
                            {
                                timelineVideoItem.FadeInTransition = element.FadeInTransition.Clone() as TransitionItem;
                                SourceItem lastVideoItem = timelineVideoTrack.GetLastItem() as SourceItem;
                                timelineVideoItem.FadeInTransition.CrossItem = lastVideoItem;
                                timelineVideoItem.FadeInTransition.UndoHistory = timelineVideoTrack.UndoHistory;
                            }

                            // Clones can carry express-mode grouping. It is cleared so the copy
                            // stands alone unless the composite branch below regroups it.
                            timelineVideoItem.GroupType = ItemGroupType.None;
                            timelineVideoItem.GroupID = Guid.Empty;

                            timelineVideoTrack.Insert(timelineVideoItem, TrackOperateMode.AddToTail);

                            // The key frames of every effect are tied to the destination video
                            // track's undo history, so later key frame edits are recorded in the
                            // advanced timeline.
                            foreach (var effect in timelineVideoItem.BasicEffects)
                            {
                                effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                            }

                            foreach (var effect in timelineVideoItem.CustomEffects)
                            {
                                effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                            }

                            CompositeItem compositeVideo = timelineVideoItem as CompositeItem;

                            if (compositeVideo != null)
                            {
                                // Nested items of a composite take its frame rate and undo
                                // history.
                                foreach (VisualItem nestedItem in compositeVideo.NestedItems)
                                {
                                    nestedItem.FrameRate = compositeVideo.FrameRate;
                                    nestedItem.UndoHistory = compositeVideo.UndoHistory;
                                }

                                // When the composite holds audio, only its first audio item is
                                // moved out. The clone goes to the main audio track and shares a
                                // fresh PiP group ID with the composite. The clone is taken before
                                // RemoveAudioItemsAndLinks clears the composite's audio, so it
                                // survives the removal.
                                if (compositeVideo.AudioItems.Count > 0)
                                {
                                    Guid groupID = Guid.NewGuid();

                                    timelineVideoItem.GroupType = ItemGroupType.PiP;
                                    timelineVideoItem.GroupID = groupID;

                                    // Copying inner audio clip to timeline
                                    AudioItem audioItem = compositeVideo.AudioItems[0].Clone() as AudioItem;
                                    // The extracted audio takes the composite's frame rate and
                                    // undo history to match its new group partner.
                                    audioItem.FrameRate = compositeVideo.FrameRate;
                                    audioItem.UndoHistory = compositeVideo.UndoHistory;
                                    audioItem.GroupType = ItemGroupType.PiP;
                                    audioItem.GroupID = groupID;

                                    // Remove links and clear from composite video item
                                    compositeVideo.RemoveAudioItemsAndLinks();
                                    timelineVideoTrack.AudioTrack.Insert(audioItem, TrackOperateMode.AddToTail);
                                }
                            }
                        }

                        // Get linkitem
                        if (element.LinkedItem != null)
                        {
                            // The express item's linked partner is cloned into the main video
                            // track's audio track. It gets the same cross fade-in rewiring, group
                            // reset and key frame undo history as the video clone.
                            SourceItem timelineAudioItem = element.LinkedItem.Clone() as SourceItem;
                            if (timelineAudioItem != null)
                            {
                                if (element.LinkedItem.FadeInTransition != null && element.LinkedItem.FadeInTransition.TransitionType == TransitionType.Cross)
                                {
                                    timelineAudioItem.FadeInTransition = element.LinkedItem.FadeInTransition.Clone() as TransitionItem;
                                    SourceItem lastItem = timelineVideoTrack.AudioTrack.GetLastItem() as SourceItem;
                                    timelineAudioItem.FadeInTransition.CrossItem = lastItem;
                                    timelineAudioItem.FadeInTransition.UndoHistory = timelineVideoTrack.UndoHistory;
                                }

                                timelineAudioItem.GroupType = ItemGroupType.None;
                                timelineAudioItem.GroupID = Guid.Empty;

                                timelineVideoTrack.AudioTrack.Insert(timelineAudioItem, TrackOperateMode.AddToTail);

                                foreach (var effect in timelineAudioItem.BasicEffects)
                                {
                                    effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                                }

                                foreach (var effect in timelineAudioItem.CustomEffects)
                                {
                                    effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                                }
                            }
                        }
                    }
                }
            }            

            AudioTrack elementMusicTrack = expressTimeline.MusicTrack;
            AudioTrack timelineMusicTrack = advancedTimeline.MusicTrack;

            if (timelineMusicTrack != null && elementMusicTrack != null)
            {
                foreach (VisualItem musicItem in elementMusicTrack.Items)
                {
                    SourceItem element = musicItem as SourceItem;
                    // Zero-length music items are skipped, as on the effect track; narration items
                    // are copied whatever their length.
                    if (element != null && element.Duration > 0)
                    {
                        // Get source item
                        SourceItem timelineAudioItem = element.Clone() as SourceItem;

                        // Copy fading ability
                        if (element.FadeInTransition != null && element.FadeInTransition.TransitionType == TransitionType.Cross)
                        {
                            timelineAudioItem.FadeInTransition = element.FadeInTransition.Clone() as TransitionItem;
                            SourceItem lastItem = timelineMusicTrack.GetLastItem() as SourceItem;
                            timelineAudioItem.FadeInTransition.CrossItem = lastItem;
                            timelineAudioItem.FadeInTransition.UndoHistory = timelineMusicTrack.UndoHistory;
                        }

                        // Music items grouped as MovieWizard are inserted in Replace mode and all
                        // others are appended. The mode is read before the group is reset below,
                        // because the reset would erase it.
                        SelleVan.Common.TrackOperateMode mode = timelineAudioItem.GroupType == ItemGroupType.MovieWizard ? TrackOperateMode.Replace : TrackOperateMode.AddToTail;

                        // Cloned item may contain group data, reset to none
                        timelineAudioItem.GroupType = ItemGroupType.None;
                        timelineAudioItem.GroupID = Guid.Empty;

                        timelineMusicTrack.Insert(timelineAudioItem, mode);

                        foreach (var effect in timelineAudioItem.BasicEffects)
                        {
                            // Key frame undo history here, and in the narration and text copies,
                            // comes from the main video track, while cross transitions use their
                            // own track's history.
                            effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                        }

                        foreach (var effect in timelineAudioItem.CustomEffects)
                        {
                            effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                        }
                    }
                }
            }


            AudioTrack elementNarrationTrack = expressTimeline.NarrationTrack;
            AudioTrack timelineNarrationTrack = advancedTimeline.NarrationTrack;

            if (timelineNarrationTrack != null && elementNarrationTrack != null)
            {
                foreach (VisualItem narrationItem in elementNarrationTrack.Items)
                {
                    SourceItem element = narrationItem as SourceItem;
                    if (element != null)
                    {
                        SourceItem timelineAudioItem = element.Clone() as SourceItem;

                        if (element.FadeInTransition != null && element.FadeInTransition.TransitionType == TransitionType.Cross)
                        {
                            timelineAudioItem.FadeInTransition = element.FadeInTransition.Clone() as TransitionItem;
                            SourceItem lastItem = timelineNarrationTrack.GetLastItem() as SourceItem;
                            timelineAudioItem.FadeInTransition.CrossItem = lastItem;
                            timelineAudioItem.FadeInTransition.UndoHistory = timelineNarrationTrack.UndoHistory;
                        }

                        timelineAudioItem.GroupType = ItemGroupType.None;
                        timelineAudioItem.GroupID = Guid.Empty;

                        timelineNarrationTrack.Insert(timelineAudioItem, TrackOperateMode.AddToTail);

                        foreach (var effect in timelineAudioItem.BasicEffects)
                        {
                            effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                        }

                        foreach (var effect in timelineAudioItem.CustomEffects)
                        {
                            effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                        }
                    }
                }
            }

            // Copies the tracks at indices Count-4 down to 1, highest index first, each into the
            // advanced track at the same index. Example: with 7 tracks, indices 3, 2 and 1 are
            // copied.
            for (int i = expressTimeline.Tracks.Count - 4; i > 0; i--) 
            {
                var elementTextTrack = expressTimeline.Tracks[i];
                var timelineTextTrack = advancedTimeline.Tracks[i];
                
                foreach (VisualItem textItem in elementTextTrack.Items)
                {
                    SourceItem element = textItem as SourceItem;
                    if (element != null)
                    {
                        var visibleItem = textItem as TextItem;
                        // Text items whose IsNeeVisible is false are not copied; items of other
                        // types are copied regardless.
                        if (visibleItem != null && !visibleItem.IsNeeVisible)
                            continue;
                        
                        SourceItem timelineTextItem = element.Clone() as SourceItem;

                        if (timelineTextItem != null)
                        {
                            if (element.FadeInTransition != null && element.FadeInTransition.TransitionType == TransitionType.Cross)
                            {
                                timelineTextItem.FadeInTransition = element.FadeInTransition.Clone() as TransitionItem;
                                SourceItem lastItem = timelineTextTrack.GetLastItem() as SourceItem;
                                timelineTextItem.FadeInTransition.CrossItem = lastItem;
                                timelineTextItem.FadeInTransition.UndoHistory = timelineTextTrack.UndoHistory;
                            }

                            timelineTextItem.GroupType = ItemGroupType.None;
                            timelineTextItem.GroupID = Guid.Empty;

                            timelineTextTrack.Insert(timelineTextItem, TrackOperateMode.AddToTail);

                            foreach (var effect in timelineTextItem.BasicEffects)
                            {
                                effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                            }

                            foreach (var effect in timelineTextItem.CustomEffects)
                            {
                                effect.KeyFrameSet.UndoHistory = timelineVideoTrack.UndoHistory;
                            }
                        }
                    }
                }
            }

            // Asset IDs are refreshed once, after every track is filled.
            advancedTimeline.UpdateItemsAssetID();
        }

        /// <summary>
        /// The four crossfade factories differ only in the sub id passed with the crossfade effect
        /// GUID (1 to 4). Each builds a transition starting at 0, whose length is
        /// AudioTransitionDuration scaled by 10,000,000 and converted to frames at frameRate.
        /// </summary>
        public static TransitionItem CreateFadeInTransition(double frameRate)
        {
            return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 1), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
        }

        public static TransitionItem CreateFadeOutTransition(double frameRate)
        {
            return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 2), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
        }

        public static TransitionItem CreateFadeOutAndFadeInTransition(double frameRate)
        {
            return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 3), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
        }

        public static TransitionItem CreateCrossFadeTransition(double frameRate)
        {
            return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 4), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
        }

        /// <summary>
        /// Built the same way as the crossfade factories, but the effect is LibraryHelper's random
        /// pick using the given Random, and the length comes from VideoTransitionDuration.
        /// </summary>
        public static TransitionItem CreateRandomVideoTransition(Random random, double frameRate)
        {
            return new TransitionItem(LibraryHelper.GetRandomVideoTransition(random), 0,RefTime.DurationToFrameCount(AssetConfiguration.VideoTransitionDuration * 10000000L, frameRate), frameRate);
        }

        public static TransitionItem CreateRandomFadeTransition(Random random, double frameRate)
        {
            // random.Next(0, 10) yields 0 to 9. The five odd values pick sub id 3 and the five
            // even values pick sub id 4, so with a uniform generator each is chosen half the time.
            if (random.Next(0, 10) % 2 > 0)
            {
                return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 3), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
            }
            else
            {
                return new TransitionItem(LibraryHelper.GetEffectAssetId(EffectGuids.CrossfadeEffect, 4), 0, RefTime.DurationToFrameCount(AssetConfiguration.AudioTransitionDuration * 10000000L, frameRate), frameRate);
            }
        }

        /// <summary>
        /// Removes overlaps between neighbors of one track by comparing each item only with the one
        /// just before it in Items. Running example: a previous item spanning 0–100 and a next item
        /// starting at 80 overlap by 20.
        /// </summary>
        public static void FixOverlapClipsDuration(Track track)
        {
            VisualItem currentItem = null;

            foreach (var item in track.Items)
            {
                if (currentItem == null)
                {
                    currentItem = item;
                    continue;
                }

                if (currentItem.StartTime + currentItem.Duration > item.StartTime)
                {
                    // A MovieWizard-grouped earlier item keeps its length, and the later item
                    // loses its overlapping head: toww is 20 in the example, giving Trim(true,
                    // 20).
                    if (currentItem.GroupType == ItemGroupType.MovieWizard)
                    {
                        long toww = currentItem.StartTime + currentItem.Duration - item.StartTime;
                        item.Trim(true, toww);
                        SourceItem sourceItem = item as SourceItem;
                        if (sourceItem != null && sourceItem.LinkedItem != null)
                        {
                            // The linked partner is trimmed by the same amount so the pair stays
                            // aligned.
                            sourceItem.LinkedItem.Trim(true, toww);
                        }
                    }
                    else
                    {
                        // Otherwise the earlier item gives way. offset is the negative overlap (80
                        // - 0 - 100 = -20) and is passed to Trim(false, offset) on its tail.
                        long offset = item.StartTime - currentItem.StartTime - currentItem.Duration;
                        currentItem.Trim(false, offset);
                        SourceItem sourceItem = currentItem as SourceItem;
                        if (sourceItem != null && sourceItem.LinkedItem != null)
                        {
                            sourceItem.LinkedItem.Trim(false, offset);
                        }
                    }
                }

                // currentItem always advances to the item just checked, whether or not a trim
                // happened.
                currentItem = item;
            }
        }

        /// <summary>
        /// Snaps MovieWizard text items to the edges of the MovieWizard video, image or scene item
        /// under them when an edge is off by 1 to 3. Items are gathered from all tracks, each one
        /// once; nothing happens unless both kinds exist.
        /// </summary>
        public static void FixThemeTextDuration(Timeline timeline)
        {
            if (timeline == null)
                return;

            List<VisualItem> primaryItems = new List<VisualItem>();
            List<VisualItem> textItems = new List<VisualItem>();

            foreach (var track in timeline.Tracks)
            {
                foreach (var item in track.Items)
                {
                    if (item.GroupType == ItemGroupType.MovieWizard)
                    {
                        if (item is TextItem && !textItems.Contains(item))
                        {
                            textItems.Add(item);
                        }

                        if ((item is VideoItem || item is ImageItem || item is SceneItem))
                        {
                            if (!primaryItems.Contains(item))
                            {
                                primaryItems.Add(item);
                            }
                        }
                    }
                }
            }

            if (textItems.Count > 0 && primaryItems.Count > 0)
            {
                foreach (var text in textItems)
                {
                    foreach (var item in primaryItems)
                    {
                        // A text belongs to the first primary item whose open interval holds its
                        // midpoint (start + Duration / 2, using integer division). The break ends
                        // the search at that item whether or not anything was trimmed.
                        if (text.StartTime + text.Duration / 2 > item.StartTime
                            && text.StartTime + text.Duration / 2 < item.StartTime + item.Duration)
                        {
                            // Example: an item spanning 100–200 and text starting at 102 differ by
                            // 2 at the start, giving Trim(true, -2). Text ending at 199 differs by
                            // 1 at the end, giving Trim(false, 1). Exact matches and gaps larger
                            // than 3 are left alone.
                            if (Math.Abs(text.StartTime - item.StartTime) <= 3 && Math.Abs(text.StartTime - item.StartTime) > 0)
                            {
                                text.Trim(true, item.StartTime - text.StartTime);
                            }

                            if (Math.Abs(text.StartTime + text.Duration - item.StartTime - item.Duration) <= 3 && Math.Abs(text.StartTime + text.Duration - item.StartTime - item.Duration) > 0)
                            {
                                text.Trim(false, item.StartTime + item.Duration - text.StartTime - text.Duration);
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fix gap and overlap
        /// </summary>
        /// <param name="timeline">the timeline object</param>
        public static void FixGapAndOverlap(Timeline timeline)
        {
            // In express mode only, closes gaps and overlaps in the main video track, so the first
            // item starts at 0 and each later one starts where the previous one ends. The text
            // track and the video's audio track are shifted by the same amounts.
            if (timeline != null && timeline.MovieMode == MovieMode.ExpressMode)
            {
                VideoTrack videoTrack = timeline.MainVideoTrack;
                VideoTrack textTrack = timeline.TextTrack;
           
                var colls = videoTrack.Items;
                for (int k = 0; k < colls.Count; k++)
                {

                    bool needShift = false;
                    long shiftTime = 0;
                    long stickTime = 0;

                    var videoItem = colls[k];
                    VisualItem lastItem = null;
                    
                    if (k > 0)
                    {                    
                        lastItem = colls[k - 1];
                    }
                    else if (videoItem != null && videoItem.StartTime != 0)
                    {                    
                        shiftTime = videoItem.StartTime;
                        stickTime = 0;
                        needShift = true;
                    }

                    if (lastItem != null && videoItem != null && lastItem.StartTime + lastItem.Duration != videoItem.StartTime)
                    {
                        // Example: a previous item spanning 0–100 and this item at 120 give
                        // shiftTime 20 at stickTime 100; this item at 90 gives shiftTime -10.
                        shiftTime = videoItem.StartTime - (lastItem.StartTime + lastItem.Duration);
                        stickTime = lastItem.StartTime + lastItem.Duration;
                        needShift = true;
                    }

                    if (needShift)
                    {
                        if (shiftTime > 0)
                        {                            
                            // All three tracks get the same position and amount, so text, video
                            // and audio stay in step.
                            textTrack.ShiftRemove(stickTime, shiftTime);
                            videoTrack.ShiftRemove(stickTime, shiftTime);
                            videoTrack.AudioTrack.ShiftRemove(stickTime, shiftTime);
                        }
                        else if(shiftTime < 0)
                        {
                            // For an overlap, toww = stickTime + shiftTime equals the item's own
                            // start (90 in the example), and Shift receives that position and the
                            // overlap size, 10.
                            long toww = stickTime + shiftTime;
                            textTrack.Shift(toww, Math.Abs(shiftTime));
                            videoTrack.Shift(toww, Math.Abs(shiftTime));
                            videoTrack.AudioTrack.Shift(toww, Math.Abs(shiftTime));
                        }
                    }
                }

                if (videoTrack.Duration < textTrack.Duration)
                {
                    // When text runs past the video track's end, ShiftRemove receives the video
                    // end and the length of the excess.
                    textTrack.ShiftRemove(videoTrack.Duration, (textTrack.Duration - videoTrack.Duration));
                }
            }
        }

        /// <summary>
        /// Cuts main-track video items at text boundaries as one undo step, which is committed and
        /// then flushed at the end. All cut times are collected over the whole track before any cut
        /// is made.
        /// </summary>
        internal static void CutVideoItemByText(Timeline timeline)
        {
            //Prepare for cutting the video item by text, the logic is:
            //Find time cutting needed first, then cut at these time for all tracks
            timeline.UndoHistory.Start("Undo_Redo_CutVideoItemByText");
            Track timelineVideoTrack = timeline.MainVideoTrack;
            Track timelineTextTrack = timeline.TextTrack;
            List<long> times = new List<long>();

            //Cut the same track
            //Find time to cut in video track
            foreach (var video in timelineVideoTrack.Items)
            {
                long videoStartTime =  video.StartTime;
                long videoEndTime = videoStartTime + video.Duration;
                //find a text overlop with this video at specical time or duration
                int overlopTextCout = 0;
                // For each video item, texts that start inside [start, end), or otherwise end
                // inside (start, end), are counted. The first one is ignored, and each later one
                // adds its start or end as a cut time. Example: video spanning 0–300 with texts at
                // 0–100, 100–200 and 200–300 yields cuts at 100 and 200.
                foreach (var text in timelineTextTrack.Items)
                {
                    long textStartTime = text.StartTime;
                    long textEndTime = text.Duration + textStartTime;
                    if (textStartTime >= videoStartTime && textStartTime < videoEndTime)
                    {
                        overlopTextCout++;
                        if (overlopTextCout>1)
                            times.Add(textStartTime);
                    }
                    else if (textEndTime >videoStartTime && textEndTime <videoEndTime)
                    { 
                        overlopTextCout++;
                        if (overlopTextCout>1)
                            times.Add(textEndTime);
                    }

                    // The scan stops at the first text that starts after the video ends, which
                    // relies on the text track being ordered by start.
                    if (textStartTime > videoEndTime)
                    {
                        break;
                    }
                }
            }

            foreach (var time in times)
            {
                VisualItem itemNeedCut = null;
                foreach (var video in timelineVideoTrack.Items)
                {
                    long videoStartTime = video.StartTime;
                    long videoEndTime = videoStartTime + video.Duration;

                    // The cut target is the video item whose open interval holds the time, checked
                    // against the track as already cut; when several match, the last one wins.
                    if (time > videoStartTime && time < videoEndTime)
                    {
                        itemNeedCut = video;
                    }
                }

                timelineVideoTrack.Cut(itemNeedCut, time);
                SourceItem si = itemNeedCut as SourceItem;
                if (si != null && si.LinkedItem != null)
                {
                    SourceItem linkItem = si.LinkedItem;
                    // The linked partner is cut at the same time in whichever track holds it,
                    // found through FindParent.
                    Track audioTrack = linkItem.FindParent<Track>();

                    if (audioTrack != null)
                    {
                        audioTrack.Cut(linkItem, time);
                    }
                }
            }

            timeline.UndoHistory.Commit();
            timeline.UndoHistory.Flush();
        }

        /// <summary>
        /// In express mode, wherever an audio item with a fade-out is followed with no gap by one
        /// with a fade-in, both fades are merged into one crossfade on the later item. Audio tracks
        /// nested in video tracks are checked as well as standalone ones.
        /// </summary>
        internal static void FixAudioFadeOutFadeInTransition(Timeline timeline)
        {
            if (timeline != null && timeline.MovieMode == MovieMode.ExpressMode)
            {
                foreach (var track in timeline.Tracks)
                {
                    AudioTrack audioTrack = null;
                    SelleVan.Editing.VideoTrack vTrack = track as SelleVan.Editing.VideoTrack;
                    if (vTrack != null)
                    {
                        audioTrack = vTrack.AudioTrack;
                    }
                    else
                    {
                        audioTrack = track as SelleVan.Editing.AudioTrack; ;
                    }

                    if (audioTrack != null)
                    {
                        var itemCols = audioTrack.Items;
                        foreach (var audioItem in itemCols)
                        {
                            SourceItem si = audioItem as SourceItem;
                            if (si != null && si.FadeOutTransition != null)
                            {
                                SourceItem siNext = audioTrack.GetNextItem(si) as SourceItem;

                                if (siNext != null && siNext.FadeInTransition != null)
                                {
                                    if (siNext.StartTime == si.StartTime + si.Duration)
                                    {
                                        // The merged transition uses crossfade sub id 3 and is
                                        // marked Cross. It starts where the fade-out started and
                                        // lasts as long as both fades together, so fades of 15 and
                                        // 15 give 30. The fade-out is then removed so only the
                                        // merged transition remains.
                                        TransitionItem transitionItem = TimelineHelper.CreateFadeOutAndFadeInTransition(siNext.FrameRate);
                                        transitionItem.TransitionType = TransitionType.Cross;
                                        transitionItem.StartTime = si.FadeOutTransition.StartTime;
                                        transitionItem.Duration = si.FadeOutTransition.Duration + siNext.FadeInTransition.Duration;
                                        si.FadeOutTransition = null;
                                        siNext.FadeInTransition = transitionItem;
                                    }   
                                }
                            }
                        }
                    }                
                }
            }
        }

        /// <summary>
        /// When the speed property's FillMode is Replace, lets a clip overwrite what follows it on
        /// its video track. Properties[1] is read as FXPropertySpeed, so the effect must carry that
        /// property at index 1.
        /// </summary>
        public static void Overwrite(EffectItem item)
        {
            if (item != null && ((FXPropertySpeed)(item.EffectProperty.Properties[1])).FillMode == TrackOperateMode.Replace)
            {
                SourceItem curItem = item.Parent as SourceItem;

                if (curItem != null)
                {
                    VideoTrack videoTrack = curItem.FindParent<Track>() as VideoTrack;

                    if (videoTrack != null)
                    {
                        // Only the immediate next item is passed; OverwriteItemInternal fetches
                        // further neighbors itself after each removal.
                        SourceItem nextItem = videoTrack.GetNextItem(curItem) as SourceItem;
                        OverwriteItemInternal(videoTrack, curItem, nextItem);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether a Replace-mode speed change would reach a PiP-grouped item. It walks the
        /// following items until one starts after this clip's end, and returns true at the first
        /// PiP item that starts at or before that end.
        /// </summary>
        public static bool IsOverwriteToPip(EffectItem item)
        {
            if (((FXPropertySpeed)(item.EffectProperty.Properties[1])).FillMode == TrackOperateMode.Replace)
            {
                SourceItem curItem = item.Parent as SourceItem;

                if (curItem != null)
                {
                    VideoTrack videoTrack = curItem.FindParent<Track>() as VideoTrack;

                    if (videoTrack != null)
                    {
                        SourceItem nextItem = videoTrack.GetNextItem(curItem) as SourceItem;

                        while (nextItem != null)
                        {
                            if (nextItem.GroupType == ItemGroupType.PiP && curItem.StartTime + curItem.Duration >= nextItem.StartTime)
                            {
                                return true;
                            }
                            else if (nextItem.StartTime > curItem.StartTime + curItem.Duration)
                            {
                                break;
                            }
                            else
                            {
                                nextItem = videoTrack.GetNextItem(nextItem) as SourceItem;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recursive overwrite: each following non-PiP item that ends within the clip is removed,
        /// and the new neighbor is checked again. The first item that starts inside the clip but
        /// ends later loses its head. Example: with a clip spanning 0–100, an item at 50–90 is
        /// removed and one at 95–150 is trimmed by 5. A PiP item, or one starting after the clip's
        /// end, stops the process.
        /// </summary>
        private static void OverwriteItemInternal(VideoTrack videoTrack, SourceItem curItem, SourceItem nextItem)
        {
            if (nextItem != null && nextItem.GroupType != ItemGroupType.PiP)
            {
                if (nextItem.StartTime + nextItem.Duration <= curItem.StartTime + curItem.Duration)
                {
                    videoTrack.Remove(nextItem);

                    nextItem = videoTrack.GetNextItem(curItem) as SourceItem;

                    OverwriteItemInternal(videoTrack, curItem, nextItem);
                }
                else if (nextItem.StartTime <= curItem.StartTime + curItem.Duration)
                {
                    nextItem.Trim(true, curItem.StartTime + curItem.Duration - nextItem.StartTime);
                }
            }
        }
    }
}
