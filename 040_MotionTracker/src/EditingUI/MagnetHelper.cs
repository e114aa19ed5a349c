/*
 * Computes snapped drag offsets for the timeline. While items are moved or new items are dragged
 * in, each item's start and end times are compared with the magnet positions exposed by the
 * timeline, its items and their visible transitions, and the offset is shifted so the nearest pair
 * lines up. MagnetHelper keeps a time-sorted target list that survives between calls and a
 * source-edge list that is rebuilt on every call. Each source edge owns a MagnetedItems, which
 * runs SelectMagnetTargets over the targets and later shows or hides indicators on the matched
 * objects. Target UI positions are computed at the zoom in effect when the list is built, so
 * ClearMagnetCache must be called for the next call to rebuild them from the current timeline and
 * zoom.
 */
using static MotionTracker.EditingView.EditingViewSolution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MotionTracker.EditingUI
{
    public class MagnetHelper
    {
        /// <summary>
        /// Snap targets from every magnetic object, sorted by time, each with a UI X computed at
        /// the zoom used when the list was built. GetMagnetOffset fills it when it is null, and it
        /// is kept across calls until ClearMagnetCache sets it back to null.
        /// </summary>
        private List<MagneticToItem<long>> _magnetToList = null;
        /// <summary>
        /// Dragged edges (start or end times) from the latest GetMagnetOffset call, with no two
        /// edges at the same time. The list is emptied by ClearMagnetAdorners at the start of every
        /// call and then refilled.
        /// </summary>
        private List<MagneticFromItem<long>> magnetFromList = null;

        /// <summary>
        /// Hides the indicators left by the previous snap and empties the source list. Only edges
        /// whose search found a target have indicators to hide, and UnAdorn(false) leaves the
        /// timeline insert line as it is.
        /// </summary>
        public void ClearMagnetAdorners()
        {
            if (magnetFromList != null && magnetFromList.Count > 0)
            {
                foreach (MagneticFromItem<long> magneticFromObj in magnetFromList)
                {
                    if (magneticFromObj.MagnetItem.IsMagnetAvailable)
                    {
                        magneticFromObj.MagnetItem.UnAdorn(false);
                    }
                }
                magnetFromList.Clear();
            }
        }

        /// <summary>
        /// Snaps a move of items already on the timeline. offset is the current pointer X and
        /// originalOffset the X at drag start, both in UI units, so their difference converts to
        /// the time shift applied to every selected item. Returns offset plus the UI width of the
        /// smallest snap correction. Returns offset itself when nothing is close enough or the
        /// snapped result would fall below minimalOffset, and 0 when there is no current timeline.
        /// </summary>
        public double GetMagnetOffset(double offset, double originalOffset, double minimalOffset,
                                        List<VisualItemViewModel> selectItems, SelleVan.Common.TrackOperateMode mode)
        {
            TimelineViewModel timeline = EditViewModel.CurrentTimeline;
            if (timeline == null)
            {
                return 0;
            }

            double transformOffset = offset;
            double result = offset;

            double deltaOffset = offset - originalOffset;
            double zoom = timeline.Zoom;
            long deltaTime = TimeLineConstant.ConvertUIWidthToTime(timeline.Zoom, deltaOffset);

            ClearMagnetAdorners();

            if (magnetFromList == null)
            {
                magnetFromList = new List<MagneticFromItem<long>>();
            }

            // Without a viewport rectangle the bounds stay unlimited; otherwise only edges and
            // targets inside the visible horizontal span can snap.
            double lowBound = double.MinValue;
            double highBound = double.MaxValue;
            Rect timelineViewportRect = timeline.TimelineViewOffset;
            if (timelineViewportRect != Rect.Empty)
            {
                lowBound = timelineViewportRect.X;
                highBound = timelineViewportRect.X + timelineViewportRect.Width;
            }

            // Runs on the first call after ClearMagnetCache: the timeline itself, plus all items
            // and their visible transitions, become targets.
            if (_magnetToList == null)
            {
                var magneticObjs = GetMagneticObjectsOnTimeBar();
                var objects = GetMagneticObjectsOnTimeline();
                List<IMagneticObject<long>> magneticToObjs = magneticObjs.Concat<IMagneticObject<long>>(objects).ToList<IMagneticObject<long>>();
                _magnetToList = GetSortedMagneticToItems(magneticToObjs, zoom);
            }

            if (_magnetToList.Count <= 0)
            {
                return result;
            }

            // Edges farther than SNAP_DISTANCE outside the first and last target can never snap,
            // so they are dropped before any search. The lower bound is clamped to 0 so it never
            // goes negative.
            double minMagnetToBound = TimeLineConstant.ConvertTimeToUIWidth(zoom, _magnetToList[0].Position) - TimeLineConstant.SNAP_DISTANCE;
            double maxMagnetToBound = TimeLineConstant.ConvertTimeToUIWidth(zoom, _magnetToList[_magnetToList.Count - 1].Position) + TimeLineConstant.SNAP_DISTANCE;
            minMagnetToBound = minMagnetToBound >= 0 ? minMagnetToBound : 0;

            foreach (var item in selectItems)
            {
                bool bInMagnetBound = false;
                bool eInMagnetBound = false;

                ///Get old Pos And Duration
                double oldStartUIWidth = TimeLineConstant.ConvertTimeToUIWidth(zoom, item.StartTime);
                // start and end are in time units, for matching against target Position. The UI
                // values computed below are in pixels, for the distance test against target
                // UIPosition.
                long start = item.StartTime + deltaTime;

                double oldDurationUIWidth = TimeLineConstant.ConvertTimeToUIWidth(zoom, item.Duration);
                long end = item.StartTime + item.Duration + deltaTime;

                /// New value starttime postion And endtime postion
                double newStartTimePosUi = oldStartUIWidth + deltaOffset;
                double newEndTimePosUi = oldStartUIWidth + oldDurationUIWidth + deltaOffset;

                // An edge becomes a snap source only if it lies both within the targets' span and
                // within the visible viewport.
                if (newStartTimePosUi >= minMagnetToBound && newStartTimePosUi <= maxMagnetToBound)
                {
                    if (newStartTimePosUi >= lowBound && newStartTimePosUi <= highBound)
                        bInMagnetBound = true;
                }
                if (newEndTimePosUi >= minMagnetToBound && newEndTimePosUi <= maxMagnetToBound)
                {
                    if (newEndTimePosUi >= lowBound && newEndTimePosUi <= highBound)
                        eInMagnetBound = true;
                }

                if (bInMagnetBound || eInMagnetBound)
                {
                    // When two selected items share an edge time, only one source is added, so
                    // adjacent items moved together do not produce duplicate searches or
                    // indicators.
                    if (bInMagnetBound && !magnetFromList.Exists((i1) => i1.Position == start))
                    {
                        magnetFromList.Add(new MagneticFromItem<long>(start, newStartTimePosUi, new MagnetedItems(timeline)));
                    }
                    if (eInMagnetBound && !magnetFromList.Exists((i1) => i1.Position == end))
                    {
                        magnetFromList.Add(new MagneticFromItem<long>(end, newEndTimePosUi, new MagnetedItems(timeline)));
                    }
                }
            }

            // Sorting by time lets each ReBuildList call continue from the nextIndex left by the
            // previous edge instead of rescanning the targets from index 0.
            magnetFromList.Sort((i1, i2) =>
            {
                return i1.Position.CompareTo(i2.Position);
            });

            // long.MaxValue means no edge has snapped yet. The strict comparison keeps the earlier
            // edge when distances are equal. Example: edges at times 1000 and 2000 matching
            // targets at 1004 and 1997 give corrections +4 and -3, and -3 wins because its
            // absolute value is smaller.
            long deltaPosition = long.MaxValue;
            int nextIndex = 0;
            foreach (var fromItem in magnetFromList)
            {
                fromItem.MagnetItem.ReBuildList(fromItem.UIPosition, lowBound, highBound, _magnetToList, nextIndex, out nextIndex);
                if (fromItem.MagnetItem.IsMagnetAvailable && System.Math.Abs(deltaPosition) > System.Math.Abs(fromItem.MagnetItem.MagnetPosition - fromItem.Position))
                {
                    deltaPosition = fromItem.MagnetItem.MagnetPosition - fromItem.Position;
                }
            }

            // No edge found a target within SNAP_DISTANCE, so the pointer offset is returned
            // unchanged and no indicator is shown.
            if (deltaPosition == long.MaxValue)
            {
                return result;
            }
            result += TimeLineConstant.ConvertTimeToUIWidth(timeline.Zoom, deltaPosition);
            // A snap that would pull the offset below minimalOffset is dropped in favor of the
            // unsnapped offset, and no indicators are shown.
            if (SelleVan.Common.DoubleUtilities.LessThan(result, minimalOffset))
            {
                return transformOffset;
            }

            ///Adorn indicate .
            foreach (var item in magnetFromList)
            {
                // Every edge whose own correction equals the chosen one lines up after the shift,
                // so each of them shows its indicators, not only the first.
                if (deltaPosition == item.MagnetItem.MagnetPosition - item.Position)
                {
                    item.MagnetItem.Adorn(false);
                }
            }

            return result;
        }

        /// <summary>
        /// Snaps items being dragged in from outside. offset is the absolute drag X in UI units,
        /// added to each item's StartOffset and Duration, which are also UI widths. Returns the
        /// snapped offset, offset itself when nothing snaps or there are no targets, and 0 without
        /// a current timeline. This overload has no minimal-offset check and leaves the sources in
        /// the order of addItems.
        /// </summary>
        public double GetMagnetOffset(double offset, List<DraggingItem> addItems, SelleVan.Common.TrackOperateMode mode)
        {
            TimelineViewModel timeline = EditViewModel.CurrentTimeline;
            if (timeline == null)
            {
                return 0;
            }

            double transformOffset = offset;
            double result = offset;

            double zoom = timeline.Zoom;
            // The whole offset is the time shift here, because StartOffset is the item's position
            // before the drag offset is added.
            long deltaTime = TimeLineConstant.ConvertUIWidthToTime(zoom, result);

            ClearMagnetAdorners();

            if (magnetFromList == null)
            {
                magnetFromList = new List<MagneticFromItem<long>>();
            }

            double lowBound = double.MinValue;
            double highBound = double.MaxValue;
            Rect timelineViewportRect = timeline.TimelineViewOffset;
            if (timelineViewportRect != Rect.Empty)
            {
                lowBound = timelineViewportRect.X;
                highBound = timelineViewportRect.X + timelineViewportRect.Width;
            }

            if (_magnetToList == null)
            {
                var magneticObjs = GetMagneticObjectsOnTimeBar();
                var objects = GetMagneticObjectsOnTimeline();
                List<IMagneticObject<long>> magneticToObjs = magneticObjs.Concat<IMagneticObject<long>>(objects).ToList<IMagneticObject<long>>();
                _magnetToList = GetSortedMagneticToItems(magneticToObjs, zoom);
            }

            if (_magnetToList.Count <= 0)
            {
                return transformOffset;
            }

            double minMagnetToBound = TimeLineConstant.ConvertTimeToUIWidth(zoom, _magnetToList[0].Position) - TimeLineConstant.SNAP_DISTANCE;
            double maxMagnetToBound = TimeLineConstant.ConvertTimeToUIWidth(zoom, _magnetToList[_magnetToList.Count - 1].Position) + TimeLineConstant.SNAP_DISTANCE;
            minMagnetToBound = minMagnetToBound >= 0 ? minMagnetToBound : 0;

            foreach (var item in addItems)
            {
                long start;
                long end;
                bool bInMagnetBound = false;
                bool eInMagnetBound = false;

                double newStartTimePosUi = item.StartOffset + result;
                double newEndTimePosUi = item.StartOffset + item.Duration + result;

                if (newStartTimePosUi >= minMagnetToBound && newStartTimePosUi <= maxMagnetToBound)
                {
                    if (newStartTimePosUi >= lowBound && newStartTimePosUi <= highBound)
                        bInMagnetBound = true;
                }
                if (newEndTimePosUi >= minMagnetToBound && newEndTimePosUi <= maxMagnetToBound)
                {
                    if (newEndTimePosUi >= lowBound && newEndTimePosUi <= highBound)
                        eInMagnetBound = true;
                }

                if (bInMagnetBound || eInMagnetBound)
                {
                    // Times are derived from the UI values through the current zoom, so start and
                    // end pair with newStartTimePosUi and newEndTimePosUi for matching.
                    var oldStart = TimeLineConstant.ConvertUIWidthToTime(zoom, item.StartOffset);
                    start = oldStart + deltaTime;

                    if (bInMagnetBound && !magnetFromList.Exists((i1) => i1.Position == start))
                    {
                        magnetFromList.Add(new MagneticFromItem<long>(start, newStartTimePosUi, new MagnetedItems(timeline)));
                    }

                    var oldDuration = TimeLineConstant.ConvertUIWidthToTime(zoom, item.Duration);
                    end = oldStart + oldDuration + deltaTime;

                    if (eInMagnetBound && !magnetFromList.Exists((i1) => i1.Position == end))
                    {
                        magnetFromList.Add(new MagneticFromItem<long>(end, newEndTimePosUi, new MagnetedItems(timeline)));
                    }
                }
            }

            // Same rule as the move overload: the smallest absolute time correction wins, and the
            // first edge wins on ties.
            long deltaPosition = long.MaxValue;
            int nextIndex = 0;
            foreach (var fromItem in magnetFromList)
            {
                fromItem.MagnetItem.ReBuildList(fromItem.UIPosition, lowBound, highBound, _magnetToList, nextIndex, out nextIndex);
                if (fromItem.MagnetItem.IsMagnetAvailable && System.Math.Abs(deltaPosition) > System.Math.Abs(fromItem.MagnetItem.MagnetPosition - fromItem.Position))
                {
                    deltaPosition = fromItem.MagnetItem.MagnetPosition - fromItem.Position;
                }
            }

            if (deltaPosition == long.MaxValue)
            {
                return transformOffset;
            }
            // The time correction is converted back to pixels at the current zoom and added to the
            // drag offset.
            result += TimeLineConstant.ConvertTimeToUIWidth(timeline.Zoom, deltaPosition);

            ///Adorn indicate .
            foreach (var item in magnetFromList)
            {
                if (deltaPosition == item.MagnetItem.MagnetPosition - item.Position)
                {
                    item.MagnetItem.Adorn(false);
                }
            }

            return result;
        }

        /// <summary>
        /// Drops the cached targets so the next GetMagnetOffset call rebuilds them from the current
        /// timeline, items and zoom.
        /// </summary>
        public void ClearMagnetCache()
        {
            if (_magnetToList != null)
            {
                _magnetToList.Clear();
            }

            _magnetToList = null;
        }

        #region Magnet Helper

        /// <summary>
        /// The timeline itself is the only time bar target. Returns null when there is no current
        /// timeline.
        /// </summary>
        internal static List<IMagneticObject<long>> GetMagneticObjectsOnTimeBar()
        {
            TimelineViewModel currentTimeline = EditViewModel.CurrentTimeline;
            if (currentTimeline == null)
            {
                return null;
            }

            List<IMagneticObject<long>> result = new List<IMagneticObject<long>>();
            result.Add(currentTimeline);
            return result;
        }

        /// <summary>
        /// Collects every timeline item first, then the fade-in and fade-out transitions of source
        /// items, each only when present, valid and visible. Returns null without a timeline, and
        /// an empty list when the timeline reports no items.
        /// </summary>
        internal static List<IMagneticObject<long>> GetMagneticObjectsOnTimeline()
        {
            TimelineViewModel currentTimeline = EditViewModel.CurrentTimeline;
            if (currentTimeline == null)
            {
                return null;
            }

            List<IMagneticObject<long>> result = new List<IMagneticObject<long>>();
            List<VisualItemViewModel> allItems = currentTimeline.GetAllItems();
            if (allItems != null)
            {
                foreach (var item in allItems)
                {
                    result.Add(item);
                }

                foreach (var item in allItems)
                {
                    var sourceItem = item as SourceItemViewModel;
                    if (sourceItem != null)
                    {
                        if (sourceItem.FadeInTransition != null && sourceItem.FadeInTransition.IsValid
                            && sourceItem.FadeInTransition.IsVisible)
                        {
                            result.Add(sourceItem.FadeInTransition);
                        }

                        if (sourceItem.FadeOutTransition != null && sourceItem.FadeOutTransition.IsValid
                            && sourceItem.FadeOutTransition.IsVisible)
                        {
                            result.Add(sourceItem.FadeOutTransition);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens each object's magnet positions into one target per position, computes its UI X
        /// at the given zoom, and sorts by time. Objects whose position list is null add nothing.
        /// Equal times from different objects stay as separate entries, which is how several
        /// objects can be matched at one position.
        /// </summary>
        internal static List<MagneticToItem<long>> GetSortedMagneticToItems(List<IMagneticObject<long>> magneticObjs, double zoom)
        {
            List<MagneticToItem<long>> result = new List<MagneticToItem<long>>();
            foreach (var magneticObj in magneticObjs)
            {
                List<long> posList = magneticObj.GetMagnetPosList();
                if (posList != null)
                {
                    foreach (var pos in posList)
                    {
                        result.Add(new MagneticToItem<long>(pos, TimeLineConstant.ConvertTimeToUIWidth(zoom, pos), magneticObj));
                    }
                }
            }

            // List.Sort is not stable, so entries with equal time may come out in any order.
            result.Sort((m1, m2) => { return m1.Position.CompareTo(m2.Position); });

            return result;
        }

        /// <summary>
        /// Finds the target nearest to inputPos (UI units) within SNAP_DISTANCE, scanning the
        /// sorted targets from startIndex and only those between minOffset and maxOffset. Returns
        /// its time position and every distinct object at that position, or -1 with an empty list
        /// when none is close enough or startIndex is out of range. nextIndex moves past each
        /// scanned target lying more than SNAP_DISTANCE left of inputPos, so a later call for a
        /// larger input can start there.
        /// </summary>
        internal static long SelectMagnetTargets(double inputPos, double minOffset, double maxOffset, List<MagneticToItem<long>> magneticToItems, int startIndex, out List<IMagneticObject<long>> magnetTargets,out int nextIndex)
        {
            magnetTargets = new List<IMagneticObject<long>>();
            nextIndex = startIndex;
            if (magneticToItems == null || startIndex < 0 || startIndex >= magneticToItems.Count)
            {
                return -1;
            }

            // A minDelta of -1 means no candidate yet, since a real distance is never negative.
            double minDelta = -1;
            long result = -1;

            #region
            for (int i = startIndex; i < magneticToItems.Count; i++)
            {
                long pos = magneticToItems[i].Position;
                double posUIWidth = magneticToItems[i].UIPosition;
                IMagneticObject<long> magneticObj = magneticToItems[i].MagnetObj;

                if (posUIWidth < minOffset)
                {
                    continue;
                }

                // Targets are sorted, so once one lies past the viewport or more than
                // SNAP_DISTANCE right of the input, no later one can match.
                if (posUIWidth > maxOffset)
                    break;

                double delta = posUIWidth - inputPos;
                if (delta > TimeLineConstant.SNAP_DISTANCE)
                    break;
                if (delta < -TimeLineConstant.SNAP_DISTANCE)
                {
                    nextIndex = i + 1;
                }

                double deltaAbs = System.Math.Abs(delta);
                if (deltaAbs <= TimeLineConstant.SNAP_DISTANCE)
                {
                    // On ties, another object at the same time and distance joins the targets. A
                    // different position at an equal distance is ignored, so the earlier, leftmost
                    // one wins. Example: targets at inputPos-2 and inputPos+2 give the left one.
                    if (minDelta == -1)
                    {
                        minDelta = deltaAbs;
                        result = pos;
                        magnetTargets.Add(magneticObj);
                    }
                    else if (deltaAbs < minDelta)
                    {
                        minDelta = deltaAbs;
                        result = pos;
                        magnetTargets.Clear();
                        magnetTargets.Add(magneticObj);
                    }
                    else if (deltaAbs == minDelta && (pos == result) && !magnetTargets.Contains(magneticObj))
                    {
                        magnetTargets.Add(magneticObj);
                    }
                }
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Variant for an unsorted set of objects. Converts each magnet position to UI units at the
        /// current zoom and applies the same nearest-within-SNAP_DISTANCE and tie rules, with no
        /// viewport limits and no index bookkeeping. Returns -1 without a timeline or a match.
        /// </summary>
        internal static long SelectMagnetTargets(double inputPos, List<IMagneticObject<long>> magneticObjs, out List<IMagneticObject<long>> magnetTargets)
        {
            TimelineViewModel currentTimeline = EditViewModel.CurrentTimeline;

            magnetTargets = new List<IMagneticObject<long>>();

            if (currentTimeline == null)
            {
                return -1;
            }

            double minDelta = -1;
            long result = -1;

            if (magneticObjs != null)
            {
                foreach (var magneticObj in magneticObjs)
                {
                    List<long> posList = magneticObj.GetMagnetPosList();
                    if (posList != null)
                    {
                        foreach (var pos in posList)
                        {
                            // delta holds the position's UI X; the distance to inputPos is taken
                            // on the next line.
                            double delta = TimeLineConstant.ConvertTimeToUIWidth(currentTimeline.Zoom, pos);
                            double deltaAbs = System.Math.Abs(delta - inputPos);
                            if (deltaAbs <= TimeLineConstant.SNAP_DISTANCE)
                            {
                                if (minDelta == -1)
                                {
                                    minDelta = deltaAbs;
                                    result = pos;
                                    magnetTargets.Add(magneticObj);
                                }
                                else if (deltaAbs < minDelta)
                                {
                                    minDelta = deltaAbs;
                                    result = pos;
                                    magnetTargets.Clear();
                                    magnetTargets.Add(magneticObj);
                                }
                                else if (deltaAbs == minDelta && (pos == result) && !magnetTargets.Contains(magneticObj))
                                {
                                    magnetTargets.Add(magneticObj);
                                }
                            }
                        }
                    }
                }
            }


            return result;
        }

        #endregion
    }

    /// <summary>
    /// Result of one snap search for one edge: the matched time position (or InvalidPosition) and
    /// the objects whose indicators are shown at that position.
    /// </summary>
    public class MagnetedItems
    {
        /// <summary>
        /// Equals the -1 that SelectMagnetTargets returns for no match, so a returned value can be
        /// stored directly.
        /// </summary>
        private const long InvalidPosition = -1;

        long _magnetPosition;
        TimelineViewModel _timeline;

        List<IMagneticObject<long>> _magnetList;

        public bool IsMagnetAvailable
        {
            get { return _magnetPosition != InvalidPosition; }
        }

        public long MagnetPosition
        {
            get { return _magnetPosition; }
        }

        public MagnetedItems(TimelineViewModel viewModel)
        {
            _timeline = viewModel;
            _magnetPosition = InvalidPosition;
            _magnetList = new List<IMagneticObject<long>>();
        }

        /// <summary>
        /// Looks up the owning timeline. With a null view model, _timeline stays null and
        /// UnAdorn(true) skips the insert line.
        /// </summary>
        public MagnetedItems(VisualItemViewModel viewModel)
        {
            if (viewModel != null)
            {
                _timeline = viewModel.FindParent<TimelineViewModel>();
            }

            _magnetPosition = InvalidPosition;
            _magnetList = new List<IMagneticObject<long>>();
        }

        public void Clear()
        {
            _magnetList.Clear();

            _magnetPosition = InvalidPosition;
        }

        /// <summary>
        /// Searches all current magnetic objects. mousePosition is a time, converted to UI units at
        /// the timeline's zoom inside the next overload.
        /// </summary>
        public void ReBuildList(TimelineViewModel timeline, long mousePosition)
        {
            var magneticObjs = MagnetHelper.GetMagneticObjectsOnTimeBar();
            var objects = MagnetHelper.GetMagneticObjectsOnTimeline();
            List<IMagneticObject<long>> magneticToObjs = magneticObjs.Concat<IMagneticObject<long>>(objects).ToList<IMagneticObject<long>>();
            ReBuildList(timeline, mousePosition, magneticToObjs);
        }

        public void ReBuildList(TimelineViewModel timeline, long mousePosition, List<IMagneticObject<long>> list)
        {
            Clear();

            // The out argument replaces _magnetList with the list built by SelectMagnetTargets, so
            // the list emptied by Clear is no longer the one used.
            long position = MagnetHelper.SelectMagnetTargets(TimeLineConstant.ConvertTimeToUIWidth(timeline.Zoom, mousePosition), list, out _magnetList);
            if (position != InvalidPosition)
            {
                _magnetPosition = position;
                return;
            }

            _magnetPosition = InvalidPosition;
        }

        /// <summary>
        /// mousePosition here is already in UI units. nextIndex is passed through from
        /// SelectMagnetTargets so GetMagnetOffset can chain searches over time-sorted edges.
        /// </summary>
        public void ReBuildList(double mousePosition, double minOffset, double maxOffset, List<MagneticToItem<long>> list, int startIndex, out int nextIndex)
        {
            Clear();

            int index = startIndex;
            long position = MagnetHelper.SelectMagnetTargets(mousePosition, minOffset, maxOffset, list, index, out _magnetList, out nextIndex);
            if (position != InvalidPosition)
            {
                _magnetPosition = position;
                return;
            }

            _magnetPosition = InvalidPosition;
        }

        public void Adorn()
        {
            Adorn(true);
        }

        /// <summary>
        /// Shows the indicator at _magnetPosition on each matched object. After a failed search the
        /// list is empty, so nothing is shown.
        /// </summary>
        public void Adorn(bool showTimelineCatchLine)
        {
            foreach (var item in _magnetList)
            {
                item.ShowMagnetIndicator(_magnetPosition, TimelineMagnetAction.Normal);
            }
        }

        public void UnAdorn()
        {
            UnAdorn(true);
        }

        /// <summary>
        /// Hides indicators only on objects still showing one. Passing true also hides the timeline
        /// insert line; GetMagnetOffset passes false so the line stays.
        /// </summary>
        public void UnAdorn(bool hideTimelineCatchLine)
        {
            foreach (var item in _magnetList)
            {
                if (item.IsShowMagnetIndicator)
                {
                    item.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }

            if (hideTimelineCatchLine)
            {
                var timeline = _timeline;
                if (timeline != null)
                {
                    timeline.TimelineEventHelper.SetInsertLineVisibility(false);
                }
            }
        }
    }

    /// <summary>
    /// Snap target: a magnet position in time units, its UI X at the zoom used when built, and the
    /// object that exposes it.
    /// </summary>
    public class MagneticToItem<T>
    {
        public T Position;
        public double UIPosition;
        public IMagneticObject<T> MagnetObj;

        public MagneticToItem(T pos, double uiPos, IMagneticObject<T> obj)
        {
            this.Position = pos;
            this.UIPosition = uiPos;
            this.MagnetObj = obj;
        }
    }

    /// <summary>
    /// Snap source: a dragged edge's time position and UI X, together with the MagnetedItems that
    /// holds its search result.
    /// </summary>
    public class MagneticFromItem<T>
    {
        public T Position;
        public double UIPosition;
        public MagnetedItems MagnetItem;
        public MagneticFromItem(T pos, double uiPos, MagnetedItems item)
        {
            Position = pos;
            UIPosition = uiPos;
            MagnetItem = item;
        }
    }
}
