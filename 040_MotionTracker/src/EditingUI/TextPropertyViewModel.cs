/*
 * Backs the text-effect property panel: it shows the selected text effect's FXPropertyText as
 * bindable properties and writes user edits back to it. GetFontProperty and UpdateProperty load an
 * effect item with _isInitProperty set, so the setters only refresh their cached fields and
 * notify. UnselectAll, RemoveEffect and SetDefaultProperty reset the panel to defaults. Once an
 * effect is loaded, a font setter compares against its cached field, then wraps its write to
 * PropertyText in a Start/Commit pair on the item's undo history, passing
 * EditingViewSolution.OnTimelineChanged. Offset and rotation edits use the solution-wide history
 * instead, grouped per drag by the ValueEditor events hooked in OnLoaded. Colors go through
 * ColorValueViewModel instances whose PropertyChanged handlers push changes into PropertyText.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using NEEPro;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TextAlignment = SelleVan.Common.TextAlignment;

namespace MotionTracker.EditingUI
{

    public class TextPropertyViewModel : TreeViewItemViewModel
    {
        private DelegateCommand<object> _addTextCommand;
        private DelegateCommand<object> _fillingColorCommand;
        private DelegateCommand<object> _outlineColorCommand;
        private DelegateCommand<object> _shadowColorCommand;

        /// <summary>
        /// One static list of preset sizes from 8 to 144, in ascending order. AvaliableFontSize
        /// hands out this same mutable instance, so every instance of this class sees any change
        /// made to it.
        /// </summary>
        private static IList<int> _fontSizeSet = new List<int> { 
            8,
            9,
            10,
            11,
            12,
            14,
            16,
            18,
            20,
            22,
            24,
            26,
            28,
            36,
            48,
            72,
            84,
            96,
            120,
            144 
        };

        /// <summary>
        /// Text shown while no effect item is loaded. AddText also uses it as the new effect's text
        /// when it is not empty.
        /// </summary>
        private string _value = "";
        private string _selectedFontFamily = "Arial";
        /// <summary>
        /// Cached size shown when no effect is loaded; like PropertyText.FontSize, the getter
        /// multiplies it by _scale before showing it.
        /// </summary>
        private int _selectedFontSize = 24;
        private int _selectedFontTemplate = -1;
        private FXFontStyle _selectedFontStyle = FXFontStyle.NORMAL;
        private TextAlignment _alignment = TextAlignment.None;
        private long _offsetX = 0;
        private long _offsetY = 0;
        private double _rotation = 0;
        /// <summary>
        /// Track that AddText and CloneOne add new text effects to. It is set by
        /// GetFontProperty(EffectTrack) and UpdateProperty, and is kept when the selection is
        /// cleared.
        /// </summary>
        private EffectTrack _effectTrack = null;
        /// <summary>
        /// A non-null value means a text effect is loaded; the font setters check it before writing
        /// to PropertyText or opening an undo entry.
        /// </summary>
        private ITextEffect _neTextEffect;


        /// <summary>
        /// Source of PropertyText and UndoHistory; both read as null while this is null.
        /// </summary>
        private EffectItem _textEffectItem;
        /// <summary>
        /// While true, setters update only their cached fields and raise notifications, skipping
        /// the write to PropertyText and the undo entry. It is set around loading an item and
        /// resetting to defaults.
        /// </summary>
        private bool _isInitProperty = false;
        private bool _isChangable = false;
        /// <summary>
        /// Display multiplier for the font size: SelectedFontSize shows FontSize × _scale
        /// truncated, so 24 × 1.5 shows "36". UpdateBasicProperty sets it, and it returns to 1 when
        /// the user picks a size.
        /// </summary>
        private double _scale = 1.0f;
        private bool _notifyPreviewUI = true;
        /// <summary>
        /// Last color value seen for each role. Each color getter compares it with its view model's
        /// current color to decide whether to reuse that model or build a new one.
        /// </summary>
        private uint _textColorValue;
        private uint _outlineColorValue;
        private uint _shadowColorValue;
        private ColorValueViewModel _textColor;
        private ColorValueViewModel _outlineColor;
        private ColorValueViewModel _shadowColor;
        /// <summary>
        /// Gates SelectedFontTemplateIndex; when false, picking a template only raises the
        /// notification. Setting it raises no notification itself.
        /// </summary>
        private bool _isTemplateEnable = true;

        /// <summary>
        /// True between a ValueEditor drag start and drag completion. During that span OffsetX,
        /// OffsetY and Rotation do not open their own history entries inside the one the drag
        /// opened.
        /// </summary>
        private bool _isPartOfAction = false;
        
        /// <summary>
        /// Backing fields for the style checkboxes; UpdateFontStyleState derives them from
        /// SelectedFontStyle.
        /// </summary>
        private bool _isBold = false;
        private bool _isStrikeout = false;
        private bool _isItalic = false;
        private bool _isUnderLine = false;

        public TextPropertyViewModel()
            : base(null)
        {
        }

        /// <summary>
        /// Null when no effect item is loaded. The text box focus handlers check for null, while
        /// ApplyFontTemplate, ShowColorDialog and the font setters call it directly once an effect
        /// is loaded.
        /// </summary>
        public SelleVan.Utilities.UndoRedo.History UndoHistory
        {
            get
            {
                return _textEffectItem == null ? null : _textEffectItem.UndoHistory;
            }
        }

        public bool IsTemplateEnable
        {
            get
            {
                return _isTemplateEnable;
            }
            set
            {
                _isTemplateEnable = value;
            }
        }

        /// <summary>
        /// Becomes true when a text effect loads and false when the panel is cleared; raises a
        /// notification so bound controls can follow.
        /// </summary>
        public bool IsChangable
        {
            get
            {
                return _isChangable;
            }
            set
            {
                _isChangable = value;
                OnPropertyChanged("IsChangable");
            }
        }

        #region Command
        /// <summary>
        /// Created on the first read and cached, and it can always execute. It runs AddText and
        /// discards the returned item.
        /// </summary>
        public ICommand AddTextCommand
        {
            get
            {
                if (_addTextCommand == null)
                {
                    _addTextCommand = new DelegateCommand<object>(
                        param =>
                        {
                            AddText();
                        },
                        param => true);
                }
                return _addTextCommand;
            }
        }

        /// <summary>
        /// Each color command opens the modal color dialog on its matching color view model.
        /// Reading TextColor, OutlineColor or ShadowColor needs a loaded PropertyText.
        /// </summary>
        public ICommand FillingColorCommand
        {
            get
            {
                if (_fillingColorCommand == null)
                {
                    _fillingColorCommand = new DelegateCommand<object>(
                        param =>
                        {
                            ShowColorDialog(TextColor);
                        },
                        param => true);
                }
                return _fillingColorCommand;
            }
        }

        public ICommand OutlineColorCommand
        {
            get
            {
                if (_outlineColorCommand == null)
                {
                    _outlineColorCommand = new DelegateCommand<object>(
                        param =>
                        {
                            ShowColorDialog(OutlineColor);
                        },
                        param => true);
                }
                return _outlineColorCommand;
            }
        }

        public ICommand ShadowColorCommand
        {
            get
            {
                if (_shadowColorCommand == null)
                {
                    _shadowColorCommand = new DelegateCommand<object>(
                        param =>
                        {
                            ShowColorDialog(ShadowColor);
                        },
                        param => true);
                }
                return _shadowColorCommand;
            }
        }
        #endregion Command

        /// <summary>
        /// Null until an effect item is loaded; the getters below fall back to their cached fields
        /// in that case.
        /// </summary>
        public FXPropertyText PropertyText
        {
            get
            {
                if (_textEffectItem != null)
                    return _textEffectItem.PropertyText;
                return null;
            }
        }

        /// <summary>
        /// Returns the effect's text when one is loaded, otherwise the cached _value.
        /// </summary>
        public string Value
        {
            get
            {
                if (PropertyText != null)
                {
                    return PropertyText.Value;
                }
                return _value;
            }
            set
            {
                // The comparison uses the cached _value, not PropertyText, so the cache must
                // follow the effect. GetFontProperty keeps it in step by assigning
                // PropertyText.Value during init.
                if (_value != value)
                {
                    if (PropertyText != null)
                    {
                        // During init the value came from PropertyText itself, so writing it back
                        // and signalling a timeline change are skipped. This write opens no undo
                        // entry of its own; the text box focus handlers wrap typing in a "Set
                        // text" entry.
                        if (!_isInitProperty)
                        {
                            PropertyText.Value = value;
                            EditingViewSolution.OnTimelineChanged();
                        }
                    }
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Font list from FontManager; SelectedFontFamily accepts only names contained in it.
        /// </summary>
        public IList<string> Fonts
        {
            get
            {
                return FontManager.FontFamilies;
            }
        }

        public IList<ImageSource> FontTemplates
        {
            get
            {
                return FontManager.TemplateImages;
            }
        }

        /// <summary>
        /// Copies one FontManager template onto PropertyText inside a single "apply font template"
        /// undo entry. The index is not range-checked here; SelectedFontTemplateIndex checks it
        /// first. An effect item must be loaded, since UndoHistory and PropertyText are called
        /// directly.
        /// </summary>
        public void ApplyFontTemplate(int index)
        {
            FontTemplate template = FontManager.FontTemplates[index];
            this.UndoHistory.Start("apply font template", EditingViewSolution.OnTimelineChanged);
            PropertyText.FontStyle = (FXFontStyle)template.FontStyle;
            PropertyText.Alignment = (SelleVan.Editing.TextAlignment)template.Alignment;
            PropertyText.FontFamily = template.FontName;
            // Adds to the template color an alpha term: 0xFF000000 scaled by the template opacity.
            // With opacity 1 and color 0x00FF0000, the result is 0xFFFF0000.
            PropertyText.TextColor = (uint)template.Color + (uint)(0xFF000000 * template.Opacity);
            PropertyText.BodyFillMode = (TLTextFillMode)template.FillMode;
            PropertyText.BodyGradientColor = (uint)template.GradientColor + (uint)(0xFF000000 * template.Opacity);
            PropertyText.BodyGradientAngle = template.GradientAngle;

            PropertyText.ShadowFillMode = (TLTextFillMode)template.ShadowFillMode;
            
            PropertyText.OutlineFillMode = (TLTextFillMode)template.OutlineFillMode;
            PropertyText.OutlineGradientAngle = template.OutlineGradientAngle;
            PropertyText.OutlineGradientColor = (uint)template.OutlineGradientColor + (uint)(0xFF000000 * template.OutlineOpacity);
            PropertyText.ShadowGradientColor = (uint)template.ShadowGradientColor + (uint)(0xFF000000 * template.ShadowOpacity);
            PropertyText.OutlineOpacity = template.OutlineOpacity;
            PropertyText.OutlineColor = (uint)template.OutlineColor + (uint)(0xFF000000 * template.OutlineOpacity);
            PropertyText.ShadowOpacity = template.ShadowOpacity;
            // Blur scales with the font size as ShadowSmooth × FontSize × 1.2, so smooth 0.5 at
            // size 40 gives 24.
            PropertyText.ShadowBlur = template.ShadowSmooth * template.FontSize * 0.3 * 4;
            PropertyText.ShadowColor = (uint)template.ShadowColor + (uint)(0xFF000000 * template.ShadowOpacity);
            // The shadow offset comes from polar form, with distance × half the font size along
            // ShadowAngle in radians (Math.Cos/Math.Sin), and Y negated. Size 40, distance 1 and
            // angle 0 give ShadowX 20 and ShadowY 0.
            PropertyText.ShadowX = template.FontSize * 0.5 * template.ShadowDistance * Math.Cos(template.ShadowAngle);
            PropertyText.ShadowY = -template.FontSize * 0.5 * template.ShadowDistance * Math.Sin(template.ShadowAngle);
            // Thickness is a tenth of FontSize × template thickness, so size 40 with thickness 2
            // gives 8.
            PropertyText.OutlineThickness = template.FontSize * template.OutlineThickness * 10.0 / 100.0;
            PropertyText.ShadowGradientAngle = template.ShadowGradientAngle;
            // The setters compare against these cached values, so they follow the template too.
            _selectedFontStyle = PropertyText.FontStyle;
            _alignment = (TextAlignment)PropertyText.Alignment;
            _selectedFontFamily = PropertyText.FontFamily;

            // Raises a notification for each name written above so bound controls re-read it.
            OnPropertyChanged("SelectedFontStyle");
            OnPropertyChanged("Alignment");
            OnPropertyChanged("SelectedFontFamily");
                        
            OnPropertyChanged("TextColor");
            OnPropertyChanged("BodyFillMode");
            OnPropertyChanged("BodyGradientColor");
            OnPropertyChanged("BodyGradientAngle");
            OnPropertyChanged("ShadowFillMode");
            OnPropertyChanged("OutlineFillMode");
            OnPropertyChanged("OutlineGradientAngle");
            OnPropertyChanged("OutlineGradientColor");
            OnPropertyChanged("ShadowGradientColor");
            OnPropertyChanged("OutlineOpacity");
            OnPropertyChanged("OutlineColor");
            OnPropertyChanged("ShadowOpacity");
            OnPropertyChanged("ShadowBlur");
            OnPropertyChanged("ShadowColor");
            OnPropertyChanged("ShadowX");
            OnPropertyChanged("ShadowY");
            OnPropertyChanged("OutlineThickness");
            OnPropertyChanged("ShadowGradientAngle");

            // Every write and notification above sits between Start and Commit.
            UndoHistory.Commit();
        }

        /// <summary>
        /// Always reads -1, so no template shows as selected. The setter applies the chosen
        /// template when it is in range and templates are enabled, then notifies so bindings read
        /// -1 again.
        /// </summary>
        public int SelectedFontTemplateIndex
        {
            get
            {
                return -1;
            }
            set
            {
                int count = FontManager.FontTemplates.Count;
                if (value >= 0 && value < count && _isTemplateEnable)
                {
                    ApplyFontTemplate(value);
                }
                OnPropertyChanged("SelectedFontTemplateIndex");
            }
        }

        public string SelectedFontFamily
        {
            get
            {
                if (PropertyText != null)
                {
                    return PropertyText.FontFamily;
                }
                return _selectedFontFamily;
            }
            // A name not in Fonts resets only the cached name to "Arial" and notifies, without
            // touching the effect. A known name that differs from the cache case-insensitively
            // ("arial" equals "Arial") is written to PropertyText in its own undo entry when an
            // effect is loaded and init is off.
            set
            {
                if (!Fonts.Contains(value))
                {
                    _selectedFontFamily = "Arial";
                    OnPropertyChanged("SelectedFontFamily");
                }
                else
                {
                    if (string.IsNullOrEmpty(_selectedFontFamily) || string.Compare(_selectedFontFamily, value, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        if (_neTextEffect != null && !_isInitProperty)
                        {
                            this.UndoHistory.Start("Set font family", EditingViewSolution.OnTimelineChanged);
                            PropertyText.FontFamily = value;
                            this.UndoHistory.Commit();
                        }
                        _selectedFontFamily = value;
                        OnPropertyChanged("SelectedFontFamily");
                    }
                }
            }
        }

        public IList<int> AvaliableFontSize
        {
            get
            {
                return _fontSizeSet;
            }
        }

        public string SelectedFontSize
        {
            get
            {
                // Shows the size times _scale, truncated by the int cast: FontSize 24 with _scale
                // 1.3 shows "31".
                if (PropertyText != null)
                {
                    return Convert.ToString((int)((double)PropertyText.FontSize * _scale));
                }
                return Convert.ToString((int)((double)_selectedFontSize * _scale));
            }
            set
            {
                // Convert.ToInt32 returns 0 for null, which the check below ignores. It throws
                // FormatException for non-numeric text.
                int fontValue = Convert.ToInt32(value);
                if (fontValue > 0)
                {
                    if (_neTextEffect != null && !_isInitProperty)
                    {
                        double fSize = (uint)fontValue;

                        // Choosing a size resets _scale to 1 and passes that scale to the preview,
                        // so the entered size shows unscaled. Values under 8 are raised to 8 on
                        // the effect only: entering "5" sets FontSize 8 while _selectedFontSize
                        // keeps 5.
                        this.UndoHistory.Start("Set font size", EditingViewSolution.OnTimelineChanged);
                        _scale = 1.0f;
                        if (fSize < 8)
                            fSize = 8;

                        EditingViewSolution.EditViewModel.PreviewViewModel.SetCurrentTextScale(new Point(_scale, _scale));
                        PropertyText.FontSize = (uint)fSize;
                        this.UndoHistory.Commit();
                    }
                    _selectedFontSize = fontValue;
                    OnPropertyChanged("SelectedFontSize");
                }
            }
        }

        public FXFontStyle SelectedFontStyle
        {
            get
            {
                if (PropertyText != null)
                {
                    return PropertyText.FontStyle;
                }
                return _selectedFontStyle;
            }
            set
            {
                // The bold, italic, underline and strikeout setters all end here. Each toggle
                // therefore becomes its own "Set font style" entry when an effect is loaded and
                // init is off.
                if (_selectedFontStyle != value)
                {
                    if (_neTextEffect != null && !_isInitProperty)
                    {
                        this.UndoHistory.Start("Set font style", EditingViewSolution.OnTimelineChanged);
                        PropertyText.FontStyle = value;
                        this.UndoHistory.Commit();
                    }
                    _selectedFontStyle = value;
                    OnPropertyChanged("SelectedFontStyle");
                }
            }
        }

        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                // Adds the BOLD bit with |= when it is missing. ^= is reached only when the bit is
                // set, so it clears it: ITALIC with IsBold true becomes ITALIC|BOLD. The result is
                // applied through SelectedFontStyle.
                _isBold = value;

                FXFontStyle fontstyle = SelectedFontStyle;
                if (_isBold && (fontstyle & FXFontStyle.BOLD) != FXFontStyle.BOLD)
                {
                    fontstyle |= FXFontStyle.BOLD;
                }
                else if (!_isBold && (fontstyle & FXFontStyle.BOLD) == FXFontStyle.BOLD)
                {
                    fontstyle ^= FXFontStyle.BOLD;
                }
                SelectedFontStyle = fontstyle;
            }
        }

        public bool IsStrikeout
        {
            get
            {
                return _isStrikeout;
            }
            set
            {
                // Same bit logic as IsBold, applied to STRIKEOUT.
                _isStrikeout = value;

                FXFontStyle fontstyle = SelectedFontStyle;
                if (_isStrikeout && (fontstyle & FXFontStyle.STRIKEOUT) != FXFontStyle.STRIKEOUT)
                {
                    fontstyle |= FXFontStyle.STRIKEOUT;
                }
                else if (!_isStrikeout && (fontstyle & FXFontStyle.STRIKEOUT) == FXFontStyle.STRIKEOUT)
                {
                    fontstyle ^= FXFontStyle.STRIKEOUT;
                }
                SelectedFontStyle = fontstyle; 
            }
        }

        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                // Same bit logic as IsBold, applied to ITALIC.
                _isItalic = value;

                FXFontStyle fontstyle = SelectedFontStyle;
                if (_isItalic && (fontstyle & FXFontStyle.ITALIC) != FXFontStyle.ITALIC)
                {
                    fontstyle |= FXFontStyle.ITALIC;
                }
                else if (!_isItalic && (fontstyle & FXFontStyle.ITALIC) == FXFontStyle.ITALIC)
                {
                    fontstyle ^= FXFontStyle.ITALIC;
                }
                SelectedFontStyle = fontstyle; 
            }
        }

        public bool IsUnderLine
        {
            get
            {
                return _isUnderLine;
            }
            set
            {
                // Same bit logic as IsBold, applied to UNDERLINE.
                _isUnderLine = value;

                FXFontStyle fontstyle = SelectedFontStyle;
                if (_isUnderLine && (fontstyle & FXFontStyle.UNDERLINE) != FXFontStyle.UNDERLINE)
                {
                    fontstyle |= FXFontStyle.UNDERLINE;
                }
                else if (!_isUnderLine && (fontstyle & FXFontStyle.UNDERLINE) == FXFontStyle.UNDERLINE)
                {
                    fontstyle ^= FXFontStyle.UNDERLINE;
                }
                SelectedFontStyle = fontstyle; 
            }
        }

        public TextAlignment Alignment
        {
            get
            {
                if (PropertyText != null)
                {
                    return (TextAlignment)PropertyText.Alignment;
                }
                return _alignment;
            }
            set
            {
                // The comparison uses the cached _alignment. The two TextAlignment enums are cast
                // into each other, which maps a member to the one with the same underlying number.
                if (_alignment != value)
                {
                    if (_neTextEffect != null && !_isInitProperty)
                    {
                        this.UndoHistory.Start("Set font alignment", EditingViewSolution.OnTimelineChanged);
                        PropertyText.Alignment = (SelleVan.Editing.TextAlignment)value;
                        this.UndoHistory.Commit();
                    }
                    _alignment = value;
                    OnPropertyChanged("Alignment");
                }
            }
        }

        public long OffsetX
        {
            get { return _offsetX; }
            set
            {
                // Outside a drag and outside init, each assignment is its own "Text Position
                // Change" entry on the solution history. During a drag, OnValueDragStarted has
                // already opened the entry and OnValueDragCompleted commits it. The value is only
                // stored and notified here; this class writes it to no effect.
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("Text Position Change");
                }
                _offsetX = value;
                OnPropertyChanged("OffsetX");
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                }                
            }
        }

        public long OffsetY
        {
            get { return _offsetY; }
            set
            {
                // Same history handling as OffsetX.
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("Text Position Change");
                }
                _offsetY = value;
                OnPropertyChanged("OffsetY");
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                }
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                // Same history handling as OffsetX.
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("Text Position Change");
                }
                _rotation = value;
                OnPropertyChanged("Rotation");
                if (!_isPartOfAction && !_isInitProperty)
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                }
            }
        }

        /// <summary>
        /// Set false around the bulk updates in this class and back to true after them.
        /// </summary>
        public bool NotifyPreviewUI
        {
            get
            {
                return _notifyPreviewUI;
            }
            set
            {
                _notifyPreviewUI = value;
            }
        }

        public ColorValueViewModel TextColor
        {
            get
            {
                // Reuses the cached view model while its color still matches _textColorValue,
                // refreshing it from PropertyText. When the colors differ, as after a color change
                // made with no effect loaded, the old model is unhooked and disposed, and a new
                // one is built from PropertyText. Either path reads PropertyText.
                if (_textColor != null)
                {
                    if (_textColorValue != _textColor._color)
                    {
                        _textColor.PropertyChanged -= new PropertyChangedEventHandler(_textColor_PropertyChanged);
                        _textColor.Dispose();
                    }
                    else
                    {
                        _textColorValue = PropertyText.TextColor;
                        _textColor._color = _textColorValue;
                        return _textColor;
                    }
                }
                _textColorValue = PropertyText.TextColor;
                // The two flags are false/false for text, true/false for outline and false/true
                // for shadow.
                _textColor = new ColorValueViewModel(_textColorValue, false, false);
                _textColor.PropertyChanged += new PropertyChangedEventHandler(_textColor_PropertyChanged);
                return _textColor;
            }
            set
            {
                // Takes the given model's color as the current value, so the next read reuses this
                // model.
                _textColor = value;
                _textColorValue = _textColor._color;
                OnPropertyChanged("TextColor");
            }
        }

        public ColorValueViewModel OutlineColor
        {
            get
            {
                if (_outlineColor != null)
                {
                    if (_outlineColorValue != _outlineColor._color)
                    {
                        _outlineColor.PropertyChanged -= new PropertyChangedEventHandler(_outlineColor_PropertyChanged);
                        _outlineColor.Dispose();
                    }
                    else
                    {
                        _outlineColorValue = PropertyText.OutlineColor;
                        _outlineColor._color = _outlineColorValue;
                        // Outline and shadow models also carry rounded geometry. Math.Round rounds
                        // half to even, so 2.6 gives 3 and 2.5 gives 2.
                        _outlineColor.OutlineThickness = Math.Round(PropertyText.OutlineThickness);
                        return _outlineColor;
                    }
                }
                _outlineColorValue = PropertyText.OutlineColor;
                _outlineColor = new ColorValueViewModel(_outlineColorValue, true, false);
                _outlineColor.OutlineThickness = Math.Round(PropertyText.OutlineThickness);
                _outlineColor.PropertyChanged += new PropertyChangedEventHandler(_outlineColor_PropertyChanged);
                return _outlineColor;
            }
            set
            {
                _outlineColor = value;
                _outlineColorValue = _outlineColor._color;
                OnPropertyChanged("OutlineColor");
            }
        }

        public ColorValueViewModel ShadowColor
        {
            get
            {
                if (_shadowColor != null)
                {
                    if (_shadowColorValue != _shadowColor._color)
                    {
                        _shadowColor.PropertyChanged -= new PropertyChangedEventHandler(_shadowColor_PropertyChanged);
                        _shadowColor.Dispose();
                    }
                    else
                    {
                        _shadowColorValue = PropertyText.ShadowColor;
                        _shadowColor._color = _shadowColorValue;
                        // Shadow offsets and blur are rounded the same way on both the reuse path
                        // and the rebuild path.
                        _shadowColor.ShadowX = Math.Round(PropertyText.ShadowX);
                        _shadowColor.ShadowY = Math.Round(PropertyText.ShadowY);
                        _shadowColor.ShadowBlur = Math.Round(PropertyText.ShadowBlur);
                        return _shadowColor;
                    }
                }
                _shadowColorValue = PropertyText.ShadowColor;
                _shadowColor = new ColorValueViewModel(_shadowColorValue, false, true);
                _shadowColor.ShadowX = Math.Round(PropertyText.ShadowX);
                _shadowColor.ShadowY = Math.Round(PropertyText.ShadowY);
                _shadowColor.ShadowBlur = Math.Round(PropertyText.ShadowBlur);
                _shadowColor.PropertyChanged += new PropertyChangedEventHandler(_shadowColor_PropertyChanged);
                return _shadowColor;
            }
            set
            {
                _shadowColor = value;
                _shadowColorValue = _shadowColor._color;
                OnPropertyChanged("ShadowColor");
            }
        }

        #region Event

        /// <summary>
        /// A new command object is created on every read, unlike the cached commands above. It runs
        /// OnLoaded with the command parameter, which must be a FrameworkElement.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnUnLoaded);
            }
        }

        /// <summary>
        /// Hooks drag events on the named offset and rotation editors so that a whole drag forms
        /// one history entry. It also hooks focus events on the text box so that typing forms one
        /// "Set text" entry. Elements that FindName does not find, or that have another type, are
        /// skipped.
        /// </summary>
        protected void OnLoaded(object sender)
        {
            FrameworkElement basicElement = (FrameworkElement)sender;
            ValueEditor offsetXEditor = basicElement.FindName("OffsetXEditor") as ValueEditor;
            ValueEditor offsetYEditor = basicElement.FindName("OffsetYEditor") as ValueEditor;
            ValueEditor rotationEditor = basicElement.FindName("RotationEditor") as ValueEditor;

            TextBox textEditor = basicElement.FindName("TextEditor") as TextBox;

            if (offsetXEditor != null)
            {
                offsetXEditor.ValueDragStarted += OnValueDragStarted;
                offsetXEditor.ValueDragCompleted += OnValueDragCompleted;
            }

            if (offsetYEditor != null)
            {
                offsetYEditor.ValueDragStarted += OnValueDragStarted;
                offsetYEditor.ValueDragCompleted += OnValueDragCompleted;
            }

            if (rotationEditor != null)
            {
                rotationEditor.ValueDragStarted += OnValueDragStarted;
                rotationEditor.ValueDragCompleted += OnValueDragCompleted;
            }

            if (textEditor != null)
            {
                textEditor.GotFocus+=new RoutedEventHandler(textEditor_Focused);
                textEditor.LostFocus +=new RoutedEventHandler(textEditor_LostFocus);
                textEditor.LostKeyboardFocus +=new KeyboardFocusChangedEventHandler(textEditor_LostFocus);
            }

        }

        /// <summary>
        /// Opens the "Set text" entry that Value edits fall under while the box has focus. Nothing
        /// happens while no effect item is loaded.
        /// </summary>
        private void textEditor_Focused(object sender, RoutedEventArgs e)
        {
            if (this.UndoHistory != null)
            {
                this.UndoHistory.Start("Set text", EditingViewSolution.OnTimelineChanged);
            }
        }

        /// <summary>
        /// Closes the entry opened on focus, again only when an effect item is loaded.
        /// </summary>
        private void textEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.UndoHistory != null)
            {
                this.UndoHistory.Commit();
            }
        }

        /// <summary>
        /// Removes the handlers OnLoaded added. The new delegates created here match the added ones
        /// because delegate equality compares target and method.
        /// </summary>
        protected void OnUnLoaded(object sender)
        {
            FrameworkElement basicElement = (FrameworkElement)sender;
            ValueEditor offsetXEditor = basicElement.FindName("OffsetXEditor") as ValueEditor;
            ValueEditor offsetYEditor = basicElement.FindName("OffsetYEditor") as ValueEditor;
            ValueEditor rotationEditor = basicElement.FindName("RotationEditor") as ValueEditor;

            TextBox textEditor = basicElement.FindName("TextEditor") as TextBox;

            if (offsetXEditor != null)
            {
                offsetXEditor.ValueDragStarted -= OnValueDragStarted;
                offsetXEditor.ValueDragCompleted -= OnValueDragCompleted;
            }

            if (offsetYEditor != null)
            {
                offsetYEditor.ValueDragStarted -= OnValueDragStarted;
                offsetYEditor.ValueDragCompleted -= OnValueDragCompleted;
            }

            if (rotationEditor != null)
            {
                rotationEditor.ValueDragStarted -= OnValueDragStarted;
                rotationEditor.ValueDragCompleted -= OnValueDragCompleted;
            }

            if (textEditor != null)
            {
                textEditor.GotFocus -= new RoutedEventHandler(textEditor_Focused);
                textEditor.LostFocus -= new RoutedEventHandler(textEditor_LostFocus);
                textEditor.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(textEditor_LostFocus);
            }
        }

        private void OnValueDragStarted(object sender, RoutedEventArgs e)
        {
            // The flag is set before Start so that setters fired by the drag skip their own
            // entries. It is cleared only after Commit.
            _isPartOfAction = true;
            MotionTracker.EditingView.EditingViewSolution.Current.History.Start("Text Position Change");
        }

        private void OnValueDragCompleted(object sender, RoutedEventArgs e)
        {
            MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
            _isPartOfAction = false;
        }

        #endregion Event

        /// <summary>
        /// Remembers the track for AddText and CloneOne and drops any selected effect.
        /// </summary>
        public void GetFontProperty(EffectTrack effectTrack)
        {
            _effectTrack = effectTrack;
            UnselectAll();
        }

        public void GetFontProperty(EffectItem effectItem)
        {
            // Both references are cleared first, so every early return below leaves no effect
            // loaded.
            _neTextEffect = null;
            _textEffectItem = null;

            if (effectItem == null)
            {
                // A null selection shows empty text and default values.
                Value = "";
                SetDefaultProperty();                
                return;
            }

            // An item without NeEffectCom returns with nothing loaded but with the displayed
            // values left as they were.
            if (effectItem.NeEffectCom == null)
            {
                return;
            }
            _textEffectItem = effectItem;
            _neTextEffect = (effectItem.NeEffectCom).AsTextEffect();
            // If AsTextEffect gives null, _textEffectItem stays set, so PropertyText still
            // resolves. The setters do not write in that case because _neTextEffect is null.
            if (_neTextEffect != null)
            {
                // In init mode each setter below receives the effect's own value, updates its
                // cache and notifies, without writing back or opening entries. SelectedFontSize
                // receives the raw FontSize, and _scale stays as UpdateBasicProperty left it.
                _isInitProperty = true;
                _notifyPreviewUI = false;
                this.IsChangable = true;
                Value = PropertyText.Value;
                SelectedFontFamily = PropertyText.FontFamily;
                SelectedFontSize = Convert.ToString(PropertyText.FontSize);
                SelectedFontStyle = PropertyText.FontStyle;
                Alignment = (TextAlignment)PropertyText.Alignment;
                // Refreshes the style checkboxes once SelectedFontStyle holds the loaded style.
                UpdateFontStyleState();
                _isInitProperty = false;
                _notifyPreviewUI = true;
            }
        }

        /// <summary>
        /// Resets the cached values in init mode, so no effect is written even if one is loaded.
        /// _scale is set to 1 before SelectedFontSize notifies, and UpdateBasicProperty zeroes the
        /// offsets and rotation and sets the scale to 1.
        /// </summary>
        private void SetDefaultProperty()
        {
            NotifyPreviewUI = false;
            _isInitProperty = true;

            _scale = 1.0;
            SelectedFontSize = "24";
            SelectedFontStyle = FXFontStyle.NORMAL;
            SelectedFontFamily = "Arial";
            Alignment = TextAlignment.Default;
            UpdateBasicProperty(0, 0, 0, 1);

            _isInitProperty = false;

            NotifyPreviewUI = true;
        }

        /// <summary>
        /// Adds a text effect to the remembered track inside one "Add text effect" entry on the
        /// track's undo history. The effect gets the cached text or the localized sample text,
        /// Arial and size 24. Returns _textEffectItem, which is unchanged when no track is set.
        /// </summary>
        public EffectItem AddText()
        {
            if (_effectTrack != null)
            {
                _effectTrack.UndoHistory.Start("Add text effect", EditingViewSolution.OnTimelineChanged);
                _textEffectItem = (_effectTrack as MotionTrackingTrack).AddTextEffect();
                if (_textEffectItem != null)
                {
                    _neTextEffect = _textEffectItem.NeEffectCom.AsTextEffect();
                }
                if (_neTextEffect != null)
                {

                    // Empty cached text gets the sample text; otherwise the text typed before
                    // adding is kept.
                    if (string.IsNullOrEmpty(_value))
                        PropertyText.Value = MTResources.Strings.GetString("EditingUI.SampleText");
                    else
                        PropertyText.Value = _value;

                    PropertyText.FontFamily = "Arial";
                    PropertyText.FontSize = 24;
                }
                _effectTrack.UndoHistory.Commit();
            }

            // Queued at Background priority, which WPF runs after input and render work, so it
            // runs after the current operation. SetDefaultProperty then runs in init mode and
            // leaves the new effect's values as set above.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    EditingViewSolution.EditViewModel.PreviewViewModel.UpdatePreviewSelect(EditingViewSolution.EditViewModel.PreviewViewModel.CurrentPlayPosition);
                    SetDefaultProperty();
                }));      
            return _textEffectItem;
        }

        /// <summary>
        /// Brackets the whole modal session in one "Set font color" entry. Edits that the dialog
        /// makes to the bound view model reach the color handlers, which write PropertyText while
        /// the entry is open. Needs a loaded effect item.
        /// </summary>
        public void ShowColorDialog(ColorValueViewModel viewModel)
        {
            this.UndoHistory.Start("Set font color", EditingViewSolution.OnTimelineChanged);
            ColorPickerDialog dialog = new ColorPickerDialog();
            dialog.DataContext = viewModel;
            dialog.ShowDialog();
            this.UndoHistory.Commit();
        }

        /// <summary>
        /// Returns null when the preview reports effect operations unavailable, when no track is
        /// set, or when the source item has no text effect; in that last case the new item is
        /// already on the track. Otherwise it copies the source's text, font and Params into
        /// _neTextEffect, reloads PropertyText from it, and returns the item AddTextEffect created.
        /// </summary>
        public EffectItem CloneOne(EffectItem sourceItem)
        {
            if (!EditingViewSolution.EditViewModel.PreviewViewModel.IsEffectOperationAvailable())
                return null;

            EffectItem effectItem;
            if (_effectTrack == null)
                return null;

            effectItem = (_effectTrack as MotionTrackingTrack).AddTextEffect();
            ITextEffect textEffect = sourceItem.NeEffectCom.AsTextEffect();
            if (textEffect == null)
                return null;
            _neTextEffect.SetText(textEffect.GetText());
            _neTextEffect.SetFont(textEffect.GetFont());
            _neTextEffect.Params = textEffect.Params;
            PropertyText.FromTextEffect(_neTextEffect);
            return effectItem;
        }

        /// <summary>
        /// Writes the four backing fields directly rather than through the setters, which would
        /// rebuild the style and write it back. It then notifies each flag.
        /// </summary>
        private void UpdateFontStyleState()
        {
            _isBold = (SelectedFontStyle & FXFontStyle.BOLD) == FXFontStyle.BOLD;
            _isItalic = (SelectedFontStyle & FXFontStyle.ITALIC) == FXFontStyle.ITALIC;
            _isUnderLine = (SelectedFontStyle & FXFontStyle.UNDERLINE) == FXFontStyle.UNDERLINE;
            _isStrikeout = (SelectedFontStyle & FXFontStyle.STRIKEOUT) == FXFontStyle.STRIKEOUT;

            OnPropertyChanged("IsBold");
            OnPropertyChanged("IsItalic");
            OnPropertyChanged("IsUnderLine");
            OnPropertyChanged("IsStrikeout");
        }

        /// <summary>
        /// The basic values and _scale are set first, so the size shown after GetFontProperty
        /// includes fontScale: fontScale 2 with FontSize 24 shows "48". With a null item,
        /// SetDefaultProperty resets _scale to 1 instead.
        /// </summary>
        public void UpdateProperty(long offsetX, long offsetY, double rotation, EffectItem effectItem, Track modelTrack, double fontScale = 1.0)
        {
            NotifyPreviewUI = false;
            _effectTrack = modelTrack as EffectTrack;
            UpdateBasicProperty(offsetX, offsetY, rotation, fontScale);
            GetFontProperty(effectItem);
            NotifyPreviewUI = true;
        }

        /// <summary>
        /// Assigns the fields directly, so no history entry is opened, unlike the setters.
        /// Notifying SelectedFontSize lets the shown size pick up the new scale.
        /// </summary>
        public void UpdateBasicProperty(long offsetX, long offsetY, double rotation, double scale)
        {
            NotifyPreviewUI = false;

            _offsetX = offsetX;
            OnPropertyChanged("OffsetX");
            _offsetY = offsetY;
            OnPropertyChanged("OffsetY");
            _rotation = rotation;
            OnPropertyChanged("Rotation");
            _scale = scale;
            OnPropertyChanged("SelectedFontSize");

            NotifyPreviewUI = true;
        }

        /// <summary>
        /// Clears the loaded effect, resets the panel to defaults and refreshes the style flags.
        /// </summary>
        public void RemoveEffect(EffectItem effectItem)
        {
            _neTextEffect = null;
            _textEffectItem = null;

            Value = "";
            IsChangable = false;
            SetDefaultProperty();
            UpdateFontStyleState();
        }

        public void UnselectEffect(EffectItem effect)
        {
            // Clears the panel only when the given item is the loaded one, compared with !=; any
            // other item is ignored.
            if (_textEffectItem != effect)
                return;

            UnselectAll();
        }

        /// <summary>
        /// Clears the loaded effect and resets the panel; _effectTrack is kept, so AddText still
        /// has a target afterwards.
        /// </summary>
        public void UnselectAll()
        {
            NotifyPreviewUI = false;
            _neTextEffect = null;
            _textEffectItem = null;

            this.Value = "";
            this.IsChangable = false;
            this.SetDefaultProperty();

            NotifyPreviewUI = false;
            UpdateFontStyleState();
            NotifyPreviewUI = true;  
        }

        void _textColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Writes a picked text color to the effect only when an effect is loaded and the color
            // differs from the cached value. Updating the cache lets TextColor reuse this model on
            // its next read. Property names other than SelectedColor are ignored.
            ColorValueViewModel colorValueVM = sender as ColorValueViewModel;

            if (colorValueVM == null)
                return;

            if (e.PropertyName == "SelectedColor")
            {
                if (_neTextEffect != null && _textColorValue!= colorValueVM._color)
                {
                    _textColorValue = colorValueVM._color;
                    PropertyText.TextColor = _textColorValue;
                    EditingViewSolution.OnTimelineChanged();
                }
            }
        }

        void _outlineColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Color changes follow the text color rule. OutlineThickness is forwarded without any
            // cache comparison whenever an effect is loaded.
            ColorValueViewModel colorValueVM = sender as ColorValueViewModel;

            if (colorValueVM == null)
                return;

            switch (e.PropertyName)
            {
                case "SelectedColor":
                    if (_neTextEffect != null && _outlineColorValue!= colorValueVM._color)
                    {
                        _outlineColorValue = colorValueVM._color;
                        PropertyText.OutlineColor = _outlineColorValue;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
                case "OutlineThickness":
                    if (_neTextEffect != null)
                    {
                        PropertyText.OutlineThickness = colorValueVM.OutlineThickness;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
            }
        }

        void _shadowColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the color as for text, and forwards ShadowX, ShadowY and ShadowBlur
            // directly. Each write signals a timeline change.
            ColorValueViewModel colorValueVM = sender as ColorValueViewModel;

           if(colorValueVM == null)
            return;

            switch (e.PropertyName)
            {
                case "SelectedColor":
                    if (_neTextEffect != null && _shadowColorValue != colorValueVM._color)
                    {
                        _shadowColorValue = colorValueVM._color;
                        PropertyText.ShadowColor = _shadowColorValue;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
                case "ShadowX":
                    if (_neTextEffect != null)
                    {
                        PropertyText.ShadowX = colorValueVM.ShadowX;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
                case "ShadowY":
                    if (_neTextEffect != null)
                    {
                        PropertyText.ShadowY = colorValueVM.ShadowY;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
                case "ShadowBlur":
                    if (_neTextEffect != null)
                    {
                        PropertyText.ShadowBlur = colorValueVM.ShadowBlur;
                        EditingViewSolution.OnTimelineChanged();
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps PropertyText notification names to this model's property names so bindings refresh
        /// when the effect changes. FontStyle also refreshes the four style flags; other names are
        /// ignored.
        /// </summary>
        public void propertyText_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FontStyle":
                    OnPropertyChanged("SelectedFontStyle");
                    UpdateFontStyleState();
                    break;
                case "Value":
                    OnPropertyChanged("Value");
                    break;
                case "Alignment":
                    OnPropertyChanged("Alignment");
                    break;
                case "FontFamily":
                    OnPropertyChanged("SelectedFontFamily");
                    break;
                case "FontSize":
                    OnPropertyChanged("SelectedFontSize");
                    break;
            }
        }


    }
}
