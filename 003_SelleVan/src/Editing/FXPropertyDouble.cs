/*
 * Holds one floating-point effect parameter with a default value and a [Min, Max] range, kept in
 * step with the _fxProperty held by the base class. LoadFromNee pulls the value, default and range
 * straight into fields, with no undo step or notification. SyncToNee pushes back only the current
 * value. Edits go through the Value setter, which clamps, records an undo step and raises a change
 * notice. SyncValueFrom and Deserialize reuse that setter, while Serialize reads the raw field.
 */
using System;

using SelleVan.Utilities.UndoRedo;
namespace SelleVan.Editing
{
    public class FXPropertyDouble : FXProperty
    {
        protected double _value;
        protected double _defaultValue;
        protected double _max;
        protected double _min;
        
        public double DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }
        public double Value
        {
            set
            {
                // The value is clamped before it is compared. With Min 0 and Max 1, setting 1.5
                // stores 1, and if the value is already 1 nothing is recorded or raised.
                if (value > Max)
                {
                    value = Max;
                }
                else if (value < Min)
                {
                    value = Min;
                }
                if (_value != value)
                {
                    // The undo unit gets the old and new values before the field changes, so undo
                    // can restore the prior value.
                    ObjectUndoUnit.SetProperty(this, "Value", _value, value);
                    _value = value;
                    NotifyPropertyChanged("Value");
                }
            }
            get
            {
                return _value;
            }
        }
        public double Max
        {
            get
            {
                return _max;
            }
        }
        public double Min
        {
            get
            {
                return _min;
            }
        }
        
        public override bool IsModified
        {
            
            get
            {
                // This is an exact double comparison, so any difference from the default, however
                // small, counts as modified on top of whatever the base reports.
                return base.IsModified || DefaultValue != Value;
            }
        }
        
        public FXPropertyDouble()
        {
            
            _type = FXPropertyType.Double;
        }

        /// <summary>
        /// Copy constructor used by Clone. fx must be an FXPropertyDouble: the as-cast gives null
        /// otherwise, and the first member read then throws. Fields are copied directly, so no undo
        /// step or notification is raised.
        /// </summary>
        internal FXPropertyDouble(FXProperty fx) : base(fx)
        {
            FXPropertyDouble fxDouble = fx as FXPropertyDouble;

            _type = FXPropertyType.Double;
            _name = fxDouble.Name;
            _neeIndex = fxDouble.NeeIndex;
            _interplateMethod = fxDouble.InterpolateMethod;
            _value = fxDouble.Value;
            _defaultValue = fxDouble.DefaultValue;
            _min = fxDouble.Min;
            _max = fxDouble.Max;
        }
        
        internal override void LoadFromNee()
        {
            // Writes the fields directly, so the loaded value is neither clamped nor recorded for
            // undo.
            _value = (double)_fxProperty.Value.ToDouble();
            _defaultValue = (double)_fxProperty.Default.ToDouble();
            _min = (double)_fxProperty.Min.ToDouble();
            _max = (double)_fxProperty.Max.ToDouble();
        }
        
        internal override void SyncToNee()
        {
            // Refuses to write when the property has no valid index or is not attached to a
            // property set.
            if (_neeIndex < 0 || _fxPropertySet == null)
            {
                throw new ArgumentException();
            }
            _fxProperty.Value.FromDouble(_value);
        }
        
        internal override void SyncValueFrom(FXProperty property)
        {
            // Hard cast, so passing any other property type throws InvalidCastException.
            var fxDouble = (FXPropertyDouble)property;

            this.InterpolateMethod = fxDouble.InterpolateMethod;
            
            this.Value = fxDouble.Value;
        }

        
        public override object Clone()
        {
            return new FXPropertyDouble(this);
        }
        
        internal override void Serialize(Serialization.FXProperty property)
        {
            
            base.Serialize(property);
            var format = property as Serialization.FXPropertyDouble;
            if (format != null)
            {
                
                // Only the current value is saved. The default and range come from LoadFromNee,
                // not from saved data.
                format.Value = this._value;
            }
        }
        
        internal override void Deserialize(Serialization.FXProperty property)
        {
            
            base.Deserialize(property);
            var format = property as Serialization.FXPropertyDouble;
            if (format != null)
            {
                
                // Goes through the setter, so the saved value is clamped to the range in force now
                // and is recorded as an undo step.
                this.Value = format.Value;
            }
        }
    }
}
