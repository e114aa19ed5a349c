/*
 * Holds a two-dimensional effect parameter as separate X and Y values, each clamped to its own
 * range. LoadFromNee reads the value, max and min points and takes the current value as the
 * default. SyncToNee writes both coordinates back as one point. FXPropertyPositionEx forwards X, Y
 * and interpolation writes to a related position so two properties move together.
 */
using System;

using SelleVan.Utilities.UndoRedo;
namespace SelleVan.Editing
{
    public class FXPropertyPosition : FXProperty
    {
        protected double _valueX;
        protected double _defaultValueX;
        protected double _valueY;
        protected double _defaultValueY;
        protected double _maxX;
        protected double _maxY;
        protected double _minX;
        protected double _minY;
        
        public double DefaultValueX
        {
            get
            {
                return _defaultValueX;
            }
        }
        public virtual double ValueX
        {
            set
            {
                // Clamps to the X range first. With MinX 0 and MaxX 1, writing 1.2 stores 1, and
                // writing the current value records nothing.
                if (value > MaxX)
                {
                    value = MaxX;
                }
                else if (value < MinX)
                {
                    value = MinX;
                }
                if (_valueX != value)
                {
                    // X and Y keep separate undo keys, so changing both records two steps.
                    ObjectUndoUnit.SetProperty(this, "ValueX", _valueX, value);
                    _valueX = value;
                    NotifyPropertyChanged("ValueX");
                }
            }
            get
            {
                return _valueX;
            }
        }
        
        public double DefaultValueY
        {
            get
            {
                return _defaultValueY;
            }
        }
        public virtual double ValueY
        {
            set
            {
                if (value > MaxY)
                {
                    value = MaxY;
                }
                else if (value < MinY)
                {
                    value = MinY;
                }
                if (_valueY != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ValueY", _valueY, value);
                    _valueY = value;
                    NotifyPropertyChanged("ValueY");
                }
            }
            get
            {
                return _valueY;
            }
        }
        
        public double MaxX
        {
            get
            {
                return _maxX;
            }
        }
        
        public double MaxY
        {
            get
            {
                return _maxY;
            }
        }
        
        public double MinX
        {
            get
            {
                return _minX;
            }
        }
        
        public double MinY
        {
            get
            {
                return _minY;
            }
        }
        
        public override bool IsModified
        {
            get
            {
                // Modified if the base says so or if either coordinate differs from its default.
                return base.IsModified || DefaultValueX != ValueX || DefaultValueY != ValueY;
            }
        }
        
        public FXPropertyPosition()
        {
            _type = FXPropertyType.Position;
        }

        /// <summary>
        /// Copy constructor used by Clone. fx must be an FXPropertyPosition, otherwise the as-cast
        /// yields null and reading Name throws.
        /// </summary>
        internal FXPropertyPosition(FXProperty fx) : base(fx)
        {
            FXPropertyPosition fxPosition = fx as FXPropertyPosition;

            _type = FXPropertyType.Position;
            _name = fxPosition.Name;
            _neeIndex = fxPosition.NeeIndex;
            _interplateMethod = fxPosition.InterpolateMethod;
            _valueX = fxPosition.ValueX;
            _valueY = fxPosition.ValueY;
            _defaultValueX = fxPosition.DefaultValueX;
            _defaultValueY = fxPosition.DefaultValueY;

            _maxX = fxPosition.MaxX;
            _maxY = fxPosition.MaxY;
            _minX = fxPosition.MinX;
            _minY = fxPosition.MinY;
        }

        internal override void LoadFromNee()
        {
            // No separate default is read: the loaded value becomes the default, so the
            // coordinates start out unmodified.
            NEEPro.TLPoint2D valueTLP = _fxProperty.Value.ToPoint2D();
            _valueX = valueTLP.x;
            _defaultValueX = _valueX;
            _valueY = valueTLP.y;
            _defaultValueY = _valueY;
            
            NEEPro.TLPoint2D maxTLP = _fxProperty.Max.ToPoint2D();
            _maxX = maxTLP.x;
            _maxY = maxTLP.y;

            NEEPro.TLPoint2D minTLP = _fxProperty.Min.ToPoint2D();
            _minX = minTLP.x;
            _minY = minTLP.y;
        }
        internal override void SyncToNee()
        {
            // Refuses to write without a valid index or an attached property set.
            if (_neeIndex < 0 || _fxPropertySet == null)
            {
                throw new ArgumentException();
            }

            // default() zeroes the struct, and then only x and y are filled in.
            NEEPro.TLPoint2D tlp = default(NEEPro.TLPoint2D);
            tlp.x = _valueX;
            tlp.y = _valueY;

            _fxProperty.Value.FromPoint2D(tlp);
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            var fxPosition = (FXPropertyPosition)property;

            this.InterpolateMethod = fxPosition.InterpolateMethod;

            // Each coordinate goes through its own clamped, undo-recording setter.
            this.ValueX = fxPosition.ValueX;
            this.ValueY = fxPosition.ValueY;
        }
        
        /// <summary>
        /// FXPropertyPositionEx does not override this, so cloning one gives a plain
        /// FXPropertyPosition without the related link.
        /// </summary>
        public override object Clone()
        {
            return new FXPropertyPosition(this);
        }

        internal override void Serialize(Serialization.FXProperty property)
        {
            
            base.Serialize(property);
            var format = property as Serialization.FXPropertyPosition;
            if (format != null)
            {
                
                // Saves the raw fields, bypassing the setters.
                format.ValueX = this._valueX;
                format.ValueY = this._valueY;
            }
        }
        internal override void Deserialize(Serialization.FXProperty property)
        {
            
            base.Deserialize(property);
            var format = property as Serialization.FXPropertyPosition;
            if (format != null)
            {
                
                // Uses the virtual setters, so values are clamped, recorded for undo and, for
                // FXPropertyPositionEx, also pushed to the related position.
                this.ValueX = format.ValueX;
                this.ValueY = format.ValueY;
            }
        }
    }
    
    public sealed class FXPropertyPositionEx : FXPropertyPosition
    {
        /// <summary>
        /// Reachable both as this public field and through the write-only RelatedPosition. Null
        /// turns forwarding off.
        /// </summary>
        public FXPropertyPosition _relatedPosition;
        
        public FXPropertyPosition RelatedPosition
        {
            set
            {
                _relatedPosition = value;
            }
        }

        public override double ValueX
        {
            set
            {
                // This position is set first, then the same raw value is passed on. The related
                // property clamps against its own range, so the two can differ: with MaxX 1 here
                // and 0.5 there, writing 0.8 leaves 0.8 here and 0.5 there.
                base.ValueX = value;
                if (_relatedPosition != null)
                {
                    _relatedPosition.ValueX = value;
                }
            }
            get
            {
                return base.ValueX;
            }
        }

        public override double ValueY
        {
            set
            {
                // Forwards even when the base write changed nothing. Each side records its own
                // undo step only if its value actually changes.
                base.ValueY = value;
                if (_relatedPosition != null)
                {
                    _relatedPosition.ValueY = value;
                }
            }
            get
            {
                return base.ValueY;
            }
        }

        public override InterpolateMethod InterpolateMethod
        {
            set
            {
                // The interpolation method is forwarded in the same way, so the linked property's
                // interpolation is kept in step with this one's.
                base.InterpolateMethod = value;
                if (_relatedPosition != null)
                {
                    _relatedPosition.InterpolateMethod = value;
                }
            }
            get
            {
                return base.InterpolateMethod;
            }
        }
    }
}
