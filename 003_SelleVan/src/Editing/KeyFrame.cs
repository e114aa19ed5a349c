/*
 * Represents one keyframe of an EffectItem at an absolute timeline position, optionally carrying a
 * PropertySet whose Position holds the effect-relative position. Setting Position records an undo
 * unit and converts the position through EffectItem.PositionToFX into the property set. IsEnable
 * disables a keyframe by detaching its property set through RemoveSelf and unsubscribing from its
 * changes. While subscribed, any property-set change is re-raised as a "Value" change on the
 * keyframe. Sticky status is fixed at construction, and KeyFrameSet uses it to mark the begin and
 * end anchors.
 */
using System;
using System.ComponentModel;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Editing.Serialization;

namespace SelleVan.Editing
{
    public class KeyFrame : DataModel, IUndoableObject
    {
        /// <summary>
        /// Stays -1 until a position is assigned.
        /// </summary>
        protected long _position = -1;
        protected PropertySet _propertySet;
        protected EffectItem _effectItem;
        protected bool _isEnable;
        protected bool _isSticky;
        protected bool _isSelected;


        internal PropertySet PropertySet
        {
            get { return _propertySet; }
            set { _propertySet = value; }
        }

        public long Position
        {
            get { return _position; }
            internal set
            {
                SetPosition(value, true);
            }
        }

        /// <summary>
        /// Returns the property set's Position, which UpdatePosition fills from PositionToFX; it is
        /// 0.0 when there is no set.
        /// </summary>
        public double RelativePosition
        {
            get
            {
                if (PropertySet == null)
                {
                    return 0.0;
                }
                return PropertySet.Position;
            }
        }

        # region AudioFX KeyFrame

        /// <summary>
        /// Meaningful only for AudioLevel effects, where the first property is read as an
        /// FXPropertyDouble. In every other case the getter returns 0.0 and the setter does
        /// nothing. _effectItem must not be null.
        /// </summary>
        public double Value
        {
            get
            {
                if (_effectItem.EffectType != EffectType.AudioLevel || this.PropertySet == null)
                    return 0.0;

                return (this.PropertySet.Properties[0] as FXPropertyDouble).Value;
            }
            set
            {
                if (_effectItem.EffectType != EffectType.AudioLevel || this.PropertySet == null)
                    return;

                (this.PropertySet.Properties[0] as FXPropertyDouble).Value = value;
            }
        }

        # endregion

        public bool IsEnable { get { return _isEnable; }
            internal set
            {
                if (_isEnable != value)
                {
                    // Undo is recorded before the field changes, so undoing restores the previous
                    // enabled state through this same setter.
                    ObjectUndoUnit.SetProperty(this, "IsEnable", _isEnable, value);
                    _isEnable = value;
                    NotifyPropertyChanged("IsEnable");
                    // Disabling calls RemoveSelf, which detaches the property set and unsubscribes
                    // the change forwarding.
                    if (_isEnable)
                    {
                        AddSelf();
                    }
                    else
                    {
                        RemoveSelf();
                    }
                }
            } 
        }

        public bool IsSticky
        {
            get
            {
                return _isSticky;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Leaves the property set null, the position at -1 and the keyframe disabled until the
        /// caller sets them.
        /// </summary>
        public KeyFrame(EffectItem effectItem, bool isSticky)
        {
            _effectItem = effectItem;
            _isSticky = isSticky;
        }

        public KeyFrame(EffectItem effectItem, bool isSticky, PropertySet propertySet, long position, bool isEnable)
        {
            _effectItem = effectItem;
            _isSticky = isSticky;
            _propertySet = propertySet;
            _position = position;
            _isEnable = isEnable;

            // The change subscription is attached only when the keyframe is enabled at
            // construction.
            if (_isEnable)
            {
                _propertySet.PropertyChanged += new PropertyChangedEventHandler(PropertySet_PropertyChanged);
            }
        }

        /// <summary>
        /// Copies only the property values, not the position or the enabled and sticky state. It
        /// does nothing if either side has no property set.
        /// </summary>
        public void CopyFrom(KeyFrame k)
        {
            if (_propertySet == null || k.PropertySet == null)
                return;
            
            _propertySet.CopyFrom(k.PropertySet);
        }

        public void Exchange(KeyFrame k)
        {
            if (this._propertySet == null || k.PropertySet == null)
                return;
        }

        internal void RemoveSelf()
        {
            if (_propertySet == null)
                return;
            _propertySet.RemoveSelf();
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            _propertySet.PropertyChanged -= new PropertyChangedEventHandler(PropertySet_PropertyChanged);
        }

        internal void AddSelf()
        {
        }

        void PropertySet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the NotifyPropertyChanged is fired by PropertySet, it must make any change to FX value.
            NotifyPropertyChanged("Value");
        }

        protected void UpdatePosition()
        {
            if (_propertySet == null)
                return;

            // Turns the absolute timeline position into the effect-relative value that
            // RelativePosition later returns.
            double relativePosition = _effectItem.PositionToFX(_position);
            _propertySet.Position = relativePosition;
        }

        /// <summary>
        /// Callers pass false for isUpdate when the absolute position was itself derived from the
        /// relative one, as UpdateKeyFramesToRelatived does, so the stored relative value is kept
        /// as it is.
        /// </summary>
        internal void SetPosition(long value, bool isUpdate)
        {
            // There is no equality check, so an undo unit is recorded even when the position is
            // unchanged.
            ObjectUndoUnit.SetProperty(this, "Position", _position, value);
            _position = value;
            if (isUpdate)
                UpdatePosition();
            NotifyPropertyChanged("Position");
        }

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
                // Passes the history on to the property set so that its value edits land in the
                // same history.
                _undoHistory = new WeakReference(value);
                if (_propertySet != null)
                    _propertySet.UndoHistory = UndoHistory;
            }
        }

        /// <summary>
        /// Writes the property values first and then the absolute Position. It is skipped when
        /// either side is null.
        /// </summary>
        internal void Serialize(KeyFrameProperty keyframe)
        {
            if (keyframe == null || this.PropertySet == null)
                return;

            this.PropertySet.Serialize(keyframe);
            keyframe.Position = Position;
        }

        internal void Deserialize(KeyFrameProperty keyframe)
        {
            if (keyframe == null || this.PropertySet == null)
                return;

            // Position is not restored here. KeyFrameSet.Deserialize picks the keyframe by
            // position before calling this.
            this.PropertySet.Deserialize(keyframe);
        }
    }
}
