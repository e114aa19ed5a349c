/*
 * Combines two FXPropertyDouble axes into one scale property whose horizontal and vertical values
 * can be locked together. The setters write into the child axes, and while IsProportion is on,
 * each setter also copies its value to the other axis. Change events from the axes are renamed
 * into Horizontal, Vertical and InterpolateMethod notifications on this object. Undo history,
 * engine sync and disposal are passed down to both axes. Serialization stores the lock flag
 * together with both current values.
 */
using SelleVan.Editing.Serialization;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    public class FXPropertyScale : FXProperty
    {
        /// <summary>
        /// Child axis owned by this object. Its Value, Min, Max and interpolation back all
        /// horizontal members, and it is disposed along with this object.
        /// </summary>
        private FXPropertyDouble _horizontal;

        private FXPropertyDouble _vertical;

        /// <summary>
        /// Starts locked. The constructor unlocks it when the two axes arrive with different
        /// values.
        /// </summary>
        private bool _isProportion = true;

        public bool IsProportion
        {
            get { return _isProportion; }
            set
            {
                // Only a real change records an undo step and raises a notification.
                if (_isProportion != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsProportion", _isProportion, value);
                    _isProportion = value;
                    // Turning the lock on makes vertical follow horizontal, so axes at 1.0 and 2.0
                    // become 1.0 and 1.0. Turning it off keeps both values as they are.
                    if (_isProportion == true)
                    {
                        _vertical.Value = Horizontal;
                    }
                    NotifyPropertyChanged("IsProportion");
                }
            }
        }

        /// <summary>
        /// Taken from the horizontal axis in the constructor and not changed afterwards.
        /// </summary>
        public readonly double _defaultHorizontal;

        public double DefaultHorizontal
        {
            get { return _defaultHorizontal; }
        }

        public double Horizontal
        {
            get { return _horizontal.Value; }
            set
            {
                _horizontal.Value = value;
                // While locked, vertical receives the same value, so after this setter both axes
                // hold the value just assigned.
                if (_isProportion == true)
                {
                    _vertical.Value = value;
                }
            }
        }

        public double MaxHorizontal
        {
            get { return _horizontal.Max; }
        }

        public double MinHorizontal
        {
            get { return _horizontal.Min; }
        }

        public readonly double _defaultVertical;

        public double DefaultVertical
        {
            get { return _defaultVertical; }
        }

        public double Vertical
        {
            get { return _vertical.Value; }
            set
            {
                // Mirror of the Horizontal setter: while locked, horizontal is overwritten with
                // this value.
                _vertical.Value = value;
                if (_isProportion == true)
                {
                    _horizontal.Value = value;
                }
            }
        }

        public double MaxVertical
        {
            get { return _vertical.Max; }
        }

        public double MinVertical
        {
            get { return _vertical.Min; }
        }

        public override InterpolateMethod InterpolateMethod
        {
            // The horizontal axis speaks for the pair, because the setter below gives both axes
            // the same method.
            get { return _horizontal.InterpolateMethod; }
            set
            {
                _horizontal.InterpolateMethod = value;
                _vertical.InterpolateMethod = value;
            }
        }

        public override bool IsModified
        {
            // Reports a change when the base or either axis reports one.
            get { return base.IsModified || _horizontal.IsModified || _vertical.IsModified; }
        }

        public FXPropertyScale(FXPropertyDouble horizontal, FXPropertyDouble vertical)
        {
            _type = FXPropertyType.Scale;
            _defaultVertical = vertical.DefaultValue;
            _defaultHorizontal = horizontal.DefaultValue;
            _horizontal = horizontal;
            _vertical = vertical;
            _interplateMethod = horizontal.InterpolateMethod;
            // The lock stays on only when the axes start equal. Values 1.0 and 1.0 keep it on; 1.0
            // and 2.0 turn it off.
            if (_horizontal.Value != _vertical.Value)
            {
                _isProportion = false;
            }
            _horizontal.PropertyChanged += _horizontal_PropertyChanged;
            _vertical.PropertyChanged += _vertical_PropertyChanged;
        }

        internal FXPropertyScale(FXProperty fx)
        {
            // fx must be an FXPropertyScale; with any other type the cast yields null and the next
            // access throws. The copy takes clones of both axes and subscribes its handlers to
            // those clones rather than to the source's axes.
            var scale = fx as FXPropertyScale;
            _type = FXPropertyType.Scale;
            _interplateMethod = scale.InterpolateMethod;
            _defaultHorizontal = scale.DefaultHorizontal;
            _defaultVertical = scale.DefaultVertical;
            _horizontal = (FXPropertyDouble) scale.GetHorizontal().Clone();
            _vertical = (FXPropertyDouble) scale.GetVertical().Clone();
            // Assigned to the field, bypassing the setter, so no undo step is recorded and
            // vertical is not overwritten.
            _isProportion = scale.IsProportion;
            _horizontal.PropertyChanged += _horizontal_PropertyChanged;
            _vertical.PropertyChanged += _vertical_PropertyChanged;
        }

        void _vertical_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards interpolation changes under the same name and renames a Value change to
            // Vertical. Other property names from the axis are dropped.
            if (e.PropertyName == "InterpolateMethod")
            {
                NotifyPropertyChanged(e.PropertyName);
            }
            if (e.PropertyName == "Value")
            {
                NotifyPropertyChanged("Vertical");
            }
        }

        void _horizontal_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same translation as the vertical handler, with a Value change reported as
            // Horizontal.
            if (e.PropertyName == "InterpolateMethod")
            {
                NotifyPropertyChanged(e.PropertyName);
            }
            if (e.PropertyName == "Value")
            {
                NotifyPropertyChanged("Horizontal");
            }
        }

        internal override void LoadFromNee()
        {
        }

        internal override void SyncToNee()
        {
            // Engine sync for the pair is just the sync of each axis.
            _horizontal.SyncToNee();
            _vertical.SyncToNee();
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            // The lock is applied before the values because the values go through the locking
            // setters. With other locked at 2.0 and 2.0, Horizontal sets both axes to 2.0 and
            // Vertical sets them to 2.0 again. Any exception is swallowed, including the failed
            // cast when property is not a scale, so whatever was assigned before the failure
            // stays.
            try
            {
                var other = (FXPropertyScale) property;
                InterpolateMethod = other.InterpolateMethod;
                IsProportion = other.IsProportion;
                Horizontal = other.Horizontal;
                Vertical = other.Vertical;
            }
            catch (System.Exception)
            {
            }
        }

        public override object Clone()
        {
            return new FXPropertyScale(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                // The handlers are removed before the axes are disposed, so the axes no longer
                // call back into this object.
                _horizontal.PropertyChanged -= _horizontal_PropertyChanged;
                _vertical.PropertyChanged -= _vertical_PropertyChanged;
                _horizontal.Dispose();
                _vertical.Dispose();
            }
            base.Dispose(disposing);
        }

        internal FXPropertyDouble GetHorizontal()
        {
            // Returns the live axis, not a copy. Value changes made on it reach this object's
            // listeners through the handler above.
            return _horizontal;
        }

        internal FXPropertyDouble GetVertical()
        {
            return _vertical;
        }

        internal override void Serialize(SelleVan.Editing.Serialization.FXProperty property)
        {
            base.Serialize(property);
            // A target of any other serialization type receives only the base fields.
            var scaleProperty = property as SelleVan.Editing.Serialization.FXPropertyScale;
            if (scaleProperty != null)
            {
                scaleProperty.IsProportion = _isProportion;
                scaleProperty.Horizontal = _horizontal.Value;
                scaleProperty.Vertical = _vertical.Value;
            }
        }

        internal override void Deserialize(SelleVan.Editing.Serialization.FXProperty property)
        {
            base.Deserialize(property);
            var scaleProperty = property as SelleVan.Editing.Serialization.FXPropertyScale;
            if (scaleProperty != null)
            {
                // Same order as SyncValueFrom: the lock first, then both values through the
                // locking setters. Stored data that is locked but holds 1.0 and 2.0 ends with both
                // axes at 2.0, because Vertical is applied last.
                IsProportion = scaleProperty.IsProportion;
                Horizontal = scaleProperty.Horizontal;
                Vertical = scaleProperty.Vertical;
            }
        }

        public override SelleVan.Utilities.UndoRedo.History UndoHistory
        {
            get
            {
                return base.UndoHistory;
            }
            set
            {
                // Both axes receive the same history as this object.
                base.UndoHistory = value;
                _vertical.UndoHistory = value;
                _horizontal.UndoHistory = value;
            }
        }
    }
}
