/*
 * Keeps one engine motion-tracker effect and a set of hidden effects (mosaic, blur, text, clip
 * art) that follow its tracked box, each hidden effect on its own engine effect track.
 * AddTrackerEffects creates or reconfigures the tracker. MotionTrackerCompleted and
 * LoadMotionTrackerResult turn the tracker's keyframe list into effect items on this track, one
 * item per contiguous run of keyframes. In fixed-area mode tracking is off: a static ROI is used,
 * every hidden effect's ROI selector gets it, and items span the tracker's own time span. Keyframe
 * positions are normalized from 0 to 1, and frames map onto them as framePos /
 * (OwnerTimeline.Duration - 1).
 */
using MFEditing;
using Microsoft.Win32.SafeHandles;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;
using NEEPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;

namespace SelleVan.Editing
{
    /// <summary>
    /// An EffectTrack whose items mark where tracked data exists. Most members read or change the
    /// tracker effect through AsMotionTracker().
    /// </summary>
    public class MotionTrackingTrack : EffectTrack
    {
        /// <summary>
        /// The engine tracker effect. It stays null until AddTrackerEffects succeeds or the setter
        /// assigns it. While it is null, most members return early, return defaults or do nothing.
        /// </summary>
        private ITimelineEffect _neMotionTrackerEffect;

        /// <summary>
        /// Both attached lists are created lazily by their properties and take the track's
        /// UndoHistory at that moment.
        /// </summary>
        private AttachedEffectList _attachedEffectList;
        private AttachedNeEffectTrackList _attachedNeEffectTrackList;

        /// <summary>
        /// Created lazily. Its engine keyframe list is filled in from the tracker once a tracker
        /// exists.
        /// </summary>
        private TrackedKeyFrameList _trackedKeyFrameList;
        /// <summary>
        /// When true, the tracker does not follow motion. AddTrackerEffects sets EnableTracking off
        /// and is_static on. The ROI stays one fixed rectangle over the tracker's time span.
        /// </summary>
        private bool _isFixedArea;
        /// <summary>
        /// Only stored and exposed here. AddTrackerEffects takes its own useScale argument instead
        /// of reading this field.
        /// </summary>
        private bool _isTrackerScaleUsed = true;

        /// <summary>
        /// Only stored and exposed through TrackerModerate. The default of 5 matches the moderate
        /// value that MergeTrackData and AddFixedAreaItem pass to AddTrackerEffects.
        /// </summary>
        private int _trackerModerate = 5;

        public MotionTrackingTrack(string name, int index) : base(name, index)
        {
        }

        public MotionTrackingTrack(string name, MediaTypes itemType) : base(name, itemType)
        {
        }

        public override TrackType Type
        {
            get
            {
                return TrackType.MotionTracking;
            }
        }

        public AttachedEffectList AttachedEffectList
        {
            get
            {
                // Creating the list on first access means HiddenEffects and every caller that goes
                // through it never see null.
                if (this._attachedEffectList == null)
                {
                    this._attachedEffectList = new AttachedEffectList();
                    this._attachedEffectList.UndoHistory = this.UndoHistory;
                }
                return this._attachedEffectList;
            }
        }

        public AttachedNeEffectTrackList AttachedNeEffectTrackList
        {
            get
            {
                if (this._attachedNeEffectTrackList == null)
                {
                    this._attachedNeEffectTrackList = new AttachedNeEffectTrackList();
                    this._attachedNeEffectTrackList.UndoHistory = this.UndoHistory;
                }
                return this._attachedNeEffectTrackList;
            }
        }

        public TrackedKeyFrameList TrackedKeyFrameList
        {
            get
            {
                if (this._trackedKeyFrameList == null)
                {
                    this._trackedKeyFrameList = new TrackedKeyFrameList();
                    this._trackedKeyFrameList.UndoHistory = this.UndoHistory;
                }

                // This check runs on every access, not only at creation. A list created before the
                // tracker existed therefore picks up the tracked box on the first access after the
                // tracker is assigned.
                if (this._trackedKeyFrameList.NeKeyframeList == null && this._neMotionTrackerEffect != null)
                {
                    IMotionTracker imotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                    this._trackedKeyFrameList.NeKeyframeList = imotionTracker.GetTrackedBox();
                }
                return this._trackedKeyFrameList;
            }
        }

        public ITimelineEffect NeMotionTrackerEffect
        {
            get
            {
                return this._neMotionTrackerEffect;
            }
            // Assigning a tracker here does not rebind hidden effects that earlier received a
            // tracker through SetTracker in AddHiddenNeEffect.
            set
            {
                this._neMotionTrackerEffect = value;
            }
        }

        /// <summary>
        /// Returns the first hidden effect carrying the text GUID, or null if there is none. Later
        /// text effects are not reachable through this property.
        /// </summary>
        public EffectItem TextEffect
        {
            get
            {
                for (int i = 0; i < this.HiddenEffects.Count; i++)
                {
                    if (this.HiddenEffects[i].NeeGuid == EffectGuids.TextEffect)
                    {
                        return this.HiddenEffects[i];
                    }
                }
                return null;
            }
        }
        public override IList<ITimelineEffectTrack> AttachedNeEffectTracks
        {
            get
            {
                return this.AttachedNeEffectTrackList.AttachedNeEffectTracks;
            }
        }

        /// <summary>
        /// Builds a new collection on each read, so adding to or removing from the result does not
        /// change the track.
        /// </summary>
        public ObservableCollection<EffectItem> ClipArtEffects
        {
            get
            {
                ObservableCollection<EffectItem> observableCollection = new ObservableCollection<EffectItem>();
                for (int i = 0; i < this.HiddenEffects.Count; i++)
                {
                    if (this.HiddenEffects[i].NeeGuid == EffectGuids.ClipArt)
                    {
                        observableCollection.Add(this.HiddenEffects[i]);
                    }
                }
                return observableCollection;
            }
        }

        /// <summary>
        /// The live collection of the attached effect list. Reading it creates that list on first
        /// use.
        /// </summary>
        public ObservableCollection<EffectItem> HiddenEffects
        {
            get
            {
                return this.AttachedEffectList.AttachedEffects;
            }
        }

        /// <summary>
        /// True as soon as any hidden effect is visible. False when none is visible or the
        /// collection is empty.
        /// </summary>
        public override bool IsEffectsVisible
        {
            get
            {
                bool result;
                foreach (EffectItem current in this.HiddenEffects)
                {
                    if (current.IsVisible)
                    {
                        result = true;
                        return result;
                    }
                }
                result = false;
                return result;
            }
        }
        public override bool IsItemsVisible
        {
            get
            {
                return base.IsItemsVisible;
            }
            // When the track has no engine track, the setter returns before doing anything, and
            // the base value stays unchanged too. Otherwise each non-null attached engine track
            // gets the value first, then the base property.
            set
            {
                if (this._neEffectTrack == null)
                {
                    return;
                }
                foreach (ITimelineEffectTrack current in this.AttachedNeEffectTracks)
                {
                    if (current != null)
                    {
                        current.Visible = value;
                    }
                }
                base.IsItemsVisible = value;
            }
        }

        public int TrackerModerate
        {
            get
            {
                return this._trackerModerate;
            }
            set
            {
                this._trackerModerate = value;
            }
        }

        public override bool IsFixedArea
        {
            get { return this._isFixedArea; }
            set { this._isFixedArea = value; }
        }

        /// <summary>
        /// Checks the same GUID as TextEffect. RevomeHiddenEffects, AddClipArt and AddTextEffect
        /// raise change notifications for this property and HasClipArt.
        /// </summary>
        public bool HasText
        {
            get
            {
                for (int i = 0; i < HiddenEffects.Count; i++)
                {
                    if (HiddenEffects[i].NeeGuid == EffectGuids.TextEffect)
                        return true;
                }
                return false;
            }
        }

        public bool HasClipArt
        {
            get
            {
                for (int i = 0; i < HiddenEffects.Count; i++)
                {
                    if (HiddenEffects[i].NeeGuid == EffectGuids.ClipArt)
                        return true;
                }
                return false;
            }
        }

        public TLRect MotionTrackerROI
        {
            // Returns a default TLRect when there is no tracker or the effect does not act as a
            // motion tracker.
            get
            {
                TLRect rect = new TLRect();
                if (this._neMotionTrackerEffect != null)
                {
                    IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                    if (iMotionTracker != null)
                    {
                        rect = iMotionTracker.ROI;
                        return rect;
                    }
                }
                return rect;
            }
            // Does nothing without a tracker. Otherwise the undo unit is recorded with the current
            // ROI before it is overwritten, so undo can restore the old value. In fixed-area mode
            // the same rectangle is also written to every hidden effect's ROI selector, so the
            // effects cover the static area.
            set
            {
                if (this._neMotionTrackerEffect != null)
                {
                    IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                    if (iMotionTracker != null)
                    {
                        ObjectUndoUnit.SetProperty(this, "MotionTrackerROI",
                                                   iMotionTracker.ROI, value);
                        iMotionTracker.ROI = value;
                        this.NotifyPropertyChanged("MotionTrackerROI");
                        if (this._isFixedArea)
                        {
                            foreach (EffectItem current in this.HiddenEffects)
                            {
                                ITimelineEffect neEffectCom = current.NeEffectCom;
                                if (neEffectCom != null)
                                {
                                    IROISelector roiSelector = neEffectCom.AsVideoEffect().GetROISelector();
                                    if (roiSelector != null)
                                    {
                                        roiSelector.Value = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            // Deselecting the track deselects every hidden effect. Selecting it leaves their
            // selection as it was.
            set
            {
                base.IsSelected = value;
                if (!this.IsSelected)
                {
                    foreach (EffectItem current in this.HiddenEffects)
                    {
                        current.IsSelected = false;
                    }
                }
            }
        }

        public bool IsTrackerScaleUsed
        {
            get
            {
                return _isTrackerScaleUsed;
            }
            set
            {
                _isTrackerScaleUsed = value;
            }
        }

        /// <summary>
        /// With no tracker, this creates one spanning 0 to the video duration on the track's engine
        /// track. It returns after logging if the asset is missing, and creates nothing if the
        /// track has no engine track. With a tracker already present, it only updates ROI and
        /// params. That path leaves is_static untouched and always turns tracking on, even in
        /// fixed-area mode.
        /// </summary>
        public void AddTrackerEffects(TLRect trackRC, int moderate, bool useScale, TLGeometry trackShape)
        {
            if (this._neMotionTrackerEffect == null)
            {
                AssetId assetId = LibraryHelper.GetEffectAssetId(EffectGuids.MotionTracking, -1);
                if (assetId == null)
                {
                    NVTrace.ErrorOutput("Cannot get motion tracking effect", new object[0]);
                    return;
                }
                var asset = assetId.EffectAsset;
                if (this._neEffectTrack != null)
                {
                    NEEPro.TLTimeSpan timeSpan = new NEEPro.TLTimeSpan();
                    timeSpan.start = 0;
                    timeSpan.end = timeSpan.start + EditingSolution.TrackerOption.video.duration;
                    // The engine identifies effects by the GUID in "D" form in upper case: 32 hex
                    // digits in hyphenated groups of 8-4-4-4-12.
                    String effectId = asset.NeeGuid.ToString("D").ToUpper();
                    this._neMotionTrackerEffect = this._neEffectTrack.AddEffect(timeSpan, effectId);

                    IMotionTracker imotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                    imotionTracker.ROI = trackRC;
                    // Fixed-area mode creates the tracker with tracking off. The ROI then stays
                    // where it was placed instead of following motion.
                    imotionTracker.EnableTracking = !this._isFixedArea;

                    TLMotionTrackingParams trackingParams = imotionTracker.Params;
                    // The moderate value is scaled by ten, so 5 gives a confidence of 50. The same
                    // mapping is used when an existing tracker is updated.
                    trackingParams.confidence = (uint)(moderate * 10);
                    trackingParams.continue_frames = 0;
                    trackingParams.draw_box = 0;
                    trackingParams.use_scale = useScale ? (short)(-1 /* true */) : (short)0 /* false */;
                    trackingParams.is_static = this._isFixedArea ? (short)(-1 /* true */) : (short)0 /* false */;
                    imotionTracker.Params = trackingParams;
                }
            }
            else
            {
                IMotionTracker imotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                TLMotionTrackingParams trackingParams = imotionTracker.Params;
                trackingParams.confidence = (uint)(moderate * 10);
                trackingParams.continue_frames = 0;
                trackingParams.draw_box = 0;
                trackingParams.use_scale = useScale ? (short)(-1 /* true */) : (short)0 /* false */;
                imotionTracker.ROI = trackRC;
                imotionTracker.Params = trackingParams;
                imotionTracker.EnableTracking = true; //Defect ID 11857: After draging the tracker dot, and select tracker off, draging the tracker box in preview, then select tracker on, will lead to crash.
            }
        }

        /// <summary>
        /// Returns true only when an existing tracked keyframe was overwritten. Fixed-area mode
        /// sets the ROI with undo and returns false. In tracking mode, a missing keyframe at that
        /// position makes the rectangle the new ROI, and the method returns false. A keyframe with
        /// zero width or height is left unchanged.
        /// </summary>
        public bool ModifyEffectArea(long framePos, TLRect fixedRect)
        {
            TLRect oldTLRect = new TLRect();
            if (this._isFixedArea)
            {
                this.MotionTrackerROI = fixedRect;
            }
            else if (this._neMotionTrackerEffect != null)
            {
                IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                IKeyframeList trackedBox = iMotionTracker.GetTrackedBox();

                if (trackedBox != null)
                {
                    double Pos = 0;
                    // Normalizes the frame to a 0 to 1 position. With Duration 101, frame 50 gives
                    // 50 / 100 = 0.5. A Duration of 0 or 1 leaves the position at 0 and avoids
                    // dividing by zero.
                    if (OwnerTimeline.Duration > 1)
                        Pos = (1.0 * framePos) / (OwnerTimeline.Duration - 1);
                    if (trackedBox.IsEmpty() == false)
                    {
                        IKeyframe keyframe = trackedBox.Find(Pos);
                        if (keyframe != null)
                        {
                            oldTLRect = keyframe.Value.ToRect();
                            if (oldTLRect.width > 0 && oldTLRect.height > 0)
                            {
                                // The keyframe is changed in place first. The undo unit then
                                // receives both the old and the new rectangle along with the
                                // keyframe list.
                                keyframe.Value.FromRect(fixedRect);

                                TrackedDataUndoUnit.ModifyData(this, iMotionTracker, Pos, oldTLRect, fixedRect, trackedBox);

                                return true;
                            }
                        }
                        else
                        {
                            this.MotionTrackerROI = fixedRect;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes tlRect only when the tracker's latest box has positive width and height.
        /// Otherwise the caller's rectangle is left as it was and the method returns false.
        /// </summary>
        public bool GetLastTrackBox(ref TLRect tlRect)
        {
            if (this._neMotionTrackerEffect != null)
            {
                IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                TLRect latestBox = iMotionTracker.LatestBox;
                if (latestBox.width > 0 && latestBox.height > 0)
                {
                    tlRect = latestBox;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only in fixed-area mode when the frame lies inside the tracker's time span,
        /// converted to frames, with both ends included. A span of frames 10 to 40 accepts frame
        /// 40.
        /// </summary>
        public bool FixedAreaTrackerSeek(long framePos)
        {
            if (this._isFixedArea && this._neMotionTrackerEffect != null)
            {
                TLTimeSpan timeSpan = this._neMotionTrackerEffect.TimeSpan;
                long startTime = RefTime.DurationToFrameCount((long)timeSpan.start, FrameRate);
                long endTime = RefTime.DurationToFrameCount((long)timeSpan.end, FrameRate);
                if (framePos >= startTime && framePos <= endTime)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fixed-area mode checks the frame against the first item's range, with both ends
        /// included, and returns the ROI. Tracking mode looks up the keyframe at the normalized
        /// position, using the same formula as ModifyEffectArea. The rect is written only when a
        /// box is found.
        /// </summary>
        public bool MotionTrackerSeek(long framePos, ref TLRect rect)
        {
            if (this._neMotionTrackerEffect != null)
            {
                IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                IKeyframeList trackedBox = iMotionTracker.GetTrackedBox();

                if (this.IsFixedArea)
                {
                    EffectItem item = this.Items[0] as EffectItem;
                    if (item != null)
                    {
                        if (framePos >= item.StartTime && framePos <= item.StartTime + item.Duration)
                        {
                            // The method still returns true inside the range when AsMotionTracker
                            // gives null, and rect is then left untouched.
                            if (iMotionTracker != null)
                                rect = iMotionTracker.ROI;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (trackedBox != null)
                    {
                        double Pos = 0;
                        if (OwnerTimeline.Duration > 1)
                            Pos = (1.0 * framePos) / (OwnerTimeline.Duration - 1);
                        if (trackedBox.IsEmpty() == false)
                        {
                            IKeyframe keyframe = trackedBox.Find(Pos);
                            if (keyframe != null)
                            {
                                rect = keyframe.Value.ToRect();
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the shape to the first effect of every attached engine track. Ellipse maps to an
        /// elliptical border, and any other shape maps to a rectangular one.
        /// </summary>
        public void MotionTrackerShape(TrackerShape trackerShape = TrackerShape.Rectangle)
        {
            foreach (ITimelineEffectTrack ieTrack in this.AttachedNeEffectTracks)
            {
                ieTrack.GetEffect(0).AsVideoEffect().GetROISelector().BorderType = trackerShape == TrackerShape.Ellipse ? BorderType.BORDER_TYPE_ELLIPSE : BorderType.BORDER_TYPE_RECT;
            }
        }

        /// <summary>
        /// Rebuilds the track's items from the finished tracking data and returns the tracked
        /// rectangle at the timeline's current frame. It returns a default TLRect if no such
        /// keyframe exists or there is no tracker. The method also selects the track, ensures
        /// mosaic and blur exist, and records one undo unit for the new data.
        /// </summary>
        public TLRect MotionTrackerCompleted(bool bAutoTrack)
        {
            TLRect rect = new TLRect();
            if (this._neMotionTrackerEffect != null)
            {
                // The emptiness test must be taken before RemoveAll clears the items. It decides
                // whether a manual run produces a single head-to-tail item.
                bool reselect = (this.Items.Count == 0);
                this.RemoveAll();
                Timeline timeline = this.FindParent<Timeline>();
                if (timeline != null)
                {
                    IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
                    // Tracking is switched off before reading the tracked box, so the list read
                    // below is the final result.
                    iMotionTracker.EnableTracking = false;

                    IKeyframeList keyframeList = iMotionTracker.GetTrackedBox();

                    // A manual run on a track that had no items gets one item from head to tail.
                    // Otherwise there is one item per contiguous run. canUndo is false because
                    // undo is recorded below through TrackedDataUndoUnit.
                    AddMotionTrackerResult(keyframeList, bAutoTrack ? false : reselect, false);
                    if (keyframeList != null)
                    {
                        // This position is computed in durations instead of frames. If one frame
                        // lasts d and the video lasts 101d, frame 50 gives 50d / 100d = 0.5, the
                        // same result as the frame formula used elsewhere.
                        ulong pos = (ulong)RefTime.FrameCountToDuration(timeline.CurrentTime, FrameRate);
                        ulong durationValueMS = EditingSolution.TrackerOption.video.duration - (ulong)(RefTime.FrameCountToDuration(1, FrameRate));

                        double Pos = (1.0 * pos) / durationValueMS;
                        IKeyframe keyframe = keyframeList.Find(Pos);
                        if (keyframe != null)
                        {
                            rect = keyframe.Value.ToRect();
                        }
                    }
                }
                this.IsSelected = true;
                // AddHiddenEffects adds nothing when hidden effects already exist, so repeated
                // completions do not duplicate the mosaic and blur.
                this.AddHiddenEffects();
                if (!bAutoTrack)
                {
                    // A manual run records the whole tracked result as a new tracking. The
                    // auto-tracking branch records only the added range.
                    TrackedDataUndoUnit.NewTracking(this, this._neMotionTrackerEffect.AsMotionTracker());
                }
                else
                {
                    IKeyframeList trackedData = this._neMotionTrackerEffect.AsMotionTracker().GetTrackedBox();
                    // Auto tracking records only the new head-to-tail range. Nothing is recorded
                    // when the list is empty.
                    if (trackedData != null && trackedData.Head != null && trackedData.Tail != null)
                        TrackedDataUndoUnit.AddData(this, this._neMotionTrackerEffect.AsMotionTracker(), trackedData.Head.Pos, trackedData.Tail.Pos, trackedData);
                }
            }
            return rect;
        }

        /// <summary>
        /// Only acts when the track has no hidden effects. Mosaic is added first, then blur, both
        /// spanning 0 to the video duration and placed by the non-topmost ordering. The change
        /// event is published only when they are added.
        /// </summary>
        public void AddHiddenEffects()
        {
            if (this.HiddenEffects.Count == 0)
            {
                ulong start = 0;
                ulong end = (ulong)EditingSolution.TrackerOption.video.duration;
                this.AttachedEffectList.AddEffect(this.AddHiddenNeEffect(EffectGuids.Mosaic, start, end));
                this.AttachedEffectList.AddEffect(this.AddHiddenNeEffect(EffectGuids.Blur, start, end));
                EditingSolution.GetEvent<HiddenEffectsChangedEvent>().Publish(new HiddenEffectsChangedEventArgs());
            }
        }

        /// <summary>
        /// Removes the item from the list. Its engine track is removed from the timeline and from
        /// the attached track list only when a parent Timeline is found. Both HasText and
        /// HasClipArt are notified whatever the item's type.
        /// </summary>
        public void RevomeHiddenEffects(EffectItem item)
        {
            this.AttachedEffectList.RemoveEffect(item);
            Timeline timeline = this.FindParent<Timeline>();
            if (timeline != null)
            {
                timeline.RemoveNeeTrack(item.NeEffectTrack);
                this.AttachedNeEffectTrackList.Remove(item.NeEffectTrack);
            }
            this.NotifyPropertyChanged("HasText");
            this.NotifyPropertyChanged("HasClipArt");
        }

        /// <summary>
        /// The size starts at 100 by 50. The image's width and height from the engine's metadata
        /// replace it only when metadata can be read. If the engine is missing, the metadata is
        /// empty, or reading throws, the defaults stay and the error is swallowed.
        /// </summary>
        public EffectItem AddClipArt(string clipArtUrl)
        {
            ulong start = 0;
            ulong end = (ulong)EditingSolution.TrackerOption.video.duration;
            uint width = 100;
            uint height = 50;
            if (EditingSolution.EngineManager.EditingEngine != null)
            {
                INEImageMetaData metaData = EditingSolution.EngineManager.EditingEngine.CreateImageMetaData();
                try
                {
                    metaData.openURL(clipArtUrl);
                    if (metaData.GetMetaDataCount() > 0)
                    {
                        width = (uint)metaData.GetImageInfo(NeImageInfoKey.IMAGEINFO_WIDTH);
                        height = (uint)metaData.GetImageInfo(NeImageInfoKey.IMAGEINFO_HEIGHT);
                    }
                }
                catch
                {
                }
                finally
                {
                    // The metadata object is released in finally whether reading succeeded or not.
                    // Release errors are swallowed too.
                    try
                    {
                        if (Marshal.IsComObject(metaData)) Marshal.ReleaseComObject(metaData);
                    }
                    catch
                    {

                    }
                }
            }

            // In fixed-area mode the clip art spans the tracker's own time span instead of the
            // whole video.
            if (this._isFixedArea)
            {
                TLTimeSpan timeSpan = this._neMotionTrackerEffect.TimeSpan;
                start = timeSpan.start;
                end = timeSpan.end;
            }
            // Topmost placement puts the new clip art above the hidden effect with the highest
            // ZIndex.
            EffectItem effectItem = this.AddHiddenNeEffect(EffectGuids.ClipArt, start, end, true);
            IClipArt clipArt = effectItem.NeEffectCom.AsClipArt();
            if (clipArt != null)
            {
                clipArt.SetImagePath(clipArtUrl);
                clipArt.SetImageSize(width, height);
            }
            effectItem.IsVisible = true;
            this.AttachedEffectList.AddEffect(effectItem);

            // The analytics name is the text between the last backslash and the last dot. For
            // "art\star.png" the name is "star". Without a backslash, or without a dot after it,
            // nothing is reported.
            int pos = clipArtUrl.LastIndexOf(@"\");
            if (pos >= 0)
            {
                string clipArtName = clipArtUrl.Substring(pos + 1);
                int dotPos = clipArtName.LastIndexOf(".");
                if (dotPos >= 0)
                {
                    clipArtName = clipArtName.Substring(0, dotPos);
                    GAnalyticsHelper.Instance.TrackParameter("clip_art_name", clipArtName);
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add clip art");
                }
            }

            this.NotifyPropertyChanged("HasClipArt");
            return effectItem;
        }

        /// <summary>
        /// Every other hidden effect is deselected first, so only the new text effect is selected.
        /// The span follows the same fixed-area rule as AddClipArt.
        /// </summary>
        public EffectItem AddTextEffect()
        {
            foreach (EffectItem item in this.HiddenEffects)
            {
                item.IsSelected = false;
            }

            ulong start = 0;
            ulong end = (ulong)EditingSolution.TrackerOption.video.duration;
            if (this._isFixedArea)
            {
                TLTimeSpan timeSpan = this._neMotionTrackerEffect.TimeSpan;
                start = timeSpan.start;
                end = timeSpan.end;
            }
            EffectItem effectItem = this.AddHiddenNeEffect(EffectGuids.TextEffect, start, end, true);
            effectItem.IsVisible = true;
            effectItem.IsSelected = true;
            effectItem.IsNewAdded = true;
            this.AttachedEffectList.AddEffect(effectItem);
            Timeline timeline = this.FindParent<Timeline>();
            // The track's item visibility is aligned with the timeline's selected effect track.
            // The setter pushes this to every attached engine track.
            if (timeline != null)
                this.IsItemsVisible = timeline.SelectEffectTrack.IsItemsVisible;

            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add text");

            this.NotifyPropertyChanged("HasText");
            return effectItem;
        }

        /// <summary>
        /// Creates a new engine effect track on the parent timeline, puts the effect on it over
        /// start to end, and wraps it in a hidden, not yet visible EffectItem. Returns null when
        /// there is no parent Timeline or no library asset for the GUID. In the second case the
        /// engine track has already been created and listed.
        /// </summary>
        public EffectItem AddHiddenNeEffect(Guid effectGUID, ulong start, ulong end, bool topMost = false)
        {
            Timeline timeline = this.FindParent<Timeline>();
            if (timeline != null)
            {
                ITimelineEffectTrack iTimelineEffectTrack = timeline.GetNewNeEffectTrack();
                TLTimeSpan timeSpan = new TLTimeSpan();
                timeSpan.start = start;
                timeSpan.end = end;
                String effectId = effectGUID.ToString("D").ToUpper();
                ITimelineEffect iTimelineEffect = iTimelineEffectTrack.AddEffect(timeSpan, effectId);

               
                // Non-topmost effects such as mosaic and blur are placed next to this track's
                // engine track by two NeeTrackMoveBelow calls, in the order shown.
                if (!topMost)
                {
                    timeline.NeeTrackMoveBelow(iTimelineEffectTrack, this.NeEffectTrack);
                    timeline.NeeTrackMoveBelow(this.NeEffectTrack, iTimelineEffectTrack);
                }
                else
                {
                    // Finds the hidden effect with the highest ZIndex. Since the search starts at
                    // -1, an effect with a negative ZIndex is never chosen. When nothing
                    // qualifies, null is passed as the reference track.
                    EffectItem tmpItem = null;
                    int tmpZIndex = -1;
                    foreach (EffectItem item in this.HiddenEffects)
                    {
                        if (item.ZIndex > tmpZIndex)
                        {
                            tmpItem = item;
                            tmpZIndex = item.ZIndex;
                        }
                    }
                    timeline.NeeTrackMoveUpper(iTimelineEffectTrack, tmpItem == null ? null : tmpItem.NeEffectTrack);
                }

                // The engine track is listed before the asset lookup, so it stays attached even
                // when the method goes on to return null.
                this.AttachedNeEffectTrackList.Add(iTimelineEffectTrack);

                IVideoEffect ieVideoEffect = iTimelineEffect.AsVideoEffect();

                // With a tracker, the effect follows the tracked box, and its source size is the
                // current project's resolution. Without one, the effect is not bound to any
                // tracker.
                if (this._neMotionTrackerEffect != null)
                {
                    ieVideoEffect.SetTracker(this._neMotionTrackerEffect.AsMotionTracker());
                    ieVideoEffect.SetSourceSize((uint)(EditingSolution.Manager.CurrentItem.Setting.Resolution.Width), (uint)(EditingSolution.Manager.CurrentItem.Setting.Resolution.Height));
                }

                IROISelector ieROISelector = ieVideoEffect.GetROISelector();
                ieROISelector.BorderType = this.DefaultShape == TLGeometry.Ellipse ? BorderType.BORDER_TYPE_ELLIPSE : BorderType.BORDER_TYPE_RECT;
                // Fixed-area effects start on DefaultRect instead of a tracked box.
                if (this._isFixedArea)
                {
                    ieROISelector.Value = DefaultRect;
                }

                var assetId = LibraryHelper.GetEffectAssetId(effectGUID, -1);
                if (assetId != null)
                {
                    double durationUnit = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;

                    var effectAsset = assetId.EffectAsset;
                    // Start and length arrive as engine durations and are converted to frame
                    // counts at the project frame rate before building the item.
                    EffectItem effectItem = new EffectItem(assetId, effectAsset.NeeGuid, RefTime.DurationToFrameCount((long)start, durationUnit), RefTime.DurationToFrameCount((long)(end - start), durationUnit), durationUnit);

                    effectItem.NeEffectTrack = iTimelineEffectTrack;
                    effectItem.NeEffectCom = iTimelineEffect;
                    effectItem.IsVisible = false;
                    // The engine track's name is this track's name, " - ", then the effect's name.
                    iTimelineEffectTrack.Name = this.Name + " - " + effectItem.Name;
                    effectItem.UndoHistory = timeline.UndoHistory;

                    // Text and clip art can be edited in the preview. Text also gets its own
                    // property object.
                    if (EffectGuids.IsText(effectGUID) || EffectGuids.IsClipArt(effectGUID))
                    {
                        effectItem.IsEditableInPreview = true;
                        if (EffectGuids.IsText(effectGUID))
                        {
                            effectItem.PropertyText = new FXPropertyText();
                        }
                    }

                    return effectItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing without a tracker or a keyframe list. Positions are normalized from 0 to 1.
        /// The removed keyframes are passed to the undo unit so the range can be restored. If
        /// RemoveSegment throws, the error is logged and no undo is recorded.
        /// </summary>
        public override void RemoveTrakcerData(double startPos, double endPos)
        {
            if (this._neMotionTrackerEffect == null)
            {
                return;
            }

            IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
            if (iMotionTracker == null)
            {
                return;
            }

            IKeyframeList keyframeList = iMotionTracker.GetTrackedBox();
            if (keyframeList == null)
            {
                return;
            }

            try
            {
                IKeyframeList removeKeyFramesList = keyframeList.RemoveSegment(startPos, endPos);
                TrackedDataUndoUnit.RemoveData(this, iMotionTracker, startPos, endPos, removeKeyFramesList);
            }
            catch (Exception exception)
            {
                NVTrace.ErrorOutput("Exception when remove key frame: {0}", new object[]
					{
						exception.Message
					});
            }
        }

        /// <summary>
        /// Moves the source item's keyframe range from its own track's tracker into this track's
        /// tracker. It returns without change when the source item is not under a
        /// MotionTrackingTrack, or when that track has no tracker or is in fixed-area mode.
        /// </summary>
        public void MergeTrackData(EffectItem sourceItem)
        {
            MotionTrackingTrack motionTrackingTrack = sourceItem.FindParent<MotionTrackingTrack>();
            if (motionTrackingTrack == null || motionTrackingTrack.NeMotionTrackerEffect == null || motionTrackingTrack.IsFixedArea)
            {
                return;
            }

            IMotionTracker srcIMotionTracker = motionTrackingTrack.NeMotionTrackerEffect.AsMotionTracker();
            if (srcIMotionTracker == null)
            {
                return;
            }

            IKeyframeList srcKeyframeList = srcIMotionTracker.GetTrackedBox();
            if (srcKeyframeList == null)
            {
                return;
            }
            // A track without a tracker gets one with DefaultRect, moderate 5 and scale on, with
            // tracking switched off. The default mosaic and blur are added too, so the merged data
            // has effects to drive.
            if (this._neMotionTrackerEffect == null)
            {
                this.AddTrackerEffects(this.DefaultRect, 5, true, TLGeometry.Rectangle);
                IMotionTracker iMotionTracker2 = this._neMotionTrackerEffect.AsMotionTracker();
                if (iMotionTracker2 != null)
                {
                    iMotionTracker2.EnableTracking = false;
                }
                this.AddHiddenEffects();
            }

            IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
            if (iMotionTracker == null)
            {
                return;
            }
            IKeyframeList keyframeList = iMotionTracker.GetTrackedBox();
            if (keyframeList == null)
            {
                return;
            }

            try
            {
                double srcStartPos = sourceItem.StartTrackerKeyFramePos;
                double srcEndPos = sourceItem.EndTrackerKeyFramePos;
                // The range is removed from the source before it is added here. The undo unit is
                // recorded against the source track, with both trackers and the moved keyframes.
                IKeyframeList removeKeyFramesList = srcKeyframeList.RemoveSegment(srcStartPos, srcEndPos);
                keyframeList.AddSegment(removeKeyFramesList);

                TrackedDataUndoUnit.MoveData(motionTrackingTrack, srcIMotionTracker, iMotionTracker, srcStartPos, srcEndPos, removeKeyFramesList);
            }
            catch (Exception exception)
            {
                NVTrace.ErrorOutput("Exception when move key frame list: {0}", new object[]
					{
						exception.Message
					});
            }
        }

        /// <summary>
        /// Walks the tracked box from head to tail, reading each keyframe's position and rectangle
        /// into locals. It returns early when there is no tracker, no list or no head keyframe.
        /// </summary>
        public void PrintKeyFrameList()
        {
            if (this._neMotionTrackerEffect == null)
            {
                return;
            }
            IMotionTracker iMotionTracker = this._neMotionTrackerEffect.AsMotionTracker();
            if (iMotionTracker == null)
            {
                return;
            }

            IKeyframeList keyframeList = iMotionTracker.GetTrackedBox();
            if (keyframeList == null)
            {
                return;
            }
            IKeyframe keyframe = keyframeList.Head;
            if (keyframe == null)
            {
                return;
            }

            double pos = keyframe.Pos;
            Point point = default(Point);
            point.X = pos;
            while (keyframe != null)
            {
                pos = keyframe.Pos;
                TLRect rect = keyframe.Value.ToRect();
                keyframe = keyframe.Next;
            }
        }

        /// <summary>
        /// Adds items from the existing tracker without clearing current items first. Tracking mode
        /// adds one item per keyframe run, without undo. Fixed-area mode adds one item covering the
        /// tracker's span, converted to frames.
        /// </summary>
        public void LoadMotionTrackerResult()
        {
            if (this._neMotionTrackerEffect != null)
            {
                if (!IsFixedArea)
                {
                    IKeyframeList keyframeList = this._neMotionTrackerEffect.AsMotionTracker().GetTrackedBox();
                    this.AddMotionTrackerResult(keyframeList, false, false);
                }
                else
                {
                    double durationUnit = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                    TLTimeSpan timeSpan = this._neMotionTrackerEffect.TimeSpan;

                    var assetId = LibraryHelper.GetEffectAssetId(EffectGuids.MotionTracking, -1);
                    long startTime = RefTime.DurationToFrameCount((long)timeSpan.start, durationUnit);
                    long duration = RefTime.DurationToFrameCount((long)(timeSpan.end - timeSpan.start), durationUnit);

                    var effectAsset = assetId.EffectAsset;
                    EffectItem item = new EffectItem(assetId, effectAsset.NeeGuid, startTime, duration, durationUnit);
                    this.InsertItem(item, TrackOperateMode.Add);
                }
            }
        }

        /// <summary>
        /// A null list does nothing. An empty list hides every visible hidden effect and adds no
        /// items. Otherwise the keyframes are grouped into runs, and each run becomes an
        /// EffectItem, with a preview thumbnail in HD tracking. canUndo wraps the insertions in one
        /// undo step, but both callers in this class pass false.
        /// </summary>
        private void AddMotionTrackerResult(IKeyframeList keyframeList, bool onlyOneResult, bool canUndo)
        {
            if (keyframeList == null)
            {
                return;
            }

            if (keyframeList.IsEmpty())
            {
                foreach (EffectItem item in this.HiddenEffects)
                {
                    if (item.IsVisible)
                        item.IsVisible = false;
                }
                return;
            }

            if (canUndo)
                this.UndoHistory.Start("Add tracker effect");
            IList<Point> list = new List<Point>();
            if (!onlyOneResult)
            {
                // One frame in normalized units. With Duration 101 this is 0.01.
                double Pos_Diff = 0;
                if (OwnerTimeline.Duration > 1)
                    Pos_Diff = 1.0 / (OwnerTimeline.Duration - 1);

                IKeyframe keyframe = keyframeList.Head;
                double pos = keyframe.Pos;

                double nextPos = -1;
                Point point = default(Point);
                point.X = pos;

                int count = 0;
                // With keyframes at 0.00, 0.01, 0.02, 0.10 and 0.11, the runs are (0.00, 0.02) and
                // (0.10, 0.11). Spacing that differs from one frame by more than the tolerance
                // splits a run, whether it is larger or smaller.
                while (keyframe != null)
                {
                    pos = keyframe.Pos;
                    TLRect rect = keyframe.Value.ToRect();

                    keyframe = keyframe.Next;
                    if (keyframe != null)
                    {
                        nextPos = keyframe.Pos;
                        // A gap larger than one frame, allowing 0.0001 tolerance, closes the
                        // current run at pos and starts the next at nextPos. Runs are stored as Point
                        // pairs, with X as the start and Y as the end.
                        if (Math.Abs(nextPos - pos - Pos_Diff) > 0.0001)
                        {
                            point.Y = pos;
                            list.Add(point);
                            point = default(Point);
                            point.X = nextPos;
                        }
                    }
                    else
                    {
                        point.Y = pos;
                        list.Add(point);
                    }
                    count++;
                }
            }
            else
            {
                // Single-result mode makes one run from head to tail, ignoring any gaps.
                Point point = default(Point);
                if (keyframeList.Head != null && keyframeList.Tail != null)
                {
                    point.X = keyframeList.Head.Pos;
                    point.Y = keyframeList.Tail.Pos;
                    list.Add(point);
                }
            }

            var assetId = LibraryHelper.GetEffectAssetId(EffectGuids.MotionTracking, -1);
            foreach (Point current in list)
            {
                // Maps the run back to frames using Duration, truncating. With Duration 101, the
                // run (0.10, 0.11) gives start 10 and length 1 + 1 = 2. The length is capped at
                // Duration.
                long trackerOriginalStart = (long)(current.X * OwnerTimeline.Duration);
                long trackerOriginalDuration = (long)((current.Y - current.X) * OwnerTimeline.Duration) + 1;
                if (trackerOriginalDuration > OwnerTimeline.Duration)
                    trackerOriginalDuration = OwnerTimeline.Duration;
                if (assetId != null)
                {
                    double durationUnit = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;

                    var effectAsset = assetId.EffectAsset;
                    EffectItem effectItem = new EffectItem(assetId, effectAsset.NeeGuid, trackerOriginalStart, trackerOriginalDuration, durationUnit);
                    // Stores the normalized run bounds on the item alongside its frame range.
                    effectItem.SetTrackerDataPos(current.X, current.Y);
                    this.InsertItem(effectItem, TrackOperateMode.Add);

                    // A thumbnail is made only in HD tracking, and only when a keyframe exists at
                    // the run's start.
                    IKeyframe keyframe = keyframeList.Find(current.X);
                    //Create the preview thumbnails
                    if (keyframe != null && EditingSolution.TrackingMethod == TrackingMethod.HD)
                    {
                        string sourcePath = EditingSolution.TrackerOption.video.path;
                        uint thumbWidthOutput = EditingSolution.TrackerOption.timeline.width;
                        uint thumbHeightOutput = EditingSolution.TrackerOption.timeline.height;

                        TLRect trackerRect = keyframe.Value.ToRect();
                        TLRect2 rect = new TLRect2();
                        // The normalized box is scaled to the thumbnail size: x = 0.25 at width
                        // 160 gives 40. It is then clipped to the left and top edges and trimmed
                        // at the right and bottom edges.
                        rect.x = (int)(thumbWidthOutput * trackerRect.x);
                        rect.y = (int)(thumbHeightOutput * trackerRect.y);
                        rect.width = (int)(trackerRect.width * thumbWidthOutput);
                        rect.height = (int)(trackerRect.height * thumbHeightOutput);

                        if (rect.x < 0)
                        {
                            rect.x = 0;
                        }
                        if (rect.y < 0)
                        {
                            rect.y = 0;
                        }

                        if (rect.x + rect.width > thumbWidthOutput)
                        {
                            rect.width = (int)(thumbWidthOutput - rect.x);
                        }
                        if (rect.y + rect.height > thumbHeightOutput)
                        {
                            rect.height = (int)(thumbHeightOutput - rect.y);
                        }

                        effectItem.LoadThumbnail(sourcePath, thumbWidthOutput, thumbHeightOutput, rect);
                    }
                }
            }
            if (canUndo)
                this.UndoHistory.Commit();
        }

        /// <summary>
        /// Only acts when there is no tracker yet. It creates one, then narrows its span to
        /// startTime to endTime, converted from frames. It adds one item of endTime - startTime
        /// frames and, if none exist, a mosaic and a blur over the same span. Unlike
        /// AddHiddenEffects, it publishes no change event.
        /// </summary>
        public void AddFixedAreaItem(long startTime, long endTime)
        {
            if (this._neMotionTrackerEffect == null)
            {
                this.AddTrackerEffects(DefaultRect, 5, true, DefaultShape);
                ulong start = (ulong)RefTime.FrameCountToDuration(startTime, FrameRate);
                ulong end = (ulong)RefTime.FrameCountToDuration(endTime, FrameRate);
                TLTimeSpan timeSpan = new TLTimeSpan();
                timeSpan.start = start;
                timeSpan.end = end;
                if (this._neMotionTrackerEffect != null)
                    this._neMotionTrackerEffect.TimeSpan = timeSpan;
                var assetId = LibraryHelper.GetEffectAssetId(EffectGuids.MotionTracking, -1);
                long duration = endTime - startTime;
                double durationUnit = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                var effectAsset = assetId.EffectAsset;
                EffectItem item = new EffectItem(assetId, effectAsset.NeeGuid, startTime, duration, durationUnit);
                this.InsertItem(item, TrackOperateMode.Add);
                if (this.HiddenEffects.Count == 0)
                {
                    this.AttachedEffectList.AddEffect(this.AddHiddenNeEffect(EffectGuids.Mosaic, start, end));
                    this.AttachedEffectList.AddEffect(this.AddHiddenNeEffect(EffectGuids.Blur, start, end));
                }
            }
        }

        /// <summary>
        /// Applies the same span, converted from frames, to the tracker and to every hidden
        /// effect's engine effect. Then it notifies the parent timeline. The track's items are not
        /// resized here.
        /// </summary>
        public void ChangeFixedAreaDuration(long startTime, long endTime)
        {
            ulong start = (ulong)RefTime.FrameCountToDuration(startTime, FrameRate);
            ulong end = (ulong)RefTime.FrameCountToDuration(endTime, FrameRate);
            TLTimeSpan timeSpan = new TLTimeSpan();
            timeSpan.start = start;
            timeSpan.end = end;
            if (this._neMotionTrackerEffect != null)
                this._neMotionTrackerEffect.TimeSpan = timeSpan;
            foreach (EffectItem current in this.HiddenEffects)
            {
                ITimelineEffect neEffectCom = current.NeEffectCom;
                if (neEffectCom != null)
                {
                    neEffectCom.TimeSpan = timeSpan;
                }
            }
            this.FindParent<Timeline>().NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
        }
    }
}
