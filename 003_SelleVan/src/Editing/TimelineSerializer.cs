/*
 * Rebuilds a live timeline from its serialization objects. Load clears the timeline, creates each
 * track and fills it through LoadItem, which recurses into composite layers, placeholder proxies,
 * effects and fades. Load then resolves saved link Ids to live items. LoadItem reads the frame
 * rate and the media library from the timeline that Load stores, so Load must run before any
 * direct LoadItem call. Two maps carry state across one load: saved Id to live source item, and
 * live item to its partner's saved Id.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Xml.Serialization;

using SelleVan.Editing.Serialization;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
    /// <summary>
    /// The class for timeline serializer
    /// </summary>
    internal class TimelineSerializer
    {
        public TimelineSerializer()
                {
            
        }

        /// <summary>
        /// Saved Id mapped to the loaded source item; when an Id repeats, the item loaded last with
        /// it is kept.
        /// </summary>
        private readonly Dictionary<int, SourceItem> _sources = new Dictionary<int, SourceItem>();
        /// <summary>
        /// Items whose saved LinkedItem is non-zero, mapped to the partner's Id; 0 means no link.
        /// </summary>
        private readonly Dictionary<SourceItem, int> _links = new Dictionary<SourceItem, int>();
        private Timeline _timeline;

        /// <summary>
        /// Rebuilds the timeline's tracks and clips from its project-file form. Media come from the
        /// timeline's library by path, effects from the effect library by engine id (an effect the
        /// library lacks becomes a hidden effect of that id). A clip whose media can't be found
        /// is left out. Nothing is recorded for undo.
        /// </summary>
        public void Load(Timeline timeline, Serialization.Timeline data)
        {
            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }
            _timeline = timeline;
            _sources.Clear();
            _links.Clear();
            // The tracks are cleared before the data is checked, so null data or a null track
            // array leaves an empty timeline.
            timeline.Tracks.Clear();
            if (data == null || data.Tracks == null)
            {
                return;
            }
            foreach (Serialization.Track track in data.Tracks)
            {
                // Each track is added to the timeline before its items are loaded. A video track's
                // nested audio track is then filled from the nested saved audio data.
                Track loaded = LoadTrack(track);
                if (loaded != null)
                {
                    timeline.Tracks.Add(loaded);
                    FillTrack(loaded, track);
                    Serialization.VideoTrack video = track as Serialization.VideoTrack;
                    if (video != null && video.AudioTrack != null)
                    {
                        FillTrack(((VideoTrack)loaded).AudioTrack, video.AudioTrack);
                    }
                }
            }
            // Links are set only after all tracks are loaded, since a partner may come from a
            // later track. An Id with no loaded item leaves that link unset.
            foreach (KeyValuePair<SourceItem, int> link in _links)
            {
                SourceItem linked;
                if (_sources.TryGetValue(link.Value, out linked))
                {
                    link.Key.LinkedItem = linked;
                }
            }
        }

        /// <summary>
        /// Any track that is neither video nor audio comes back as an effect track of video-effect
        /// type; only video tracks receive the timeline.
        /// </summary>
        private Track LoadTrack(Serialization.Track track)
        {
            if (track is Serialization.VideoTrack)
            {
                return new VideoTrack(track.Name, _timeline);
            }
            if (track is Serialization.AudioTrack)
            {
                return new AudioTrack(track.Name);
            }
            return new EffectTrack(track.Name, MediaTypes.VideoEffect);
        }

        private void FillTrack(Track track, Serialization.Track data)
        {
            if (data.Items != null)
            {
                foreach (Serialization.VisualItem item in data.Items)
                {
                    VisualItem loaded = LoadItem(item, track);
                    if (loaded != null)
                    {
                        track.Items.Add(loaded);
                    }
                }
            }
            // Visibility and lock are applied after the items are added.
            track.IsVisible = data.IsVisible;
            track.IsItemsLocked = data.IsItemsLocked;
        }

        internal VisualItem LoadItem(Serialization.VisualItem data, DataNode parent)
        {
            double frameRate = _timeline.FrameRate;
            VisualItem item;
            AssetId assetID = null;
            // Kinds that carry no stored zoom ratio (images, text, transitions) keep this default
            // of 1.0.
            double zoomRatio = 1.0;
            if (data is Serialization.CompositeItem)
            {
                Serialization.CompositeItem composite = (Serialization.CompositeItem)data;
                CompositeItem loaded = new CompositeItem(parent, frameRate);
                if (composite.NestedItems != null)
                {
                    for (int layer = 0; layer < composite.NestedItems.Length; layer++)
                    {
                        // A null layer loads as empty, and nested items go into the layer with the
                        // same index.
                        foreach (Serialization.VisualItem nested in composite.NestedItems[layer] ?? new Serialization.VisualItem[0])
                        {
                            VisualItem nestedItem = LoadItem(nested, loaded);
                            if (nestedItem != null)
                            {
                                loaded.Add(layer, nestedItem);
                            }
                        }
                    }
                }
                zoomRatio = composite.ZoomRatio;
                item = loaded;
            }
            else if (data is Serialization.PlaceholderItem)
            {
                Serialization.PlaceholderItem placeholder = (Serialization.PlaceholderItem)data;
                PlaceholderItem loaded = new PlaceholderItem(parent, frameRate);
                // Unlike images and audio/video items, a placeholder whose path can't be resolved
                // is still loaded, with a null asset.
                assetID = MediaAsset(placeholder.FullPath);
                loaded.AssetIndex = placeholder.AssetIndex;
                if (placeholder.ProxyItem != null)
                {
                    loaded.ProxyItem = LoadItem(placeholder.ProxyItem, loaded);
                }
                zoomRatio = placeholder.ZoomRatio;
                item = loaded;
            }
            else if (data is Serialization.ImageItem)
            {
                assetID = MediaAsset(((Serialization.ImageItem)data).FullPath);
                // An image whose media can't be found is dropped, and so is everything it carried,
                // including effects, fades and its link.
                if (assetID == null)
                {
                    return null;
                }
                item = new ImageItem(parent, frameRate);
            }
            else if (data is Serialization.AVFileItem)
            {
                Serialization.AVFileItem file = (Serialization.AVFileItem)data;
                assetID = MediaAsset(file.FullPath);
                if (assetID == null)
                {
                    return null;
                }
                zoomRatio = file.ZoomRatio;
                // Audio data gets an audio item with its beat markers restored; any other
                // AVFileItem becomes a video item.
                if (data is Serialization.AudioItem)
                {
                    AudioItem audio = new AudioItem(parent, frameRate);
                    foreach (Serialization.BeatMarker beat in ((Serialization.AudioItem)data).BeatMarkers ?? new Serialization.BeatMarker[0])
                    {
                        audio.BeatMarkerManager.Add(new Marker((long)beat.Position));
                    }
                    item = audio;
                }
                else
                {
                    item = new VideoItem(parent, frameRate);
                }
            }
            else if (data is Serialization.TextItem)
            {
                Serialization.TextItem text = (Serialization.TextItem)data;
                // Text effect assets are looked up with sub id -1.
                assetID = EffectAsset(text.Guid, -1, text.Name, MediaTypes.Text);
                TextItem loaded = new TextItem(parent, frameRate);
                loaded.NeeGuid = text.Guid;
                item = loaded;
            }
            else if (data is Serialization.TransitionItem)
            {
                Serialization.TransitionItem transition = (Serialization.TransitionItem)data;
                assetID = EffectAsset(transition.Guid, transition.SubId, transition.Name, transition.Type);
                TransitionItem loaded = new TransitionItem(parent, frameRate);
                item = loaded;
            }
            else if (data is Serialization.EffectItem)
            {
                Serialization.EffectItem effect = (Serialization.EffectItem)data;
                assetID = EffectAsset(effect.Guid, effect.SubId, effect.Name, effect.Type);
                // Custom effects are built as a plain EffectItem. Every other effect type goes
                // through BasicEffectItem's constructor with the saved asset, id, times, name and
                // type.
                EffectItem loaded = effect.EffectType == EffectType.Custom
                    ? new EffectItem(parent, frameRate)
                    : new BasicEffectItem(assetID, effect.Guid, effect.StartTime, effect.Duration, frameRate, effect.Name, effect.EffectType);
                loaded.Parent = parent;
                loaded.NeeGuid = effect.Guid;
                loaded.EffectType = effect.EffectType;
                zoomRatio = effect.ZoomRatio;
                item = loaded;
            }
            else
            {
                return null;
            }

            // RestoreState applies the asset and the common fields to every kind; the
            // kind-specific fields below are set after it.
            item.RestoreState(assetID, data.Name, data.StartTime, data.Duration, data.LeftOffset, data.RightOffset, zoomRatio, data.GroupType, data.GroupID);
            if (data.ClipMarkers != null)
            {
                foreach (Serialization.ClipMarker marker in data.ClipMarkers)
                {
                    item.ClipMarkers.Add(new Marker((long)marker.Position, marker.MarkerType));
                }
            }

            Serialization.TransitionItem transitionData = data as Serialization.TransitionItem;
            if (transitionData != null)
            {
                ((TransitionItem)item).TransitionType = transitionData.TransitionType;
                ((TransitionItem)item).Alignment = transitionData.Alignment;
            }

            Serialization.EffectItem effectData = data as Serialization.EffectItem;
            if (effectData != null)
            {
                EffectItem effect = (EffectItem)item;
                effect.Priority = effectData.Priority;
                effect.IsApplyToAll = effectData.IsApplyToAll;
                effect.CustomName = effectData.CustomName;
                effect.IsVisible = effectData.IsVisible;
                // Saved properties are applied only when the effect was built with a property
                // object to receive them.
                if (effectData.EffectProperty != null && effect.EffectProperty != null)
                {
                    effect.EffectProperty.Deserialize(effectData.EffectProperty);
                }
            }

            Serialization.TextItem textData = data as Serialization.TextItem;
            if (textData != null)
            {
                TextItem text = (TextItem)item;
                text.CustomName = textData.CustomName;
                if (textData.TextProperty != null && text.TextEffectProperty != null)
                {
                    text.TextEffectProperty.Deserialize(textData.TextProperty);
                }
            }

            Serialization.SourceItem sourceData = data as Serialization.SourceItem;
            SourceItem source = item as SourceItem;
            if (sourceData != null && source != null)
            {
                // The item is registered before its effects and fades load; they are loaded with
                // the item as their parent.
                _sources[sourceData.Id] = source;
                if (sourceData.LinkedItem != 0)
                {
                    _links[source] = sourceData.LinkedItem;
                }
                source.StreamIndex = sourceData.StreamIndex;
                source.Label = sourceData.Label2;
                source.AspectRatio = sourceData.AspectRatio;
                // Null effect arrays load as none, and each loaded effect goes into the matching
                // list.
                foreach (Serialization.EffectItem basic in sourceData.BasicEffects ?? new Serialization.EffectItem[0])
                {
                    EffectItem effect = (EffectItem)LoadItem(basic, source);
                    if (effect != null)
                    {
                        source.BasicEffects.Add(effect);
                    }
                }
                foreach (Serialization.EffectItem custom in sourceData.CustomEffects ?? new Serialization.EffectItem[0])
                {
                    EffectItem effect = (EffectItem)LoadItem(custom, source);
                    if (effect != null)
                    {
                        source.CustomEffects.Add(effect);
                    }
                }
                if (sourceData.FadeInTransition != null)
                {
                    source.FadeInTransition = (TransitionItem)LoadItem(sourceData.FadeInTransition, source);
                }
                if (sourceData.FadeOutTransition != null)
                {
                    source.FadeOutTransition = (TransitionItem)LoadItem(sourceData.FadeOutTransition, source);
                }
            }
            return item;
        }

        private AssetId MediaAsset(string fullPath)
        {
            // A null or empty path, or a timeline without a library, gives no asset.
            if (string.IsNullOrEmpty(fullPath))
            {
                return null;
            }
            ILibrary library = _timeline.MyLibrary;
            return library != null ? library.GetMediaAsset(fullPath) : null;
        }

        private static AssetId EffectAsset(Guid guid, int subId, string name, MediaTypes type)
        {
            // Looks the effect up by id and sub id. When the library has none, a new asset is
            // created from the saved name, with the media type cast to AssetType.
            return LibraryHelper.GetEffectAssetId(guid, subId) ?? LibraryHelper.CreateEffectAsset(name, (AssetType)type, guid);
        }
    }
}

