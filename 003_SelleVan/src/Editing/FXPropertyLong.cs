/*
 * Holds one integer effect parameter with a default, a range and a step, optionally stored as a
 * percentage of a float. With PercentToFloat set, LoadFromNee multiplies the float value and
 * default by 100 into ints, and SyncToNee divides by 100 on the way back. Otherwise both
 * directions use Int32 directly. The Value setter clamps to [Min, Max], records undo and raises a
 * change notice. Min and Max can be set freely and start at -50 and 50 until LoadFromNee replaces
 * them.
 */
using System;

using SelleVan.Utilities.UndoRedo;
namespace SelleVan.Editing
{
    public class FXPropertyLong : FXProperty
    {
        protected int _value;
        protected int _defaultValue;
        /// <summary>
        /// LoadFromNee and SyncToNee branch on this flag, so it must be set before loading for the
        /// scaling to apply.
        /// </summary>
        protected bool _percentToFloat;
        protected int _max = 50;
        protected int _min =  -50;
        protected int _step = 1;
        
        public bool PercentToFloat
        {
            set
            {
                _percentToFloat = value;
            }
            get
            {
                return _percentToFloat;
            }
        }
        
        public int DefaultValue
        {
            get
            {
                return _defaultValue;
            }
        }
        public int Value
        {
            set
            {
                // Clamps first. With the starting range, 80 becomes 50 and -70 becomes -50, and a
                // write equal to the current value records nothing.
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
        public int Max
        {
            set
            {
                // Changing Max or Min does not re-clamp the current value; only later writes are
                // affected.
                _max = value;
            }
            get
            {
                return _max;
            }
        }
        public int Min
        {
            set
            {
                _min = value;
            }
            get
            {
                return _min;
            }
        }
        public int Step
        {
            get
            {
                return _step;
            }
        }
        
        public override bool IsModified
        {
            get
            {
                return base.IsModified || DefaultValue != Value;
            }
        }

        
        public FXPropertyLong()
        {
            _type = FXPropertyType.Long;
        }

        /// <summary>
        /// Copy constructor used by Clone. fx must be an FXPropertyLong, since the as-cast gives
        /// null otherwise and the first read throws.
        /// </summary>
        internal FXPropertyLong(FXProperty fx) : base(fx)
        {
            FXPropertyLong fxLong = fx as FXPropertyLong;

            _type = FXPropertyType.Long;
            _name = fxLong.Name;
            _neeIndex = fxLong.NeeIndex;
            _interplateMethod = fxLong.InterpolateMethod;
            
            _defaultValue = fxLong.DefaultValue;
            
            _value = fxLong.Value;
            
            _max = fxLong.Max;
            
            _min = fxLong.Min;
            
            _step = fxLong.Step;

            _percentToFloat = fxLong.PercentToFloat;
        }

        internal override void LoadFromNee()
        {
            if (_percentToFloat)
            {
                // The cast truncates toward zero, so 0.257 becomes 25.
                _value = (int)(_fxProperty.Value.ToFloat() * 100.0f);
                _defaultValue = (int)(_fxProperty.Default.ToFloat() * 100.0f);
            }
            else
            {
                _value = (int)_fxProperty.Value.ToInt32();
                _defaultValue = (int)_fxProperty.Default.ToInt32();
            }

            // Range and step are read as Int32 even in percent mode, and the setter compares the
            // scaled value against them as they are.
            _min = (int)_fxProperty.Min.ToInt32();
            _max = (int)_fxProperty.Max.ToInt32();
            _step = (int)_fxProperty.Step.ToInt32();
        }
        internal override void SyncToNee()
        {
            // Refuses to write without a valid index or an attached property set.
            if (_neeIndex < 0 || _fxPropertySet == null)
            {
                throw new ArgumentException();
            }

            if (_percentToFloat)
            {
                // Reverses the load scaling: 25 is sent as 0.25, so a loaded 0.257 comes back as
                // 0.25 after a round trip.
                _fxProperty.Value.FromFloat((float)_value / 100.0f);
            }
            else
            {
                _fxProperty.Value.FromInt32(_value);
            }
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            // Hard cast, so other property types throw InvalidCastException.
            var fxLong = (FXPropertyLong)property;

            this.InterpolateMethod = fxLong.InterpolateMethod;

            this.Value = fxLong.Value;
        }

        
        public override object Clone()
        {
            return new FXPropertyLong(this);
        }

        internal override void Serialize(Serialization.FXProperty property)
        {
            
            base.Serialize(property);
            var format = property as Serialization.FXPropertyLong;
            if (format != null)
            {
                
                // Stores the raw field, in percent units when PercentToFloat is set.
                format.Value = this._value;
            }
        }
        internal override void Deserialize(Serialization.FXProperty property)
        {
            
            base.Deserialize(property);
            var format = property as Serialization.FXPropertyLong;
            if (format != null)
            {
                
                // Goes through the setter, so the saved value is clamped to the Min and Max in
                // force at this moment, which are -50 and 50 if LoadFromNee has not yet run.
                this.Value = format.Value;
            }
        }
    }
}
