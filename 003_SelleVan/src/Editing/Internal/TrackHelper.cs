using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelleVan.Common;
using SelleVan.Editing.Extensions;

namespace SelleVan.Editing.Internal
{
    /// <summary>
    /// Track rules that involve more than the items of one list: wiring items to their track,
    /// shifting a video track with its audio and grouped picture-in-picture clips, and laying
    /// transitions between neighbouring clips.
    /// </summary>
    internal static class TrackHelper
    {
        /// <summary>
        /// Items that join a track get it as parent, report their length changes to it, count as
        /// users of their asset (and, for picture clips, against the timeline's object limit) and
        /// have zoom changes handled; items that leave are unwired. A clear (the whole list) is
        /// unwired by the track itself before it empties the list, so only the parent and the
        /// zoom handler are reset then.
        /// </summary>
        internal static void ProcessItemCollectionChanged(Track track, IList newItems, IList oldItems)
        {
            bool isClear = newItems == null && oldItems is ObservableCollection<VisualItem>;
            if (oldItems != null)
            {
                foreach (VisualItem item in oldItems)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    IStretchableItem stretchable = item as IStretchableItem;
                    if (stretchable != null)
                    {
                        stretchable.ZoomRatioChanged -= ZoomRatioHelper.OnItemZoomRatioChanged;
                    }
                    if (!isClear)
                    {
                        item.DurationChanged -= track.OnItemDurationChanged;
                        item.UpdateAssetReference(false);
                        if (item is IVideoTrackItem && track.OwnerTimeline != null)
                        {
                            track.OwnerTimeline.InsertedSourceCount -= 1;
                        }
                    }
                    if (item.Parent == track)
                    {
                        item.Parent = null;
                    }
                }
            }
            if (newItems != null)
            {
                foreach (VisualItem item in newItems)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    item.Parent = track;
                    item.DurationChanged -= track.OnItemDurationChanged;
                    item.DurationChanged += track.OnItemDurationChanged;
                    item.UpdateAssetReference(true);
                    IStretchableItem stretchable = item as IStretchableItem;
                    if (stretchable != null)
                    {
                        stretchable.ZoomRatioChanged -= ZoomRatioHelper.OnItemZoomRatioChanged;
                        stretchable.ZoomRatioChanged += ZoomRatioHelper.OnItemZoomRatioChanged;
                    }
                    if (item is IVideoTrackItem && track.OwnerTimeline != null)
                    {
                        track.OwnerTimeline.InsertedSourceCount += 1;
                    }
                }
            }
        }

        internal static void Shift(Track track, long startTime, long shiftOffset)
        {
            if (track != null && shiftOffset != 0)
            {
                track.Shift(startTime, shiftOffset);
            }
        }

        /// <summary>
        /// A clip's new speed changed its length: the clips of its video track from startTime on
        /// move by duration, and so do those of the track's audio.
        /// </summary>
        internal static void ShiftByZoomRatioChanged(SourceItem sourceItem, long startTime, long duration)
        {
            if (sourceItem == null || duration == 0)
            {
                return;
            }
            Track track = sourceItem.FindParent<Track>();
            VideoTrack videoTrack = track as VideoTrack;
            if (videoTrack != null)
            {
                ShiftWithGroupedPiPs(videoTrack, startTime, duration);
                Shift(videoTrack.AudioTrack, startTime, duration);
            }
            else
            {
                Shift(track, startTime, duration);
            }
        }

        /// <summary>
        /// Moves the clips from startTime on by shiftOffset. Moving right first cuts the clip that
        /// lies across startTime; moving left takes out (and trims into) the time before
        /// startTime that the clips move over.
        /// </summary>
        internal static void OverwriteShift(Track track, long startTime, long shiftOffset)
        {
            if (track == null || shiftOffset == 0)
            {
                return;
            }
            if (shiftOffset > 0)
            {
                foreach (VisualItem item in new List<VisualItem>(track.Items))
                {
                    if (item.StartTime < startTime && item.StartTime + item.Duration > startTime)
                    {
                        track.Cut(item, startTime);
                        break;
                    }
                }
                track.Shift(startTime, shiftOffset);
            }
            else
            {
                long removeStart = Math.Max(0, startTime + shiftOffset);
                track.ShiftRemove(removeStart, startTime - removeStart);
            }
        }

        /// <summary>
        /// Shifts the track; picture-in-picture clips on other video tracks that are grouped
        /// with a moved clip move with it.
        /// </summary>
        internal static void ShiftWithGroupedPiPs(VideoTrack track, long shiftStartTime, long shiftOffset)
        {
            if (track == null || shiftOffset == 0)
            {
                return;
            }
            HashSet<Guid> groups = new HashSet<Guid>();
            foreach (VisualItem item in track.Items)
            {
                if (item.StartTime >= shiftStartTime && item.GroupType == ItemGroupType.PiP && item.GroupID != Guid.Empty)
                {
                    groups.Add(item.GroupID);
                }
            }
            track.Shift(shiftStartTime, shiftOffset);
            Timeline timeline = track.OwnerTimeline;
            if (groups.Count == 0 || timeline == null)
            {
                return;
            }
            foreach (Track other in timeline.Tracks)
            {
                if (other == track || !(other is VideoTrack))
                {
                    continue;
                }
                foreach (VisualItem item in other.Items)
                {
                    if (item.GroupType == ItemGroupType.PiP && groups.Contains(item.GroupID))
                    {
                        item.StartTime += shiftOffset;
                    }
                }
            }
        }

        internal static void ApplyTransition(VideoTrack track, ApplyTransitionType type, TransitionItem transitionItem)
        {
            ApplyCrossTransitions(track, type, transitionItem, true);
        }

        internal static void ApplyTransition(AudioTrack track, ApplyTransitionType type, TransitionItem transitionItem)
        {
            ApplyCrossTransitions(track, type, transitionItem, false);
        }

        /// <summary>
        /// Lays a cross transition between each two clips that touch (the later clip's fade-in,
        /// crossing the earlier one): the given transition, or for the random types a random video
        /// transition (audio tracks keep the given one); the "to empty" types skip clips that
        /// already cross.
        /// </summary>
        private static void ApplyCrossTransitions(Track track, ApplyTransitionType type, TransitionItem transitionItem, bool isVideo)
        {
            if (track == null || transitionItem == null || type == ApplyTransitionType.SetOnlyThis)
            {
                // SetOnlyThis: the transition already stands at its own clip; no other pair changes.
                return;
            }
            bool onlyEmpty = type == ApplyTransitionType.SelectedToEmpty || type == ApplyTransitionType.RandomToEmpty;
            bool random = isVideo && (type == ApplyTransitionType.RandomToAll || type == ApplyTransitionType.RandomToEmpty);
            Random generator = new Random();
            SourceItem previous = null;
            foreach (VisualItem visualItem in new List<VisualItem>(track.Items))
            {
                SourceItem item = visualItem as SourceItem;
                if (item == null)
                {
                    continue;
                }
                if (previous != null && previous.StartTime + previous.Duration == item.StartTime)
                {
                    bool hasCross = item.FadeInTransition != null && item.FadeInTransition.TransitionType == TransitionType.Cross;
                    if (!(onlyEmpty && hasCross))
                    {
                        TransitionItem transition = (TransitionItem)transitionItem.Clone();
                        if (random)
                        {
                            Assets.Interface.AssetId randomId = Assets.Interface.LibraryHelper.GetRandomVideoTransition(generator);
                            if (randomId != null)
                            {
                                transition.ResetAssetID(randomId);
                            }
                        }
                        transition.TransitionType = TransitionType.Cross;
                        transition.CrossItem = previous;
                        item.FadeInTransition = transition;
                    }
                }
                previous = item;
            }
        }
    }
}
