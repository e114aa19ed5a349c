/*
 * Holds the editable settings of a text effect: text, font, body fill, outline, shadow and
 * alignment. Each setting is kept in a local field and mirrored into a cached params object.
 * Assigning NeTextEffect loads every field from the effect. From then on, each setter records an
 * undo step, updates its field, writes the value into the cached params, assigns the whole params
 * back to the effect and then raises PropertyChanged. NeTextEffect has to be assigned before the
 * setters are used, because they call into the effect.
 */
using SelleVan.Common;
using NEEPro;
using SelleVan.Editing.Serialization;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    public class FXPropertyText : FXProperty
    {
        /// <summary>
        /// Null until NeTextEffect is assigned. The setters use it without a null check.
        /// </summary>
        protected ITextEffect _neTextEffect = null;

        /// <summary>
        /// Cached copy of the effect's params. Setters edit this copy and assign it back as a
        /// whole, so every setting held here is resent with each change.
        /// </summary>
        protected TLTextEngineParams _neTextEffectParams;

        /// <summary>
        /// The link to the engine object that all setters write through.
        /// </summary>
        public ITextEffect NeTextEffect
        {
            get
            {
                return _neTextEffect;
            }

            set
            {
                // Assigning null stores null and leaves every field as it was.
                _neTextEffect = value;
                if (_neTextEffect != null)
                {
                    FromTextEffect(_neTextEffect);
                }
            }
        }

        /// <summary>
        /// Params come from the argument, but the text and font are read from the NeTextEffect
        /// field. The two sources agree only when the argument is the current NeTextEffect, as in
        /// the setter's call. Fields are written directly, so loading records no undo steps and
        /// raises no notifications.
        /// </summary>
        public void FromTextEffect(ITextEffect textEffect)
        {
            _neTextEffectParams = textEffect.Params;
            _value = _neTextEffect.GetText();
            _fontFamily = _neTextEffect.GetFont();
            _fontSize = _neTextEffectParams.FontSize;
            _textColor = _neTextEffectParams.Color;
            _bodyGradientColor = _neTextEffectParams.BodyGradientColor;
            _bodyFillMode = _neTextEffectParams.BodyFillMode;
            _bodyGradientAngle = _neTextEffectParams.BodyGradientAngle;
            _outlineColor = _neTextEffectParams.OutlineColor;
            _shadowColor = _neTextEffectParams.ShadowColor;
            _outlineThickness = _neTextEffectParams.OutlineThickness;
            _shadowX = _neTextEffectParams.ShadowX;
            _shadowY = _neTextEffectParams.ShadowY;
            _shadowBlur = _neTextEffectParams.ShadowBlur;
            // Alignment and font style arrive as uint values and are cast to the local enums, the
            // reverse of the casts in their setters.
            _alignment = (TextAlignment)_neTextEffectParams.Alignment;
            _fontStyle = (FXFontStyle)_neTextEffectParams.FontStyle;
            _shadowFillMode = _neTextEffectParams.ShadowFillMode;
            _shadowGradientColor = _neTextEffectParams.ShadowGradientColor;
            _shadowOpacity = _neTextEffectParams.ShadowOpacity;
            _shadowGradientAngle = _neTextEffectParams.ShadowGradientAngle;
            _outlineFillMode = _neTextEffectParams.OutlineFillMode;
            _outlineGradientAngle = _neTextEffectParams.OutlineGradientAngle;
            _outlineGradientColor = _neTextEffectParams.OutlineGradientColor;
            _outlineOpacity = _neTextEffectParams.OutlineOpacity;
        }

        /// <summary>
        /// May hold null after the setter, while the effect then holds an empty string.
        /// </summary>
        protected string _value;

        public string Value
        {
            get { return _value; }
            set
            {
                // A null value is stored as null but sent to the effect as an empty string. Undo
                // records the previous text, which may itself be null.
                if (_value != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Value", _value, value);
                    _value = value;
                    _neTextEffect.SetText(_value == null ? "" : _value);
                    NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Starting family until FromTextEffect replaces it with the effect's font.
        /// </summary>
        protected string _fontFamily = "Arial";

        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if (_fontFamily != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FontFamily", _fontFamily, value);
                    _fontFamily = value;
                    // A null family is stored, recorded and notified but not sent, so the effect
                    // keeps its previous font.
                    if (_fontFamily != null)
                    {
                        _neTextEffect.SetFont(_fontFamily);
                    }
                    NotifyPropertyChanged("FontFamily");
                }
            }
        }

        protected FXFontStyle _fontStyle;
        public FXFontStyle FontStyle
        {
            get { return _fontStyle; }
            set
            {
                // The comparison is on the enum, so assigning the current style records nothing.
                // The effect receives the enum as its uint value.
                if (_fontStyle != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FontStyle", _fontStyle, value);
                    _neTextEffectParams.FontStyle = (uint)value;
                    _neTextEffect.Params = _neTextEffectParams;
                    _fontStyle = value;
                    NotifyPropertyChanged("FontStyle");
                }
            }
        }

        /// <summary>
        /// Starting size until FromTextEffect copies the effect's size.
        /// </summary>
        protected uint _fontSize = 24;

        public uint FontSize
        {
            get { return _fontSize; }
            set
            {
                if (_fontSize != value)
                {
                    ObjectUndoUnit.SetProperty(this, "FontSize", _fontSize, value);
                    // Params are updated before the local field here, whereas TextColor does the
                    // reverse. Both happen before the notification, so listeners read the new
                    // size.
                    _neTextEffectParams.FontSize = value;
                    _neTextEffect.Params = _neTextEffectParams;
                    _fontSize = value;
                    NotifyPropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// Colors are passed between the effect and this object as raw uint values with no
        /// conversion.
        /// </summary>
        protected uint _textColor;

        public uint TextColor
        {
            get { return _textColor; }
            set
            {
                // Pattern shared by the setters below: skip an equal value, record the old and new
                // value for undo, store it, update the params copy, assign the copy to the effect,
                // then notify.
                if (_textColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "TextColor", _textColor, value);
                    _textColor = value;
                    _neTextEffectParams.Color = _textColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("TextColor");
                }
            }
        }

        protected TLTextFillMode _bodyFillMode;

        public TLTextFillMode BodyFillMode
        {
            get { return _bodyFillMode; }
            set
            {
                if (_bodyFillMode != value)
                {
                    ObjectUndoUnit.SetProperty(this, "BodyFillMode", _bodyFillMode, value);
                    _bodyFillMode = value;
                    // The fill mode is copied unchanged into the params under the matching name.
                    _neTextEffectParams.BodyFillMode = _bodyFillMode;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("BodyFillMode");
                }
            }
        }

        protected uint _bodyGradientColor;

        public uint BodyGradientColor
        {
            get { return _bodyGradientColor; }
            set
            {
                if (_bodyGradientColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "BodyGradientColor", _bodyGradientColor, value);
                    _bodyGradientColor = value;
                    _neTextEffectParams.BodyGradientColor = _bodyGradientColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("BodyGradientColor");
                }
            }
        }

        /// <summary>
        /// Angles are sent as given; no range check or wrapping happens here.
        /// </summary>
        protected double _bodyGradientAngle;

        public double BodyGradientAngle
        {
            get { return _bodyGradientAngle; }
            set
            {
                if (_bodyGradientAngle != value)
                {
                    ObjectUndoUnit.SetProperty(this, "BodyGradientAngle", _bodyGradientAngle, value);
                    _bodyGradientAngle = value;
                    _neTextEffectParams.BodyGradientAngle = _bodyGradientAngle;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("BodyGradientAngle");
                }
            }
        }

        /// <summary>
        /// Backs OutlineFillMode further down; ShadowFillMode uses _shadowFillMode.
        /// </summary>
        protected TLTextFillMode _outlineFillMode;

        public TLTextFillMode ShadowFillMode
        {
            get { return _shadowFillMode; }
            set
            {
                // Changes only the shadow fill mode; the outline fill mode has its own setter and
                // field.
                if (_shadowFillMode != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowFillMode", _shadowFillMode, value);
                    _shadowFillMode = value;
                    _neTextEffectParams.ShadowFillMode = _shadowFillMode;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowFillMode");
                }
            }
        }

        /// <summary>
        /// Backs OutlineGradientAngle, which is copied from the effect's params in FromTextEffect.
        /// </summary>
        protected double _outlineGradientAngle;

        public double OutlineGradientAngle
        {
            get { return _outlineGradientAngle; }
            set
            {
                if (_outlineGradientAngle != value)
                {
                    ObjectUndoUnit.SetProperty(this, "OutlineGradientAngle", _outlineGradientAngle, value);
                    _outlineGradientAngle = value;
                    _neTextEffectParams.OutlineGradientAngle = _outlineGradientAngle;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("OutlineGradientAngle");
                }
            }
        }

        protected uint _outlineGradientColor;

        public uint OutlineGradientColor
        {
            get { return _outlineGradientColor; }
            set
            {
                if (_outlineGradientColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "OutlineGradientColor", _outlineGradientColor, value);
                    _outlineGradientColor = value;
                    _neTextEffectParams.OutlineGradientColor = _outlineGradientColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("OutlineGradientColor");
                }
            }
        }

        /// <summary>
        /// Backs the ShadowFillMode property above.
        /// </summary>
        protected TLTextFillMode _shadowFillMode;

        public TLTextFillMode OutlineFillMode
        {
            get { return _outlineFillMode; }
            set
            {
                // Writes into the params under OutlineFillMode, the same name FromTextEffect reads
                // it from.
                if (_outlineFillMode != value)
                {
                    ObjectUndoUnit.SetProperty(this, "OutlineFillMode", _outlineFillMode, value);
                    _outlineFillMode = value;
                    _neTextEffectParams.OutlineFillMode = _outlineFillMode;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("OutlineFillMode");
                }
            }
        }

        protected uint _shadowGradientColor;

        public uint ShadowGradientColor
        {
            get { return _shadowGradientColor; }
            set
            {
                if (_shadowGradientColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowGradientColor", _shadowGradientColor, value);
                    _shadowGradientColor = value;
                    _neTextEffectParams.ShadowGradientColor = _shadowGradientColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowGradientColor");
                }
            }
        }

        /// <summary>
        /// Opacity values pass straight through to the params; no clamping happens in this class.
        /// </summary>
        protected double _outlineOpacity;

        public double OutlineOpacity
        {
            get { return _outlineOpacity; }
            set
            {
                if (_outlineOpacity != value)
                {
                    ObjectUndoUnit.SetProperty(this, "OutlineOpacity", _outlineOpacity, value);
                    _outlineOpacity = value;
                    _neTextEffectParams.OutlineOpacity = _outlineOpacity;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("OutlineOpacity");
                }
            }
        }

        protected double _shadowOpacity;

        public double ShadowOpacity
        {
            get { return _shadowOpacity; }
            set
            {
                if (_shadowOpacity != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowOpacity", _shadowOpacity, value);
                    _shadowOpacity = value;
                    _neTextEffectParams.ShadowOpacity = _shadowOpacity;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowOpacity");
                }
            }
        }

        protected double _shadowGradientAngle;

        public double ShadowGradientAngle
        {
            get { return _shadowGradientAngle; }
            set
            {
                // Like the other angles, this value reaches the effect exactly as assigned.
                if (_shadowGradientAngle != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowGradientAngle", _shadowGradientAngle, value);
                    _shadowGradientAngle = value;
                    _neTextEffectParams.ShadowGradientAngle = _shadowGradientAngle;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowGradientAngle");
                }
            }
        }
        protected uint _shadowColor;

        public uint ShadowColor
        {
            get { return _shadowColor; }
            set
            {
                if (_shadowColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowColor", _shadowColor, value);
                    _shadowColor = value;
                    _neTextEffectParams.ShadowColor = _shadowColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowColor");
                }
            }
        }

        /// <summary>
        /// Shadow offsets are sent as given; both axes are set independently through ShadowX and
        /// ShadowY.
        /// </summary>
        protected double _shadowX;

        public double ShadowX
        {
            get { return _shadowX; }
            set
            {
                if (_shadowX != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowX", _shadowX, value);
                    _shadowX = value;
                    _neTextEffectParams.ShadowX = _shadowX;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowX");
                }
            }
        }

        protected double _shadowY;

        public double ShadowY
        {
            get { return _shadowY; }
            set
            {
                if (_shadowY != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowY", _shadowY, value);
                    _shadowY = value;
                    _neTextEffectParams.ShadowY = _shadowY;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowY");
                }
            }
        }

        protected double _shadowBlur;

        public double ShadowBlur
        {
            get { return _shadowBlur; }
            set
            {
                // Blur is forwarded unchanged; no lower or upper bound is checked here.
                if (_shadowBlur != value)
                {
                    ObjectUndoUnit.SetProperty(this, "ShadowBlur", _shadowBlur, value);
                    _shadowBlur = value;
                    _neTextEffectParams.ShadowBlur = _shadowBlur;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("ShadowBlur");
                }
            }
        }

        protected uint _outlineColor;

        public uint OutlineColor
        {
            get { return _outlineColor; }
            set
            {
                if (_outlineColor != value)
                {
                    ObjectUndoUnit.SetProperty(this, "OutlineColor", _outlineColor, value);
                    _outlineColor = value;
                    _neTextEffectParams.OutlineColor = _outlineColor;
                    _neTextEffect.Params = _neTextEffectParams;
                    NotifyPropertyChanged("OutlineColor");
                }
            }
        }

        protected double _outlineThickness;

        public double OutlineThickness
        {
            get { return _outlineThickness; }
            set
            {
                // Unlike the other setters, there is no equality check. Assigning the current
                // thickness still records an undo step, resends the params and raises a
                // notification.
                ObjectUndoUnit.SetProperty(this, "OutlineThickness", _outlineThickness, value);
                _outlineThickness = value;
                _neTextEffectParams.OutlineThickness = _outlineThickness;
                _neTextEffect.Params = _neTextEffectParams;
                NotifyPropertyChanged("OutlineThickness");
            }
        }

        /// <summary>
        /// Starts as Initial, a value the Alignment setter does not store.
        /// </summary>
        protected TextAlignment _alignment = TextAlignment.Initial;
        public TextAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                if (_alignment != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Alignment", _alignment, value);
                    // Initial is never stored or sent. Assigning it leaves the current alignment
                    // and the effect unchanged and raises no notification.
                    if (value != TextAlignment.Initial)
                    {
                        _alignment = value;
                        _neTextEffectParams.Alignment = (uint)value;
                        _neTextEffect.Params = _neTextEffectParams;
                        NotifyPropertyChanged("Alignment");
                    }
                }
            }
        }

        /// <summary>
        /// No effect is attached here, so NeTextEffect must be assigned before any setter runs.
        /// </summary>
        public FXPropertyText()
        {
            _type = FXPropertyType.Text;
        }

        /// <summary>
        /// Only the base constructor receives fx. The effect reference and the text settings start
        /// from their field defaults.
        /// </summary>
        internal FXPropertyText(FXProperty fx) : base(fx)
        {
            _type = FXPropertyType.Text;
        }

        internal override void LoadFromNee()
        {
        }

        internal override void SyncToNee()
        {
        }

        internal override void SyncValueFrom(FXProperty property)
        {
        }

        public override object Clone()
        {
            // Builds the copy through the copy constructor above. The result therefore holds what
            // the base constructor copies plus this type's field defaults.
            return new FXPropertyText(this);
        }

        internal override void Serialize(SelleVan.Editing.Serialization.FXProperty property)
        {
        }

        internal override void Deserialize(SelleVan.Editing.Serialization.FXProperty property)
        {
        }
    }
}
