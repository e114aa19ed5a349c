/*
 * Supplies timeline helpers for background images and speed effects. CreateBlackBackgroundImage
 * caches one black background asset id in a static field and builds it the first time it is asked
 * for. ZoomRatioHelper turns a speed effect into a zoom ratio of 1 / speed. Add, Remove and
 * ReplaceSpeedEffect attach or detach the property-change handler and report the new ratio through
 * the updateZoomRatio callback. OnItemZoomRatioChanged then reacts to the duration change: it
 * shifts the following items, drops cross transitions that can no longer span the gap, and applies
 * the speed effect's linked-audio behavior.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;

using SelleVan.Assets;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using System.Linq;
using SelleVan.Editing.UndoRedo;


namespace SelleVan.Editing.Internal
{
    internal class TimelineHelpers
    {
        /// <summary>
        /// Cached result shared by every call, whatever the library or aspect ratio. It stays null
        /// until a fetch yields a non-empty path, so a failed fetch is tried again on the next
        /// call.
        /// </summary>
        private static AssetId s_blackBackgroundAssetID = null;
        internal static AssetId CreateBlackBackgroundImage(ILibrary library, double aspectRatio)
        {
            if (null == s_blackBackgroundAssetID)
            {
                BackgroundImageFetcher fetcher = new BackgroundImageFetcher(aspectRatio);
                // The fetch runs through the asset dispatcher, and fetcher.ImagePath is read only
                // after this call returns.
                AssetHelper.AssetDispathcer.Invoke(delegate
                {
                    AcmeAdapter.OpenAcme(fetcher);
                }
                );

                if (string.IsNullOrEmpty(fetcher.ImagePath) == false)
                {
                    // The image is registered as a hidden asset, and its id is what every later
                    // call returns.
                    s_blackBackgroundAssetID = library.GetHiddenAsset(fetcher.ImagePath);
                }
            }

            return s_blackBackgroundAssetID;
        }
    }

    internal static class ZoomRatioHelper
    {
        /// <summary>
        /// Reads the speed from the effect's first property. Any non-speed effect, a missing
        /// property, or a speed close to 0 gives 1, which keeps the 1 / value computed by callers
        /// finite.
        /// </summary>
        internal static double GetEffectSpeedValue(EffectItem effectItem)
        {
            if (effectItem != null && effectItem.NeeGuid.IsSpeedEffect())
            {
                FXPropertyDouble speed = effectItem.EffectProperty.Properties[0] as FXPropertyDouble;
                if (speed != null && DoubleUtilities.AreClose(speed.Value, 0) == false)
                    return speed.Value;
            }

            return 1;
        }

        /// <summary>
        /// Properly process LinkedAudioBehavior of speed effect.
        /// </summary>
        /// <param name="sourceItem"></param>
        /// <param name="behavior"></param>
        static private void ProcessLinkedAudioBehavior(SourceItem sourceItem, LinkedAudioBehavior behavior)
        {
            // Items with a linked audio item are handled first. A CompositeItem that has a linked
            // item never reaches the composite branches below.
            if (sourceItem != null && sourceItem.LinkedItem != null)
            {
                if (behavior == LinkedAudioBehavior.Mute)
                {
                    (sourceItem.LinkedItem as AudioItem).MuteAudio();
                    sourceItem.RemoveLinkedItem();
                }
                else if (behavior == LinkedAudioBehavior.Remove)
                {
                    // For Remove, the linked audio is taken off its track without ripple, and the
                    // link is dropped even when no parent track is found.
                    Track track = sourceItem.LinkedItem.FindParent<Track>();
                    if (track != null)
                    {
                        track.Remove((VisualItem)sourceItem.LinkedItem, TrackOperateMode.None);
                    }
                    sourceItem.RemoveLinkedItem();
                }
            }
            else if (sourceItem != null && sourceItem is CompositeItem && (sourceItem as CompositeItem).AudioItems != null && (sourceItem as CompositeItem).AudioItems.Count > 0)
            {
                // A composite with its own audio items reacts only to Remove; Mute leaves it
                // unchanged.
                if (behavior == LinkedAudioBehavior.Remove)
                {
                    Track track = (sourceItem as CompositeItem).AudioItems[0].FindParent<Track>();
                    if (track != null)
                    {
                        track.Remove((sourceItem as CompositeItem).AudioItems, TrackOperateMode.None);
                    }

                    (sourceItem as CompositeItem).RemoveAudioItemsAndLinks();
                }

            } 
            
            else if (sourceItem != null && sourceItem is CompositeItem && (sourceItem as CompositeItem).GroupType == ItemGroupType.PiP) // PiP item
            {
                // A PiP group's audio is found by GroupID across every audio track and every video
                // track's audio track.
                if (behavior == LinkedAudioBehavior.Remove || behavior == LinkedAudioBehavior.Mute)
                {
                    Track track = (sourceItem as CompositeItem).FindParent<Track>();
                    if (track != null)
                    {
                        Timeline timeline = track.FindParent<Timeline>();
                        if (timeline != null)
                        {
                            List<Track> list = timeline.Tracks.Where((Track item) =>
                            {
                                return item is AudioTrack || item is VideoTrack;
                            }).ToList<Track>();

                            if (list != null)
                            {
                                foreach (var item in list)
                                {
                                    // On a video track, only its attached audio track is searched
                                    // for grouped items.
                                    var tempParentTrack = item is AudioTrack ? item : (item as VideoTrack).AudioTrack;
                                    if (tempParentTrack != null)
                                    {
                                        List<VisualItem> tempList = tempParentTrack.Items.Where((VisualItem item) =>
                                        {
                                            return item.GroupID == (sourceItem as CompositeItem).GroupID;
                                        }).ToList<VisualItem>();

                                        if (tempList != null && tempList.Count > 0)
                                        {
                                            foreach (var tempItem in tempList)
                                            {
                                                if (behavior == LinkedAudioBehavior.Mute)
                                                {
                                                    (tempItem as AudioItem).MuteAudio();
                                                }

                                                // Every matching item is detached from the PiP
                                                // group, whether it is muted or removed.
                                                tempItem.GroupID = Guid.Empty;
                                                tempItem.GroupType = ItemGroupType.None;
                                            }

                                            // Removal happens after the loop, as one call for all
                                            // matched items of this track.
                                            if (behavior == LinkedAudioBehavior.Remove)
                                            {
                                                tempParentTrack.Remove(tempList, TrackOperateMode.None);
                                            }
                                        }
                                    }
                                }

                                (sourceItem as CompositeItem).GroupType = ItemGroupType.None;
                                (sourceItem as CompositeItem).GroupID = Guid.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for an item's zoom ratio change, driven by its speed effect. Removal types
        /// shift later items by the duration difference. The other change types apply the speed
        /// effect's linked-audio rule and fill mode.
        /// </summary>
        internal static void OnItemZoomRatioChanged(object sender, ZoomRatioChangedEventArgs args)
        {
            if (sender == null || args == null)
                return;

            if (sender is IStretchableItem)
            {
                VisualItem item = sender as VisualItem;

                // Changes that arrive while the item's undo history is undoing or redoing are
                // ignored; only live edits lead to the track adjustments below.
                if (item != null && item.UndoHistory != null && item.UndoHistory.IsInUndoRedo)
                {
                    return;
                }
            }

            if (sender is IStretchableItem) // The case of SceneItem
            {
                SourceItem sourceItem = sender as SourceItem;
                if ((args.Type == ZoomRatioChangedType.RemoveNormally || args.Type == ZoomRatioChangedType.RemoveByReplace))
                {
                    // A missing OldDuration falls back to the current Duration. A missing
                    // NewDuration falls back to the old one, which means no change.
                    long oldDuration = args.OldDuration ?? sourceItem.Duration;
                    long newDuration = args.NewDuration ?? oldDuration;
                    if (oldDuration != newDuration)
                    {
                        if (sourceItem.FindParent<Timeline>().MovieMode == MovieMode.AdvancedMode && args.Type == ZoomRatioChangedType.RemoveNormally)
                        {
                            // In advanced mode, only growth is handled here, and only the part of
                            // it that overlaps the next item is pushed forward.
                            long distanctFromNext = newDuration - oldDuration;
                            if (distanctFromNext > 0)
                            {
                                VideoTrack videoTrack = sourceItem.FindParent<Track>() as VideoTrack;
                                VisualItem nextItem = videoTrack.GetNextItem(sourceItem);
                                if (nextItem != null && nextItem.StartTime < sourceItem.StartTime + sourceItem.Duration)
                                {
                                    // Example: the source starts at 0 with old duration 100 and
                                    // new duration 150, and the next item starts at 120. The
                                    // difference is 50 and the free gap is 20, so items from 120
                                    // on move by 30.
                                    long ocupiedDuration = nextItem.StartTime - (sourceItem.StartTime + oldDuration);
                                    long duration = distanctFromNext - ocupiedDuration;
                                    long startTime = nextItem.StartTime;
                                    TrackHelper.ShiftByZoomRatioChanged(sourceItem, startTime, duration);
                                }
                            }
                        }
                        else
                        {
                            // Shift the rest of items.
                            VideoTrack videoTrack = sourceItem.FindParent<Track>() as VideoTrack;
                            VisualItem nextItem = videoTrack.GetNextItem(sourceItem);
                            if (nextItem != null)
                            {
                                long trackNextItemStartTime = nextItem.StartTime;
                                // The video track and its audio track move by the same amount from
                                // the same start, which keeps them in step.
                                TrackHelper.Shift(videoTrack, trackNextItemStartTime, newDuration - oldDuration);
                                TrackHelper.Shift(videoTrack.AudioTrack, trackNextItemStartTime, newDuration - oldDuration);
                            }
                        }
                        // Transitions are adjusted by the signed duration difference in both
                        // branches above.
                        sourceItem.UpdateSourceItemTransitions(newDuration - oldDuration);
                    }
                }

                else
                {
                    // Only the first speed effect counts; its second property holds the fill mode
                    // and the linked-audio settings.
                    EffectItem speedEffectItem = sourceItem.CustomEffects.FirstOrDefault((EffectItem item) => { return item.NeeGuid.IsSpeedEffect(); });
                    if (speedEffectItem != null)
                    {
                        FXPropertySpeed speedProperty = speedEffectItem.EffectProperty.Properties[1] as FXPropertySpeed;
                        long totalDuration = args.OldDuration ?? sourceItem.Duration;
                        long newDuration = args.NewDuration ?? totalDuration;
                        // The flag is cleared after processing, so a behavior change is applied
                        // once, not again on later ratio events of the Add type.
                        if (args.Type == ZoomRatioChangedType.Modify || speedProperty.IsLinkedAudioBehaviorChanged)
                        {
                            ProcessLinkedAudioBehavior(sourceItem, speedProperty.LinkedAudioBehavior);
                            speedProperty.IsLinkedAudioBehaviorChanged = false;
                        }

                        TrackOperateMode fillMode = speedProperty.FillMode;
                        // Auto-fill-gap turns None into Ripple; an explicit Gap is kept as it is.
                        if (speedProperty.IsAutoFillGap == true && fillMode == TrackOperateMode.None)
                        {
                            fillMode = TrackOperateMode.Ripple;
                        }

                        if (fillMode == TrackOperateMode.Ripple)
                        {
                            // Ripple shifts from the old end by the signed difference. Example:
                            // start 10, old 100, new 50 gives a shift of -50 from 110.
                            long trackNextItemStartTime = sourceItem.StartTime + totalDuration;
                            long duration = newDuration - totalDuration;

                            // Shift items and clear the gap.
                            TrackHelper.ShiftByZoomRatioChanged(sourceItem, trackNextItemStartTime, duration);
                        }
                        else if (fillMode == TrackOperateMode.None || fillMode == TrackOperateMode.Gap)
                        {
                            VideoTrack videoTrack = sourceItem.FindParent<Track>() as VideoTrack;
                            if (videoTrack != null)
                            {
                                SourceItem nextItem = videoTrack.GetNextItem(sourceItem) as SourceItem;
                                // A cross transition needs two touching items. If the source no
                                // longer ends exactly where the next item starts, the next item's
                                // cross fade-in is dropped.
                                if (nextItem != null && nextItem.FadeInTransition != null && nextItem.FadeInTransition.TransitionType == TransitionType.Cross && sourceItem.StartTime + sourceItem.Duration != nextItem.StartTime)
                                {
                                    nextItem.FadeInTransition = null; // CrossTransition have to two items. Can't cross empty area.
                                }
                            }
                        }

                        // Runs for every fill mode once a speed effect exists.
                        sourceItem.UpdateSourceItemTransitions(newDuration - totalDuration);
                    }

                }
            }
        }

        /// <summary>
        /// Registers a newly added effect. For a speed effect, the item's handler is always
        /// attached. The EffectProperty handler and the zoom update happen only when the effect is
        /// visible. Example: speed 2 reports Add with ratio 0.5.
        /// </summary>
        internal static void AddSpeedEffect(EffectItem item, double oldZoomRatio, PropertyChangedEventHandler handler, Action<ZoomRatioChangedType, double> updateZoomRatio)
        {
            if (item.NeeGuid.IsSpeedEffect())
            {
                if (handler != null)
                    ((DataModel)item).PropertyChanged += handler;
                if (item.IsVisible)
                {
                    if (handler != null)
                        item.EffectProperty.PropertyChanged += handler;
                    if (updateZoomRatio != null)
                    {
                        double value = 1 / GetEffectSpeedValue(item);
                        updateZoomRatio(ZoomRatioChangedType.Add, value);
                    }
                }
            }
            else
            {
                // Restore ZoomRatio to its original value if item is not a speed effect item.
                item.ZoomRatio = oldZoomRatio;
            }
        }

        /// <summary>
        /// Mirror of AddSpeedEffect. It detaches the handlers and, for a visible effect with a
        /// callback, resets ZoomRatio to 1 and reports RemoveNormally.
        /// </summary>
        internal static void RemoveSpeedEffect(EffectItem item, PropertyChangedEventHandler handler, Action<ZoomRatioChangedType, double> updateZoomRatio)
        {
            if (item.NeeGuid.IsSpeedEffect())
            {
                if (handler != null)
                    ((DataModel)item).PropertyChanged -= handler;
                if (item.IsVisible)
                {
                    if (handler != null)
                        item.EffectProperty.PropertyChanged -= handler;
                    if (updateZoomRatio != null)
                    {
                        item.ZoomRatio = 1;
                        updateZoomRatio(ZoomRatioChangedType.RemoveNormally, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Works out the change type from whether each of the two items is a speed effect. The
        /// callback fires only when the new item is a visible speed effect, or when a speed effect
        /// is replaced by a non-speed one.
        /// </summary>
        internal static void ReplaceSpeedEffect(EffectItem newItem, EffectItem oldItem, double oldZoomRatio, PropertyChangedEventHandler handler, Action<ZoomRatioChangedType, double> updateZoomRatio)
        {
            double newValue = 1;
            bool updateNew = false;
            bool newIsSpeedEffect = false;
            bool oldIsSpeedEffect = false;
            ZoomRatioChangedType type = ZoomRatioChangedType.Modify;

            if (newItem.NeeGuid.IsSpeedEffect())
            {
                if (handler != null)
                    ((DataModel)newItem).PropertyChanged += handler;
                if (newItem.IsVisible)
                {
                    if (handler != null)
                        newItem.EffectProperty.PropertyChanged += handler;
                    newValue = 1 / GetEffectSpeedValue(newItem);
                    updateNew = true;
                }
                newIsSpeedEffect = true;
            }
            else
            {
                // This is overwritten with 1 below when the old item was a speed effect.
                newItem.ZoomRatio = oldZoomRatio;
            }

            if (oldItem.NeeGuid.IsSpeedEffect())
            {
                if (handler != null)
                    ((DataModel)oldItem).PropertyChanged -= handler;
                if (oldItem.IsVisible)
                {
                    if (handler != null)
                        oldItem.EffectProperty.PropertyChanged -= handler;
                    // An invisible old speed effect keeps its ZoomRatio but still counts as a
                    // speed effect below.
                    oldItem.ZoomRatio = 1;
                }
                oldIsSpeedEffect = true;
            }

            if (!newIsSpeedEffect && oldIsSpeedEffect)
            {
                // newValue is still 1 here, so the non-speed replacement resets the ratio.
                newItem.ZoomRatio = newValue;
                updateNew = true;
                type = ZoomRatioChangedType.RemoveByReplace;
            }
            else if (newIsSpeedEffect && !oldIsSpeedEffect)
            {
                type = ZoomRatioChangedType.Add;
            }
            else if (newIsSpeedEffect && oldIsSpeedEffect && DoubleUtilities.AreClose(newValue, 1))
            {
                type = ZoomRatioChangedType.RemoveByReplace;
            }

            if (updateNew && updateZoomRatio != null)
            {
                updateZoomRatio(type, newValue);
            }
        }
    }
}
