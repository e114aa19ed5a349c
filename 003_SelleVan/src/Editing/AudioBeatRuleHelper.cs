/*
 * Snaps visual items being inserted onto a timeline to beat markers on audio items, and gives
 * items fade and cross transitions. GetAudioItemsWithBeats picks the audio items that supply
 * beats. RebuildItemsBySnapToBeatMarker then asks QueryBeatMarkerRange (clone mode) or
 * QueryBeatMarkerRangeEx (non-clone mode) for a beat interval in absolute frame time. It trims,
 * extends or clones each item so the item ends on that interval's end, and moves every later item
 * by the same amount. ApplyRandomTransitions and ReadjustTransition walk a run of items and call
 * ApplyTransition for each one, checking track neighbours at the run's ends. Items are changed in
 * place, and all times are long frame values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelleVan.Editing
{
    public static class AudioBeatRuleHelper
    {
        /// <summary>
        /// Returns a new list, empty when targetTrack is null or not a video track. An audio item
        /// qualifies only if its end (StartTime + Duration) lies in [startFrameTime, endFrameTime]
        /// inclusive and it has at least one beat marker. For the main video track, its attached
        /// audio track is searched first and the timeline's music track only when that yields
        /// nothing; any other video track searches only its own audio track.
        /// </summary>
        public static List<AudioItem> GetAudioItemsWithBeats(Timeline timeline, Track targetTrack,
                long startFrameTime, long endFrameTime = long.MaxValue)
        {
            List<AudioItem> audioItemsWithBeats = new List<AudioItem>();
            if (targetTrack == null)
            {
                return audioItemsWithBeats;
            }

            VideoTrack vt = targetTrack as VideoTrack;
            if (timeline.MainVideoTrack == vt)
            {
                // Stays true when the attached audio track is missing, empty or has no qualifying
                // item, and that triggers the music-track fallback below.
                bool isNotFound = true;
                var aduioTrack = vt.AudioTrack;

                if (aduioTrack != null && aduioTrack.Duration > 0)
                {
                    foreach (var item in aduioTrack.ReadOnlyItems)
                    {
                        // Only the end time is tested, so an item that starts before the window
                        // still qualifies. Example: start 100, duration 50, startFrameTime 120
                        // gives end 150, which is at least 120, so it is included.
                        if (item.StartTime + item.Duration >= startFrameTime
                            && item.StartTime + item.Duration <= endFrameTime)
                        {
                            AudioItem ai = item as AudioItem;
                            if (ai != null)
                            {
                                // Counts all markers, enabled or not; the range queries later keep
                                // only enabled ones.
                                if (ai.BeatMarkerManager.ReadOnlyMarkers.Count > 0)
                                {
                                    audioItemsWithBeats.Add(ai);
                                    isNotFound = false;
                                }
                            }
                        }
                    }
                }

                if (isNotFound)
                {
                    var aduioTrackMusic = timeline.MusicTrack;

                    if (aduioTrackMusic != null && aduioTrackMusic.Duration > 0)
                    {
                        foreach (var item in aduioTrackMusic.ReadOnlyItems)
                        {
                            if (item.StartTime + item.Duration >= startFrameTime
                                && item.StartTime + item.Duration <= endFrameTime)
                            {
                                AudioItem ai = item as AudioItem;

                                if (ai != null)
                                {
                                    if (ai.BeatMarkerManager.ReadOnlyMarkers.Count > 0)
                                    {
                                        audioItemsWithBeats.Add(ai);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (vt != null)
            {
                var atOverlay = vt.AudioTrack;
                if (atOverlay != null && atOverlay.Duration > 0)
                {
                    foreach (var item in atOverlay.ReadOnlyItems)
                    {
                        if (item.StartTime + item.Duration >= startFrameTime
                            && item.StartTime + item.Duration <= endFrameTime)
                        {
                            AudioItem ai = item as AudioItem;

                            if (ai != null)
                            {
                                if (ai.BeatMarkerManager.ReadOnlyMarkers.Count > 0)
                                {
                                    audioItemsWithBeats.Add(ai);
                                }
                            }
                        }
                    }
                }
            }

            return audioItemsWithBeats;
        }

        /// <summary>
        /// Returns the beat interval that the item falls into, as absolute start and end frame
        /// times, or (0,0) when none applies. The caller treats (0,0) as "leave the item alone".
        /// The item occupies [videoStart, videoStart + Duration), offset by startInsertFrameTime.
        /// Overlapping audio items are tried in list order, and the first interval that either
        /// starts inside the item or contains videoStart wins.
        /// </summary>
        private static Tuple<long, long> QueryBeatMarkerRange(long startInsertFrameTime, VisualItem item,
            List<AudioItem> audioItemsWithBeats)
        {
            long videoStart = startInsertFrameTime + item.StartTime;
            long videoDuration = item.Duration;

            foreach (var audio in audioItemsWithBeats)
            {
                var audioStart = audio.StartTime;
                // Skips audio items that do not overlap the item at all; touching ends do not
                // count as overlap.
                if ((audioStart < videoStart + videoDuration) && (audioStart + audio.Duration > videoStart))
                {
                    var markers = new List<Editing.Marker>();
                    foreach (var marker in audio.BeatMarkerManager.ReadOnlyMarkers)
                    {
                        if (marker.IsEnabled)
                        {
                            markers.Add(marker);
                        }
                    }

                    // Sorts ascending by Position: 0 only when equal, -1 when smaller, 1 when
                    // larger.
                    markers.Sort((item1, item2) => item1.Position <= item2.Position ? (item1.Position >= item2.Position ? 0 : -1) : 1);
                    // Intervals are tested in order: audio start to the first marker, then each
                    // marker to the next, then the last marker to the audio end. Example: audio at
                    // 1000 with duration 3000 and markers at 500, 1200 and 2000 gives [1000,1500],
                    // [1500,2200], [2200,3000] and [3000,4000]. An item with videoStart 1600 and
                    // duration 300 fails the first test, then matches [1500,2200] because 1600
                    // lies strictly inside it.
                    for (int i = 0; i < markers.Count; i++)
                    {
                        var marker = markers[i];
                        Editing.Marker previousMarker = null;
                        if (i > 0)
                        {
                            previousMarker = markers[i - 1];
                        }

                        long start = 0;
                        long end = 0;
                        if (i == 0)
                        {
                            long markerFrameTime = marker.Position + audioStart;
                            // With a single marker, the stretch after it is used only when the
                            // item starts at or after the marker. Otherwise the stretch before the
                            // marker is tested and nothing after it is tried.
                            if (markers.Count == 1 && videoStart >= markerFrameTime)
                            {
                                start = markerFrameTime;
                                end = audioStart + audio.Duration;
                            }
                            else
                            {
                                start = audioStart;
                                end = markerFrameTime;
                            }
                        }
                        else if (i == markers.Count - 1)
                        {
                            // On the last marker, the gap between the last two markers is tested
                            // first and returned directly. Only after that does the tail from the
                            // last marker to the audio end take the general test.
                            long closerEnd = previousMarker.Position + audioStart;
                            long farStart = marker.Position + audioStart;

                            if (videoStart <= closerEnd && videoStart + videoDuration > closerEnd
                                || (videoStart > closerEnd && videoStart < farStart))
                            {
                                return new Tuple<long, long>(closerEnd, farStart);
                            }

                            start = farStart;
                            end = audio.Duration + audioStart;
                        }
                        else
                        {
                            start = previousMarker.Position + audioStart;
                            end = marker.Position + audioStart;
                        }

                        // Matches when the item spans the interval start, or when it starts
                        // strictly inside the interval.
                        if (videoStart <= start && videoStart + videoDuration > start || (videoStart > start && videoStart < end))
                        {
                            return new Tuple<long, long>(start, end);
                        }
                    }
                }
            }

            return new Tuple<long, long>(0, 0);
        }

        /// <summary>
        /// Non-clone variant. It builds the sorted boundary list [audio start, each enabled marker,
        /// audio end] and picks the boundary nearest videoStart as the begin and the one nearest
        /// videoEnd as the end. Returns (0,0) when no audio item overlaps. Example: audio at 0 with
        /// duration 4000 and markers at 1000, 2000 and 3000 gives boundaries 0, 1000, 2000, 3000,
        /// 4000. An item from 900 to 1400 is nearest 1000 at both ends, so the end moves one
        /// boundary up and the result is (1000,2000).
        /// </summary>
        private static Tuple<long, long> QueryBeatMarkerRangeEx(long startInsertFrameTime, VisualItem item,
            List<AudioItem> audioItemsWithBeats)
        {
            long videoStart = startInsertFrameTime + item.StartTime;
            long videoDuration = item.Duration;
            long videoEnd = videoStart + videoDuration;

            // The minimum deltas and bounds carry over between audio items, so a later audio item
            // replaces a bound only with one that is strictly closer.
            long minDeltaBegin = long.MaxValue;
            long minDeltaEnd = long.MaxValue;

            long boundBegin = 0;
            long boundEnd = 0;

            int boundBeginIndex = 0;
            int boundEndIndex = 0;

            foreach (var audio in audioItemsWithBeats)
            {
                var audioStart = audio.StartTime;
                if ((audioStart < videoEnd) && (audioStart + audio.Duration > videoStart))
                {
                    var markers = new List<Marker>();
                    foreach (var marker in audio.BeatMarkerManager.ReadOnlyMarkers)
                    {
                        if (marker.IsEnabled)
                        {
                            markers.Add(marker);
                        }
                    }

                    markers.Sort((item1, item2) => item1.Position <= item2.Position ? (item1.Position >= item2.Position ? 0 : -1) : 1);

                    var filterMakers = new List<long>();
                    filterMakers.Add(audioStart);
                    for (int i = 0; i < markers.Count; i++)
                    {
                        var marker = markers[i];
                        filterMakers.Add(marker.Position + audioStart);
                    }

                    filterMakers.Add(audioStart + audio.Duration);

                    for (int i = 0; i < filterMakers.Count; i++)
                    {
                        long deltaBegin = Math.Abs(videoStart - filterMakers[i]);
                        // The strict less-than keeps the earlier boundary on a tie.
                        if (deltaBegin < minDeltaBegin)
                        {
                            minDeltaBegin = deltaBegin;
                            boundBegin = filterMakers[i];
                            boundBeginIndex = i;
                        }

                        long deltaEnd = Math.Abs(videoEnd - filterMakers[i]);
                        if (deltaEnd < minDeltaEnd)
                        {
                            minDeltaEnd = deltaEnd;
                            boundEnd = filterMakers[i];
                            boundEndIndex = i;
                        }
                    }

                    // When both ends land on the same boundary, the end moves to the next
                    // boundary, or the begin moves back one if the end is already the last
                    // boundary. This avoids a zero-length result.
                    if (boundEndIndex == boundBeginIndex)
                    {
                        if (boundEndIndex != filterMakers.Count - 1)
                        {
                            boundEndIndex++;
                            boundEnd = filterMakers[boundEndIndex];
                        }
                        else
                        {
                            if (boundBeginIndex != 0)
                            {
                                boundBeginIndex--;
                                boundBegin = filterMakers[boundBeginIndex];
                            }
                        }
                    }
                }
            }

            return new Tuple<long, long>(boundBegin, boundEnd);
        }

        /// <summary>
        /// For each item, makes its absolute end equal the end (Item2) of its beat interval.
        /// Returns the final sequence, which may contain extra clones. fitItems receives every item
        /// that has an interval, together with its clones. hasAdjustedDuration becomes true only
        /// when an item had to be lengthened. Entries after the current one in addItems have their
        /// StartTime moved by each delta, so the caller's list is changed.
        /// </summary>
        public static List<VisualItem> RebuildItemsBySnapToBeatMarker(long startInsertFrameTime,
                                                        List<VisualItem> addItems,
                                                        List<AudioItem> audioItemsWithBeats,
                                                        out bool hasAdjustedDuration,
                                                        out IList<VisualItem> fitItems,
                                                        bool cloneVideo = true)
        {
            List<VisualItem> finalItems = new List<VisualItem>();
            hasAdjustedDuration = false;
            fitItems = new List<VisualItem>();

            for (int i = 0; i < addItems.Count; i++)
            {
                var item = addItems[i];

                if (!cloneVideo)
                {
                    // In non-clone mode each item is first placed right after the previous one, so
                    // trims and shifts made to earlier items carry forward.
                    if (i > 0)
                    {
                        item.StartTime = addItems[i - 1].StartTime + addItems[i - 1].Duration;
                    }
                }

                // Absolute end time, adding the insertion offset to the item's relative StartTime.
                long itemEndTime = item.StartTime + startInsertFrameTime + item.Duration;

                var beatScale = new Tuple<long, long>(0, 0);
                if (cloneVideo)
                {
                    beatScale = QueryBeatMarkerRange(startInsertFrameTime, item, audioItemsWithBeats);
                }
                else
                {
                    beatScale = QueryBeatMarkerRangeEx(startInsertFrameTime, item, audioItemsWithBeats);
                }

                // Equal ends mean no interval, for example the (0,0) result. The item is kept as
                // it is and not added to fitItems.
                if (beatScale.Item1 == beatScale.Item2)
                {
                    finalItems.Add(item);
                }
                else if (beatScale.Item2 < itemEndTime)
                {
                    // The item ends after the beat, so delta is negative. Example: an end of 2500
                    // against a beat end of 2200 gives -300; Trim gets -300 and every later item
                    // moves 300 earlier.
                    var delta = beatScale.Item2 - itemEndTime;

                    item.Trim(false, delta, false);
                    for (int k = i + 1; k < addItems.Count; k++)
                    {
                        addItems[k].StartTime += delta;
                    }

                    finalItems.Add(item);
                    fitItems.Add(item);
                }
                else if (beatScale.Item2 > itemEndTime) // 时长变化
                {
                    hasAdjustedDuration = true;

                    var delta = beatScale.Item2 - itemEndTime;

                    var video = item as VideoItem;
                    if (video != null)
                    {
                        if (!cloneVideo)
                        {
                            // In non-clone mode the extension is capped at RightOffset, so the
                            // item may still end before the beat. Later items move by the capped
                            // amount.
                            var diff = item.RightOffset;
                            if (diff < delta)
                            {
                                delta = diff;
                            }

                            item.Trim(false, delta, false);
                            finalItems.Add(item);
                            fitItems.Add(item);
                            for (int k = i + 1; k < addItems.Count; k++)
                            {
                                addItems[k].StartTime += delta;
                            }
                        }
                        else
                        {
                            finalItems.Add(item);
                            fitItems.Add(item);

                            // In clone mode the original keeps its length and the gap is filled
                            // with whole copies placed end to end, then one shortened copy.
                            // StartTime values here stay relative, like those of the other items.
                            long startfillClone = item.StartTime + item.Duration;

                            var originDuration = item.Duration;
                            // Example: originDuration 400 and delta 1000 give 2 whole copies and
                            // tempi 200. The last copy is trimmed by 200 - 400 = -200 and placed
                            // 800 after the original's end, so together they cover all 1000.
                            var countFillLengths = delta / originDuration;

                            var tempi = delta - countFillLengths * originDuration;
                            for (int k = 0; k < countFillLengths; k++)
                            {
                                var copy = item.Clone() as VisualItem;
                                copy.StartTime = startfillClone;

                                finalItems.Add(copy);
                                fitItems.Add(copy);

                                startfillClone += copy.Duration;
                            }

                            if (tempi > 0)
                            {
                                var trimCopy = item.Clone() as VisualItem;
                                trimCopy.Trim(false, tempi - originDuration, false);
                                trimCopy.StartTime = startfillClone;

                                finalItems.Add(trimCopy);
                                fitItems.Add(trimCopy);
                            }

                            for (int k = i + 1; k < addItems.Count; k++)
                            {
                                addItems[k].StartTime += delta;
                            }
                        }
                    }
                    else if (item is ImageItem || item is TextItem)
                    {
                        // Images and text are stretched directly by the positive delta.
                        item.Trim(false, delta, false);
                        finalItems.Add(item);
                        fitItems.Add(item);
                        for (int k = i + 1; k < addItems.Count; k++)
                        {
                            addItems[k].StartTime += delta;
                        }
                    }
                }
                else
                {
                    // Reached only when Item2 equals itemEndTime, meaning the item already ends on
                    // the beat.
                    finalItems.Add(item);
                    fitItems.Add(item);
                }
            }

            return finalItems;
        }

        /// <summary>
        /// Sets one transition of the given type on sItem. When useTranstion is false and there is
        /// no existing transition, it does nothing, so calls with false only reshape transitions
        /// that are already present. A non-null existTransItem replaces the supplied transItem, so
        /// the item keeps its current transition object and only its type, start and duration
        /// change.
        /// </summary>
        static void ApplyTransition(SourceItem sItem, SourceItem preItem,
            TransitionType type, TransitionItem transItem,
            TransitionItem existTransItem,
            bool ignoreExistTransTime = false, bool useTranstion = true)
        {
            if (!useTranstion && existTransItem == null)
            {
                return;
            }

            switch (type)
            {
                case TransitionType.FadeIn:
                    long maxStartTime = 0;
                    long maxEndTime = 0;

                    // Nothing is applied unless QueryLimitedTime reports an allowed window for the
                    // fade-in.
                    if (TransitionItem.QueryLimitedTime(ref maxStartTime, ref maxEndTime, sItem,
                        TransitionType.FadeIn, true, ignoreExistTransTime))
                    {
                        if (existTransItem != null)
                        {
                            transItem = existTransItem;
                        }

                        transItem.TransitionType = TransitionType.FadeIn;
                        transItem.StartTime = maxStartTime;
                        // Example: an item of 100 frames with a 100-frame transition and a full
                        // window gets a 50-frame fade-in after the halving below.
                        transItem.Duration = Math.Min(transItem.Duration, maxEndTime - maxStartTime);
                        // We must ensure 1st item has a transition, so FadeIn'll be applied before Cross Transition.
                        if (transItem.Duration == sItem.Duration)
                        {
                            transItem.Duration = transItem.Duration / 2;
                        }

                        sItem.FadeInTransition = transItem;
                    }
                    break;
                case TransitionType.FadeOut:
                    long maxStartTimeFadeOut = 0;
                    long maxEndTimeFadeOut = 0;

                    if (TransitionItem.QueryLimitedTime(ref maxStartTimeFadeOut, ref maxEndTimeFadeOut, sItem, TransitionType.FadeOut))
                    {
                        // Uses the existing transition's length if there is one, clamped to the
                        // allowed window. A zero-length result skips the fade-out.
                        long fadeInDuration = Math.Min((existTransItem ?? transItem).Duration, maxEndTimeFadeOut - maxStartTimeFadeOut);

                        if (fadeInDuration > 0)
                        {
                            if (existTransItem != null)
                            {
                                transItem = existTransItem;
                            }

                            transItem.TransitionType = TransitionType.FadeOut;
                            // Ends the fade at the item's end but never starts it before the
                            // window. Example: item 0 to 300, fade 60, window start 200 gives a
                            // start of max(200, 240) = 240.
                            transItem.StartTime = Math.Max(maxStartTimeFadeOut, sItem.StartTime + sItem.Duration - fadeInDuration);
                            transItem.Duration = fadeInDuration;

                            sItem.FadeOutTransition = transItem;
                        }
                    }
                    break;
                case TransitionType.Cross:
                    long maxStartTimeCurCross = 0;
                    long maxEndTimeCurCross = 0;

                    long maxStartTimePreCross = 0;
                    long maxEndTimePreCross = 0;

                    TransitionItem.QueryLimitedTime(ref maxStartTimeCurCross, ref maxEndTimeCurCross, sItem, TransitionType.Cross, ignoreExistTransTime: ignoreExistTransTime);
                    // The two queries differ only in the flag passed as false here. The cross
                    // length is bounded by both windows and by the transition's own duration.
                    TransitionItem.QueryLimitedTime(ref maxStartTimePreCross, ref maxEndTimePreCross, sItem, TransitionType.Cross, false, ignoreExistTransTime);

                    long curDurationCross = maxEndTimeCurCross - maxStartTimeCurCross;
                    long preDurationCross = maxEndTimePreCross - maxStartTimePreCross;
                    if (existTransItem != null)
                    {
                        transItem = existTransItem;
                    }
                    else if (preItem != null && preItem.FadeOutTransition != null)
                    {
                        transItem = preItem.FadeOutTransition;
                    }

                    long crossDuration = Math.Min(Math.Min(curDurationCross, preDurationCross), transItem.Duration);

                    if (crossDuration > 0)
                    {
                        transItem.TransitionType = TransitionType.Cross;
                        transItem.Duration = crossDuration;
                        // Centres the cross on the cut, but not before the window start. Example:
                        // a cut at 1000 with crossDuration 40 starts at 980.
                        transItem.StartTime = Math.Max(maxStartTimeCurCross, sItem.StartTime - crossDuration / 2);

                        if (preItem != null && preItem.FadeOutTransition != null)
                        {
                            // The cross replaces the previous item's fade-out, so that slot is
                            // cleared and the same object may now serve as this item's fade-in.
                            preItem.FadeOutTransition = null;
                        }

                        transItem.CrossItem = preItem;
                        sItem.FadeInTransition = transItem;
                    }
                    break;
            }
        }


        /// <summary>
        /// Gives every SourceItem in the run a newly created random transition. The first item gets
        /// a fade-in, or a cross if the item before it on the track ends exactly where it starts.
        /// Later items get a cross with the previous list entry. The last item also gets a
        /// fade-out, or, if the next track item starts exactly at its end, that next item gets a
        /// cross from it. A one-item list takes both the first-item and last-item paths.
        /// </summary>
        public static void ApplyRandomTransitions(List<VisualItem> items, double frameRate)
        {
            var random = new System.Random((int)System.DateTime.Now.Ticks);
            foreach (var item in items)
            {
                var imageItem = item as SourceItem;
                if (imageItem != null)
                {
                    TransitionItem fadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                    // IndexOf returns the first occurrence, so a duplicated entry is treated as
                    // being at its first position.
                    var index = items.IndexOf(item);

                    var sameTransitionToPreItem = false;
                    SourceItem preStartItem = null;
                    if (index == 0)
                    {
                        SourceItem curItem = imageItem;
                        var track = imageItem.FindParent<Track>();
                        if (track != null)
                        {
                            preStartItem = track.GetPreviousItem(curItem) as SourceItem;
                            if (preStartItem != null && (preStartItem.StartTime + preStartItem.Duration) == imageItem.StartTime)
                            {
                                sameTransitionToPreItem = true;
                            }
                        }
                    }

                    var sameTransitionToNextItem = false;
                    SourceItem nextStartItem = null;
                    if (index == items.Count - 1)
                    {
                        SourceItem curItem = imageItem;
                        var track = imageItem.FindParent<Track>();
                        if (track != null)
                        {
                            nextStartItem = track.GetNextItem(curItem) as SourceItem;
                            if (nextStartItem != null && nextStartItem.StartTime == (imageItem.StartTime + imageItem.Duration))
                            {
                                sameTransitionToNextItem = true;
                            }
                        }
                    }

                    // Apply transitions
                    if (index == 0 && !sameTransitionToPreItem)
                    {
                        ApplyTransition(imageItem, preStartItem, TransitionType.FadeIn, fadeInItem, null, useTranstion: true);

                        if (index == items.Count - 1) // same Transition To next item, add effect
                        {
                            if (sameTransitionToNextItem)
                            {
                                TransitionItem nextFadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(nextStartItem, imageItem, TransitionType.Cross, nextFadeInItem, nextStartItem.FadeInTransition);
                            }
                            else
                            {
                                TransitionItem fadeOutItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                // The fade-out branch of ApplyTransition does not read preItem.
                                ApplyTransition(imageItem, preStartItem, TransitionType.FadeOut, fadeOutItem, null);
                            }
                        }
                    }
                    else
                    {
                        // For the first item, the cross is with the track neighbour and reuses its
                        // current fade-in; for other items it is with the previous list entry,
                        // which becomes null if that entry is not a SourceItem.
                        ApplyTransition(imageItem, index == 0 ? preStartItem : items[index - 1] as SourceItem, TransitionType.Cross, fadeInItem,
                            index == 0 ? imageItem.FadeInTransition : null, useTranstion: true);

                        if (index == items.Count - 1) // same Transition To next item, add effect
                        {
                            if (sameTransitionToNextItem)
                            {
                                TransitionItem nextFadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(nextStartItem, imageItem, TransitionType.Cross, nextFadeInItem, nextStartItem.FadeInTransition);
                            }
                            else
                            {
                                TransitionItem fadeOutItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(imageItem, preStartItem, TransitionType.FadeOut, fadeOutItem, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reshapes transitions after items have moved, with the same neighbour rules as
        /// ApplyRandomTransitions. Because useTranstion is false, ApplyTransition returns early
        /// whenever a slot has no transition, so only existing transitions are resized and
        /// repositioned. Gaps inside the list also count: an item whose start does not meet the
        /// previous end gets a fade-in, and one whose end does not meet the next start gets a
        /// fade-out.
        /// </summary>
        public static void ReadjustTransition(List<VisualItem> items)
        {
            if (items == null)
            {
                return;
            }

            var random = new System.Random((int)System.DateTime.Now.Ticks);
            // The frame rate comes from the current editing item's settings rather than from a
            // parameter.
            double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
            bool useTranstion = false;

            for (int i = 0; i < items.Count; i++)
            {
                TransitionItem fadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);

                var imageItem = items[i] as SourceItem;

                if (imageItem != null)
                {
                    bool sameTransitionToPreItem = false;
                    SourceItem preStartItem = null;
                    if (i == 0)
                    {
                        SourceItem curItem = imageItem;
                        var track = imageItem.FindParent<Track>();
                        if (track != null)
                        {
                            preStartItem = track.GetPreviousItem(curItem) as SourceItem;
                            if (preStartItem != null && (preStartItem.StartTime + preStartItem.Duration) == imageItem.StartTime)
                            {
                                // The first one has a previous item near by it.
                                sameTransitionToPreItem = true;
                            }
                        }
                    }

                    var sameTransitionToNextItem = false;
                    SourceItem nextStartItem = null;
                    if (i == items.Count - 1)
                    {
                        SourceItem curItem = imageItem;
                        var track = imageItem.FindParent<Track>();
                        if (track != null)
                        {
                            nextStartItem = track.GetNextItem(curItem) as SourceItem;
                            if (nextStartItem != null && nextStartItem.StartTime == (imageItem.StartTime + imageItem.Duration))
                            {
                                sameTransitionToNextItem = true;
                            }
                        }
                    }

                    // Apply transitions
                    if (i == 0 && !sameTransitionToPreItem || i > 0 && (items[i - 1].StartTime + items[i - 1].Duration) != imageItem.StartTime)
                    {
                        ApplyTransition(imageItem, preStartItem, TransitionType.FadeIn, fadeInItem, imageItem.FadeInTransition, ignoreExistTransTime: true, useTranstion: useTranstion);

                        // A cross into the next track item is possible only for the last list
                        // item, because nextStartItem is looked up only then; a gap inside the
                        // list always leads to a fade-out.
                        if (i == items.Count - 1 || (i < items.Count - 1 && (imageItem.StartTime + imageItem.Duration) != items[i + 1].StartTime))
                        {
                            if (sameTransitionToNextItem)
                            {
                                TransitionItem nextFadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(nextStartItem, imageItem, TransitionType.Cross, nextFadeInItem, nextStartItem.FadeInTransition, ignoreExistTransTime: true, useTranstion: useTranstion);
                            }
                            else
                            {
                                TransitionItem fadeOutItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(imageItem, preStartItem, TransitionType.FadeOut, fadeOutItem, imageItem.FadeOutTransition, ignoreExistTransTime: true, useTranstion: useTranstion);
                            }
                        }
                    }
                    else
                    {
                        ApplyTransition(imageItem, i == 0 ? preStartItem : items[i - 1] as SourceItem, TransitionType.Cross, fadeInItem, imageItem.FadeInTransition, 
                            ignoreExistTransTime: true, useTranstion: useTranstion);

                        if (i == items.Count - 1 || (i < items.Count - 1 && (imageItem.StartTime + imageItem.Duration) != items[i + 1].StartTime))
                        {
                            if (sameTransitionToNextItem)
                            {
                                TransitionItem nextFadeInItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(nextStartItem, imageItem, TransitionType.Cross, nextFadeInItem, nextStartItem.FadeInTransition, 
                                    ignoreExistTransTime: true, useTranstion: useTranstion);
                            }
                            else
                            {
                                TransitionItem fadeOutItem = TimelineHelper.CreateRandomVideoTransition(random, frameRate);
                                ApplyTransition(imageItem, preStartItem, TransitionType.FadeOut, fadeOutItem, imageItem.FadeOutTransition, 
                                    ignoreExistTransTime: true, useTranstion: useTranstion);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the item's parent is an AudioTrack and that track is the NarrationTrack
        /// of the Timeline that contains it.
        /// </summary>
        public static bool IsInNarrationTrack(AudioItem item)
        {
            if (item != null && item.Parent is AudioTrack)
            {
                var track = item.Parent as AudioTrack;
                var parentTimeLine = track.Parent as Timeline;

                if (parentTimeLine != null && track != null && track ==parentTimeLine.NarrationTrack)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
