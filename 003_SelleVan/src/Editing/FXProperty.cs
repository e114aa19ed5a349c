/*
 * Models single effect properties that mirror an NEEPro IProperty inside an IPropertySet, found by
 * its index. LoadValue binds a property to a set and index, copies the name and then calls the
 * subclass LoadFromNee to pull in the current and default values. SyncToNee pushes the local value
 * back into the bound property. Value setters record an undo unit through ObjectUndoUnit and raise
 * change notifications. Serialize and Deserialize copy values to and from the matching
 * Serialization DTO. Two concrete kinds are shown: a boolean stored as an integer 1 or 0, and a
 * color stored as a uint.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;
using NEEPro;
using SelleVan.Editing.Serialization;

namespace SelleVan.Editing
{
    /// <summary>
    /// Subclasses set _type in their constructors. A bare instance keeps the default type, which
    /// IsThisMethodSupported rejects for every interpolation method.
    /// </summary>
    public abstract class FXProperty : DataModel, IUndoableObject, ICloneable, IDisposable
    {
        /// <summary>
        /// Index of the mirrored property inside _fxPropertySet. It is set by LoadValue or copied
        /// by the subclass copy constructors.
        /// </summary>
        protected uint _neeIndex;
        protected string _name;
        protected string _internalName;
        protected FXPropertyType _type;
        protected InterpolateMethod _interplateMethod;
        protected IPropertySet _fxPropertySet;
        protected IProperty _fxProperty;
        protected PropertySet _propertySet;

        /// <summary>
        /// Subclass clones copy the index, name, interpolation, value and default, but not
        /// _internalName or any property-set binding. A clone therefore needs FXPropertySet
        /// assigned before SyncToNee, which throws while no set is bound.
        /// </summary>
        public abstract object Clone();
        /// <summary>
        /// Gets or sets the name of FX. 
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        public string InternalName
        {
            get { return _internalName; }
            internal set { _internalName = value; }
        }

        public PropertySet PropertySet
        {
            get { return _propertySet; }
            set { _propertySet = value; }
        }

        /// <summary>
        /// Gets the value type of FX. 
        /// </summary>
        public FXPropertyType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Only a non-null set re-resolves _fxProperty at the current _neeIndex. Assigning null
        /// clears the set but leaves the previously resolved _fxProperty in place.
        /// </summary>
        internal virtual IPropertySet FXPropertySet
        {
            get { return _fxPropertySet; }
            set
            {
                _fxPropertySet = value;

                if (_fxPropertySet != null)
                {
                    _fxProperty = _fxPropertySet.GetProperty(_neeIndex);
                }
            }
        }

        /// <summary>
        /// Gets or set the interpolate method. 
        /// </summary>
        public virtual InterpolateMethod InterpolateMethod
        {
            get { return _interplateMethod; }
            set 
            {
                // Setting the same value does nothing. An unsupported method is dropped silently,
                // with no exception and no notification. Unlike Value, this setter records no undo
                // unit.
                if (_interplateMethod != value)
                {
                    if (IsThisMethodSupported(value))
                    {
                        _interplateMethod = value;
                        NotifyPropertyChanged("InterpolateMethod");
                    }
                }
            }
        }

        public bool IsStaticProperty
        {
            get
            {
                return false;
            }
        }


        public uint NeeIndex
        {
            get { return _neeIndex; }
        }


        public FXProperty()
        {

        }

        public FXProperty(FXProperty fx)
        {
        }

        /// <summary>
        /// The finalizer passes false. Dispose() passes true and suppresses finalization, so the
        /// cleanup runs only once through either route.
        /// </summary>
        ~FXProperty()
        {
            Dispose(false);
        }

        /// <summary>
        /// Enum, Frame, Text and the type's default value reject every method. Color rejects only
        /// Bezier, so Color with Bezier gives false while Color with any other method gives true.
        /// Bool and the other types accept every method.
        /// </summary>
        protected bool IsThisMethodSupported(InterpolateMethod method)
        {
            if (default(FXPropertyType) == _type || FXPropertyType.Enum == _type || FXPropertyType.Frame == _type || FXPropertyType.Text == _type)
                return false;
            if (InterpolateMethod.Bezier == method && FXPropertyType.Color == _type)
                return false;

            return true;
        }

        /// <summary>
        /// propertySet must not be null, or an ArgumentException is thrown. _fxProperty and
        /// _fxPropertySet are stored before LoadFromNee runs because the subclass implementations
        /// read _fxProperty. Both names are taken from the bound property's Name.
        /// </summary>
        internal void LoadValue(uint index, IPropertySet propertySet)
        {
            if (index < 0 || propertySet == null)
                throw new ArgumentException("index");

            _fxProperty = propertySet.GetProperty(index);
            _neeIndex = index;

            _internalName = _fxProperty.Name;
            _name = _fxProperty.Name;
            _fxPropertySet = propertySet;
            LoadFromNee();
        }

        public virtual bool IsModified
        {
            get
            {
                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base implementation does nothing. Overrides use disposing to tell an explicit
        /// Dispose call from finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

        }

        internal abstract void LoadFromNee();

        internal abstract void SyncToNee();

        internal abstract void SyncValueFrom(FXProperty property);

        /// <summary>
        /// Held weakly so that this property does not keep the undo history alive. The getter
        /// returns null once the history has been collected.
        /// </summary>
        private WeakReference _undoHistory;

        public virtual History UndoHistory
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
            }
        }

        /// <summary>
        /// Writes the name, type and interpolation method; a null DTO is ignored. InternalName is
        /// not written.
        /// </summary>
        internal virtual void Serialize(Serialization.FXProperty property)
        {
            if (property != null)
            {
                property.Name = _name;
                property.Type = _type;
                property.InterpolateMethod = InterpolateMethod;
            }
        }

        internal virtual void Deserialize(Serialization.FXProperty property)
        {
            if (property != null)
            {
                // Goes through the InterpolateMethod setter, so a method that is not supported for
                // this type is dropped rather than stored.
                InterpolateMethod = property.InterpolateMethod;
            }
        }
    }

    public class FXPropertyBool : FXProperty
    {
        protected bool _value;
        protected bool _defaultValue;

        public bool DefaultValue { get { return _defaultValue; } }
        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    // The undo unit is recorded with the old and new values before the field
                    // changes. This happens only when the value actually differs.
                    ObjectUndoUnit.SetProperty(this, "Value", _value, value);
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public override bool IsModified
        {
            get
            {
                // True when the value differs from the default read from NEE by LoadFromNee.
                return base.IsModified || DefaultValue != Value;
            }
        }

        public FXPropertyBool()
        {
            _type = FXPropertyType.Bool;
        }

        internal FXPropertyBool(FXProperty fx)
            : base(fx)
        {
            // fx must be an FXPropertyBool. For any other type the `as` cast gives null and the
            // next reads fail.
            FXPropertyBool fxBool = fx as FXPropertyBool;
            _type = FXPropertyType.Bool;

            _neeIndex = fxBool.NeeIndex;
            _name = fxBool.Name;
            _interplateMethod = fxBool.InterpolateMethod;
            _value = fxBool.Value;
            _defaultValue = fxBool.DefaultValue;
        }

        internal override void LoadFromNee()
        {
            // NEE holds an integer; only exactly 1 maps to true, so 0 and 2 both load as false.
            _value = _fxProperty.Value.ToInt32() == 1 ? true : false;
            _defaultValue = _fxProperty.Default.ToInt32() == 1 ? true : false;
        }

        internal override void SyncToNee()
        {
            // Requires a bound property set; otherwise an ArgumentException is thrown before
            // anything is written.
            if (_neeIndex < 0 || _fxPropertySet == null)
                throw new ArgumentException();
            // Writes true as 1 and false as 0, matching LoadFromNee.
            _fxProperty.Value.FromInt32(_value == true ? 1 : 0);
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            // The hard cast throws InvalidCastException for a property of another type. Both
            // values go through the setters, so an undo unit and notifications are produced when
            // they change.
            FXPropertyBool propertyBool = (FXPropertyBool)property;
            this.InterpolateMethod = propertyBool.InterpolateMethod;
            this.Value = propertyBool.Value;
        }

        public override object Clone()
        {
            return new FXPropertyBool(this);
        }

        internal override void Serialize(Serialization.FXProperty property)
        {
            base.Serialize(property);
            // A DTO of a different subtype gets only the base fields from base.Serialize.
            Serialization.FXPropertyBool p0 = property as Serialization.FXPropertyBool;
            if (p0 != null)
            {
                p0.Value = _value;
            }
        }

        internal override void Deserialize(Serialization.FXProperty property)
        {
            base.Deserialize(property);
            Serialization.FXPropertyBool p0 = property as Serialization.FXPropertyBool;
            if (p0 != null)
            {
                // Goes through the Value setter, so loading records an undo unit if the value
                // changes.
                this.Value = p0.Value;
            }
        }
    }

    public class FXPropertyColor : FXProperty
    {
        protected uint _value;
        protected uint _defaultValue;

        public uint DefaultValue { get { return _defaultValue; } }
        public uint Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Value", _value, value);
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public override bool IsModified
        {
            get
            {
                return base.IsModified || DefaultValue != Value;
            }
        }

        public FXPropertyColor()
        {
            _type = FXPropertyType.Color;
        }

        internal FXPropertyColor(FXProperty fx)
            : base(fx)
        {
            // fx must be an FXPropertyColor, for the same reason as in the bool copy constructor.
            FXPropertyColor fxColor = fx as FXPropertyColor;
            _type = FXPropertyType.Color;

            _name = fxColor.Name;
            _neeIndex = fxColor.NeeIndex;
            _interplateMethod = fxColor.InterpolateMethod;
            _value = fxColor.Value;
            _defaultValue = fxColor.DefaultValue;
        }

        internal override void LoadFromNee()
        {
            // The color is read as a raw uint and stored unchanged.
            _value = _fxProperty.Value.ToUint32();
            _defaultValue = _fxProperty.Default.ToUint32();
        }

        internal override void SyncToNee()
        {
            // Requires a bound property set, as in the bool version.
            if (_neeIndex < 0 || _fxPropertySet == null)
                throw new ArgumentException();
            _fxProperty.Value.FromUint32(_value);
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            // Throws InvalidCastException for a non-color property. Interpolation is copied first,
            // through its setter, so Bezier coming from the source is rejected for a color.
            FXPropertyColor propertyColor = (FXPropertyColor)property;
            this.InterpolateMethod = propertyColor.InterpolateMethod;
            this.Value = propertyColor.Value;
        }

        public override object Clone()
        {
            return new FXPropertyColor(this);
        }

        internal override void Serialize(Serialization.FXProperty property)
        {
            base.Serialize(property);
            Serialization.FXPropertyColor p0 = property as Serialization.FXPropertyColor;
            if (p0 != null)
            {
                p0.Value = _value;
            }
        }

        internal override void Deserialize(Serialization.FXProperty property)
        {
            base.Deserialize(property);
            Serialization.FXPropertyColor p0 = property as Serialization.FXPropertyColor;
            if (p0 != null)
            {
                this.Value = p0.Value;
            }
        }
    }
}
