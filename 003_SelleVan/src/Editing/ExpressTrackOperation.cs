/*
 * Keeps a main video track, its audio track and a list of overlay tracks in step while items are
 * added, removed, moved, cut, trimmed or given transitions. The editing methods change the video
 * track first, then shift or edit the audio track and the overlay tracks by the same start time
 * and duration. Some also edit the timeline's music, narration, text or effect tracks.
 * AddOverlayTrans copies transitions set on video items, as clones, onto the overlay items they
 * overlap. BackupTransitions, DeleteBackupTransitions and RestoreTransitions save fade-in and
 * fade-out positions as offsets from each item's start and later reapply them. The instance
 * listens for zoom-ratio preview changes on the video track's stretchable items, rescales the
 * related text item and movie-wizard music when a ratio changes, and Dispose drops those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing.Extensions;

namespace SelleVan.Editing
{
    /// <summary>
    /// An instance is bound to one video track for its lifetime. Overlay tracks are registered
    /// separately through AddOverlayTrack, and the methods that touch overlays loop over that list
    /// in registration order.
    /// </summary>
    public sealed class ExpressTrackOperation : IDisposable
    {
        private VideoTrack _videoTrack;
        /// <summary>
        /// Duplicates are not filtered here, so a track registered twice is shifted twice by each
        /// loop over OverlayTracks.
        /// </summary>
        private IList<Track> _overlayTracks = new List<Track>();
        /// <summary>
        /// Filled by BackupTransitions with one entry per SourceItem for its fade-in, plus one
        /// final entry for the last item's fade-out. Each entry holds a clone and the transition's
        /// start minus the item's start, or null with 0 when no transition exists.
        /// </summary>
        private IList<TranInfo> _oldTransitions;
        /// <summary>
        /// Holds the cross transition taken from the item at the insertion point during the list
        /// Add; that call sets it to null at both its start and its end.
        /// </summary>
        private TranInfo _preTransition;

        /// <summary>
        /// A null track is accepted here, but members that go through the VideoTrack property then
        /// throw ArgumentNullException. Items already on the track get the zoom handler now; items
        /// added later get it through VideoTrack_CollectionChanged.
        /// </summary>
        public ExpressTrackOperation(VideoTrack videoTrack)
        {
            this._videoTrack = videoTrack;
            if (null != this._videoTrack)
            {
                SubscribeZoomRatioPreviewChangedEvent(_videoTrack.ReadOnlyItems.OfType<IStretchableItem>());
                ((INotifyCollectionChanged)_videoTrack.ReadOnlyItems).CollectionChanged += VideoTrack_CollectionChanged;
            }
        }

        #region Properties

        public VideoTrack VideoTrack
        {
            get
            {
                // Null when the instance was built with null or after Dispose has cleared the
                // field.
                if (null ==this._videoTrack)
                {
                    throw new ArgumentNullException("VideoTrack");
                }
                return this._videoTrack;
            }
        }

        public AudioTrack AudioTrack
        {
            get { return this.VideoTrack.AudioTrack; }
        }

        public IList<VisualItem> VideoTrackItems
        {
            get { return this.VideoTrack.ReadOnlyItems; }
        }

        public IList<VisualItem> AudioTrackItems
        {
            get { return this.AudioTrack.ReadOnlyItems; }
        }

        public IList<Track> OverlayTracks
        {
            get { return _overlayTracks; }
        }

        private Timeline Timeline
        {
            // Looked up again through the parent chain on each access rather than cached.
            get { return this.VideoTrack.FindParent<Timeline>(); }
        }

        private AudioTrack MusicTrack
        {
            get { return this.Timeline.MusicTrack; }
        }

        private AudioTrack NarrationTrack
        {
            get { return this.Timeline.NarrationTrack; }
        }

        private EffectTrack EffecTrack
        {
            get { return this.Timeline.SelectEffectTrack; }
        }

        #endregion Properties

        /// <summary>
        /// Places item right after the item at index - 1 and inserts its audio. Overlays, the audio
        /// track, music and narration are pushed later from that time by the item's duration. index
        /// may equal the item count to append. Nothing happens when the timeline disallows
        /// insertion.
        /// </summary>
        public void Add(int index, VisualItem item, bool addAudioAuto = true)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            if (!this.Timeline.IsAllowedToInsert)
            {
                return;
            }

            // The start time is the previous item's end: a previous item starting at 3000 and
            // lasting 2000 puts the new item at 5000. Index 0 starts at 0.
            long videoStartTime = 0;
            if (index > 0)
            {
                VisualItem lastItem = VideoTrackItems[index - 1];
                videoStartTime = lastItem.StartTime + lastItem.Duration;
            }

            item.StartTime = videoStartTime;
            long shiftTime = item.StartTime;
            long shiftOffset = item.Duration;

            // Audio is chosen in this order: a SourceItem's linked item, then a composite item's
            // first audio item, then, if addAudioAuto is set, an audio item created from the video
            // item. Each of these takes the video item's start time.
            AudioItem audioItem = null;
            SourceItem sourceItem = item as SourceItem;
            if (null != sourceItem
                && null != sourceItem.LinkedItem)
            {
                sourceItem.LinkedItem.StartTime = sourceItem.StartTime;
                audioItem = sourceItem.LinkedItem as AudioItem;
            }
            else if (sourceItem is CompositeItem
                && (sourceItem as CompositeItem).AudioItems != null
                && (sourceItem as CompositeItem).AudioItems.Count > 0)
            {
                audioItem = (sourceItem as CompositeItem).AudioItems[0] as AudioItem;
                audioItem.StartTime = sourceItem.StartTime;
            }
            else if (addAudioAuto)
            {
                audioItem = TimelineHelper.CreateAudioItemFromVideoItem(item as VideoItem);
            }

            // Audio longer than its video is cut back from the right by the difference. Audio of
            // 8000 on video of 5000 gives Trim(false, -3000); a negative offset with isLeftTrim
            // false is the case this class's Trim handles as shrinking.
            if (audioItem != null
                && audioItem.Duration > sourceItem.Duration)
            {
                audioItem.Trim(false, sourceItem.Duration - audioItem.Duration, false);
            }

            // Overlays are shifted before the video insert, starting at the new item's start and
            // moving by its duration.
            foreach (var track in OverlayTracks)
            {
                track.Shift(shiftTime, shiftOffset);
            }

            VideoTrack.Insert(item, TrackOperateMode.Append);
            // A zoomed item gets no audio inserted. Instead the audio track is only shifted by the
            // item's duration from its start, so later audio keeps its position relative to the
            // video.
            if (null != audioItem && !item.IsZoomed)
            {
                this.VideoTrack.AudioTrack.Insert(audioItem, TrackOperateMode.Append);
            }
            else
            {
                this.VideoTrack.AudioTrack.Shift(shiftTime, shiftOffset);
            }

            // Music and narration are shifted only when the new item did not end up last, meaning
            // it was inserted before existing video; appending at the end leaves them untouched.
            VisualItem lastItem1 = this.VideoTrack.GetLastItem();
            if(lastItem1 != item)
                AVSync(this.Timeline.MusicTrack, shiftTime, shiftOffset, this.Timeline.MainVideoTrack.Duration);

            if (lastItem1 != item)
                AVSync(this.Timeline.NarrationTrack, shiftTime, shiftOffset, this.Timeline.MainVideoTrack.Duration);
        }

        /// <summary>
        /// Shifts an audio track by offset from addTime. The first item whose end reaches addTime
        /// decides the shift point: if that item straddles addTime, the shift starts at its end
        /// instead. For example, an item from 2000 to 6000 with addTime 4000 and offset 3000 gives
        /// Shift(6000, 3000). Nothing happens for a null track, for negative times, for a
        /// non-positive offset, when addTime is at or past maxTime, or when no item ends at or
        /// after addTime.
        /// </summary>
        internal static void AVSync(AudioTrack audioTrack, long addTime, long offset, long maxTime)
        {
            if ((audioTrack == null) || (addTime < 0) || (offset <= 0) || (maxTime < 0))
            {
                return;
            }

            if (addTime < maxTime) {
                foreach (VisualItem item in audioTrack.Items)
                {
                    if ((item.StartTime + item.Duration) >= addTime) {
                        long startOffset = (addTime);
                        if (item.StartTime < addTime &&
                            (item.StartTime + item.Duration) > addTime)
                        {
                            startOffset = (item.StartTime + item.Duration);
                        }
                        audioTrack.Shift(startOffset, offset);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the items one by one at consecutive indexes through the single-item Add. When
        /// the insertion point lies between two items, the cross transition of the item at that
        /// point is carried over to the first inserted item afterwards.
        /// </summary>
        public void Add(int index, IList<VisualItem> items, bool checkLinkItem = false)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (null == items || 0 == items.Count)
            {
                throw new ArgumentNullException("items");
            }

            _preTransition = null;
            int sIndex = index;
            var _coll = VideoTrack.ReadOnlyItems;
            if (index < _coll.Count && index > 0)//处于队列中间位置,需要自动添加两个素材之间的转场
            {
                // The cross fade-in is cloned together with its offset from its item's start, so
                // it can be re-placed later relative to whichever item then sits at this index.
                var _svItem = _coll[index] as SourceItem;
                if (_svItem.FadeInTransition != null && _svItem.FadeInTransition.TransitionType == TransitionType.Cross)
                {
                    _preTransition = new TranInfo(_svItem.FadeInTransition.Clone() as TransitionItem,
                    _svItem.FadeInTransition.StartTime - _svItem.StartTime);

                }
            }
            else if (index == _coll.Count && index > 0)
            {
                // When appending after the last item, the first new item's fade-in is dropped if
                // that last item already has a fade-out.
                var _fsitem = _coll[index - 1] as SourceItem;
                var _svItem = items[0] as SourceItem;

                if (_fsitem.FadeOutTransition != null && _svItem.FadeInTransition != null)
                {
                    _svItem.FadeInTransition = null;
                }

            }

            foreach (var item in items)
            {
                // With checkLinkItem set, a SourceItem passes addAudioAuto = (LinkedItem != null).
                // One with a linked item uses that linked item first anyway, so in effect a
                // SourceItem without a linked item gets no audio created for it.
                if (checkLinkItem)
                {
                    SourceItem sItem = item as SourceItem;
                    if (sItem != null)
                    {
                        Add(index++, item, (sItem.LinkedItem != null));
                    }
                    else
                    {
                        Add(index++, item);
                    }
                }
                else
                {
                    Add(index++, item);
                }

            }

            if (_preTransition != null)
            {
                // After the insertions, sIndex - 1 is still the original predecessor and sIndex is
                // the first inserted item. The clone goes onto the first inserted item as a cross
                // transition with that predecessor.
                var _coll1 = this.VideoTrack.ReadOnlyItems;
                if (sIndex < _coll1.Count && sIndex > 0)
                {
                    var _uItem = _coll1[sIndex - 1] as SourceItem;
                    var _dItem = _coll1[sIndex] as SourceItem;
                    // The window starts at the item's start plus the saved offset, but no earlier
                    // than the end of the predecessor's fade-in. It ends at the clone's end, but
                    // no later than the item's end, its fade-out start or the next item's fade-in
                    // start. For example, an item at 10000 lasting 4000 with an offset of -500 and
                    // a transition of 1000 gives a window from 9500 to 10500.
                    long _minTime = _dItem.StartTime + _preTransition.TimeDiff;
                    if (_uItem.FadeInTransition != null)
                    {
                        _minTime = Math.Max(_uItem.FadeInTransition.StartTime + _uItem.FadeInTransition.Duration, _minTime);
                    }
                    _preTransition.TranItem.StartTime = _minTime;
                    long _maxTime = Math.Min(_preTransition.TranItem.StartTime + _preTransition.TranItem.Duration, _dItem.StartTime + _dItem.Duration);
                    if (_dItem.FadeOutTransition != null)
                    {
                        _maxTime = Math.Min(_maxTime, _dItem.FadeOutTransition.StartTime);
                    }
                    if (sIndex + 1 < _coll1.Count)
                    {
                        var _nItem = _coll1[sIndex + 1] as SourceItem;
                        if (_nItem.FadeInTransition != null)
                        {
                            _maxTime = Math.Min(_maxTime, _nItem.FadeInTransition.StartTime);
                        }
                    }
                    // _td is the room left over once the transition is placed. If _td is zero or
                    // more, the full duration fits. If _td is negative, the clone is shortened by
                    // that amount: a next fade-in at 10200 in the example above gives _td = -300
                    // and a duration of 700. If _td plus the duration is not positive, the window
                    // is empty and the transition is discarded.
                    long _td = _maxTime - _minTime - _preTransition.TranItem.Duration;
                    if (_td + _preTransition.TranItem.Duration > 0)
                    {
                        if (_td < 0)
                        {
                            _preTransition.TranItem.Trim(false, _td, false);
                        }
                        _preTransition.TranItem.CrossItem = _uItem;
                        _dItem.FadeInTransition = _preTransition.TranItem;
                    }
                }
            }

            _preTransition = null;
        }

        /// <summary>
        /// Removes a video item together with its audio and shifts the audio and overlay tracks
        /// back by its duration. For movie-wizard items it also clears the effect track, and pulls
        /// music and narration back when the item started at 0. The item must be a SourceItem,
        /// because its LinkedItem is read without a check.
        /// </summary>
        public void Remove(VisualItem item)
        {
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            this.VideoTrack.Remove(item, TrackOperateMode.Append);

            SourceItem sourceItem = item as SourceItem;
            if (null != sourceItem.LinkedItem)
            {
                this.VideoTrack.AudioTrack.Remove(sourceItem.LinkedItem, TrackOperateMode.Append);
            }
            else
            {
                // Without a linked item, a composite item's own audio items are removed. In every
                // other case the audio track is only shifted by -Duration from the item's start.
                if (item is CompositeItem)
                {
                    var tempItem = (item as CompositeItem);
                    if (item.IsRidBlackEdge ||(tempItem.AudioItems != null && tempItem.AudioItems.Count> 0))
                    {
                        CompositeItem _cItem = (item as CompositeItem);
                        if (_cItem.AudioItems != null && _cItem.AudioItems.Count > 0)
                        {
                            foreach (var anItem in _cItem.AudioItems)
                            {
                                this.VideoTrack.AudioTrack.Remove(anItem, TrackOperateMode.Append);
                            }
                        }
                        else
                            this.VideoTrack.AudioTrack.Shift(item.StartTime, -item.Duration);
                    }
                    else
                        this.VideoTrack.AudioTrack.Shift(item.StartTime, -item.Duration);
                }
                else
                {
                    this.VideoTrack.AudioTrack.Shift(item.StartTime, -item.Duration);
                }
            }

            foreach (Track track in OverlayTracks)
            {
                IList<VisualItem> itemCopy = new List<VisualItem>(1);
                itemCopy.Add(item);
                // Picks the first overlay item whose range overlaps the removed item.
                VisualItem overlayItem = track.Items.Intersect(itemCopy, new VisualItemRangeCompare()).ToList().FirstOrDefault();
                // An overlay item that extends past both ends of the removed item is shortened
                // instead of shifted. For example, an overlay from 1000 to 9000 and an item from
                // 3000 to 5000 give an overlay from 1000 to 7000, then ShiftRemove(7000, 2000) on
                // what follows.
                if (null != overlayItem
                    && overlayItem.StartTime < item.StartTime
                    && overlayItem.StartTime + overlayItem.Duration > item.StartTime + item.Duration)
                {
                    overlayItem.Trim(false, -item.Duration, false);
                    track.ShiftRemove(overlayItem.StartTime + overlayItem.Duration, item.Duration);
                }
                else
                {
                    track.ShiftRemove(item.StartTime, item.Duration);
                }
            }
            if (item.GroupType == ItemGroupType.MovieWizard&& EffecTrack.Items.Count > 0)
            {
                EffecTrack.RemoveAll();
            }
            if (item.GroupType == ItemGroupType.MovieWizard && item.StartTime == 0)
            {
                // Music is shifted only when its first item is not itself a movie-wizard item;
                // narration is shifted whenever it has items.
                if (MusicTrack.Items.Count > 0 && MusicTrack.Items[0].GroupType != ItemGroupType.MovieWizard)
                {
                    MusicTrack.Shift(0, -item.Duration);
                }
                if (NarrationTrack.Items.Count > 0)
                {
                    NarrationTrack.Shift(0, -item.Duration);
                }
            }

        }

        /// <summary>
        /// Sorts later start times first. Remove(IList) therefore works from the latest item
        /// backward, and each removal's shift point lies at or after the start of every item still
        /// waiting to be removed. Null entries compare as equal.
        /// </summary>
        private static int CompareByStartTime(VisualItem x, VisualItem y)
        {
            if (x == null || y == null) return 0;
            if (x.StartTime > y.StartTime) return -1;
            else if (x.StartTime < y.StartTime) return 1;
            else return 0;
        }

        public void Remove(IList<VisualItem> items)
        {
            if (null == items || 0 == items.Count)
            {
                throw new ArgumentNullException("items");
            }
            // The list is copied so the caller's list keeps its order.
            List<VisualItem> itemList = new List<VisualItem>(items);
            itemList.Sort(CompareByStartTime);
            foreach (var item in itemList)
            {
                Remove(item);
            }
        }

        public void Move(int oldIndex, int newIndex)
        {
            IList<int> indexList = new List<int>(1);
            indexList.Add(oldIndex);
            Move(indexList, newIndex);
        }

        /// <summary>
        /// Snapshots transitions as clones with offsets relative to each item's start. Only
        /// SourceItems add entries, so the entry index matches the item index only while every
        /// video item is a SourceItem.
        /// </summary>
        public void BackupTransitions()
        {
            if (_oldTransitions == null)
            {
                _oldTransitions = new List<TranInfo>();
            }
            else
            {
                _oldTransitions.Clear();
            }
            IList<VisualItem> _items = this.VideoTrackItems;
            for (int i = 0; i < _items.Count; i++)
            {
                SourceItem sItem = _items[i] as SourceItem;
                if (sItem != null)
                {
                    TransitionItem tItem = sItem.FadeInTransition;
                    if (tItem != null)
                    {
                        _oldTransitions.Add(new TranInfo(tItem.Clone() as TransitionItem, tItem.StartTime - sItem.StartTime));
                    }
                    else
                    {
                        _oldTransitions.Add(new TranInfo(null, 0));
                    }
                    if (i == _items.Count - 1)
                    {
                        TransitionItem tItem1 = sItem.FadeOutTransition;
                        if (tItem1 != null)
                        {
                            _oldTransitions.Add(new TranInfo(tItem1.Clone() as TransitionItem, tItem1.StartTime - sItem.StartTime));
                        }
                        else
                        {
                            _oldTransitions.Add(new TranInfo(null, 0));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Must run after BackupTransitions, since _oldTransitions is used directly. Items that are
        /// not on the track, and duplicates, are skipped. For each remaining item at position k,
        /// entry k + 1 is removed.
        /// </summary>
        public void DeleteBackupTransitions(IList<VisualItem> delItems)
        {
            IList<VisualItem> _items = this.VideoTrackItems;
            List<int> delIndex = new List<int>();
            foreach (var item in delItems)
            {
                int _index = _items.IndexOf(item);
                if (_index >= 0 && !delIndex.Contains(_index))
                {
                    delIndex.Add(_index);
                }
            }
            delIndex.Sort();
            // The removals go from the highest index down, so each RemoveAt leaves the positions
            // of the entries still to be removed unchanged.
            for (int i = delIndex.Count - 1; i >= 0; i--)
            {
                _oldTransitions.RemoveAt(delIndex[i] + 1);
            }
        }

        /// <summary>
        /// Reapplies the saved transitions by position. The first pass sets each item's fade-in,
        /// and the last item's fade-out, from the saved clones. The second pass clamps each fade-in
        /// so it ends no later than its item's end or the next item's fade-in start. The backup
        /// must hold at least item count + 1 entries.
        /// </summary>
        public void RestoreTransitions()
        {
            IList<VisualItem> _items = this.VideoTrackItems;
            for (int i = 0; i < _items.Count; i++)
            {
                SourceItem sItem = _items[i] as SourceItem;
                if (sItem != null)
                {
                    TransitionItem _tItem = _oldTransitions[i].TranItem;
                    if (_tItem != null)
                    {
                        long _minTime = 0;
                        if (i > 0)
                        {
                            SourceItem _preItem = _items[i - 1] as SourceItem;

                            if (_preItem != null)
                            {
                                _tItem.TransitionType = TransitionType.Cross;
                                _tItem.CrossItem = _preItem;
                                _minTime = _preItem.StartTime;
                                // An offset that reaches back past the predecessor's start is
                                // clamped to the end of the predecessor's fade-in, or to the
                                // predecessor's midpoint. For example, a predecessor from 0 to
                                // 4000 with no fade-in and an offset of -5000 gives _minTime 2000,
                                // so the start is max(4000 - 5000, 2000) = 2000.
                                if (_oldTransitions[i].TimeDiff + _preItem.Duration <= 0)
                                {
                                    if (_preItem.FadeInTransition != null
                                    && _preItem.FadeInTransition.StartTime + _preItem.FadeInTransition.Duration < _preItem.StartTime + _preItem.Duration)
                                    {
                                        _minTime = Math.Max(_minTime, _preItem.FadeInTransition.StartTime + _preItem.FadeInTransition.Duration);
                                    }
                                    else
                                    {
                                        _minTime += _preItem.Duration / 2;
                                    }
                                }
                            }
                        }
                        _tItem.StartTime = Math.Max(sItem.StartTime + _oldTransitions[i].TimeDiff, _minTime);
                    }
                    sItem.FadeInTransition = _tItem;
                    TransitionItem _tItem1 = null;
                    // The last item's fade-out is forced to the FadeOut type. Its earliest start
                    // is pushed past the item's fade-in end, or to the item's midpoint, when that
                    // fade-in's offset was zero or negative.
                    if (i == _items.Count - 1)
                    {
                        _tItem1 = _oldTransitions[i + 1].TranItem;
                        if (_tItem1 != null)
                        {
                            _tItem1.TransitionType = TransitionType.FadeOut;
                            long _minTime = sItem.StartTime;
                            if (_oldTransitions[i].TimeDiff <= 0)
                            {
                                if (sItem.FadeInTransition != null
                                        && sItem.FadeInTransition.StartTime + sItem.FadeInTransition.Duration < sItem.StartTime + sItem.Duration)
                                {
                                    _minTime = Math.Max(_minTime, sItem.FadeInTransition.StartTime + sItem.FadeInTransition.Duration);
                                }
                                else
                                {
                                    _minTime += sItem.Duration / 2;
                                }
                                if (_oldTransitions[i + 1].TimeDiff <= 0)
                                {
                                    _minTime = Math.Max(_minTime, sItem.StartTime + sItem.Duration + _oldTransitions[i + 1].TimeDiff);
                                }

                            }
                            _tItem1.StartTime = Math.Max(sItem.StartTime + _oldTransitions[i + 1].TimeDiff, _minTime);
                        }

                    }
                    sItem.FadeOutTransition = _tItem1;
                }
            }

            for (int i = 0; i < _items.Count; i++)
            {
                SourceItem sItem = _items[i] as SourceItem;
                if (sItem != null)
                {
                    if (sItem.FadeInTransition != null)
                    {
                        if (i != _items.Count - 1)
                        {
                            SourceItem sItem1 = _items[i + 1] as SourceItem;
                            long _maxOffset = sItem.StartTime + sItem.Duration;
                            if (sItem1 != null && sItem1.FadeInTransition != null)
                            {
                                _maxOffset = Math.Min(_maxOffset, sItem1.FadeInTransition.StartTime);
                            }
                            // A fade-in starting at 9000 with a duration of 2000 on an item ending
                            // at 10000 is cut to 1000.
                            sItem.FadeInTransition.Duration = Math.Min(sItem.FadeInTransition.Duration, _maxOffset - sItem.FadeInTransition.StartTime);
                        }
                        else
                        {
                            long _maxOffset = sItem.StartTime + sItem.Duration;
                            sItem.FadeInTransition.Duration = Math.Min(sItem.FadeInTransition.Duration, _maxOffset - sItem.FadeInTransition.StartTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the items at oldIndexes as one block to newIndex, in their original order. Overlay
        /// pieces over each moved item are cloned, clipped to that item's old range and reinserted
        /// at the new position. The audio follows each item.
        /// </summary>
        public void Move(IList<int> oldIndexes, int newIndex)
        {
            if (null == oldIndexes || 0 == oldIndexes.Count)
            {
                throw new ArgumentNullException("oldIndexes");
            }

            if (newIndex < 0 || newIndex > this.VideoTrackItems.Count)
            {
                throw new ArgumentOutOfRangeException("newIndex");
            }
            List<int> orderedIndexes = new List<int>(oldIndexes);
            orderedIndexes.Sort();
            oldIndexes = orderedIndexes;
            // newIndex is reduced once for every moved index below it, because removing those
            // items moves the target left. Moving items 1 and 2 to 5 gives a target of 3.
            for (int i = oldIndexes.Count - 1; i >= 0; i--)
            {
                if (oldIndexes[i] < newIndex)
                {
                    --newIndex;
                }
            }

            // tracksDic maps each moved item to the clipped overlay clones per track. sameTimeDic
            // groups moved items whose text clone starts at the same time. tmpDic maps a moved
            // item to that text clone.
            Dictionary<VisualItem, Dictionary<Track, List<VisualItem>>> tracksDic = new Dictionary<VisualItem, Dictionary<Track, List<VisualItem>>>();
            List<VisualItem> itemsList = new List<VisualItem>();
            Dictionary<long, List<VisualItem>> sameTimeDic = new Dictionary<long, List<VisualItem>>();
            Dictionary<VisualItem, VisualItem> tmpDic = new Dictionary<VisualItem, VisualItem>();
            // Indexes are read from highest to lowest, so itemsList is in descending position
            // order.
            for (int i = oldIndexes.Count - 1; i >= 0; i--)
            {
                int oldIndex = oldIndexes[i];
                VisualItem item = VideoTrackItems[oldIndex];
                itemsList.Add(item);

                Dictionary<Track, List<VisualItem>> trkDic = new Dictionary<Track, List<VisualItem>>(OverlayTracks.Count);
                List<VisualItem> itemCopy = new List<VisualItem>(1);
                itemCopy.Add(item);
                foreach (Track track in OverlayTracks)
                {
                    var lst = track.Items.Intersect(itemCopy, new VisualItemRangeCompare())
                        .Select((tItem) => { return tItem.Clone() as VisualItem; }).ToList();
                    if (lst.Count > 0)
                    {
                        // For composite items with text, the handler of the item's first text item
                        // is added to the clone's text effect property and removed from the
                        // original overlay text items, so that syncing now follows the clone.
                        if ((item is CompositeItem) && ((CompositeItem)item).TextItems.Count > 0)
                        {
                            TextItem _sTextItem = ((CompositeItem)item).TextItems[0] as TextItem;
                            if (lst[0] is TextItem)
                            {
                                (lst[0] as TextItem).TextEffectProperty.PropertyChanged += _sTextItem.OnSyncTextEffectPropertyChanged;
                            }
                            foreach (var fItem in track.Items.Intersect(itemCopy, new VisualItemRangeCompare()).ToList())
                            {
                                if (fItem is TextItem)
                                {
                                    (fItem as TextItem).TextEffectProperty.PropertyChanged -= _sTextItem.OnSyncTextEffectPropertyChanged;
                                }
                            }
                        }

                        trkDic.Add(track, lst);
                        tracksDic[item] = trkDic;
                        // Text grouping only happens when exactly one overlay track is registered
                        // and the first clone is a TextItem. Insert(0) keeps each group in
                        // ascending index order.
                        if (OverlayTracks.Count == 1 && lst[0] is TextItem)
                        {
                            tmpDic.Add(item, lst[0]);
                            if (sameTimeDic.ContainsKey(lst[0].StartTime))
                            {
                                sameTimeDic[lst[0].StartTime].Insert(0, item);
                            }
                            else
                            {
                                sameTimeDic.Add(lst[0].StartTime, new List<VisualItem>() { item });
                            }
                        }
                    }
                }
            }
            // Removal runs from the last position back, so each item's start time is read before
            // any earlier removal could move it.
            foreach (var item in itemsList)
            {
                SourceItem sItem = item as SourceItem;
                if (null != sItem)
                {
                    VideoTrack.Remove(item, TrackOperateMode.Append);

                    if (null != sItem.LinkedItem)
                    {
                        VideoTrack.AudioTrack.Remove(sItem.LinkedItem, TrackOperateMode.Append);
                    }
                    else if (item is CompositeItem && (item as CompositeItem).AudioItems != null && (item as CompositeItem).AudioItems.Count > 0)
                    {
                        VisualItem sAudio = (item as CompositeItem).AudioItems[0];
                        this.VideoTrack.AudioTrack.Remove(sAudio, TrackOperateMode.Append);
                    }
                    else
                    {
                        this.VideoTrack.AudioTrack.Shift(sItem.StartTime, -sItem.Duration);
                    }

                    foreach (Track track in OverlayTracks)
                    {
                        track.ShiftRemove(item.StartTime, item.Duration);
                    }
                }
            }

            // _offset is the end of the item that will precede the block once the moved items are
            // gone, or 0 when moving to the front.
            long _offset = 0;
            if (newIndex > 0)
            {
                _offset = VideoTrackItems[newIndex - 1].StartTime + VideoTrackItems[newIndex - 1].Duration;
            }
            // The list is reversed to ascending order, so the block is rebuilt left to right and
            // _offset advances by each item's duration.
            itemsList.Reverse();
            foreach (var item in itemsList)
            {
                Dictionary<Track, List<VisualItem>> trkDic;

                if (tracksDic.TryGetValue(item, out trkDic))
                {
                    foreach (var kv in trkDic)
                    {
                        // Room is opened on the overlay track once, before its pieces are
                        // inserted, so they do not overlap what follows.
                        kv.Key.Shift(_offset, item.Duration);
                        foreach (var vItem in kv.Value)
                        {
                            // The clones are cut to the item's old range on both sides. For
                            // example, an item from 4000 to 7000 with a clone from 3000 to 8000 is
                            // trimmed by -1000 on the right and 1000 on the left.
                            long _tdtOffset = item.StartTime + item.Duration - (vItem.StartTime + vItem.Duration);
                            if (_tdtOffset < 0)
                            {
                                vItem.Trim(false, _tdtOffset, false);
                            }
                            long _otOffset = item.StartTime - vItem.StartTime;
                            if (_otOffset > 0)
                            {
                                vItem.Trim(true, _otOffset, false);
                            }
                            // A clone that starts at or before the item goes to _offset. Otherwise
                            // it keeps its distance from the item's start: a clone at 5000 over an
                            // item at 4000 goes to _offset + 1000. This reads the old StartTime,
                            // so it must run before the item is re-timed below.
                            if (vItem.StartTime <= item.StartTime)
                            {
                                vItem.StartTime = _offset;
                            }
                            else
                            {
                                long _ttOffset = vItem.StartTime - item.StartTime;
                                vItem.StartTime = _offset + _ttOffset;
                            }

                            kv.Key.Insert(vItem, TrackOperateMode.None);
                        }
                    }
                }
                else
                {
                    foreach (Track track in OverlayTracks)
                    {
                        track.Shift(_offset, item.Duration);
                    }
                }

                item.StartTime = _offset;
                VideoTrack.Insert(item, TrackOperateMode.Append);

                SourceItem sItem = item as SourceItem;
                if (null != sItem)
                {
                    if (null != sItem.LinkedItem)
                    {
                        sItem.LinkedItem.StartTime = _offset;
                        VideoTrack.AudioTrack.Insert(sItem.LinkedItem, TrackOperateMode.Append);
                    }
                    else if (item is CompositeItem && (item as CompositeItem).AudioItems != null && (item as CompositeItem).AudioItems.Count > 0)
                    {
                        VisualItem sAudio = (item as CompositeItem).AudioItems[0];
                        sAudio.StartTime = _offset;
                        this.VideoTrack.AudioTrack.Insert(sAudio, TrackOperateMode.Append);
                    }
                    else
                    {
                        this.VideoTrack.AudioTrack.Shift(_offset, item.Duration);
                    }
                }
                _offset += item.Duration;
            }

            // Each group with more than one member keeps only its first text clone. That clone is
            // given a right trim equal to the sum of the other members' durations, and the others
            // are removed from their track. For example, clone durations of 1000, 1500 and 500
            // trim the first clone by 2000.
            foreach (var kv in sameTimeDic)
            {
                if (kv.Value.Count > 1)
                {
                    for (int i = 0; i < kv.Value.Count; i++)
                    {
                        if (i == 0)
                        {
                            long addOffset = 0;
                            for (int j = 1; j < kv.Value.Count; j++)
                            {
                                addOffset += tmpDic[kv.Value[j]].Duration;
                            }
                            tmpDic[kv.Value[0]].Trim(false, addOffset, false);
                        }
                        else
                        {
                            Track _tText = tmpDic[kv.Value[i]].FindParent<Track>();
                            VisualItem textItem = tmpDic[kv.Value[i]];
                            if (_tText != null)
                            {
                                _tText.Remove(textItem, TrackOperateMode.None);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only an item that strictly spans cutTime is cut, so a time on a boundary does nothing.
        /// SingleOrDefault throws InvalidOperationException if more than one video item spans that
        /// time.
        /// </summary>
        public void Cut(long cutTime)
        {
            SourceItem item = VideoTrackItems.SingleOrDefault(
                (item1) => { return item1.StartTime < cutTime && (item1.StartTime + item1.Duration) > cutTime; }
                ) as SourceItem;
            if (item != null)
            {
                VideoTrack.Cut(item, cutTime);
                if (item.LinkedItem != null)
                {
                    AudioTrack.Cut(item.LinkedItem, cutTime);
                }
            }
        }

        /// <summary>
        /// Fits transitionItem to the item and sets it as the item's fade-in or fade-out. The clone
        /// is then mirrored onto the overlays. transitionItem's incoming Duration serves as the
        /// upper limit _es.
        /// </summary>
        public void AddTransition(SourceItem item, TransitionItem transitionItem, TransitionType type)
        {
            if (null == item || null == transitionItem)
            {
                throw new ArgumentNullException("item", "item and transition can't be null!");
            }

            long _es = transitionItem.Duration;
            SourceItem _preItem = this.VideoTrack.GetPreviousItem(item) as SourceItem;
            if (type == TransitionType.FadeIn || type == TransitionType.Cross)
            {
                // The predecessor's fade-out is removed first, so the predecessor's end does not
                // hold a fade-out alongside this fade-in or cross.
                if (_preItem != null && _preItem.FadeOutTransition != null)
                {
                    RemoveTransition(_preItem, TransitionType.FadeOut);
                }

                TransitionItem _sTitem = item.FadeInTransition;
                // When the item has no predecessor but already has a fade-in, the existing type,
                // start and duration are copied over.
                if (_sTitem != null && _preItem == null)
                {
                    transitionItem.TransitionType = _sTitem.TransitionType;
                    transitionItem.StartTime = _sTitem.StartTime;
                    transitionItem.Duration = _sTitem.Duration;
                    if (transitionItem.TransitionType == TransitionType.Cross && _preItem != null)
                    {
                        transitionItem.CrossItem = _preItem;
                    }
                }
                else if (_preItem != null && _preItem.StartTime + _preItem.Duration == item.StartTime)
                {
                    transitionItem.TransitionType = TransitionType.Cross;
                    transitionItem.CrossItem = _preItem;
                    
                    long _minTime1 = 0;
                    long _maxTime1 = 0;
                    TransitionItem.QueryLimitedTime(ref _minTime1, ref _maxTime1, item,
                        transitionItem.TransitionType, true, false);
                    long _minDur1 = _maxTime1 - _minTime1;
                    _minDur1 = Math.Min(_minDur1, _preItem.Duration / 2);
                    long _minTime2 = 0;
                    long _maxTime2 = 0;
                    TransitionItem.QueryLimitedTime(ref _minTime2, ref _maxTime2, item,
                        transitionItem.TransitionType, false, false);
                    long _minDur2 = _maxTime2 - _minTime2;
                    _minDur2 = Math.Min(_minDur2, item.Duration / 2);
                    long _minDur3 = Math.Min(_preItem.Duration / 2, item.Duration / 2);
                    _minDur3 = Math.Min(_minDur3, _es);
                    // The cross duration is the smallest of twice the smaller side limit, half of
                    // either item, and _es. For example, query spans of 5000 on both sides, a
                    // predecessor of 4000, an item of 6000 and _es of 3000 give min(2 * 2000,
                    // 2000) = 2000. The transition then starts 1000 before the joint, but no
                    // earlier than _minTime1.
                    long _tDur = Math.Min(2 * Math.Min(_minDur1, _minDur2), _minDur3);
                    transitionItem.Duration = _tDur;

                    
                    transitionItem.StartTime = Math.Max(_minTime1, item.StartTime - transitionItem.Duration / 2);
                }
                else
                {
                    // A plain fade-in starts at the item's start and lasts min(_es, Duration / 2).
                    // An item of 5000 with _es of 3000 gets 2500.
                    transitionItem.TransitionType = TransitionType.FadeIn;
                    transitionItem.StartTime = item.StartTime;
                    long _mdur = Math.Min(_es, item.StartTime + item.Duration - transitionItem.StartTime);
                    _mdur = Math.Min(_mdur, item.Duration / 2);
                    transitionItem.Duration = _mdur;
                }
                item.FadeInTransition = transitionItem;
            }
            else if (type == TransitionType.FadeOut)
            {
                transitionItem.TransitionType = TransitionType.FadeOut;
                TransitionItem _eTitem = item.FadeOutTransition;
                if (_eTitem != null)
                {
                    transitionItem.StartTime = _eTitem.StartTime;
                    transitionItem.Duration = _eTitem.Duration;
                }
                else
                {
                    // A new fade-out is anchored to the item's end and lasts min(_es, Duration /
                    // 2). An item from 10000 to 16000 with _es of 2000 gets a fade-out from 14000
                    // to 16000.
                    long _mdur = Math.Min(_es, item.Duration / 2);
                    long _minTime = Math.Max(item.StartTime, item.StartTime + item.Duration - _mdur);
                    long _maxDur = Math.Min(item.StartTime + item.Duration - _minTime, _mdur);
                    transitionItem.StartTime = _minTime;
                    transitionItem.Duration = _maxDur;
                }
                item.FadeOutTransition = transitionItem;
            }
            AddOverlayTrans(transitionItem, item, _preItem);
        }

        /// <summary>
        /// Clears the item's transition of the given type, then clears matching transitions on the
        /// overlay items that overlap the item and, for FadeIn or Cross, also its predecessor.
        /// </summary>
        public void RemoveTransition(SourceItem item, TransitionType type)
        {
            SourceItem _preItem = null;
            if (type == TransitionType.FadeIn || type == TransitionType.Cross)
            {
                item.FadeInTransition = null;
                _preItem = this.VideoTrack.GetPreviousItem(item) as SourceItem;
            }
            else if (type == TransitionType.FadeOut)
            {
                item.FadeOutTransition = null;
            }

            List<VisualItem> itemCopys = new List<VisualItem>();
            itemCopys.Add(item);
            if (_preItem != null)
            {
                itemCopys.Add(_preItem);
            }
            foreach (var track in OverlayTracks)
            {
                var vList = track.Items.Intersect(itemCopys, new VisualItemRangeCompare()).ToList();
                if (vList.Count > 0)
                {
                    for (int i = 0; i < vList.Count; i++)
                    {
                        SourceItem sItem = vList[i] as SourceItem;
                        if (null != sItem)
                        {
                            // For FadeIn, overlay items starting before the item's end lose their
                            // fade-in, and the non-FadeOut rules below apply as well. For FadeOut,
                            // overlay items ending after the item's start lose their fade-out.
                            // Under the non-FadeOut rules, overlay items that start at or after
                            // the item's start lose their fade-in, and those ending at or before
                            // it lose their fade-out.
                            if (type == TransitionType.FadeIn && sItem.StartTime < item.StartTime + item.Duration)
                            {
                                sItem.FadeInTransition = null;
                            }
                            if (type == TransitionType.FadeOut && sItem.StartTime + sItem.Duration > item.StartTime)
                            {
                                sItem.FadeOutTransition = null;
                            }
                            else
                            {
                                if (sItem.StartTime >= item.StartTime)
                                {
                                    sItem.FadeInTransition = null;
                                }
                                if (sItem.StartTime + sItem.Duration <= item.StartTime)
                                {
                                    sItem.FadeOutTransition = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the track applies the transition itself, each video item's fade-in and fade-out is
        /// mirrored onto the overlays. The previous item passed along is the one just before in
        /// track order, which is null when that item is not a SourceItem.
        /// </summary>
        public void ApplyTransitions(Track track, Extensions.ApplyTransitionType type, TransitionItem transitionItem)
        {
            if (null != track)
            {
                track.ApplyTransition(type, transitionItem);
                if (track is VideoTrack)
                {
                    SourceItem preItem = null;
                    SourceItem currItem = null;
                    for (int i = 0; i < track.Items.Count; i++)
                    {
                        currItem = track.Items[i] as SourceItem;
                        if (null != currItem && null != currItem.FadeInTransition)
                        {
                            AddOverlayTrans(currItem.FadeInTransition, currItem, preItem);
                        }
                        if (null != currItem && null != currItem.FadeOutTransition)
                        {
                            AddOverlayTrans(currItem.FadeOutTransition, currItem, preItem);
                        }
                        preItem = currItem;
                    }
                }
            }
        }

        /// <summary>
        /// With forWarld set, the next item's fade-in is mirrored using item as its predecessor.
        /// Otherwise item's own fade-in is mirrored using its previous item. Only fade-ins are
        /// handled here.
        /// </summary>
        public void AddOverlayTransEx(VisualItem item, bool forWarld)
        {
            if (forWarld)
            {
                SourceItem currItem = this.VideoTrack.GetNextItem(item) as SourceItem;
                if(null!=currItem && null != currItem.FadeInTransition)
                {
                    AddOverlayTrans(currItem.FadeInTransition, currItem, item);
                    return;
                }
            }
            else
            {
                SourceItem currItem = item as SourceItem;
                if (null != currItem && null != currItem.FadeInTransition)
                {
                    AddOverlayTrans(currItem.FadeInTransition, item, this.VideoTrack.GetPreviousItem(item) as SourceItem);
                    return;
                }
            }
        }

        /// <summary>
        /// For each overlay track, a fresh clone of the transition is matched to the overlay items
        /// overlapping item and previousItem. The clone becomes a fade-out, a fade-in or a cross,
        /// depending on how the items' edges line up with the clone. Cases that match no rule add
        /// nothing. Intersect keeps track order, so vList[0] is the earlier item.
        /// </summary>
        private void AddOverlayTrans(TransitionItem transitionItem, VisualItem item, VisualItem previousItem)
        {
            List<VisualItem> itemCopys = new List<VisualItem>();
            itemCopys.Add(item);
            if (previousItem != null)
            {
                itemCopys.Add(previousItem);
            }
            foreach (var track in OverlayTracks)
            {
                var vList = track.Items.Intersect(itemCopys, new VisualItemRangeCompare()).ToList();
                // With a single match, the clone becomes a fade-out when it ends together with the
                // overlay and the item. It becomes a fade-in when it starts together with the
                // overlay and the item.
                if (vList.Count == 1)
                {
                    SourceItem sItem = vList[0] as SourceItem;
                    TransitionItem _tItem = transitionItem.Clone() as TransitionItem;
                    if (sItem.StartTime + sItem.Duration == _tItem.StartTime + _tItem.Duration
                        && sItem.StartTime + sItem.Duration == item.StartTime + item.Duration
                        && sItem.StartTime <= _tItem.StartTime)
                    {
                        _tItem.TransitionType = TransitionType.FadeOut;
                        sItem.FadeOutTransition = _tItem;
                        continue;
                    }
                    else if (_tItem.StartTime == sItem.StartTime
                        && sItem.StartTime == item.StartTime
                        && sItem.StartTime + sItem.Duration >= _tItem.StartTime + _tItem.Duration)
                    {
                        _tItem.TransitionType = TransitionType.FadeIn;
                        sItem.FadeInTransition = _tItem;
                        continue;
                    }
                    else if (previousItem != null)
                    {
                        if (sItem.StartTime + sItem.Duration == previousItem.StartTime + previousItem.Duration
                            && _tItem.StartTime < item.StartTime
                            && sItem.StartTime + sItem.Duration != _tItem.StartTime + _tItem.Duration
                            && sItem.StartTime <= _tItem.StartTime)
                        {
                            _tItem.TransitionType = TransitionType.FadeOut;
                            // The fade-out is cut to end at the overlay's end. For example, a
                            // clone from 9000 to 11000 over an overlay ending at 10000 gets a
                            // duration of 1000.
                            _tItem.Duration = sItem.StartTime + sItem.Duration - _tItem.StartTime;
                            sItem.FadeOutTransition = _tItem;
                        }
                        else if (sItem.StartTime != _tItem.StartTime
                        && _tItem.StartTime < item.StartTime
                        && sItem.StartTime == item.StartTime
                        && sItem.StartTime + sItem.Duration >= _tItem.StartTime + _tItem.Duration)
                        {
                            // The fade-in is moved to the overlay's start and keeps its end. For
                            // example, a clone from 9000 to 11000 on an overlay starting at 10000
                            // becomes 10000 to 11000.
                            _tItem.TransitionType = TransitionType.FadeIn;
                            long _tmpEnd = _tItem.StartTime + _tItem.Duration;
                            _tItem.StartTime = sItem.StartTime;
                            _tItem.Duration = _tmpEnd - _tItem.StartTime;
                            sItem.FadeInTransition = _tItem;
                        }
                    }
                }
                else if (vList.Count == 2)
                {
                    TransitionItem _tItem = transitionItem.Clone() as TransitionItem;
                    SourceItem sItem1 = vList[0] as SourceItem;
                    SourceItem sItem2 = vList[1] as SourceItem;
                    // A cross is used when the two overlay items meet exactly at the item's start,
                    // the clone straddles that joint, and the clone stays within the two of them.
                    if (sItem2.StartTime == sItem1.StartTime + sItem1.Duration
                        && sItem2.StartTime == item.StartTime
                        && sItem2.StartTime > _tItem.StartTime
                        && sItem2.StartTime < _tItem.StartTime + _tItem.Duration
                        && sItem1.StartTime <= _tItem.StartTime
                        && sItem2.StartTime + sItem2.Duration >= _tItem.StartTime + _tItem.Duration)
                    {
                        _tItem.TransitionType = TransitionType.Cross;
                        _tItem.CrossItem = sItem1;
                        sItem2.FadeInTransition = _tItem;
                        continue;
                    }
                    else if (sItem2.StartTime + sItem2.Duration == _tItem.StartTime + _tItem.Duration
                        && sItem2.StartTime + sItem2.Duration == item.StartTime + item.Duration
                        && sItem2.StartTime <= _tItem.StartTime)
                    {
                        _tItem.TransitionType = TransitionType.FadeOut;
                        sItem2.FadeOutTransition = _tItem;
                        continue;
                    }
                    else if (previousItem != null)
                    {
                        if (sItem1.StartTime + sItem1.Duration == previousItem.StartTime + previousItem.Duration
                            && _tItem.StartTime < item.StartTime
                            && sItem2.StartTime != sItem1.StartTime + sItem1.Duration
                            && sItem1.StartTime <= _tItem.StartTime)
                        {
                            _tItem.TransitionType = TransitionType.FadeOut;
                            _tItem.Duration = sItem1.StartTime + sItem1.Duration - _tItem.StartTime;
                            sItem1.FadeOutTransition = _tItem;
                        }
                        else if (sItem1.StartTime + sItem1.Duration != sItem2.StartTime
                        && sItem2.StartTime == item.StartTime
                        && sItem2.StartTime + sItem2.Duration >= _tItem.StartTime + _tItem.Duration)
                        {
                            _tItem.TransitionType = TransitionType.FadeIn;
                            long _tmpEnd = _tItem.StartTime + _tItem.Duration;
                            _tItem.StartTime = sItem2.StartTime;
                            _tItem.Duration = _tmpEnd - _tItem.StartTime;
                            sItem2.FadeInTransition = _tItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the overlay by the same ratio as the item, (Duration + offset) / Duration. For
        /// example, an item from 0 to 4000 with an offset of 2000 and an overlay from 1000 to 3000
        /// inside it gives Trim(false, 1000) and a new start of 1000 * 6000 / 4000 = 1500. The
        /// callers only pass items with a non-zero Duration, which keeps the divisions valid.
        /// </summary>
        private void AutoAdjustOverlay(VisualItem item, VisualItem overlayItem, bool isLeftTrim, long offset)
        {
            if ((overlayItem.StartTime + overlayItem.Duration) > (item.StartTime + item.Duration))
            {
                if (overlayItem.StartTime >= item.StartTime)
                {
                    overlayItem.Trim(isLeftTrim, offset * (item.StartTime + item.Duration - overlayItem.StartTime) / item.Duration, false);
                    overlayItem.StartTime = (overlayItem.StartTime - item.StartTime) * (item.Duration + offset) / item.Duration + item.StartTime;
                }
                else
                {
                    overlayItem.Trim(isLeftTrim, offset, false);
                }
            }
            else
            {
                if (overlayItem.StartTime >= item.StartTime)
                {
                    overlayItem.Trim(false, offset * overlayItem.Duration / item.Duration, false);
                    overlayItem.StartTime = (overlayItem.StartTime - item.StartTime) * (item.Duration + offset) / item.Duration + item.StartTime;
                }
                else
                {
                    overlayItem.Trim(isLeftTrim, offset * ((overlayItem.StartTime + overlayItem.Duration) - item.StartTime) / item.Duration, false);
                }
            }
        }

        /// <summary>
        /// offset follows one sign rule: a positive left trim or a negative right trim shrinks the
        /// item, and the opposite grows it. The video, audio and overlay tracks are shifted to
        /// match. The call does nothing for an offset of 0 or for an item that is on neither the
        /// video track nor the audio track.
        /// </summary>
        public void Trim(VisualItem item, long offset, bool isLeftTrim, bool autoAdjustOverlay = false)
        {
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            bool isValidItem = this.VideoTrackItems.Contains(item)
                || this.AudioTrackItems.Contains(item);

            if (0 == offset || !isValidItem)
            {
                return;
            }

            // The updates are bracketed by BeginUpdate and EndUpdate, so the whole set of shifts
            // is done as one batch.
            this.VideoTrack.BeginUpdate();
            this.AudioTrack.BeginUpdate();

            if ((isLeftTrim && offset > 0) ||
                (!isLeftTrim && offset < 0))
            {
                VisualItem copyItem = item.Clone() as VisualItem;     // use to calculate shift time.
                // Removal starts at the item's start for a left trim, or at the new end for a
                // right trim. For example, an item from 2000 to 8000 trimmed by -1500 on the right
                // gives ShiftRemove(6500, 1500).
                long shiftStartTime = isLeftTrim ? item.StartTime : item.StartTime + item.Duration + offset;
                this.VideoTrack.ShiftRemove(shiftStartTime, Math.Abs(offset));
                this.AudioTrack.ShiftRemove(shiftStartTime, Math.Abs(offset));
                foreach (Track track in OverlayTracks)
                {
                    long shiftTrackTime = shiftStartTime;
                    IList<VisualItem> itemCopy = new List<VisualItem>(1);
                    itemCopy.Add(copyItem);
                    List<VisualItem> overlayItems = track.Items.Intersect(itemCopy, new VisualItemRangeCompare()).ToList();
                    if (isLeftTrim)
                    {
                        VisualItem overlayItem = overlayItems.FirstOrDefault();
                        // On a left trim, an overlay that lies wholly within the removed head is
                        // moved to the new start and resized to the item's duration. An overlay
                        // that starts before the item is shortened instead, and the following
                        // shift starts at its new end.
                        if (null != overlayItem && (overlayItem.StartTime + overlayItem.Duration) <= (copyItem.StartTime + offset))//表示区间相同
                        {
                            overlayItem.StartTime = item.StartTime + offset;
                            long dur = item.Duration - overlayItem.Duration;
                            overlayItem.Trim(false, dur, false);
                        }
                        else if (null != overlayItem && overlayItem.StartTime < copyItem.StartTime)
                        {
                            overlayItem.Trim(false, -offset, false);
                            shiftTrackTime = overlayItem.StartTime + overlayItem.Duration;
                        }
                    }
                    else
                    {
                        itemCopy.Clear();
                        itemCopy.Add(item);
                        var overlayItemsCopy = track.Items.Intersect(itemCopy, new VisualItemRangeCompare()).ToList();
                        // A right trim compares the overlays matching the old range with those
                        // matching the current range. When the counts differ and there is no
                        // auto-adjust, the first overlay is cut at the old end if it reaches past
                        // it, then aligned to the item and resized to the item's duration.
                        if (!autoAdjustOverlay && overlayItems.Count != overlayItemsCopy.Count)
                        {
                            VisualItem overlayItem = overlayItems.FirstOrDefault();
                            if (null != overlayItem)
                            {
                                if (overlayItem.StartTime + overlayItem.Duration > copyItem.StartTime + copyItem.Duration)
                                {
                                    track.Cut(overlayItem, copyItem.StartTime + copyItem.Duration);
                                }
                                overlayItem.StartTime = item.StartTime;
                                long dur = item.Duration - overlayItem.Duration;
                                overlayItem.Trim(false, dur, false);
                            }
                        }
                        else
                        {
                            VisualItem overlayItem = overlayItems.FirstOrDefault();
                            if (null != overlayItem)
                            {
                                if (autoAdjustOverlay && copyItem.Duration != 0)
                                {
                                    AutoAdjustOverlay(copyItem, overlayItem, isLeftTrim, offset);
                                    shiftTrackTime = overlayItem.StartTime + overlayItem.Duration;
                                }
                                else if (overlayItem.StartTime + overlayItem.Duration > copyItem.StartTime + copyItem.Duration)
                                {
                                    overlayItem.Trim(false, offset, false);
                                    shiftTrackTime = overlayItem.StartTime + overlayItem.Duration;
                                }
                            }
                        }
                    }
                    // Each overlay track closes the removed span from shiftTrackTime, which the
                    // steps above move to the end of a shortened overlay.
                    track.ShiftRemove(shiftTrackTime, Math.Abs(offset));
                }
            }
            else
            {
                // The growing branch shifts the overlays first. Then the video and audio tracks
                // are shifted from the item's start (left) or end (right), and only after that are
                // the item and its linked audio trimmed.
                long shiftStartTime = isLeftTrim ? item.StartTime : item.StartTime + item.Duration;
                IList<VisualItem> itemCopy = new List<VisualItem>(1);
                itemCopy.Add(item);

                foreach (Track track in OverlayTracks)
                {
                    List<VisualItem> overlayItems = track.Items.Intersect(itemCopy, new VisualItemRangeCompare()).ToList();
                    if (overlayItems.Count > 0)
                    {
                        VisualItem overlayItem = null;
                        if (autoAdjustOverlay)
                        {
                            overlayItem = overlayItems.FirstOrDefault();
                        }
                        else
                        {
                            // Without auto-adjust, a left trim picks the first overlay starting no
                            // later than the item's start plus offset. A right trim picks one that
                            // reaches the item's end. When no overlay qualifies, the track is
                            // simply shifted.
                            overlayItem = overlayItems.FirstOrDefault((i) =>
                                {
                                    return isLeftTrim ? i.StartTime + offset <= item.StartTime : i.StartTime + i.Duration >= item.StartTime + item.Duration;
                                });
                        }

                        if (null != overlayItem)
                        {
                            if (isLeftTrim)
                            {
                                track.Shift(overlayItem.StartTime, Math.Abs(offset));
                            }
                            else
                            {
                                track.Shift(overlayItem.StartTime + overlayItem.Duration, Math.Abs(offset));
                            }

                            if (autoAdjustOverlay && item.Duration != 0)
                            {
                                AutoAdjustOverlay(item, overlayItem, isLeftTrim, offset);
                            }
                            else
                            {
                                overlayItem.Trim(isLeftTrim, offset, false);
                            }
                        }
                        else
                        {
                            track.Shift(shiftStartTime, Math.Abs(offset));
                        }
                    }
                    else
                    {
                        track.Shift(shiftStartTime, Math.Abs(offset));
                    }
                }

                this.VideoTrack.Shift(shiftStartTime, Math.Abs(offset));
                this.AudioTrack.Shift(shiftStartTime, Math.Abs(offset));
                item.Trim(isLeftTrim, offset, false);
                SourceItem sItem = item as SourceItem;
                if (null != sItem && null != sItem.LinkedItem)
                {
                    sItem.LinkedItem.Trim(isLeftTrim, offset, false);
                }
            }

            this.VideoTrack.EndUpdate();
            this.AudioTrack.EndUpdate();
        }

        public void SetDurationForAllImage(long duration)
        {
            foreach (var item in VideoTrackItems)
            {
                if (item.Duration != duration && item is ImageItem && item.GroupType != ItemGroupType.MovieWizard)
                {
                    // Trims each image from the right by the difference. A 3000 image set to 5000
                    // gets Trim(item, 2000, false). Movie-wizard images are skipped.
                    Trim(item, duration - item.Duration, false, false);
                }
            }
        }

        /// <summary>
        /// Empties the video, audio and every registered overlay track; the overlay list itself is
        /// kept.
        /// </summary>
        public void Clear()
        {
            VideoTrack.RemoveAll();
            AudioTrack.RemoveAll();
            foreach (var track in OverlayTracks)
            {
                track.RemoveAll();
            }
        }

        public void AddOverlayTrack(Track track)
        {
            if (null != track)
            {
                OverlayTracks.Add(track);
            }
        }

        public void RemoveOverlayTrack(Track track)
        {
            OverlayTracks.Remove(track);
        }

        /// <summary>
        /// Reacts to a speed change of videoItem. Its new duration is derived from the ratio, the
        /// first text item overlapping it is moved and resized, later text is shifted by the change
        /// in duration, and movie-wizard music and the single effect item take up that change.
        /// </summary>
        public void FastSlowTextItem(VisualItem videoItem, double newRatio, double oldRatio)
        {
            if (null == videoItem || newRatio < 0 || oldRatio < 0)
            {
                return;
            }

            long _markIn = -1;
            long _markOut = -1;
            TextItem textItem = FindRelatedTextItem(videoItem, out _markIn, out _markOut);

            long oldDur = videoItem.Duration;
            // For example, a native duration of 10000, a ratio of 0.5 and offsets of 1000 and 2000
            // give 5000 - 500 - 1000 = 3500; with an old duration of 7000 the offset is -3500.
            long newDur = (long)(videoItem.NativeMediaDuration * newRatio) - (long)Math.Ceiling(videoItem.LeftOffset1X * newRatio) - (long)Math.Ceiling(videoItem.RightOffset1X * newRatio);
            long offset = newDur - oldDur;
            long narrowOff = _markOut - _markIn;
            bool equalEnd = false;
            if (textItem != null && textItem.StartTime + textItem.Duration == videoItem.StartTime + videoItem.Duration)
            {
                equalEnd = true;
            }
            // When the ratio drops, the text item is adjusted before the text track is shifted at
            // the video's end. When it rises, the shift comes first.
            if (newRatio < oldRatio)//表示素材调宽
            {
                if (textItem != null && _markIn >= 0 && _markOut > 0)
                {
                    if (_markIn > videoItem.StartTime)
                    {
                        // The text start moves by its distance into the video, scaled by the ratio
                        // change. For example, 2000 into the video with ratios 1.0 to 2.0 moves it
                        // by 2000.
                        textItem.StartTime += (long)((_markIn - videoItem.StartTime) / oldRatio * (newRatio - oldRatio));
                    }
                    if (narrowOff == videoItem.Duration)
                    {
                        textItem.Trim(false, offset, false);
                    }
                    else
                    {
                        textItem.Trim(false, (long)(narrowOff / oldRatio * (newRatio - oldRatio)), false);
                    }
                }
                this.Timeline.TextTrack.OverwriteShift(videoItem.StartTime + videoItem.Duration, offset);
            }
            else
            {
                this.Timeline.TextTrack.OverwriteShift(videoItem.StartTime + videoItem.Duration, offset);
                if (textItem != null && _markIn >= 0 && _markOut > 0)
                {
                    if (_markIn > videoItem.StartTime)
                    {
                        textItem.StartTime += (long)((_markIn - videoItem.StartTime) / oldRatio * (newRatio - oldRatio));
                    }
                    if (narrowOff == videoItem.Duration)
                    {
                        textItem.Trim(false, offset, false);
                    }
                    else
                    {
                        textItem.Trim(false, (long)(narrowOff / oldRatio * (newRatio - oldRatio)), false);
                    }
                }
            }

            // A text item that ended exactly with the video is re-trimmed so it ends at the
            // video's new end, start + newDur.
            if (equalEnd)
            {
                long _offs = videoItem.StartTime + newDur - (textItem.StartTime + textItem.Duration);
                textItem.Trim(false, _offs, false);
            }

            UpdateMiddleMovieThemeDuration(offset);
        }

        /// <summary>
        /// Returns the first text item overlapping videoItem, with markIn and markOut as the bounds
        /// of the overlap. For example, text from 1000 to 5000 over video from 3000 to 9000 gives
        /// 3000 and 5000. When nothing overlaps, it returns null and both marks stay -1.
        /// </summary>
        private TextItem FindRelatedTextItem(VisualItem videoItem, out long markIn, out long markOut)
        {
            TextItem textItem = null;
            markIn = -1;
            markOut = -1;
            foreach (TextItem item in this.Timeline.TextTrack.ReadOnlyItems)
            {
                if (item.StartTime < videoItem.StartTime + videoItem.Duration && item.StartTime + item.Duration > videoItem.StartTime)
                {
                    if (item.StartTime <= videoItem.StartTime && item.StartTime + item.Duration <= videoItem.StartTime + videoItem.Duration)
                    {
                        textItem = item;
                        markIn = videoItem.StartTime;
                        markOut = item.StartTime + item.Duration;
                        break;
                    }
                    else if (item.StartTime <= videoItem.StartTime && item.StartTime + item.Duration > videoItem.StartTime + videoItem.Duration)
                    {
                        textItem = item;
                        markIn = videoItem.StartTime;
                        markOut = videoItem.StartTime + videoItem.Duration;
                        break;
                    }
                    else if (item.StartTime > videoItem.StartTime && item.StartTime + item.Duration <= videoItem.StartTime + videoItem.Duration)
                    {
                        textItem = item;
                        markIn = item.StartTime;
                        markOut = item.StartTime + item.Duration;
                        break;
                    }
                    else if (item.StartTime > videoItem.StartTime && item.StartTime + item.Duration > videoItem.StartTime + videoItem.Duration)
                    {
                        textItem = item;
                        markIn = item.StartTime;
                        markOut = videoItem.StartTime + videoItem.Duration;
                        break;
                    }
                }
            }
            return textItem;
        }

        /// <summary>
        /// Movie-wizard music items get their native duration set to their duration plus offset.
        /// Music items after the first such item are moved by offset. An effect track holding
        /// exactly one item gets that item's native duration extended the same way.
        /// </summary>
        private void UpdateMiddleMovieThemeDuration(long offset)
        {
            if (offset != 0)
            {
                bool shouldModify = false; //应该修改的标签标志位
                foreach (VisualItem item in this.Timeline.MusicTrack.Items)
                {
                    if (item.GroupType == ItemGroupType.MovieWizard && item.AssetType == AssetType.Music)
                    {
                        AudioItem AudioItem = item as AudioItem;
                        if (AudioItem != null)
                        {
                            AudioItemOperation.UpdateNativeDuration(AudioItem, offset + AudioItem.Duration);
                        }
                        shouldModify = true;
                    }
                    else if (shouldModify)
                    {
                        item.StartTime += offset;
                    }
                }
                if (EffecTrack.Items.Count == 1)
                {
                    VisualItem effecItem = EffecTrack.Items[0];
                    effecItem.NativeMediaDuration = effecItem.Duration + offset;
                }
            }
        }
        /// <summary>
        /// Keeps the zoom handler attached to exactly the items added to or removed from the video
        /// track. Only Add and Remove actions are handled.
        /// </summary>
        private void VideoTrack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        SubscribeZoomRatioPreviewChangedEvent(e.NewItems.OfType<IStretchableItem>());
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        UnsubscribeZoomRatioPreviewChangedEvent(e.OldItems.OfType<IStretchableItem>());
                    }
                    break;
            }
        }

        private void VideoItem_ZoomRatioPreviewChanged(object sender, ZoomRatioChangedEventArgs e)
        {
            // Skipped during undo or redo, so replayed history does not rescale the text a second
            // time.
            if(!EditingSolution.Manager.CurrentTitle.EasyMovie.History.IsInUndoRedo)
                FastSlowTextItem((VisualItem)sender, e.NewZoomRatio, e.OldZoomRatio);
        }

        private void SubscribeZoomRatioPreviewChangedEvent(IEnumerable<IStretchableItem> stretchableItems)
        {
            foreach (var item in stretchableItems)
            {
                item.ZoomRatioPreviewChanged += VideoItem_ZoomRatioPreviewChanged;
            }
        }

        private void UnsubscribeZoomRatioPreviewChangedEvent(IEnumerable<IStretchableItem> stretchableItems)
        {
            foreach (var item in stretchableItems)
            {
                item.ZoomRatioPreviewChanged -= VideoItem_ZoomRatioPreviewChanged;
            }
        }
        /// <summary>
        /// Unsubscribes from the current items and the collection, then clears the track.
        /// Afterwards the VideoTrack property throws, so the instance is no longer usable.
        /// </summary>
        public void Dispose()
        {
            if (null != _videoTrack)
            {
                UnsubscribeZoomRatioPreviewChangedEvent(_videoTrack.ReadOnlyItems.OfType<IStretchableItem>());
                ((INotifyCollectionChanged)_videoTrack.ReadOnlyItems).CollectionChanged -= VideoTrack_CollectionChanged;
                _videoTrack = null;
            }
        }
    }
}
