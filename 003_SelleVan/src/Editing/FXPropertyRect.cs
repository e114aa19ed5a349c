/*
 * An effect property that holds a rectangle: a position (ValueX, ValueY) with defaults, plus a
 * width and height. Each setter records an undo entry with the old value, then stores the new one
 * and raises change notification. LoadFromNee reads the underlying engine property and resets the
 * defaults to the loaded position. SyncToNee writes the fields back, SyncValueFrom copies another
 * rectangle through the setters, and Clone uses the copy constructor.
 */
using System;
using SelleVan.Common;
using NEEPro;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// Represents the rectant property
    /// </summary>
    public class FXPropertyRect : FXProperty
    {
        protected double _valueX;
        protected double _defaultValueX;
        protected double _valueY;
        protected double _defaultValueY;
        protected double _width;
        protected double _height;


        public FXPropertyRect()
        {
            _type = FXPropertyType.Rect;
        }

        /// <summary>
        /// fx must be an FXPropertyRect; otherwise the cast yields null and the first field copy
        /// throws.
        /// </summary>
        internal FXPropertyRect(FXProperty fx)
            : base(fx)
        {
            FXPropertyRect rect = fx as FXPropertyRect;
            _type = FXPropertyType.Rect;

            _name = rect.Name;
            _neeIndex = rect.NeeIndex;
            _interplateMethod = rect.InterpolateMethod;
            _valueX = rect.ValueX;
            _valueY = rect.ValueY;
            _width = rect.Width;
            _height = rect.Height;
            _defaultValueX = rect.DefaultValueX;
            _defaultValueY = rect.DefaultValueY;
        }

        public double DefaultValueX
        {
            get
            {
                return _defaultValueX;
            }
        }

        public virtual double ValueX
        {
            get
            {
                return _valueX;
            }

            set
            {
                // Exact comparison. Setting the same value records no undo entry and raises no
                // notification.
                if (_valueX != value)
                {
                    // The undo entry is recorded before the field changes, so it captures the
                    // previous value.
                    ObjectUndoUnit.SetProperty(this, "ValueX", _valueX, value);

                    _valueX = value;
                    NotifyPropertyChanged("ValueX");
                }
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
            get
            {
                return _valueY;
            }

            set
            {
                if (_valueY != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ValueY", _valueY, value);

                    _valueY = value;
                    NotifyPropertyChanged("ValueY");
                }
            }
        }

        public virtual double Width
        {
            get
            {
                return _width;
            }

            set
            {
                if (_width != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Width", _width, value);

                    _width = value;
                    NotifyPropertyChanged("Width");
                }
            }
        }

        public virtual double Height
        {
            get
            {
                return _height;
            }

            set
            {
                if (_height != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Height", _height, value);

                    _height = value;
                    NotifyPropertyChanged("Height");
                }
            }
        }
        #region FXProperty

        public override bool IsModified
        {
            get
            {
                // Only the position is compared with its defaults. A change to width or height
                // counts only if the base class reports it.
                return base.IsModified || DefaultValueX != ValueX || DefaultValueY != ValueY;
            }
        }

        public override Object Clone()
        {
            return new FXPropertyRect(this);
        }

        internal override void LoadFromNee()
        {
            TLRect rect = _fxProperty.Value.ToRect();

            _valueX = rect.x;
            _valueY = rect.y;
            // The defaults become the loaded position, so right after loading IsModified depends
            // only on the base class.
            _defaultValueX = rect.x;
            _defaultValueY = rect.y;
            _width = rect.width;
            _height = rect.height;
        }

        /// <summary>
        /// Overwrites the current values and defaults without an undo entry or notification.
        /// </summary>
        public void ReloadFromNee()
        {
            LoadFromNee();
        }

        internal override void SyncToNee()
        {
            // Throws when the property has no engine index or property set.
            if (_neeIndex < 0 || _fxPropertySet == null)
            {
                throw new ArgumentException();
            }

            TLRect rect = new TLRect();
            rect.x = _valueX;
            rect.y = _valueY;
            rect.width = _width;
            rect.height = _height;

            _fxProperty.Value.FromRect(rect);
        }

        internal override void SyncValueFrom(FXProperty property)
        {
            // A direct cast, so a property of another kind throws InvalidCastException. Values go
            // through the setters, so each change creates its own undo entry and notification.
            FXPropertyRect rect = (FXPropertyRect)property;
            InterpolateMethod = rect.InterpolateMethod;
            ValueX = rect.ValueX;
            ValueY = rect.ValueY;
            Width = rect.Width;
            Height = rect.Height;
        }

        #endregion FXProperty
    }
}
