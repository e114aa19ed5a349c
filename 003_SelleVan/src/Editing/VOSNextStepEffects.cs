/*
 * Manages a fixed set of tracker-driven effects on one timeline: blur, mosaic, color, image and
 * saturation. CreateEffects adds each effect on its own new track below a given tracker effect
 * track, spanning from 0 to the tracker video's duration. Each effect starts hidden and is bound
 * to the tracker through the masked-effect interface, then wrapped in an EffectItem kept in
 * AllEffectItems. HideAllEffect hides every item, and RestoreVisibleForAllEffect shows those whose
 * GUID maps to the chosen SegmentEffectType. ClearAll releases the COM effect objects and empties
 * the list, which lets CreateEffects run again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NEEPro;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.MovieOption.Interface;

namespace SelleVan.Editing
{
	public class VOSNextStepEffects
	{
		private Timeline _timeline;
		private ITimelineEffectTrack _vosEffectTrack;
		private SegmentEffectType _segmentEffectType;
		private ObservableCollection<EffectItem> _allEffectItems;

		public VOSNextStepEffects(Timeline timeline)
		{
			_timeline = timeline;
		}

		/// <summary>
		/// Created lazily. After ClearAll nulls the field, the next access starts a new empty
		/// collection.
		/// </summary>
		public ObservableCollection<EffectItem> AllEffectItems
		{
			get
			{
				if (this._allEffectItems == null)
				{
					this._allEffectItems = new ObservableCollection<EffectItem>();
				}
				return this._allEffectItems;
			}
		}

		public SegmentEffectType SegmentEffectType
		{
            get { return _segmentEffectType; }
            set { _segmentEffectType = value; }
		}

        /// <summary>
        /// Returns the first item with that GUID, or null when there is none.
        /// </summary>
        public EffectItem FindEffectItem(Guid effectGUID)
        {
            return AllEffectItems.FirstOrDefault(p => p.NeeGuid == effectGUID);
        }

        public EffectItem FindVisibleEffectItem()
        {
            return AllEffectItems.FirstOrDefault(p => p.IsVisible == true);
        }

        public void HideAllEffect()
        {
            foreach (EffectItem effectItem in AllEffectItems)
            {
                effectItem.IsVisible = false;
            }
        }

        /// <summary>
        /// Only shows items and never hides any. To show a single type, call HideAllEffect first.
        /// With SegmentEffectNone, nothing changes.
        /// </summary>
        public void RestoreVisibleForAllEffect()
        {
            if (_segmentEffectType != SegmentEffectType.SegmentEffectNone)
            {
                foreach (EffectItem effectItem in AllEffectItems)
                {
                    if (SegmentEffectMapper.GetType(effectItem.NeeGuid) == _segmentEffectType)
                    {
                        effectItem.IsVisible = true;
                    }
                }
            }
        }

		/// <summary>
		/// Returns null when there is no timeline or no effect asset for the GUID. The engine track
		/// and effect are created before the asset lookup.
		/// </summary>
		private EffectItem AddEffectItem(IVOSTracker tracker, ITimelineEffectTrack vosEffectTrack, Guid effectGUID, TLTimeSpan span, bool background)
		{
			if (_timeline == null)
			{
				return null;
			}
            // The engine receives the GUID in upper-case hyphenated "D" form, without braces.
            string EffectGuid = effectGUID.ToString("D").ToUpper();
			ITimelineEffectTrack timelineEffectTrack = _timeline.EngineTimeline.AddBelow(vosEffectTrack);
			ITimelineEffect timelineEffect = timelineEffectTrack.AddEffect(span, EffectGuid);
			timelineEffect.Visible = false;
            // Only a masked effect receives the tracker and the background flag; other effects
            // stay unbound.
            IMaskedEffect maskedEffect = timelineEffect.AsMaskedEffect();
			if (maskedEffect != null)
			{
				maskedEffect.SetTracker(tracker);
				maskedEffect.ApplyToBackground = background;
			}

            if (timelineEffect != null)
			{
                var assetId = SelleVan.Assets.Interface.LibraryHelper.GetEffectAssetId(effectGUID, -1);
                if (assetId != null)
                {
                    // Converts the start and end of the span into frame counts at the current
                    // item's frame rate.
                    double frameRate = EditingSolution.Manager.CurrentItem.Setting.FrameRate.DoubleValue;
                    var effectItem = new EffectItem(assetId, assetId.EffectAsset.NeeGuid,
                        RefTime.DurationToFrameCount((long)span.start, frameRate),
                        RefTime.DurationToFrameCount((long)span.end, frameRate),
                        frameRate);
                    effectItem.NeEffectTrack = timelineEffectTrack;
                    effectItem.NeEffectCom = timelineEffect;
                    effectItem.IsVisible = false;
                    timelineEffectTrack.Name = effectItem.Name + "EffectTrack";
                    // The item shares the timeline's undo history.
                    effectItem.UndoHistory = _timeline.UndoHistory;

                    return effectItem;
                }
			}
			return null;
		}


        /// <summary>
        /// Returns false if items already exist, so ClearAll must run before a second call. It also
        /// returns false on an exception, and items added before the exception stay in the list. It
        /// returns true even when some effects produced no item.
        /// </summary>
        public bool CreateEffects(IVOSTracker tracker, ITimelineEffectTrack vosEffectTrack, bool background)
        {
            if (AllEffectItems.Count > 0)
            {
                return false;
            }

            try
            {
                ulong start = 0;
                ulong end = EditingSolution.TrackerOption.video.duration;
                TLTimeSpan span = new TLTimeSpan();
                span.start = start;
                span.end = end;

                // The list is already empty at this point, so this Clear removes nothing.
                AllEffectItems.Clear();

                // AddEffectItem can return null; such results are not added, so the list holds
                // no null entries.
                AddIfNotNull(AddEffectItem(tracker, vosEffectTrack, EffectGuids.VOSBlur, span, background));
                AddIfNotNull(AddEffectItem(tracker, vosEffectTrack, EffectGuids.VOSMosaic, span, background));
                AddIfNotNull(AddEffectItem(tracker, vosEffectTrack, EffectGuids.VOSColor, span, background));
                AddIfNotNull(AddEffectItem(tracker, vosEffectTrack, EffectGuids.VOSImage, span, background));
                AddIfNotNull(AddEffectItem(tracker, vosEffectTrack, EffectGuids.VOSSaturation, span, background));
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        private void AddIfNotNull(EffectItem item)
        {
            if (item != null)
            {
                AllEffectItems.Add(item);
            }
        }

        public void ClearAll()
        {
            foreach (EffectItem item in AllEffectItems)
            {
                if (item.NeEffectCom !=null)
                {
                    // Only runtime-callable wrappers are released; a managed effect object is just
                    // dropped.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(item.NeEffectCom)) System.Runtime.InteropServices.Marshal.ReleaseComObject(item.NeEffectCom);
                    item.NeEffectCom = null;
                }
            }
            AllEffectItems.Clear();
            _allEffectItems = null;
        }
    }
}
