/*
 * Base for timeline items backed by a media asset. It owns two effect lists: basic effects, built
 * once by LoadBasicEffects in a fixed order, and custom effects, which are the list exposed to the
 * undo system through IUndoableList. Public edits record undo units through ObjectUndoUnit and
 * ListUndoUnit, while the IUndoableList members that replay those units change state without
 * recording anything. Every effect and transition is parented to the item, stretched over its
 * whole span by UpdateEffectsDuration and kept on its frame rate by UpdateFrameRate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelleVan.Assets.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// An item that shows or plays a source (video, image, audio, text, composite). It carries
    /// its basic effects (transform, opacity or level), the custom effects the user adds, its fade
    /// transitions and the item it is linked to on the paired track.
    /// </summary>
    public abstract class SourceItem : VisualItem, IUndoableList<EffectItem>
    {
        /// <summary>
        /// Not undoable as a list. It changes only inside LoadBasicEffects and the copy
        /// constructor, and its order is the index that CopyEffectsFrom pairs on.
        /// </summary>
        private readonly ObservableCollection<EffectItem> _basicEffects = new ObservableCollection<EffectItem>();
        private readonly ObservableCollection<EffectItem> _customEffects = new ObservableCollection<EffectItem>();
        /// <summary>
        /// Created on first read. It wraps _customEffects, so it always shows the current list and
        /// passes on its change events.
        /// </summary>
        private ReadOnlyObservableCollection<EffectItem> _readOnlyCustomEffects;
        private TransitionItem _fadeInTransition;
        private TransitionItem _fadeOutTransition;
        private SourceItem _linkedItem;
        private LabelType _label = LabelType.Transparent;
        private int _streamIndex;
        private double _aspectRatio = -1;

        protected SourceItem()
        {
        }

        protected SourceItem(AssetId assetID, long startTime, long duration, double frameRate)
            : base(assetID, startTime, duration, frameRate)
        {
        }

        /// <summary>
        /// Copies the effects (cloned) and the label; the link and the transitions are not copied.
        /// </summary>
        protected SourceItem(SourceItem item)
            : base(item)
        {
            _label = item._label;
            _streamIndex = item._streamIndex;
            _aspectRatio = item._aspectRatio;
            // Each clone gets this item as its Parent, so the copy's effects belong to the copy
            // and not to the item it came from.
            foreach (EffectItem effect in item._basicEffects)
            {
                EffectItem clone = (EffectItem)effect.Clone();
                clone.Parent = this;
                _basicEffects.Add(clone);
            }
            foreach (EffectItem effect in item._customEffects)
            {
                EffectItem clone = (EffectItem)effect.Clone();
                clone.Parent = this;
                _customEffects.Add(clone);
            }
        }

        public override ItemType ItemType
        {
            get { return ItemType.SourceItem; }
        }

        public IMediaAsset MediaAsset
        {
            // Null when the item has no AssetID; ThumbnailSource passes that null on.
            get { return AssetID != null ? AssetID.MediaAsset : null; }
        }

        public override FrameSource ThumbnailSource
        {
            get { return MediaAsset != null ? MediaAsset.ThumbnailSource : null; }
        }

        public int StreamIndex
        {
            get { return _streamIndex; }
            set { _streamIndex = value; }
        }

        /// <summary>
        /// The picture's width over height as the item shows it; -1 when the source's own is used.
        /// </summary>
        public double AspectRatio
        {
            get { return _aspectRatio; }
            set
            {
                // The undo unit is recorded with the old value before the field changes, and only
                // on a real change, so setting the same value adds no undo step.
                if (_aspectRatio != value)
                {
                    ObjectUndoUnit.SetProperty(this, "AspectRatio", _aspectRatio, value);
                    _aspectRatio = value;
                    NotifyPropertyChanged("AspectRatio");
                }
            }
        }

        public LabelType Label
        {
            get { return _label; }
            set
            {
                if (_label != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Label", _label, value);
                    _label = value;
                    NotifyPropertyChanged("Label");
                }
            }
        }

        /// <summary>
        /// The item on the paired track that moves and trims with this one (a video's own audio).
        /// </summary>
        public SourceItem LinkedItem
        {
            get { return _linkedItem; }
            set
            {
                if (_linkedItem != value)
                {
                    // Only this side of the link changes; the other item's LinkedItem is left as
                    // it is. RemoveLinkedItem clears both sides when unlinking.
                    ObjectUndoUnit.SetProperty(this, "LinkedItem", _linkedItem, value);
                    _linkedItem = value;
                    NotifyPropertyChanged("LinkedItem");
                }
            }
        }

        /// <summary>
        /// The linked item when it sits on the same place of the timeline as this one.
        /// </summary>
        public SourceItem BuddyItem
        {
            get
            {
                // Both start and length must match. A linked item at 100 lasting 50, with this one
                // at 100 lasting 50, is the buddy; after trimming either to 40, the result is
                // null.
                if (_linkedItem != null && _linkedItem.StartTime == StartTime && _linkedItem.Duration == Duration)
                {
                    return _linkedItem;
                }
                return null;
            }
        }

        public void RemoveLinkedItem()
        {
            if (_linkedItem != null)
            {
                // The partner's back-link is cleared only if it still points here, so a partner
                // already linked to another item keeps that link. Both changes go through the
                // setters, so both are undoable.
                if (_linkedItem.LinkedItem == this)
                {
                    _linkedItem.LinkedItem = null;
                }
                LinkedItem = null;
            }
        }

        public TransitionItem FadeInTransition
        {
            get { return _fadeInTransition; }
            set
            {
                if (_fadeInTransition != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FadeInTransition", _fadeInTransition, value);
                    _fadeInTransition = value;
                    // The new transition is parented to this item; null just clears the slot.
                    if (value != null)
                    {
                        value.Parent = this;
                    }
                    NotifyPropertyChanged("FadeInTransition");
                }
            }
        }

        public TransitionItem FadeOutTransition
        {
            get { return _fadeOutTransition; }
            set
            {
                if (_fadeOutTransition != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FadeOutTransition", _fadeOutTransition, value);
                    _fadeOutTransition = value;
                    if (value != null)
                    {
                        value.Parent = this;
                    }
                    NotifyPropertyChanged("FadeOutTransition");
                }
            }
        }

        public ObservableCollection<EffectItem> BasicEffects
        {
            get { return _basicEffects; }
        }

        /// <summary>
        /// Whether one of the clip's own effects is the pillar-box filler (its black bars removed).
        /// </summary>
        public bool IsExistPillarBoxEffect
        {
            get
            {
                foreach (EffectItem effect in _customEffects)
                {
                    // Only the custom effects are searched; the basic effects are not checked.
                    if (effect.NeeGuid == AssetsManager.EffectGuids.PillarBoxFiller)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ObservableCollection<EffectItem> CustomEffects
        {
            get { return _customEffects; }
        }

        public ReadOnlyObservableCollection<EffectItem> ReadOnlyCustomEffects
        {
            get
            {
                if (_readOnlyCustomEffects == null)
                {
                    _readOnlyCustomEffects = new ReadOnlyObservableCollection<EffectItem>(_customEffects);
                }
                return _readOnlyCustomEffects;
            }
        }

        /// <summary>
        /// Adds a custom effect over the whole item; refused (false) when the item can't take it.
        /// </summary>
        public bool AddCustomEffect(EffectItem effectItem)
        {
            // The effect is appended at the end: it is inserted first, then recorded as a list
            // insert at that index, so undo removes it from the same place. A null or unsupported
            // effect changes nothing and records nothing.
            if (effectItem == null || !CanAddCustomEffect(effectItem))
            {
                return false;
            }
            int index = _customEffects.Count;
            InsertEffect(index, effectItem);
            ListUndoUnit<EffectItem>.ListInsert(this, effectItem, index);
            return true;
        }

        public bool RemoveCustomEffect(EffectItem effectItem)
        {
            // An effect that is not in the list returns false and records nothing. Otherwise, the
            // recorded index lets undo put the effect back where it was.
            int index = _customEffects.IndexOf(effectItem);
            if (index < 0)
            {
                return false;
            }
            RemoveEffectAt(index);
            ListUndoUnit<EffectItem>.ListRemoveAt(this, effectItem, index);
            return true;
        }

        /// <summary>
        /// Takes the basic effect settings of another item and, unless basicEffectOnly, clones of its
        /// custom effects.
        /// </summary>
        public void CopyEffectsFrom(SourceItem source, bool basicEffectOnly)
        {
            if (source == null)
            {
                return;
            }
            // Basic effects are paired by index, up to the shorter list. With five on this item
            // and one on the source, only index 0 is copied. Pairs where either side has no
            // EffectProperty are skipped.
            for (int i = 0; i < _basicEffects.Count && i < source._basicEffects.Count; i++)
            {
                if (_basicEffects[i].EffectProperty != null && source._basicEffects[i].EffectProperty != null)
                {
                    _basicEffects[i].EffectProperty.CopyFrom(source._basicEffects[i].EffectProperty);
                }
            }
            if (!basicEffectOnly)
            {
                foreach (EffectItem effect in source._customEffects)
                {
                    // Each clone goes through AddCustomEffect. It is checked against this item's
                    // supported effect type, dropped quietly if refused, and recorded as its own
                    // undoable insert.
                    AddCustomEffect(effect.Clone() as EffectItem);
                }
            }
            // Copied effects still carry the source item's times, so all effects are stretched to
            // this item's span as the last step.
            UpdateEffectsDuration();
        }

        /// <summary>
        /// Effects span the item: each effect starts at 0 and lasts the item's duration.
        /// </summary>
        public void UpdateEffectsDuration()
        {
            foreach (EffectItem effect in _basicEffects)
            {
                FitEffect(effect);
            }
            foreach (EffectItem effect in _customEffects)
            {
                FitEffect(effect);
            }
        }

        /// <summary>
        /// Keeps the fade-out transition at the end of the item after its length changed by delta.
        /// </summary>
        public void UpdateSourceItemTransitions(long delta)
        {
            // Only the fade-out moves, by the change in length. An item growing from 200 to 260
            // moves a fade-out that started at 180 to 240; the fade-in stays at the item's start.
            if (_fadeOutTransition != null && delta != 0)
            {
                _fadeOutTransition.StartTime += delta;
            }
            UpdateEffectsDuration();
        }

        protected virtual bool CanAddCustomEffect(EffectItem effectItem)
        {
            // SupportedEffectType is a flag set chosen per subclass, so any overlap with the
            // effect's AssetType flags is enough.
            return effectItem != null && (effectItem.AssetType & SupportedEffectType) != 0;
        }

        /// <summary>
        /// Called after every insert, remove and replace of a custom effect, whether it comes from
        /// a public edit or from an undo replay. Moves do not call it.
        /// </summary>
        protected virtual void OnEffectItemCollectionChanged(EffectItem newItem, EffectItem oldItem, EffectItemCollectionChangedType type)
        {
        }

        /// <summary>
        /// Builds the item's basic effects once: for pictures the transform effects in EffectType
        /// order (anchor point, position, scale, rotation, opacity), for sound the audio level.
        /// </summary>
        protected void LoadBasicEffects()
        {
            // Once any basic effect exists, running this again does nothing, so an item that
            // already has its basic effects keeps them.
            if (_basicEffects.Count > 0)
            {
                return;
            }
            // Items whose supported effect type includes AudioEffect get only the audio level; all
            // other items get the five picture effects.
            EffectType[] types = (SupportedEffectType & AssetType.AudioEffect) != 0
                ? new[] { EffectType.AudioLevel }
                : new[] { EffectType.AnchorPoint, EffectType.Position, EffectType.Scale, EffectType.Rotation, EffectType.Opacity };
            foreach (EffectType type in types)
            {
                AssetId assetID = LibraryHelper.CreateEffectAsset(type.ToString(), SupportedEffectType, BasicEffectGuid(type));
                if (assetID == null)
                {
                    // If the effect asset can't be created, that kind is skipped. The list can
                    // then be shorter than usual, and later kinds move up an index.
                    continue;
                }
                // Each basic effect starts at 0 and spans the item's duration at the item's frame
                // rate.
                BasicEffectItem effect = new BasicEffectItem(assetID, BasicEffectGuid(type), 0, Duration, FrameRate, type.ToString(), type);
                effect.Parent = this;
                _basicEffects.Add(effect);
            }
        }

        /// <summary>
        /// A fixed id per basic effect kind, so the same kind is the same hidden asset everywhere.
        /// </summary>
        internal static Guid BasicEffectGuid(EffectType type)
        {
            // Only the last byte depends on the type. Every call for one EffectType returns the
            // same Guid, and types whose values differ in the low byte get different Guids.
            byte[] bytes = new byte[16];
            bytes[0] = 0xBA;
            bytes[1] = 0x51;
            bytes[15] = (byte)type;
            return new Guid(bytes);
        }

        protected override void UpdateFrameRate(double newFrameRate)
        {
            // The base updates the item first. Then every effect and both transitions take the
            // same rate, so their frame counts match the item's.
            base.UpdateFrameRate(newFrameRate);
            foreach (EffectItem effect in _basicEffects)
            {
                effect.FrameRate = newFrameRate;
            }
            foreach (EffectItem effect in _customEffects)
            {
                effect.FrameRate = newFrameRate;
            }
            if (_fadeInTransition != null)
            {
                _fadeInTransition.FrameRate = newFrameRate;
            }
            if (_fadeOutTransition != null)
            {
                _fadeOutTransition.FrameRate = newFrameRate;
            }
        }

        private void FitEffect(EffectItem effect)
        {
            // Only values that differ are assigned. For an item lasting 300 with an effect from 20
            // lasting 100, the effect ends up starting at 0 and lasting 300.
            if (effect.StartTime != 0)
            {
                effect.StartTime = 0;
            }
            if (effect.Duration != Duration)
            {
                effect.Duration = Duration;
            }
        }

        private void InsertEffect(int index, EffectItem effectItem)
        {
            // Parent is set before the insert, so CollectionChanged handlers already see the
            // effect attached to this item.
            effectItem.Parent = this;
            _customEffects.Insert(index, effectItem);
            OnEffectItemCollectionChanged(effectItem, null, EffectItemCollectionChangedType.Add);
        }

        private void RemoveEffectAt(int index)
        {
            EffectItem old = _customEffects[index];
            _customEffects.RemoveAt(index);
            OnEffectItemCollectionChanged(null, old, EffectItemCollectionChangedType.Remove);
        }

        #region IUndoableList<EffectItem>

        /// <summary>
        /// These members replay recorded undo units. They call InsertEffect, RemoveEffectAt and the
        /// collection directly and record nothing, so undo and redo add no new history.
        /// </summary>
        void IUndoableList<EffectItem>.Insert(int index, EffectItem item)
        {
            InsertEffect(index, item);
        }

        void IUndoableList<EffectItem>.Insert(IList<int> indexes, IList<EffectItem> items)
        {
            // Items are inserted in the given order, so the indexes are final positions in
            // ascending order: inserting at 1 and then at 3 leaves the items at those positions.
            for (int i = 0; i < indexes.Count; i++)
            {
                InsertEffect(indexes[i], items[i]);
            }
        }

        void IUndoableList<EffectItem>.RemoveAt(int index)
        {
            RemoveEffectAt(index);
        }

        void IUndoableList<EffectItem>.RemoveAt(IList<int> indexes)
        {
            // Removal runs from the last index down, so earlier removals don't shift later ones.
            // For indexes 1 and 3, removing 1 first would turn the old 3 into 2.
            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                RemoveEffectAt(indexes[i]);
            }
        }

        void IUndoableList<EffectItem>.Replace(int index, EffectItem item)
        {
            EffectItem old = _customEffects[index];
            // The new effect is parented before it takes the slot, and the hook receives both the
            // new effect and the replaced one.
            item.Parent = this;
            _customEffects[index] = item;
            OnEffectItemCollectionChanged(item, old, EffectItemCollectionChangedType.Replace);
        }

        void IUndoableList<EffectItem>.Replace(int startIndex, IList<EffectItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ((IUndoableList<EffectItem>)this).Replace(startIndex + i, items[i]);
            }
        }

        void IUndoableList<EffectItem>.Move(int newIndex, int oldIndex)
        {
            // The interface passes the new index first, while ObservableCollection.Move takes the
            // old index first, hence the swapped order.
            _customEffects.Move(oldIndex, newIndex);
        }

        void IUndoableList<EffectItem>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            for (int i = 0; i < newIndexes.Count; i++)
            {
                // Moves are applied one at a time, so each pair's indexes refer to the list as the
                // earlier moves left it.
                _customEffects.Move(oldIndexes[i], newIndexes[i]);
            }
        }

        void IUndoableList<EffectItem>.Clear()
        {
            // Removing from the end goes through RemoveEffectAt, so the hook fires once per effect
            // and no entries shift.
            while (_customEffects.Count > 0)
            {
                RemoveEffectAt(_customEffects.Count - 1);
            }
        }

        #endregion
    }

    /// <summary>
    /// The kinds of change passed to OnEffectItemCollectionChanged.
    /// </summary>
    public enum EffectItemCollectionChangedType
    {
        Add,
        Remove,
        Replace,
    }
}
