/*
 * Represents an item that holds nested VisualItems in numbered layers and appears on the video
 * track as one item. Every item that enters, through Add, the copy constructor or ReplaceItem,
 * gets this composite as its Parent. Items added through AddInternal also take the composite's
 * frame rate, and UpdateFrameRate pushes later rate changes down to them. NestedItems, Layers and
 * the filtered lists build new lists on every read, so editing them never changes the layers. The
 * thumbnail and frames shown are those of the first nested video-track item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// An item made of other items laid out in layers (a scene or a placeholder's content). The
    /// nested items keep times relative to the composite's start and have the composite as parent.
    /// </summary>
    public class CompositeItem : MediaItem, IVideoTrackItem
    {
        /// <summary>
        /// The index is the layer number. AddInternal grows the outer list up to the layer asked
        /// for, so skipped layers exist as empty lists.
        /// </summary>
        private readonly List<List<VisualItem>> _layers = new List<List<VisualItem>>();
        /// <summary>
        /// True for a new composite; changes made through UseAlphaColorSpace are recorded for undo.
        /// </summary>
        private bool _useAlphaColorSpace = true;
        private readonly ObservableCollection<FrameSource> _serialFrames = new ObservableCollection<FrameSource>();

        public CompositeItem(DataNode parent, double frameRate)
        {
            Parent = parent;
            // _frameRate is the base-class field that AddInternal hands to each nested item, so it
            // is set before anything is added.
            _frameRate = frameRate;
            LoadBasicEffects();
        }

        /// <summary>
        /// Copies every nested item (cloned) into the same layer.
        /// </summary>
        protected CompositeItem(CompositeItem item)
            : base(item)
        {
            _useAlphaColorSpace = item._useAlphaColorSpace;
            // Layer numbers are kept, so layer i of the copy holds clones of layer i of the
            // source, in the same order.
            for (int layer = 0; layer < item._layers.Count; layer++)
            {
                foreach (VisualItem nested in item._layers[layer])
                {
                    AddInternal(layer, (VisualItem)nested.Clone());
                }
            }
        }

        public override ItemType ItemType
        {
            get { return ItemType.CompositeItem; }
        }

        public override AssetType AssetType
        {
            get { return AssetType.CompositeObject; }
        }

        internal override AssetType SupportedEffectType
        {
            get { return AssetType.VideoEffect; }
        }

        /// <summary>
        /// Whether the composite is the content of a scene (a placeholder dropped into it is final).
        /// </summary>
        public bool IsSceneContent { get; set; }

        public bool UseAlphaColorSpace
        {
            get { return _useAlphaColorSpace; }
            set
            {
                if (_useAlphaColorSpace != value)
                {
                    // The change is recorded for undo, but no property-change notice is raised.
                    ObjectUndoUnit.SetProperty(this, "UseAlphaColorSpace", _useAlphaColorSpace, value);
                    _useAlphaColorSpace = value;
                }
            }
        }

        /// <summary>
        /// All nested items, layer by layer.
        /// </summary>
        public IList<VisualItem> NestedItems
        {
            // Flattened in layer order, then in insertion order within each layer; for example,
            // layers [A, B] and [C] give A, B, C.
            get { return _layers.SelectMany(l => l).ToList(); }
        }

        /// <summary>
        /// The nested items by layer (layer 0 first).
        /// </summary>
        public IList<IList<VisualItem>> Layers
        {
            // Each inner list is copied too, so callers cannot change the layers through the
            // result.
            get { return _layers.Select(l => (IList<VisualItem>)l.ToList()).ToList(); }
        }

        public IList<VisualItem> PlaceholderItems
        {
            get { return NestedItems.Where(i => i is PlaceholderItem).ToList(); }
        }

        public IList<VisualItem> TextItems
        {
            get { return NestedItems.Where(i => i is TextItem).ToList(); }
        }

        public IList<VisualItem> AudioItems
        {
            get { return NestedItems.Where(i => i is AudioItem).ToList(); }
        }

        public bool IsOnlyOnePlaceholderItem
        {
            // Counts placeholders across all layers, so one placeholder in each of two layers
            // gives false.
            get { return PlaceholderItems.Count == 1; }
        }

        public void Add(int layer, VisualItem item)
        {
            // The layer may lie beyond the current count; the missing layers are created first.
            AddInternal(layer, item);
            NotifyPropertyChanged("NestedItems");
        }

        public bool Remove(VisualItem item)
        {
            // Stops at the first layer that held the item and removes only its first occurrence
            // there. Returns false, with no notice, when no layer held it.
            foreach (List<VisualItem> layer in _layers)
            {
                if (layer.Remove(item))
                {
                    // Only a SourceItem has its link cleared through RemoveLinkedItem; other item
                    // types are just dropped from the layer.
                    if (item is SourceItem)
                    {
                        ((SourceItem)item).RemoveLinkedItem();
                    }
                    NotifyPropertyChanged("NestedItems");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Puts newItem where oldItem was, on the same layer, at the same time and length, taking
        /// oldItem's basic effects (and its custom effects unless basicEffectOnly).
        /// </summary>
        public void ReplaceItem(VisualItem oldItem, VisualItem newItem, bool basicEffectOnly)
        {
            foreach (List<VisualItem> layer in _layers)
            {
                int index = layer.IndexOf(oldItem);
                if (index < 0)
                {
                    continue;
                }
                // The start is copied first, then the length is matched by trimming. For example,
                // an old Duration of 500 and a new one of 800 pass 500 − 800 = −300 to Trim.
                newItem.StartTime = oldItem.StartTime;
                if (newItem.Duration != oldItem.Duration)
                {
                    newItem.Trim(false, oldItem.Duration - newItem.Duration, false);
                }
                // Effects are copied only when both items are SourceItems; otherwise newItem keeps
                // its own effects.
                if (newItem is SourceItem && oldItem is SourceItem)
                {
                    ((SourceItem)newItem).CopyEffectsFrom((SourceItem)oldItem, basicEffectOnly);
                }
                // The new item is put at the same index, so it keeps the old item's layer and
                // place within it. oldItem's Parent is left unchanged, and nothing happens when
                // oldItem is not found.
                newItem.Parent = this;
                layer[index] = newItem;
                NotifyPropertyChanged("NestedItems");
                return;
            }
        }

        /// <summary>
        /// Drops the nested sound and the links the nested pictures had to it.
        /// </summary>
        public void RemoveAudioItemsAndLinks()
        {
            // AudioItems is a fresh list, so calling Remove inside this loop does not disturb the
            // enumeration.
            foreach (VisualItem audio in AudioItems)
            {
                Remove(audio);
            }
            // Links are cleared only after the audio is gone, over a new snapshot of NestedItems.
            foreach (SourceItem nested in NestedItems.OfType<SourceItem>())
            {
                if (nested.LinkedItem is AudioItem)
                {
                    nested.LinkedItem = null;
                }
            }
        }

        /// <summary>
        /// Builds the composite's own basic effects over its current length.
        /// </summary>
        public void BuildBasicEffects()
        {
            // The effects are built first, then their duration is set to match the item.
            LoadBasicEffects();
            UpdateEffectsDuration();
        }

        public override object Clone()
        {
            return new CompositeItem(this);
        }

        protected override void UpdateFrameRate(double newFrameRate)
        {
            base.UpdateFrameRate(newFrameRate);
            // Every nested item takes the composite's new rate, so all of them run at the same
            // rate as the composite.
            foreach (VisualItem item in NestedItems)
            {
                item.FrameRate = newFrameRate;
            }
        }

        public FrameSource FirstFrame
        {
            // The first and the last frame are both the thumbnail of the first nested video-track
            // item, not frames of the composite's own.
            get { return ThumbnailSource; }
        }

        public FrameSource LastFrame
        {
            get { return ThumbnailSource; }
        }

        public ObservableCollection<FrameSource> SerialFrames
        {
            get { return _serialFrames; }
        }

        /// <summary>
        /// The first picture item inside stands for the composite.
        /// </summary>
        public override FrameSource ThumbnailSource
        {
            get
            {
                // Takes the first item in layer order (layer 0 first); the result is null when no
                // nested item is on the video track.
                IVideoTrackItem first = NestedItems.OfType<IVideoTrackItem>().FirstOrDefault();
                return first != null ? first.FirstFrame : null;
            }
        }

        public void LoadFirstFrame(int width, int height)
        {
            // Loads frames for every nested video-track item, not only the one that
            // ThumbnailSource shows.
            foreach (IVideoTrackItem item in NestedItems.OfType<IVideoTrackItem>())
            {
                item.LoadFirstFrame(width, height);
            }
        }

        public void LoadLastFrame(int width, int height)
        {
            foreach (IVideoTrackItem item in NestedItems.OfType<IVideoTrackItem>())
            {
                item.LoadLastFrame(width, height);
            }
        }

        public void LoadSerialFrames(int width, int height, long start, long span, int count)
        {
            // The list is refilled with count entries that are all the current ThumbnailSource.
            // For example, count 5 gives five identical frames, and a count of 0 or less leaves
            // the list empty.
            _serialFrames.Clear();
            for (int i = 0; i < count; i++)
            {
                _serialFrames.Add(ThumbnailSource);
            }
        }

        private void AddInternal(int layer, VisualItem item)
        {
            // Creates every missing layer up to the one asked for; for example, adding to layer 2
            // of an empty composite makes layers 0, 1 and 2.
            while (_layers.Count <= layer)
            {
                _layers.Add(new List<VisualItem>());
            }
            item.Parent = this;
            // The nested item takes the composite's frame rate, whatever rate it had before.
            item.FrameRate = _frameRate;
            _layers[layer].Add(item);
        }
    }
}
