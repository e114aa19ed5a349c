/*
 * Turns assets dragged onto the timeline into preview rectangles or into real timeline items. Both
 * drag paths read a DragAssets object from the drag data, replace each slide show by its slides,
 * and lay the results end to end from zero. GetDraggingItemFromDataObject converts frame offsets
 * and lengths to pixel widths with the timeline's zoom ratio. GetVisualItemFromDataObject builds
 * VisualItems through CreateVisualItemFromAssetID and chains their StartTime by Duration. Lengths
 * come from the media asset's marks or duration, or from configured defaults for text, transitions
 * and effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SelleVan;
using SelleVan.Assets.Interface;
using SelleVan.Editing;
using Common = SelleVan.Common;
using AssetsManager = SelleVan.AssetsManager;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Preview of one dragged asset. StartOffset and Duration are pixel widths at the zoom in
    /// effect when it was built, not frame counts.
    /// </summary>
    public sealed class DraggingItem
    {
        public double StartOffset { get; set; }

        public double Duration { get; set; }

        public string Text { get; set; }

        public AssetType Type { get; set; }

        public bool HasInnerAudio { get; set; }

        public AudioFadeType Fadetype { get; set; }

        public Guid EffectGuid
        {
            get;
            set;
        }
    }

    public static class TimelineHelper
    {
        /// <summary>
        /// AssetType values are combined with |, so these masks group flags. The IsVideoContent and
        /// IsAudioContent tests are true when the item's type shares any bit with the mask.
        /// </summary>
        private const AssetType VideoTypes = AssetType.Video | AssetType.Image | AssetType.ColorBoard | AssetType.Text | AssetType.HeadPortrait | AssetType.MultiImage | AssetType.CompositEffect | AssetType.MovieCompilationEffect;

        private const AssetType AudioTypes = AssetType.AudioFile | AssetType.MusicBackground | AssetType.TextAudio;

        private const AssetType EffectTypes = AssetType.EffectVideo | AssetType.EffectAudio | AssetType.VideoTransition | AssetType.AudioTransition;

        public static bool IsVideoContent(VisualItem item)
        {
            return (item.AssetType & VideoTypes) != 0;
        }

        public static bool IsAudioContent(VisualItem item)
        {
            return (item.AssetType & AudioTypes) != 0 ;
        }

        public static List<DraggingItem> GetDraggingItemFromDataObject(IDataObject data, bool onlyOne)
        {
            var retList = new List<DraggingItem>();

            double startOffset = 0;

            // Without a DragAssets object the result is an empty list.
            if (data.GetDataPresent(typeof(DragAssets)))
            {
                var da = data.GetData(typeof(DragAssets)) as DragAssets;
                if (da != null)
                {
                    var list = new List<AssetId>();
                    foreach (var assetId in da.Assets)
                    {
                        var ma = assetId.MediaAsset;
                        if (ma != null && ma.IsSlideShow)
                        {
                            // A slide show is replaced by its slides, so each slide gets its own
                            // preview.
                            list.AddRange(ma.SlidesList);
                        }
                        else
                        {
                            list.Add(assetId);
                        }

                        // onlyOne stops after the first dragged asset, yet a slide show taken as
                        // that asset still adds all its slides.
                        if (onlyOne)
                        {
                            break;
                        }
                    }

                    var rate = EditingView.EditingViewSolution.Current.Setting.FrameRate.DoubleValue;

                    // The current movie is cast to Timeline to reach its ZoomRatio.
                    double zoomRatio = (EditingView.EditingViewSolution.Current.Movie as SelleVan.Editing.Timeline).ZoomRatio;

                    // These carry each asset's results from the switch to the object creation;
                    // duration and HasInnerAudio are reset after each added item.
                    DraggingItem dragItem = null;
                    DateTime time = DateTime.Now;
                    double duration = 0;
                    var HasInnerAudio = false;
                    Guid effectGuid = Guid.Empty;
                    AssetType assetType = AssetType.Image;
                    AudioFadeType fadeType = AudioFadeType.AudioFadeTypeNone;
                    foreach (var assetId in list)
                    {
                        var ea = assetId.EffectAsset;
                        var ma = assetId.MediaAsset;
                        // Uses the media asset's name, or the effect asset's name when there is no
                        // media asset.
                        var text = ma != null ? ma.Name : ea.Name;

                        assetType = assetId.Type;
                        switch (assetId.Type)
                        {
                            case AssetType.Text:
                                // Configured defaults are scaled by 10,000,000 before conversion.
                                // This puts them in the same unit as the MarkIn, MarkOut and
                                // Duration values passed to DurationToFrameCount below.
                                duration = Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.TextDuration * 10000000, rate);
                                break;
                            case AssetType.VideoTransition:
                                duration = Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.VideoTransitionDuration * 10000000, rate);
                                break;
                            case AssetType.AudioTransition:
                                duration = Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.AudioTransitionDuration * 10000000, rate);
                                fadeType = assetId.EffectAsset.AudioFadeType;
                                break;
                            case AssetType.EffectVideo:
                            case AssetType.EffectAudio:
                                duration = Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.EffectDuration * 10000000, rate);
                                effectGuid = ea.NeeGuid;
                                break;
                            case AssetType.Video:
                            case AssetType.AudioFile:
                            case AssetType.MusicBackground:
                                // Only the trimmed span between MarkIn and MarkOut counts.
                                duration = Common.RefTime.DurationToFrameCount(ma.MarkOut - ma.MarkIn, rate);
                                HasInnerAudio = ma.HasAudioStream;
                                if (assetId.Type == AssetType.MusicBackground)
                                {
                                    // Background music is previewed as an ordinary audio file.
                                    assetType = AssetType.AudioFile;
                                }
                                break;
                            case AssetType.Image:
                            case AssetType.ColorBoard:
                                duration = Common.RefTime.DurationToFrameCount(ma.Duration, rate);
                                if (assetId.Type == AssetType.ColorBoard)
                                {
                                    // Colour boards are previewed as images.
                                    assetType = AssetType.Image;
                                }
                                break;
                        }

                        // Types without a case leave duration at 0; they are dropped and do not
                        // move startOffset forward.
                        if (duration > 0)
                        {
                            dragItem = new DraggingItem
                            {
                                StartOffset = TimeLineConstant.ConvertTimeToUIWidth(zoomRatio, (long)startOffset),
                                Duration = TimeLineConstant.ConvertTimeToUIWidth(zoomRatio, (long)duration),
                                Type = assetType,
                                Text = text,
                                HasInnerAudio = HasInnerAudio,
                                Fadetype = fadeType,
                                EffectGuid = effectGuid
                            };
                            // Items sit back to back: after a 30-frame and a 90-frame item, the
                            // next starts at frame 120, before conversion to pixels.
                            startOffset += duration;
                            duration = 0;
                            HasInnerAudio = false;
                            retList.Add(dragItem);
                        }
                    }
                }
            }

            return retList;
        }

        public static List<VisualItem> GetVisualItemFromDataObject(IDataObject data)
        {
            var list = new List<VisualItem>();

            long startTime = 0;

            if (data.GetDataPresent(typeof(DragAssets)))
            {
                var da = data.GetData(typeof(DragAssets)) as DragAssets;
                if (da != null)
                {
                    var lst = new List<AssetId>();
                    foreach (var assetId in da.Assets)
                    {
                        var ma = assetId.MediaAsset;
                        if (ma != null && ma.IsSlideShow)
                        {
                            lst.AddRange(ma.SlidesList);
                        }
                        else
                        {
                            lst.Add(assetId);
                        }
                    }

                    foreach (var item in lst)
                    {
                        var va = CreateVisualItemFromAssetID(item);
                        if (va != null)
                        {
                            list.Add(va);
                            // StartTime is the sum of the earlier Durations, so the items follow
                            // one another from 0.
                            va.StartTime = startTime;
                            startTime += va.Duration;
                        }
                    }
                }

                return list;
            }

            return null;
        }

        public static VisualItem CreateVisualItemFromAssetID(AssetId assetID)
        {
            VisualItem retValue = null;

            if (assetID != null)
            {
                var rate = EditingView.EditingViewSolution.Current.Setting.FrameRate.DoubleValue;

                // Returns null for a null id, for types without a case, and for media types whose
                // MediaAsset is null. Every item starts at time 0 and the caller positions it.
                switch (assetID.Type)
                {
                    case AssetType.Text:
                        {
                            var asset = assetID.EffectAsset;
                            retValue = new TextItem(assetID, asset.NeeGuid, 0, Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.TextDuration * 10000000, rate), rate);
                        }
                        break;
                    case AssetType.VideoTransition:
                        retValue = new TransitionItem(assetID, 0, Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.VideoTransitionDuration * 10000000, rate), rate);
                        break;
                    case AssetType.AudioTransition:
                        retValue = new TransitionItem(assetID, 0, Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.AudioTransitionDuration * 10000000, rate), rate);
                        break;
                    // Video and audio effects are built identically from the effect GUID and the
                    // default effect length.
                    case AssetType.EffectVideo:
                        {
                            var asset = assetID.EffectAsset;
                            retValue = new EffectItem(assetID, asset.NeeGuid, 0, Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.EffectDuration * 10000000, rate), rate);
                        }

                        break;
                    case AssetType.EffectAudio:
                        {
                            var asset = assetID.EffectAsset;
                            retValue = new EffectItem(assetID, asset.NeeGuid, 0, Common.RefTime.DurationToFrameCount(AssetsManager.AssetConfiguration.EffectDuration * 10000000, rate), rate);
                        }

                        break;
                    case AssetType.Video:
                        {
                            var ma = assetID.MediaAsset;
                            if (ma != null)
                            {
                                // Besides start and rate, the constructor gets MarkIn in frames
                                // and the frames left in the video stream after MarkOut, clamped
                                // at 0 when MarkOut lies past the stream end.
                                retValue = new VideoItem(assetID, 0, rate, Common.RefTime.DurationToFrameCount(ma.MarkIn, rate), Math.Max(0, Common.RefTime.DurationToFrameCount(ma.VideoStreamDuration - ma.MarkOut, rate)));
                                ((SourceItem)retValue).Label = ma.Label2;
                            }                           
                        }
                        break;
                    case AssetType.AudioFile:
                    case AssetType.MusicBackground:
                        {
                            var ma = assetID.MediaAsset;
                            if (ma != null)
                            {
                                // Same as video, but measured against the audio stream; background
                                // music becomes a plain AudioItem.
                                retValue = new AudioItem(assetID, 0, rate, Common.RefTime.DurationToFrameCount(ma.MarkIn, rate), Math.Max(0, Common.RefTime.DurationToFrameCount(ma.AudioStreamDuration - ma.MarkOut, rate)));
                                ((SourceItem)retValue).Label = ma.Label2;
                            }                          
                        }
                        break;
                    case AssetType.Image:
                    case AssetType.ColorBoard:
                        {
                            var ma = assetID.MediaAsset;
                            if (ma != null)
                            {
                                // Images and colour boards take the asset Duration as their
                                // length; only images copy Label2 as the label.
                                retValue = new ImageItem(assetID, 0, Common.RefTime.DurationToFrameCount(ma.Duration, rate),rate);
                                if (assetID.Type == AssetType.Image)
                                {
                                    ((SourceItem)retValue).Label = ma.Label2;
                                }
                            }
                        }
                        break;
                    default: break;
                }
            }

            return retValue;
        }

}
}
