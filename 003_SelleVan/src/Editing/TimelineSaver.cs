/*
 * Turns a live timeline into its serialization objects. Save walks each track, and SaveTrack picks
 * the serialized track type and saves its items. SaveItem maps each item kind onto its serialized
 * counterpart, then copies the fields that every kind shares. Every saved source item is recorded
 * in a map from live item to serialized item. Once all tracks are done, Save uses that map to
 * store each link as the partner's serialized Id. The map is cleared at the start of each Save, so
 * every save starts from an empty map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Xml.Serialization;

using SelleVan.Editing.Serialization;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using SelleVan.Editing.Extensions;
using SelleVan.AssetsManager;

using AudioTrack = SelleVan.Editing.AudioTrack;
using ThreadState = System.Threading.ThreadState;
using VideoTrack = SelleVan.Editing.VideoTrack;
using System.CodeDom;

namespace SelleVan.Editing
{
    /// <summary>
    /// The serializer to serialize the timeline
    /// </summary>
    public class TimelineSaver
    {
        /// <summary>
        /// Live source item mapped to its serialized form. SaveItem fills it and Save's link pass
        /// reads it; effects and fades saved through SaveItem are entered too when they are source
        /// items.
        /// </summary>
        private readonly Dictionary<SourceItem, Serialization.SourceItem> _sources = new Dictionary<SourceItem, Serialization.SourceItem>();

        public TimelineSaver()
                {
            
        }

        /// <summary>
        /// Writes a timeline into its project-file form: each track with its clips, the clips'
        /// media (by path), effects (by engine id), fades and transitions, markers and links.
        /// </summary>
        public Serialization.Timeline Save(Timeline timeline)
        {
            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }
            _sources.Clear();
            Serialization.Timeline result = new Serialization.Timeline();
            List<Serialization.Track> tracks = new List<Serialization.Track>();
            foreach (Track track in timeline.Tracks)
            {
                tracks.Add(SaveTrack(track));
            }
            result.Tracks = tracks.ToArray();
            // Links are resolved only after every track is saved, because an item's partner may
            // sit in a later track. When the partner was not saved, LinkedItem is not written.
            foreach (KeyValuePair<SourceItem, Serialization.SourceItem> pair in _sources)
            {
                Serialization.SourceItem linked;
                if (pair.Key.LinkedItem != null && _sources.TryGetValue(pair.Key.LinkedItem, out linked))
                {
                    pair.Value.LinkedItem = linked.Id;
                }
            }
            return result;
        }

        private Serialization.Track SaveTrack(Track track)
        {
            Serialization.Track result;
            // A video track carries its audio track, which is saved recursively as a nested
            // AudioTrack. Any track that is neither video nor audio is written as an EffectTrack.
            VideoTrack videoTrack = track as VideoTrack;
            if (videoTrack != null)
            {
                Serialization.VideoTrack video = new Serialization.VideoTrack();
                video.AudioTrack = (Serialization.AudioTrack)SaveTrack(videoTrack.AudioTrack);
                result = video;
            }
            else if (track is AudioTrack)
            {
                result = new Serialization.AudioTrack();
            }
            else
            {
                result = new Serialization.EffectTrack();
            }
            result.Name = track.Name;
            result.IsVisible = track.IsVisible;
            result.IsItemsLocked = track.IsItemsLocked;
            List<Serialization.VisualItem> items = new List<Serialization.VisualItem>();
            foreach (VisualItem item in track.Items)
            {
                Serialization.VisualItem saved = SaveItem(item);
                // Items of kinds that SaveItem doesn't handle come back null and are left out of
                // the track.
                if (saved != null)
                {
                    items.Add(saved);
                }
            }
            result.Items = items.ToArray();
            return result;
        }

        internal Serialization.VisualItem SaveItem(VisualItem item)
        {
            Serialization.VisualItem result;
            // Kinds are tested in this order and the first match decides the saved shape; an item
            // matching none returns null.
            if (item is CompositeItem)
            {
                Serialization.CompositeItem composite = new Serialization.CompositeItem();
                List<Serialization.VisualItem[]> layers = new List<Serialization.VisualItem[]>();
                // Each composite layer becomes an array of saved nested items, keeping the order
                // of both layers and items.
                foreach (IList<VisualItem> layer in ((CompositeItem)item).Layers)
                {
                    List<Serialization.VisualItem> saved = new List<Serialization.VisualItem>();
                    foreach (VisualItem nested in layer)
                    {
                        saved.Add(SaveItem(nested));
                    }
                    layers.Add(saved.ToArray());
                }
                composite.NestedItems = layers.ToArray();
                composite.ZoomRatio = item.ZoomRatio;
                result = composite;
            }
            else if (item is PlaceholderItem)
            {
                PlaceholderItem placeholder = (PlaceholderItem)item;
                Serialization.PlaceholderItem saved = new Serialization.PlaceholderItem();
                saved.FullPath = MediaPath(item);
                saved.AssetIndex = placeholder.AssetIndex;
                saved.ZoomRatio = item.ZoomRatio;
                if (placeholder.ProxyItem != null)
                {
                    // The proxy item is saved recursively as a full item of its own kind.
                    saved.ProxyItem = SaveItem(placeholder.ProxyItem);
                }
                result = saved;
            }
            else if (item is ImageItem)
            {
                result = new Serialization.ImageItem { FullPath = MediaPath(item) };
            }
            else if (item is VideoItem)
            {
                result = new Serialization.VideoItem { FullPath = MediaPath(item), ZoomRatio = item.ZoomRatio };
            }
            else if (item is AudioItem)
            {
                Serialization.AudioItem audio = new Serialization.AudioItem { FullPath = MediaPath(item), ZoomRatio = item.ZoomRatio };
                List<Serialization.BeatMarker> beats = new List<Serialization.BeatMarker>();
                // Beat markers keep only their positions.
                foreach (Marker marker in ((AudioItem)item).BeatMarkerManager.ReadOnlyMarkers)
                {
                    beats.Add(new Serialization.BeatMarker { Position = marker.Position });
                }
                audio.BeatMarkers = beats.ToArray();
                result = audio;
            }
            else if (item is TextItem)
            {
                TextItem text = (TextItem)item;
                Serialization.TextItem saved = new Serialization.TextItem();
                saved.Guid = text.NeeGuid;
                saved.CustomName = text.CustomName;
                if (text.TextEffectProperty != null)
                {
                    saved.TextProperty = new EffectProperty();
                    text.TextEffectProperty.Serialize(saved.TextProperty);
                }
                result = saved;
            }
            else if (item is TransitionItem)
            {
                TransitionItem transition = (TransitionItem)item;
                Serialization.TransitionItem saved = new Serialization.TransitionItem();
                saved.Guid = transition.NeeGuid;
                saved.Type = EffectMediaType(item);
                // SubId is -1 and Type falls back to MediaTypes.None when the transition has no
                // effect asset.
                saved.SubId = item.EffectAsset != null ? item.EffectAsset.SubId : -1;
                saved.TransitionType = transition.TransitionType;
                saved.Alignment = transition.Alignment;
                result = saved;
            }
            else if (item is EffectItem)
            {
                result = SaveEffect((EffectItem)item);
            }
            else
            {
                return null;
            }

            // Fields common to every kind are copied after the branch. ClipMarkers stays unset
            // when the item has no markers.
            result.Name = item.Name;
            result.StartTime = item.StartTime;
            result.Duration = item.Duration;
            result.LeftOffset = item.LeftOffset;
            result.RightOffset = item.RightOffset;
            result.GroupType = item.GroupType;
            result.GroupID = item.GroupID;
            if (item.ClipMarkers.Count > 0)
            {
                List<Serialization.ClipMarker> markers = new List<Serialization.ClipMarker>();
                foreach (Marker marker in item.ClipMarkers)
                {
                    markers.Add(new Serialization.ClipMarker { MarkerType = marker.MarkerType, Position = marker.Position });
                }
                result.ClipMarkers = markers.ToArray();
            }

            SourceItem source = item as SourceItem;
            Serialization.SourceItem savedSource = result as Serialization.SourceItem;
            if (source != null && savedSource != null)
            {
                // Registering the pair here is what lets Save resolve links later; saving the same
                // live item again replaces the earlier entry.
                _sources[source] = savedSource;
                savedSource.StreamIndex = source.StreamIndex;
                savedSource.Label2 = source.Label;
                savedSource.AspectRatio = source.AspectRatio;
                // CheckSum is null when no media asset is attached.
                savedSource.CheckSum = source.MediaAsset != null ? source.MediaAsset.CheckSum : null;
                savedSource.BasicEffects = SaveEffects(source.BasicEffects);
                savedSource.CustomEffects = SaveEffects(source.CustomEffects);
                // Fades are saved through SaveItem's transition branch, so they also receive the
                // common fields.
                if (source.FadeInTransition != null)
                {
                    savedSource.FadeInTransition = (Serialization.TransitionItem)SaveItem(source.FadeInTransition);
                }
                if (source.FadeOutTransition != null)
                {
                    savedSource.FadeOutTransition = (Serialization.TransitionItem)SaveItem(source.FadeOutTransition);
                }
            }
            return result;
        }

        private Serialization.EffectItem[] SaveEffects(IEnumerable<EffectItem> effects)
        {
            List<Serialization.EffectItem> result = new List<Serialization.EffectItem>();
            foreach (EffectItem effect in effects)
            {
                result.Add((Serialization.EffectItem)SaveItem(effect));
            }
            return result.ToArray();
        }

        private static Serialization.EffectItem SaveEffect(EffectItem effect)
        {
            Serialization.EffectItem saved = new Serialization.EffectItem();
            saved.Guid = effect.NeeGuid;
            saved.Type = EffectMediaType(effect);
            saved.SubId = effect.EffectAsset != null ? effect.EffectAsset.SubId : -1;
            saved.Priority = effect.Priority;
            saved.EffectType = effect.EffectType;
            saved.IsApplyToAll = effect.IsApplyToAll;
            saved.IsKeyFrameEnable = effect.IsKeyFrameEnable;
            saved.CustomName = effect.CustomName;
            saved.IsVisible = effect.IsVisible;
            saved.ZoomRatio = effect.ZoomRatio;
            if (effect.EffectProperty != null)
            {
                saved.EffectProperty = new EffectProperty();
                effect.EffectProperty.Serialize(saved.EffectProperty);
                // InterpolateMethod is copied out of the serialized property, so it also appears
                // at the effect level.
                saved.InterpolateMethod = saved.EffectProperty.InterpolateMethod;
            }
            return saved;
        }

        private static string MediaPath(VisualItem item)
        {
            SourceItem source = item as SourceItem;
            // Full name of the source's media asset, or null for non-source items and for items
            // without an asset.
            return source != null && source.MediaAsset != null ? source.MediaAsset.FullName : null;
        }

        private static MediaTypes EffectMediaType(VisualItem item)
        {
            return item.EffectAsset != null ? (MediaTypes)item.EffectAsset.Type : MediaTypes.None;
        }
    }
}
