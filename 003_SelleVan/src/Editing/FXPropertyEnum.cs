/*
 * Holds one choice-style effect parameter as an integer position into a list of item labels, with
 * a default. The Value setter records undo and raises change notices but never checks the value
 * against Items. LoadFromNee acts only for capsule effects: it takes the value and default from
 * the effect asset's property set, keyed by the property's index. SyncToNee writes nothing back.
 * Clone goes through the internal copy constructor, and Serialize and Deserialize carry only the
 * selected position.
 */
using System;
using System.Collections.Generic;

using SelleVan.Common;
using SelleVan.AssetsManager;

using SelleVan.Utilities.UndoRedo;
namespace SelleVan.Editing
{
    public class FXPropertyEnum : FXProperty
    {
        protected List<string> _items = new List<string>();
        protected int _value;
        protected int _defaultValue;
        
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
                // No bounds check is made, so any int is stored, including one past the end of
                // Items.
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
        public List<string> Items
        {
            
            get
            {
                // Returns the live list, so callers that add to it change this property's items.
                return _items;
            }
        }
        
        public override bool IsModified
        {
            get
            {
                // Modified when the base says so or when the chosen position differs from the
                // default.
                return base.IsModified || DefaultValue != Value;
            }
        }

        public FXPropertyEnum()
        {
            _type = FXPropertyType.Enum;
        }

        /// <summary>
        /// Copy constructor used by Clone. fx must be an FXPropertyEnum, otherwise the as-cast
        /// yields null and reading Name throws.
        /// </summary>
        internal FXPropertyEnum(FXProperty fx): base(fx)
        {
            FXPropertyEnum fxEnum = fx as FXPropertyEnum;

            _type = FXPropertyType.Enum;
            _name = fxEnum.Name;
            _neeIndex = fxEnum.NeeIndex;
            _interplateMethod = fxEnum.InterpolateMethod;
            _value = fxEnum.Value;
            _defaultValue = fxEnum.DefaultValue;

            // Labels go into this instance's own list, so later edits to the clone's Items leave
            // the source untouched.
            string[] items = fxEnum.Items.ToArray();
            foreach(string item in items)
            {
                _items.Add(item);
            }
        }

        internal override void LoadFromNee()
        {
            // CapsuleEffect's property index & default are wrong, fix it here
            if (this.PropertySet != null)
            {
                // Only EffectItem owners are handled. Any other owner leaves the fields as they
                // were.
                EffectItem effect = this.PropertySet.EffectItem as EffectItem;

                if (effect != null && effect.EffectAsset != null && EffectGuids.IsCapsuleEffect(effect.EffectAsset.NeeGuid))
                {
                    object value;
                    // Looks up the stored value by the numeric index. If there is no entry,
                    // nothing changes.
                    if (effect.EffectAsset.PropertySet.TryGetValue((int)_neeIndex, out value))
                    {
                        // Unboxing needs the stored object to be a boxed int; any other type
                        // throws InvalidCastException.
                        _value = (int)value;
                        // The default is forced to the looked-up value, so right after loading,
                        // the value adds nothing to IsModified.
                        _defaultValue = _value;

                        SyncToNee();
                    }
                }
            }
        }
        internal override void SyncToNee()
        {
        }
        internal override void SyncValueFrom(FXProperty property)
        {
            // Hard cast, so a property of another type throws InvalidCastException.
            var fxEnum = (FXPropertyEnum)property;

            this.InterpolateMethod = fxEnum.InterpolateMethod;

            this.Value = fxEnum.Value;
        }

        
        public override object Clone()
        {
            return new FXPropertyEnum(this);
        }
        
        internal override void Serialize(Serialization.FXProperty property)
        {
            
            base.Serialize(property);
            var format = property as Serialization.FXPropertyEnum;
            if (format != null)
            {
                
                // Writes the raw field, bypassing the setter.
                format.Value = this._value;
            }
        }
        internal override void Deserialize(Serialization.FXProperty property)
        {
            base.Deserialize(property);
            var format = property as Serialization.FXPropertyEnum;
            if (format != null)
            {
                // Uses the setter, so loading records an undo step and raises a change notice.
                this.Value = format.Value;
            }
        }
    }
}
