/*
 * Represents one tracked object on the timeline. It owns an engine tracker effect on this track's
 * engine effect track, a mask effect on a separate engine effect track that draws the tracker's
 * result, and effect items that mark the frames where the tracker found the object. User clicks
 * arrive as area points; they are recorded in AreaActionList and forwarded to the tracker at their
 * frame. When tracking finishes, the items over the tracked range are rebuilt from the frames
 * where the tracker reports a mask. AddVOSTrackerEffects must run first, with the track already
 * under a Timeline, because most other members do nothing or fail without the tracker effect.
 * After FinalizeVOSObject, point editing is refused and AddNextStepEffects can attach follow-up
 * effects.
 */
namespace SelleVan.Editing
{
    using SelleVan.Assets;
    using SelleVan.Assets.Interface;
    using SelleVan.AssetsManager;
    using SelleVan.Common;
    using SelleVan.Utilities;
    using SelleVan.Utilities.UndoRedo;
    using NEEPro;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// Track for VOS
    public class SegmentTrackingTrack : EffectTrack
    {
        public SegmentTrackingTrack(string name, int index)
            : base(name, index)
        {
        }

        public SegmentTrackingTrack(string name, MediaTypes itemType)
            : base(name, itemType)
        {
        }

        /// <summary>
        /// ClearAll nulls each engine reference it releases, so running it here after Dispose has
        /// already run skips those references.
        /// </summary>
        ~SegmentTrackingTrack()
        {
            ClearAll();
        }

        public override AssetType SupportedItemAssetTypes
        {
            get
            {
                return AssetType.VideoEffect;
            }
        }

        public override TrackType Type
        {
            get
            {
                return TrackType.SegmentTracking;
            }
        }

        private AreaActionList _areaActionList;
        /// <summary>
        /// Created on first access, and it takes the track's UndoHistory only at that moment.
        /// </summary>
        public AreaActionList AreaActionList
        {
            get
            {
                if (_areaActionList == null)
                {
                    _areaActionList = new AreaActionList();
                    _areaActionList.UndoHistory = UndoHistory;
                }
                return _areaActionList;
            }
        }

        private ITimelineEffectTrack _neMaskTrack;
        /// <summary>
        /// On first read, adds a new engine effect track to the parent timeline and records it
        /// among the attached tracks. Without a parent Timeline it stays null, and later reads try
        /// again. A value assigned through the setter is not added to the attached list.
        /// </summary>
        public ITimelineEffectTrack NeMaskTrack
        {
            get
            {
                if (_neMaskTrack == null)
                {
                    Timeline timeline = FindParent<Timeline>();
                    if (timeline != null)
                    {
                        _neMaskTrack = timeline.EngineTimeline.AddEffectTrack();

                        _atachedNeEffectTracks.Add(_neMaskTrack);
                    }
                }
                return _neMaskTrack;
            }
            set
            {
                this._neMaskTrack = value;
            }
        }

        SegmentEffectType _extraEffectType;
        public SegmentEffectType ExtraEffectType
        {
            get { return _extraEffectType; }
            set { _extraEffectType = value; }
        }

        VOSNextStepEffects _VOSNextStepEffects = null;
        /// <summary>
        /// Built on first use with the parent Timeline found at that moment, which is null if the
        /// track is not yet attached.
        /// </summary>
        public VOSNextStepEffects VOSNextStepEffects
        {
            get
            {
                if (_VOSNextStepEffects == null)
                {
                    _VOSNextStepEffects = new VOSNextStepEffects(FindParent<Timeline>());
                }
                return _VOSNextStepEffects;
            }
        }

        ITimelineEffect _neVOSTrackerEffect;
        public ITimelineEffect NeVOSTrackerEffect
        {
            get { return _neVOSTrackerEffect; }
            set { _neVOSTrackerEffect = value; }
        }

        ITimelineEffect _neMaskEffect;
        public ITimelineEffect NeMaskEffect
        {
            get { return _neMaskEffect; }
            set { _neMaskEffect = value; }
        }

        private bool _isFinalized;
        /// <summary>
        /// Setting true also hides the mask fill; setting false leaves the mask property as it is.
        /// </summary>
        public bool IsFinalized
        {
            get { return _isFinalized; }
            set 
            {
                _isFinalized = value;
                if (value && this._neMaskEffect != null)
                {
                    this._neMaskEffect.GetPropertySet().GetProperty(5U/*EPropertyCode.ePC_MaskEffect_ShowMask*/).Value.FromInt32(0);
                }
            }
        }

        private int _trackerModerate = 50;
        /// <summary>
        /// Stored without clamping or passing to the engine; ApplyModerateToVOSTracker clamps it
        /// and applies it when the tracker effect is added or re-enabled.
        /// </summary>
        public int TrackerModerate
        {
            get { return this._trackerModerate; }
            set
            {
                if (this._trackerModerate == value)
                {
                    return;
                }

                this._trackerModerate = value;
            }
        }

        #region ITrack
        public override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Selection drives the engine. Before finalization it turns the tracker's active editing
        /// on or off, and the mask fill follows selection before finalization or in the segment
        /// step. Once the track is finalized and the timeline is in the effect step, only the
        /// border follows selection; in any other step the mask does not change.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
                if (!this.IsFinalized && this.NeVOSTrackerEffect != null)
                {
                    this.NeVOSTrackerEffect.AsVosTracker().ActiveEditing(value ? 1 : 0);
                }

                if (this._neMaskEffect != null)
                {
                    IPropertySet set = this._neMaskEffect.GetPropertySet();
                    Timeline timeline = FindParent<Timeline>();
                    if (!this.IsFinalized || (timeline != null && timeline.TrackStep == TrackStep.SegmentStep))
                        set.GetProperty(5U/*EPropertyCode.ePC_MaskEffect_ShowMask*/).Value.FromInt32(value ? 1 : 0);
                    else if (timeline != null && timeline.TrackStep == TrackStep.EffectStep)
                        set.GetProperty(6U/*EPropertyCode.ePC_MaskEffect_ShowBorder*/).Value.FromInt32(value ? 1 : 0);
                }
            }
        }

        public void ShowBorder(bool show)
        {
            if (this._neMaskEffect != null)
            {
                this._neMaskEffect.GetPropertySet().GetProperty(6U/*EPropertyCode.ePC_MaskEffect_ShowBorder*/).Value.FromInt32(show ? 1 : 0);
            }
        }

        public void ShowMask(bool show)
        {
            if (this._neMaskEffect != null)
            {
                this._neMaskEffect.GetPropertySet().GetProperty(5U/*EPropertyCode.ePC_MaskEffect_ShowMask*/).Value.FromInt32(show ? 1 : 0);
            }
        }

        /// <summary>
        /// Unlike ShowMask, which sets the mask fill property, this hides or shows the whole mask
        /// effect.
        /// </summary>
        public void ShowMaskEffect(bool show)
        {
            if (this._neMaskEffect != null)
            {
                this._neMaskEffect.Visible = show;
            }
        }

        /// <summary>
        /// Does nothing until the tracker effect exists.
        /// </summary>
        private void ApplyModerateToVOSTracker()
        {
            if (this.VOSTracker == null)
            {
                return;
            }
            int t = this.TrackerModerate;
            if (t < 0)
            {
                t = 0;
            }
            else if (t > 100)
            {
                t = 100;
            }
            // [0, 100] -> [0.0F, 6.0F];
            float score = ((float)t) / 100 * 6.0f;
            this.VOSTracker.SetScoreThreshold(score);
        }

        /// <summary>
        /// On the first call, creates the tracker effect from frame 0 to the video duration on this
        /// track's engine effect track and binds the inference object and threshold. It then adds a
        /// mask effect over the same span on NeMaskTrack, styles it from this track's Index and
        /// binds it to the tracker. Later calls only re-enable tracking and reapply the threshold.
        /// If the base engine track is null nothing is created, and if the mask asset is missing
        /// the tracker exists without a mask.
        /// </summary>
        public void AddVOSTrackerEffects(IVosInfer vosInfer)
        {
            if (this._neVOSTrackerEffect == null)
            {
                AssetId asset = LibraryHelper.GetEffectAssetId(EffectGuids.VOSTracking);
                if (asset == null)
                {
                    NVTrace.ErrorOutput("Cannot get vos tracking effect");
                    return;
                }
                
                IEffectAsset vosTrackingEffect = asset.EffectAsset;
                if (this._neEffectTrack != null)
                {
                    TLTimeSpan span = new TLTimeSpan();
                    span.start = 0;
                    span.end = span.start + EditingSolution.TrackerOption.video.duration;

                    // Format "D" gives the hyphenated 8-4-4-4-12 form, which is uppercased here
                    // before it goes to AddEffect.
                    string guid = vosTrackingEffect.NeeGuid.ToString("D").ToUpper();
                    this._neVOSTrackerEffect = this._neEffectTrack.AddEffect(span, guid);

                    IVOSTracker tracker = this._neVOSTrackerEffect.AsVosTracker();
                    tracker.SetInfer(vosInfer);

                    this.ApplyModerateToVOSTracker();

                    AssetId maskEffectAsset = LibraryHelper.GetEffectAssetId(EffectGuids.MaskEffect);
                    if (maskEffectAsset != null)
                    {
                        IEffectAsset maskEffect = maskEffectAsset.EffectAsset;
                        if (maskEffect != null)
                        {
                            string maskGuid = maskEffect.NeeGuid.ToString("D").ToUpper();

                            // NeMaskTrack is null without a parent Timeline, so the track must be
                            // under one before this call.
                            this._neMaskEffect = this.NeMaskTrack.AddEffect(span, maskGuid);
                            IPropertySet set = this._neMaskEffect.GetPropertySet();
                            // Colors come from the track Index, so track 0 and track 11 get the
                            // same palette entry.
                            set.GetProperty(0U/*EPropertyCode.ePC_MaskEffect_MaskColor*/).Value.FromUint32(SegmentColorManager.Color_to_Uint(SegmentColorManager.GetMaskColor(this.Index)));
                            set.GetProperty(1U/*EPropertyCode.ePC_MaskEffect_BorderColor*/).Value.FromUint32(SegmentColorManager.Color_to_Uint(SegmentColorManager.GetBorderColor(this.Index)));
                            set.GetProperty(2U/*EPropertyCode.ePC_MaskEffect_BorderWidth*/).Value.FromInt32(SegmentColorManager.GetBorderWidth());
                            set.GetProperty(4U/*EPropertyCode.ePC_MaskEffect_IsTrackerActive*/).Value.FromInt32(0);

                            IMaskedEffect masked = this._neMaskEffect.AsMaskedEffect();
                            if (masked != null)
                            {
                                masked.SetTracker(tracker);

                                NVTrace.TraceOutput("Add VOS Tracker, id: {0}", tracker.GetID());
                            }
                            else
                            {
                                NVTrace.ErrorOutput("Masked effect is null.");
                            }
                        }
                    }
                }
            }
            else
            {
                this._neVOSTrackerEffect.AsVosTracker().SetEnableTracking(1);
                this.ApplyModerateToVOSTracker();
            }
        }

        /// <summary>
        /// Picks the "Add" action whose frame is nearest to curPos, and a tie goes to the action
        /// earlier in the list. Add actions at frames 10 and 30 with curPos 22 give distances 12
        /// and 8, so the result is 30. Returns -1 when there are no add actions.
        /// </summary>
        public long GetVOSObjectDisplayFrameIndex(long curPos)
        {
            var addActions = AreaActionList.AreaActions.Where(a => a.Category == "Add").ToList();
            if (addActions.Count == 0)
            {
                return -1;
            }

            var closestInfo = addActions.OrderBy(x => Math.Abs(x.FrameIndex - curPos)).FirstOrDefault();
            if (closestInfo != null)
            {
                return closestInfo.FrameIndex;
            }
            return -1;
        }

        public bool HasAreaAction(long framePos)
        {
            return this.AreaActionList.HasAction(framePos);
        }

        public IList<AreaActionItem> GetAreaActions(long framePos)
        {
            return this.AreaActionList.GetActions(framePos);
        }

        /// <summary>
        /// A zero-length run outside track-all mode tracked nothing, so only the selection is
        /// refreshed. Otherwise tracking is switched off and the items over the tracked range are
        /// rebuilt. In track-all mode with an end not after the start, the range from start to the
        /// timeline end is rebuilt first; then, if start is above zero, the range between end and
        /// start is rebuilt too. For example, start 100 and end 40 rebuild 100 to Duration and then
        /// 40 to 100.
        /// </summary>
        public void VOSTrackerCompleted(long trackStartTime, long trackEndTime, bool isTrackingAll)
        {
            if (trackStartTime == trackEndTime && !isTrackingAll)
            {
                this.IsSelected = true;
                return;
            }

            if (this._neVOSTrackerEffect != null)
            {
                Timeline timeline = FindParent<Timeline>();
                if (timeline != null)
                {
                    this._neVOSTrackerEffect.AsVosTracker().SetEnableTracking(0);
                    if (!isTrackingAll || trackEndTime > trackStartTime)
                    {
                        this.ReplaceVOSTrackerResult(trackStartTime, trackEndTime);
                    }
                    else
                    {
                        this.ReplaceVOSTrackerResult(trackStartTime, timeline.Duration);
                        if (trackStartTime > 0)
                        {
                            this.ReplaceVOSTrackerResult(trackStartTime, trackEndTime);
                        }
                    }
                }
                    
                // Setting IsSelected reapplies its engine side effects, such as mask visibility,
                // even if the track was already selected.
                this.IsSelected = true;
            }
        }

        /// <summary>
        /// Takes the two ends in either order. The removal stops at end + 1 because
        /// AddVOSTrackerResult adds sections that end one past their last frame. For 10 and 20 it
        /// clears 10 to 21 and then rescans frames 10 through 20.
        /// </summary>
        public void ReplaceVOSTrackerResult(long trackStartTime, long trackEndTime)
        {
            long start = trackStartTime < trackEndTime ? trackStartTime : trackEndTime;
            long end = trackStartTime < trackEndTime ? trackEndTime : trackStartTime;
            this.RemoveVOSTrackerSection(start, end + 1);
            this.AddVOSTrackerResult(start, end);
        }

        /// <summary>
        /// Scans every frame from start to end inclusive and adds one section for each run of
        /// frames where the tracker has a mask, each section ending one past its last masked frame.
        /// Masks at 12 to 14 and 18 to 20 in a scan of 10 to 20 give sections 12 to 15 and 18 to
        /// 21. The tracker effect must already exist.
        /// </summary>
        public void AddVOSTrackerResult(long trackStartTime, long trackEndTime)
        {
            long start = trackStartTime < trackEndTime ? trackStartTime : trackEndTime;
            long end = trackStartTime < trackEndTime ? trackEndTime : trackStartTime;

            IVOSTracker tracker = this._neVOSTrackerEffect.AsVosTracker();
            bool is_tracked = false;
            uint sec_start = 0;
            for (long i = start; i <= end; ++i)
            {
                if (tracker.FindMask((UInt32)i))
                {
                    if (!is_tracked)
                    {
                        is_tracked = true;
                        sec_start = (uint)i;
                    }
                }
                else
                {
                    if (is_tracked)
                    {
                        // (i - 1) + 1 is i, the first frame without a mask.
                        AddVOSTrackerSection(sec_start, (uint)(i - 1) + 1);
                        is_tracked = false;
                    }
                }
            }
            // A run still open at the end of the scan closes one past end.
            if (is_tracked)
            {
                AddVOSTrackerSection(sec_start, (uint)end + 1);
            }
        }

        /// <summary>
        /// Adds the range as one item, merges it with every existing item it overlaps or touches,
        /// and rebuilds the track in start order. All items must be EffectItems. Items 0 to 10 and
        /// 30 to 40 plus a new 10 to 25 give 0 to 25 and 30 to 40, because the first item's end
        /// equals the new start.
        /// </summary>
        public void AddVOSTrackerSection(long trackStartTime, long trackEndTime)
        {
            AssetId maskEffectAsset = LibraryHelper.GetEffectAssetId(EffectGuids.VOSTracking);
            if (maskEffectAsset != null)
            {
                double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                IEffectAsset vosTrackingEffect = maskEffectAsset.EffectAsset;
                var _start = trackStartTime < trackEndTime ? trackStartTime : trackEndTime;
                var _dur = Math.Abs(trackEndTime - trackStartTime);
                EffectItem newEffectItem = new EffectItem(maskEffectAsset, vosTrackingEffect.NeeGuid,
                    _start, _dur, frameRate);

                //renew individual items
                List<EffectItem> tempItems = new List<EffectItem>();
                foreach (VisualItem item in Items)
                {
                    tempItems.Add(item as EffectItem);
                }
                List<EffectItem> newEffectItemList = new List<EffectItem>();

                // The merged range grows as touching items are absorbed. It is inserted just
                // before the first item that starts past it, or at the end if no such item exists.
                long reservedStartTime = newEffectItem.StartTime;
                long reservedEndTime = newEffectItem.StartTime + newEffectItem.Duration;
                bool inserted = false;
                foreach (EffectItem item in tempItems)
                {
                    // Strict comparisons make an item that ends exactly at the range start, or
                    // starts exactly at its end, count as touching, so that item is merged.
                    if ((item.StartTime + item.Duration) < reservedStartTime)
                    {
                        newEffectItemList.Add(item);
                    }
                    else if (item.StartTime > reservedEndTime)
                    {
                        if (!inserted)
                        {
                            newEffectItemList.Add(new EffectItem(maskEffectAsset, vosTrackingEffect.NeeGuid,
                                reservedStartTime, reservedEndTime - reservedStartTime, frameRate));
                            inserted = true;
                        }
                        newEffectItemList.Add(item);
                    }
                    else
                    {
                        reservedStartTime = Math.Min(reservedStartTime, item.StartTime);
                        reservedEndTime = Math.Max(reservedEndTime, item.StartTime + item.Duration);
                    }
                }
                if (!inserted)
                {
                    newEffectItemList.Add(new EffectItem(maskEffectAsset, vosTrackingEffect.NeeGuid,
                        reservedStartTime, reservedEndTime - reservedStartTime, frameRate));
                }
                // Sorting before RemoveAll and reinserting keeps the track's items in start order.
                newEffectItemList.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
                this.RemoveAll();
                foreach (EffectItem item in newEffectItemList)
                {
                    this.InsertItem(item);
                }
            }
        }

        /// <summary>
        /// Cuts the range delStart to delEnd out of the items. Items clear of the range are kept as
        /// they are, and an overlapped item is replaced by new pieces for its parts before delStart
        /// and after delEnd. An item 0 to 30 cut by 10 to 21 becomes 0 to 10 and 21 to 30. Does
        /// nothing if the tracking effect asset cannot be found.
        /// </summary>
        public void RemoveVOSTrackerSection(long delStart, long delEnd)
        {
            AssetId maskEffectAsset = LibraryHelper.GetEffectAssetId(EffectGuids.VOSTracking);
            if (maskEffectAsset == null)
            {
                return;
            }
            double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
            IEffectAsset vosTrackingEffect = maskEffectAsset.EffectAsset;
            List<EffectItem> tempItems = new List<EffectItem>();
            foreach (VisualItem item in Items)
            {
                tempItems.Add(item as EffectItem);
            }
            List<EffectItem> newEffectItemList = new List<EffectItem>();
            foreach (EffectItem item in tempItems)
            {
                // An item that ends exactly at delStart or starts exactly at delEnd goes to the
                // else branch, but it comes back as one piece of the same size.
                if ((item.StartTime + item.Duration) < delStart
                    || item.StartTime > delEnd)
                {
                    newEffectItemList.Add(item);
                }
                else
                {
                    if (item.StartTime < delStart)
                    {
                        newEffectItemList.Add(new EffectItem(maskEffectAsset, vosTrackingEffect.NeeGuid,
                            item.StartTime, Math.Min(delStart, item.StartTime + item.Duration) - item.StartTime, frameRate));
                    }
                    if ((item.StartTime + item.Duration) > delEnd)
                    {
                        var start = Math.Max(delEnd, item.StartTime);
                        newEffectItemList.Add(new EffectItem(maskEffectAsset, vosTrackingEffect.NeeGuid,
                           start, item.StartTime + item.Duration - start, frameRate));
                    }
                }
            }

            newEffectItemList.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
            this.RemoveAll();
            foreach (EffectItem item in newEffectItemList)
            {
                this.InsertItem(item);
            }
        }

        /// <summary>
        /// Refused after finalization or before the tracker effect exists. The action is recorded
        /// first, and then its point goes to the tracker at framePos, labelled 1 for an "Add"
        /// action and 0 for any other category. Returns true only when the point was sent.
        /// </summary>
        public bool AddAreaPoint(AreaActionItem areaActionItem, long framePos)
        {
            if (IsFinalized)
            {
                return false;
            }

            if (this.NeVOSTrackerEffect != null)
            {
                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    TLPoint2D p;
                    p.x = areaActionItem.X;
                    p.y = areaActionItem.Y;

                    this.AreaActionList.AddArea(areaActionItem);

                    tracker.AddPoints(p, areaActionItem.Category == "Add" ? 1 : 0, (UInt32)framePos);

                    return true;
                }
            }
            return false;
        }

        public IVOSTracker VOSTracker
        {
            get
            {
                if (NeVOSTrackerEffect == null)
                {
                    return null;
                }
                else
                {
                    return NeVOSTrackerEffect.AsVosTracker();
                }
            }
        }

        /// <summary>
        /// With no engine effect track, the setter does nothing, not even the base update.
        /// Otherwise visibility reaches the mask track and each next-step effect's engine track,
        /// and the VOSNextStepEffects object is created if it does not exist yet.
        /// </summary>
        public override bool IsItemsVisible
        {
            get { return base.IsItemsVisible; }
            set
            {
                if (this._neEffectTrack == null)
                {
                    return;
                }

                if (this._neMaskTrack != null)
                {
                    this._neMaskTrack.Visible = value;
                }

                foreach (EffectItem curEffectItem in this.VOSNextStepEffects.AllEffectItems)
                {
                    if (curEffectItem.NeEffectTrack != null)
                    {
                        curEffectItem.NeEffectTrack.Visible = value;
                    }
                }

                base.IsItemsVisible = value;
            }
        }

        /// <summary>
        /// Filled by NeMaskTrack and AddNextStepEffects.
        /// </summary>
        IList<ITimelineEffectTrack> _atachedNeEffectTracks = new List<ITimelineEffectTrack>();
        public override IList<ITimelineEffectTrack> AttachedNeEffectTracks
        {
            get
            {
                return this._atachedNeEffectTracks;
            }
        }
        #endregion

        /// <summary>
        /// Unlike ClearAreaPoints, this also removes the tracker's mask data at the frame, records
        /// an undo unit for that removal, and runs even after finalization.
        /// </summary>
        public void ClearAreaPointsAndMask(long framePos)
        {
            if (this.NeVOSTrackerEffect != null)
            {
                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    tracker.RemoveData((UInt32)framePos);
                    UndoRedo.SegmentDataUndoUnit.RemoveData(this, tracker, (UInt32)framePos);
                    tracker.ClearPoints((UInt32)framePos);
                    this.AreaActionList.RemoveByFrameIndex(framePos);
                }
            }
        }

        public void ClearAreaPoints(long framePos)
        {
            if (IsFinalized)
            {
                return;
            }

            if (this.NeVOSTrackerEffect != null)
            {
                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    tracker.ClearPoints((UInt32)framePos);
                    this.AreaActionList.RemoveByFrameIndex(framePos);
                }
            }
        }

        /// <summary>
        /// Area actions are cleared first, even when the tracker turns out to be null. IsFinalized
        /// is set only after the tracker finalizes, and setting it hides the mask fill.
        /// </summary>
        public void FinalizeVOSObject()
        {
            if (this.NeVOSTrackerEffect != null)
            {
                this.AreaActionList.AreaActions.Clear();

                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    tracker.Finalize();
                    this.IsFinalized = true;
                }
            }
        }

        /// <summary>
        /// Hides the mask fill and makes sure the mask effect itself is visible. It then creates
        /// the next-step effects only if none exist, so repeated calls add nothing. Each new
        /// effect's engine track joins the attached tracks and starts hidden when the track's items
        /// are hidden.
        /// </summary>
        public void AddNextStepEffects()
        {
            if (this._neMaskEffect != null)
            {
                this._neMaskEffect.GetPropertySet().GetProperty(5U/*EPropertyCode.ePC_MaskEffect_ShowMask*/).Value.FromInt32(0);

                if (!this._neMaskEffect.Visible)
                {
                    this._neMaskEffect.Visible = true;
                }
            }

            if (this.VOSNextStepEffects.AllEffectItems.Count == 0)
            {
                this.VOSNextStepEffects.CreateEffects(this.VOSTracker, this._neEffectTrack, false);
                foreach (EffectItem item in this.VOSNextStepEffects.AllEffectItems)
                {
                    this._atachedNeEffectTracks.Add(item.NeEffectTrack);
                    if (!this.IsItemsVisible)
                    {
                        item.NeEffectTrack.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// The action's index is read before the action is removed from the list, because the
        /// tracker removes points by that position.
        /// </summary>
        public bool RemoveAreaPoint(long framePos, AreaActionItem areaActionItem)
        {
            if (IsFinalized)
            {
                return false;
            }

            if (this.NeVOSTrackerEffect != null)
            {
                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    int index = this.AreaActionList.GetIndex(areaActionItem);
                    tracker.RemovePoints((UInt32)framePos, index);
                    this.AreaActionList.RemoveArea(areaActionItem);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Refused after finalization; otherwise returns true. The tracker effect must exist. When
        /// no "Add" action remains at the frame but an item covers it, that one frame is cut out,
        /// so frame 15 inside an item 10 to 20 leaves 10 to 15 and 16 to 20.
        /// </summary>
        public bool UpdateByAreaAction(long framePos)
        {
            if (IsFinalized)
            {
                return false;
            }

            IVOSTracker tracker = NeVOSTrackerEffect.AsVosTracker();
            if (tracker != null)
            {
                if (!this.AreaActionList.HasAddAction(framePos) && this.HasVOSEffect(framePos))
                {
                    this.RemoveVOSTrackerSection(framePos, framePos + 1);
                }
            }

            return true;
        }

        /// <summary>
        /// Items cover half-open ranges, so an item starting at 10 with duration 5 covers frames 10
        /// through 14.
        /// </summary>
        public bool HasVOSEffect(long framePos)
        {
            bool hasEffect = false;
            foreach (VisualItem item in Items)
            {
                if (framePos >= item.StartTime
                    && framePos < item.StartTime + item.Duration)
                {
                    hasEffect = true;
                    break;
                }
            }
            return hasEffect;
        }

        /// <summary>
        /// Ignores negative or reversed ranges. Both ends are truncated to whole frames, and every
        /// frame between them inclusive is cleared, so 2.7 to 5.2 clears frames 2, 3, 4 and 5.
        /// Tracker data and area actions are removed at each frame, with one undo unit per frame;
        /// points are cleared only before finalization.
        /// </summary>
        public override void RemoveTrakcerData(double startPos, double endPos)
        {
            if (startPos < 0 || endPos < 0 || endPos < startPos)
            {
                return;
            }
            if (this.NeVOSTrackerEffect != null)
            {
                IVOSTracker tracker = this.NeVOSTrackerEffect.AsVosTracker();
                if (tracker != null)
                {
                    for (UInt32 start = (UInt32)startPos; start <= (UInt32)endPos; ++start)
                    {
                        tracker.RemoveData(start);
                        UndoRedo.SegmentDataUndoUnit.RemoveData(this, tracker, start);
                        if (!IsFinalized)
                        {
                            tracker.ClearPoints(start);
                        }
                        this.AreaActionList.RemoveByFrameIndex(start);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the mask effect, the next-step effects and the tracker effect, nulling each
        /// field so later calls skip it, before the base clears the rest.
        /// </summary>
        public override void ClearAll()
        {
            if (this._neMaskEffect != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(this._neMaskEffect)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this._neMaskEffect);
                this._neMaskEffect = null;
            }

            if (this._VOSNextStepEffects != null)
            {
                this._VOSNextStepEffects.ClearAll();
                this._VOSNextStepEffects = null;
            }

            if (this._neVOSTrackerEffect != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(this._neVOSTrackerEffect)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this._neVOSTrackerEffect);
                this._neVOSTrackerEffect = null;
            }

            base.ClearAll();
        }

        /// <summary>
        /// Runs ClearAll before the base disposal, as the finalizer also does.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ClearAll();
            base.Dispose(disposing);
        }
    }
}
