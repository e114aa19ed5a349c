/*
 * Keeps an ordered, undoable list of keyframes for one EffectItem, spanning StartPosition 0 to
 * EndPosition. Sticky keyframes anchor the begin and end, and non-sticky keyframes are enabled
 * only strictly inside that range. Trimming, rescaling and position moves disable keyframes
 * instead of removing them, so MakePossibleKeyFrameEnable can re-enable them or
 * RemoveDisableInsideRange can drop them afterwards. Additions and removals go through Insert and
 * RemoveAt, which hook change forwarding, record ListUndoUnit entries and raise "KeyFrame".
 * Serialize writes only enabled keyframes, and Deserialize maps entries back by position through
 * GetOrCreateKeyFrame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Editing.Serialization;

namespace SelleVan.Editing
{
    public class KeyFrameSet : DataModel, IUndoableList<KeyFrame>, IUndoableObject
    {
        protected EffectItem _effectItem;

        /// <summary>
        /// Exposes the live collection. Adding or removing through it directly skips the AddSelf
        /// and RemoveSelf calls, the change forwarding and the undo records that Insert and
        /// RemoveAt perform.
        /// </summary>
        public ObservableCollection<KeyFrame> KeyFrames { get { return _keyFrames; } }

        protected ObservableCollection<KeyFrame> _keyFrames = new ObservableCollection<KeyFrame>();

        internal KeyFrameSet(EffectItem effectItem)
        {
            _effectItem = effectItem;
        }

        public long StartPosition
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Last usable position: a Duration of 100 gives 99, while a Duration of 1 gives 1 and a
        /// Duration of 0 gives 0.
        /// </summary>
        public long EndPosition
        {
            get
            {
                if (_effectItem.Duration > 1)
                    return _effectItem.Duration - 1;
                else
                    return _effectItem.Duration;
            }
        }

        /// <summary>
        /// Looks for an enabled keyframe at the position, then any keyframe at that position, then
        /// creates a new one. A found disabled keyframe is re-enabled only strictly inside the
        /// range. With EndPosition 99, a disabled keyframe at 0 or 99 is returned still disabled.
        /// </summary>
        public KeyFrame GetOrCreateKeyFrame(long position)
        {
            KeyFrame k = GetEnableKeyFrame(position);
            if (k != null)
                return k;

            foreach (KeyFrame keyframe in _keyFrames)
            {
                if (keyframe.Position == position)
                {
                    //
                    // Case only for inactive keyframe
                    //
                    if (keyframe.Position > StartPosition && keyframe.Position < EndPosition)
                    {
                        keyframe.IsEnable = true;
                    }
                    return keyframe;
                }
            }

            // AddKeyFrame enables the new keyframe only strictly inside the range.
            return AddKeyFrame(position, true);
        }

        /// <summary>
        /// Enabled sources are copied first through GetOrCreateKeyFrame. Each disabled source then
        /// goes into the first disabled keyframe at the same position. When there is none, a
        /// disabled keyframe is added whose values come from the begin sticky keyframe, not from
        /// the source.
        /// </summary>
        public void CopyFromKeyFrames(IList<KeyFrame> ks)
        {
            CopyEnableKeyFrames(ks);

            foreach (KeyFrame k in ks)
            {
                if (!k.IsEnable)
                {
                    bool isExisted = false;
                    foreach (KeyFrame k0 in _keyFrames)
                    {
                        if (k0.Position == k.Position && !k0.IsEnable)
                        {
                            k0.CopyFrom(k);
                            isExisted = true;
                            break;
                        }
                    }
                    if (!isExisted)
                        AddKeyFrame(k.Position, false);
                }
            }
        }

        internal void CopyEnableKeyFrames(IList<KeyFrame> ks)
        {
            foreach (KeyFrame k in ks)
            {
                if (k.IsEnable)
                {
                    // May create the keyframe, so enabled sources always get a target.
                    KeyFrame k0 = GetOrCreateKeyFrame(k.Position);
                    if (k0 != null)
                    {
                        k0.CopyFrom(k);
                    }
                }
            }
        }

        // This function should be only used for keyframe in timeline
        public void ChangeKeyFramePosition(KeyFrame k, long position)
        {
            // Unknown keyframes, moves to the same position and sticky keyframes are ignored. Both
            // sticky keyframes must exist, because their positions are read below.
            if (!_keyFrames.Contains(k))
                return;
            if (k.Position == position)
                return;
            if (k.IsSticky)
                return;

            KeyFrame destKeyFrame = GetEnableKeyFrame(position);
            KeyFrame beginSticyKeyFrame = BeginStickyKeyFrame;
            KeyFrame endStickyKeyFrame = EndStickyKeyFrame;

            // An enabled, non-sticky keyframe already at the destination is disabled but kept, so
            // two keyframes never stay enabled at one position.
            if (destKeyFrame != null && k.IsEnable && !destKeyFrame.IsSticky)
            {
                destKeyFrame.IsEnable = false;
            }

            // Landing on either sticky position, or outside the range, disables the moved
            // keyframe. This happens before Position is assigned.
            if (position == beginSticyKeyFrame.Position)
            {
                k.IsEnable = false;
            }
            if (position == endStickyKeyFrame.Position)
            {
                k.IsEnable = false;
            }
            if (position < StartPosition || position > EndPosition)
            {
                k.IsEnable = false;
            }

            k.Position = position;
        }

        /// <summary>
        /// Whether a position is free is checked on each pass, so of two disabled keyframes at the
        /// same free position only the first in list order is enabled.
        /// </summary>
        public void MakePossibleKeyFrameEnable()
        {
            foreach (KeyFrame keyframe in _keyFrames)
            {
                if (!keyframe.IsEnable && !keyframe.IsSticky &&  keyframe.Position > StartPosition 
                    && keyframe.Position < EndPosition && !IsHasKeyFrame(keyframe.Position))
                {
                    keyframe.IsEnable = true;
                }
            }
        }

        /// <summary>
        /// Disabled keyframes exactly at or beyond the edges are kept; only interior ones are
        /// collected.
        /// </summary>
        public void RemoveDisableInsideRange()
        {
            List<KeyFrame> ks = new List<KeyFrame>();
            foreach (KeyFrame keyframe in _keyFrames)
            {
                if (keyframe.Position > StartPosition && keyframe.Position < EndPosition
                    && !keyframe.IsEnable && !keyframe.IsSticky)
                {
                    ks.Add(keyframe);
                }
            }

            RemoveKeyFrames(ks);
        }

        public int GetEnableKeyFrameNum()
        {
            int enabledCount = 0;
            foreach (KeyFrame k in _keyFrames)
            {
                if (k.IsEnable)
                {
                    enabledCount++;
                }
            }
            return enabledCount;
        }

        public bool IsHasKeyFrame(long position)
        {
            foreach (KeyFrame k in _keyFrames)
            {
                if (k.Position == position && k.IsEnable)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every non-sticky keyframe is first disabled and then shifted left by offset, so a
        /// keyframe at 50 with offset 30 moves to 20 and stays disabled. A sticky keyframe not at 0
        /// moves to the current EndPosition. The one at 0 stays there and takes its values from ps
        /// when ps is given.
        /// </summary>
        public void TrimLeftKeyFrames(long offset, PropertySet ps)
        {
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.IsEnable = false;
                }
            }
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.Position = k.Position - offset;
                }
                else
                {
                    if (k.Position > StartPosition)
                    { 
                        k.Position = EndPosition;
                    }
                    else
                    {
                        k.Position = StartPosition;
                        if (ps != null)
                            k.PropertySet.CopyFrom(ps);
                    }
                }
            }
        }

        /// <summary>
        /// Non-sticky keyframes keep their positions but are all disabled. The end sticky keyframe
        /// moves to the current EndPosition and takes its values from ps, while the begin sticky
        /// keyframe stays at StartPosition.
        /// </summary>
        public void TrimRightKeyFrames(long offset, PropertySet ps)
        {
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.IsEnable = false;
                }
            }
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.Position = k.Position;
                }
                else
                {
                    if (k.Position > StartPosition)
                    {
                        k.Position = EndPosition;
                        if (ps != null)
                            k.PropertySet.CopyFrom(ps);
                    }
                    else
                    {
                        k.Position = StartPosition;
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds absolute positions from the relative ones through FXToPosition after the item's
        /// timing changes. isUpdate is false so the relative values stay the source. Non-sticky
        /// keyframes are left disabled, and the begin sticky keyframe at 0 is not touched.
        /// </summary>
        public void UpdateKeyFramesToRelatived()
        {
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.IsEnable = false;
                }
            }
            foreach (KeyFrame k in _keyFrames)
            {
                if (k.IsSticky)
                {
                    if (k.Position > StartPosition)
                    {
                        k.SetPosition(EndPosition, false);
                    }
                }
                else if (!k.IsSticky)
                {
                    k.SetPosition(_effectItem.FXToPosition(k.RelativePosition), false);
                }
            }
        }

        /// <summary>
        /// Scales positions by factor and truncates. With factor 0.5 and EndPosition 49, a keyframe
        /// at 90 becomes 45 and is kept, while one at 100 becomes 50 and is removed. All surviving
        /// non-sticky keyframes stay disabled.
        /// </summary>
        public void UpdateKeyFrames(double factor)
        {
            List<KeyFrame> removeKs = new List<KeyFrame>();
            foreach (KeyFrame k in _keyFrames)
            {
                if (!k.IsSticky)
                {
                    k.IsEnable = false;
                }
            }
            foreach (KeyFrame k in _keyFrames)
            {
                // The begin sticky keyframe gives 0, is not removed and falls through to stay at
                // 0. Any other sticky keyframe is moved to EndPosition.
                long position = (long)(k.Position * factor);
                if (position <= StartPosition || position >= EndPosition)
                {
                    if (!k.IsSticky)
                    {
                        removeKs.Add(k);
                        continue;
                    }
                }
                if (k.IsSticky && position > StartPosition)
                {
                    k.Position = EndPosition;
                }
                else
                {
                    k.Position = position;
                }
            }
            RemoveKeyFrames(removeKs);
        }

       

        /// <summary>
        /// Appended at the end of the list. Enabling it goes through the IsEnable setter, so an
        /// undo unit is recorded.
        /// </summary>
        internal void AddStickyKeyFrame(long position)
        {
            KeyFrame k = new KeyFrame(_effectItem, true);
            k.Position = position;
            k.IsEnable = true;
            k.UndoHistory = UndoHistory;
            Insert(_keyFrames.Count, k);
        }

        private KeyFrame AddKeyFrame(long position, bool isEnable)
        {
            KeyFrame k = new KeyFrame(_effectItem, false);
            k.Position = position;
            // In the disabled branch the keyframe takes a clone of the begin sticky keyframe's
            // property set, when there is one, and the clone's Position is set to the given
            // position.
            if (isEnable && position > StartPosition && position < EndPosition)
            {
                k.IsEnable = true;
            }
            else
            {
                if (BeginStickyKeyFrame != null  && BeginStickyKeyFrame.PropertySet != null)
                {
                    k.PropertySet = BeginStickyKeyFrame.PropertySet.Clone();
                }
                if (k.PropertySet != null)
                {
                    k.PropertySet.Position = position;
                }
            }
            // New keyframes share the set's undo history so that their later edits are recorded in
            // it.
            k.UndoHistory = UndoHistory;

            Insert(_keyFrames.Count, k);
            return k;
        }

        /// <summary>
        /// Re-raises each keyframe's change under the same name, such as "Position" or "IsEnable",
        /// on the set.
        /// </summary>
        void KeyFrame_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// A null argument is ignored. A sticky keyframe or one not in this set throws
        /// InvalidOperationException.
        /// </summary>
        public void RemoveKeyFrame(KeyFrame k)
        {
            if (k == null)
                return;
            if (k.IsSticky)
                throw new InvalidOperationException("RemoveKeyFrame");
            if (!_keyFrames.Contains(k))
                throw new InvalidOperationException("RemoveKeyFrame");

            RemoveAt(_keyFrames.IndexOf(k));
        }

        /// <summary>
        /// Every entry is checked before anything is removed, so a sticky or foreign entry throws
        /// and leaves the list unchanged. An empty list does nothing.
        /// </summary>
        public void RemoveKeyFrames(IList<KeyFrame> ks)
        {
            if (ks.Count <= 0)
                return;

            List<int> indexes = new List<int>(ks.Count);
            foreach (KeyFrame k in ks)
            {
                if (k.IsSticky)
                    throw new InvalidOperationException("RemoveKeyFrame");
                if (!_keyFrames.Contains(k))
                    throw new InvalidOperationException("RemoveKeyFrame");

                indexes.Add(_keyFrames.IndexOf(k));
            }
            RemoveAt(indexes);
        }

        /// <summary>
        /// Removes sticky keyframes as well.
        /// </summary>
        internal void RemoveAllKeyFrame()
        {
            if (_keyFrames.Count <= 0)
                return;

            List<int> indexes = new List<int>(_keyFrames.Count);
            foreach (KeyFrame k in _keyFrames)
            {
                indexes.Add(_keyFrames.IndexOf(k));
            }
            RemoveAt(indexes);
        }

        internal void RemoveAllKeyFrameExceptBegin()
        {
            if (_keyFrames.Count <= 0)
                return;

            List<int> indexes = new List<int>(_keyFrames.Count);
            foreach (KeyFrame k in _keyFrames)
            {
                // True for every non-sticky keyframe and for any sticky one not at 0, so only the
                // begin sticky keyframe survives.
                if (!k.IsSticky || k.Position != 0)
                {
                    indexes.Add(_keyFrames.IndexOf(k));
                }
            }
            RemoveAt(indexes);
        }

        /// <summary>
        /// Returns the first match in list order.
        /// </summary>
        public KeyFrame GetEnableKeyFrame(long position)
        {
            foreach (KeyFrame k in _keyFrames)
            {
                if (k.Position == position && k.IsEnable)
                    return k;
            }
            return null;
        }

        /// <summary>
        /// The begin anchor is found by being sticky at position 0 and the end anchor by being
        /// sticky anywhere else. Either is null when no such keyframe is present.
        /// </summary>
        public KeyFrame BeginStickyKeyFrame
        {
            get
            {
                foreach (KeyFrame keyframe in _keyFrames)
                {
                    if (keyframe.Position == 0 && keyframe.IsSticky)
                        return keyframe;
                }
                return null;
            }
        }

        public KeyFrame EndStickyKeyFrame
        {
            get
            {
                foreach (KeyFrame keyframe in _keyFrames)
                {
                    if (keyframe.Position != 0 && keyframe.IsSticky)
                        return keyframe;
                }
                return null;
            }
        }

        #region IList<KeyFrame> Members

        /// <summary>
        /// Order: insert, then AddSelf, then hook forwarding, then record undo, then notify
        /// "KeyFrame" once.
        /// </summary>
        public void Insert(int index, KeyFrame item)
        {
            _keyFrames.Insert(index, item);
            item.AddSelf();
            item.PropertyChanged +=new PropertyChangedEventHandler(KeyFrame_PropertyChanged);
            ListUndoUnit<KeyFrame>.ListInsert(this, item, index);
            NotifyPropertyChanged("KeyFrame");
        }

        /// <summary>
        /// Each index is applied to the list as changed by the inserts before it, so ascending
        /// indexes restore the items to their original slots.
        /// </summary>
        public void Insert(IList<int> indexes, IList<KeyFrame> items)
        {
            for (int i = 0; i < items.Count; i ++)
            {
                _keyFrames.Insert(indexes[i], items[i]);
                items[i].AddSelf();
                items[i].PropertyChanged +=new PropertyChangedEventHandler(KeyFrame_PropertyChanged);
            }

            ListUndoUnit<KeyFrame>.ListInsert(this, items, indexes);
            NotifyPropertyChanged("KeyFrame");
        }

        public void RemoveAt(int index)
        {
            KeyFrame k = _keyFrames[index];
            _keyFrames.RemoveAt(index);
            k.RemoveSelf();
            k.PropertyChanged -= new PropertyChangedEventHandler(KeyFrame_PropertyChanged);
            ListUndoUnit<KeyFrame>.ListRemoveAt(this, k, index);
            NotifyPropertyChanged("KeyFrame");
        }

        /// <summary>
        /// All keyframes are resolved from the indexes before any removal, then removed by
        /// reference. Removing one therefore does not shift the others' indexes. The undo unit
        /// receives the original indexes and items.
        /// </summary>
        public void RemoveAt(IList<int> indexes)
        {
            List<KeyFrame> keyframes = new List<KeyFrame>(indexes.Count);
            foreach (int index in indexes)
            {
                keyframes.Add(_keyFrames[index]);
            }
            List<KeyFrame> removedKeyframe = new List<KeyFrame>(keyframes);
            while (removedKeyframe.Count > 0) 
            {
                KeyFrame kf = removedKeyframe[0];
                _keyFrames.Remove(kf);
                kf.RemoveSelf();
                kf.PropertyChanged -= new PropertyChangedEventHandler(KeyFrame_PropertyChanged);
                removedKeyframe.Remove(kf);
            }

            ListUndoUnit<KeyFrame>.ListRemoveAt(this, keyframes, indexes);
            NotifyPropertyChanged("KeyFrame");
        }

        /// <summary>
        /// Only insertion and removal are supported; the replace, move and clear operations all
        /// throw NotSupportedException.
        /// </summary>
        public void Replace(int index, KeyFrame item)
        {
            throw new NotSupportedException();
        }

        public void Replace(int startIndex, IList<KeyFrame> items)
        {
            throw new NotSupportedException();
        }

        public void Move(int newIndex, int oldIndex)
        {
            throw new NotSupportedException();
        }

        public void Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            throw new NotSupportedException();
        }
        public void Clear()
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Held weakly. The setter also pushes the history into every current keyframe, and
        /// AddKeyFrame and AddStickyKeyFrame hand it to keyframes added later.
        /// </summary>
        private WeakReference _undoHistory;

        public History UndoHistory
        {
            get
            {
                if (_undoHistory == null || !_undoHistory.IsAlive)
                    return null;

                return _undoHistory.Target as History;
            }
            set
            {
                _undoHistory = new WeakReference(value);
                foreach (KeyFrame k in _keyFrames)
                {
                    k.UndoHistory = UndoHistory;
                }
            }
        }
      
        /// <summary>
        /// Fills a caller-sized array with enabled keyframes in list order and stops when it is
        /// full. With length 2 and three enabled keyframes, only the first two are written. Unused
        /// slots keep their previous contents, and a null or empty array does nothing.
        /// </summary>
        internal void Serialize(KeyFrameProperty[] keyframes)
        {
            if (keyframes == null || keyframes.Length == 0)
                return;

            int i = 0;
            foreach (KeyFrame k in _keyFrames)
            {
                if (k.IsEnable)
                {
                    KeyFrameProperty k0 = new KeyFrameProperty();
                    k.Serialize(k0);
                    keyframes[i++] = k0;
                }
                if (i >= keyframes.Length)
                    break;
            }
        }

        /// <summary>
        /// keyframes must not be null; null entries inside it are skipped. Each entry is matched by
        /// position, so an entry at 0 finds the enabled begin sticky keyframe, and an entry inside
        /// the range enables or creates a keyframe there.
        /// </summary>
        internal void Deserialize(KeyFrameProperty[] keyframes)
        {
            for (int i = 0; i < keyframes.Length; i++)
            {
                KeyFrameProperty k0 = keyframes[i];
                if (k0 != null)
                {
                    KeyFrame k = GetOrCreateKeyFrame(k0.Position);
                    if (k != null)
                    {
                        k.Deserialize(k0);
                    }
                }
            }
        }
    }
}
