/*
 * Connects a subtitle style panel to the subtitle items held by a timeline. Each style setter
 * stores its value in a private field. Unless _isInitProperty is set, the setter then writes the
 * value either to every timeline item (when IsApplyToAll is on) or only to the preview item, which
 * UpdateProperty takes from the first selected item. Most of these writes are bracketed by
 * StartAction/EndAction and recorded in SubtitleEditHistory. Colours are exposed through
 * ColorValueViewModel objects that the getters rebuild on demand; their SelectedColor changes come
 * back through the private handlers and are pushed to items. UpdateProperty, RestoreProperty and
 * ApplyProperty sync the fields and items in bulk, and UpdateOffsetX/UpdateOffsetY let the
 * timeline write offsets back without going through the setters.
 */
namespace DorleRex.Subtitle.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Input;

    using DorleRex.Dialog;
    using DorleRex.Helper;
    using DorleRex.Playback;
    using DorleRex.Subtitle.Helper;
    using DorleRex.ViewModels;
    using ColorTranslator = DorleRex.Subtitle.Helper.ColorTranslator;

    /// <summary>
    /// Subtitle preoperty view model.
    /// </summary>
    public class SubtitlePropertyViewModel : ViewModeBase
    {
        #region Private Members

        /// <summary>
        /// The available font size values.
        /// </summary>
        private static IList<int> _fontSizeSet = new List<int>
            { 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 60, 72, 84, 96, 120, 144 };
        
        /// <summary>
        /// The flag to indicate whether to enable setting the property.
        /// It's mainly used to differentiate with operations programmed code vs user interactions with UI.
        /// </summary>
        private bool _notifyPreviewUI = true;

        /// <summary>
        /// The font alignment.
        /// </summary>
        private TextAlignment _alignment = TextAlignment.Center;

        /// <summary>
        /// The selected font family.
        /// </summary>
        private string _selectedFontFamily = "Arial";
        
        /// <summary>
        /// The selected font size.
        /// </summary>
        private int _selectedFontSize = SubtitleItem.DEFAULT_FONT_SIZE;

        /// <summary>
        /// The selected font style.
        /// </summary>
        private FXFontStyle _selectedFontStyle;
        
        /// <summary>
        /// The offset X.
        /// </summary>
        private long _offsetX;

        /// <summary>
        /// The offset Y.
        /// </summary>
        private long _offsetY;

        /// <summary>
        /// A flag representing whether we're initializing the property.
        /// </summary>
        private bool _isInitProperty;

        /// <summary>
        /// The selected color.
        /// </summary>
        private ColorValueViewModel _textColor;
        
        /// <summary>
        /// The selected outline color.
        /// </summary>
        private ColorValueViewModel _outlineColor;
        
        /// <summary>
        /// The selected shadow color.
        /// </summary>
        private ColorValueViewModel _shadowColor;

        /// <summary>
        /// The text color value.
        /// </summary>
        private uint _textColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.White);

        /// <summary>
        /// The outline color value.
        /// </summary>
        private uint _outlineColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.Black);

        /// <summary>
        /// The shadow color value.
        /// </summary>
        private uint _shadowColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Color.FromArgb(128, 0, 0, 0));

        /// <summary>
        /// The text preview item.
        /// </summary>
        private SubtitleItem textPreviewItem;

        /// <summary>
        /// The timeline.
        /// </summary>
        private TimelineViewModel timeline;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SubtitlePropertyViewModel" /> class.
        /// </summary>
        /// <param name="timelineViewModel">The timeline view model</param>
        public SubtitlePropertyViewModel(TimelineViewModel timelineViewModel)
        {
            // The timeline is the only source of subtitle items. Every apply-to-all loop, history
            // entry and UpdateSubtitle call goes through it, so a setter that runs with
            // _isInitProperty false needs it to be non-null.
            this.timeline = timelineViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the MainWindow for the app.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                // The as cast yields null when the application has no main window or its main
                // window is not a MainWindow.
                return System.Windows.Application.Current.MainWindow as MainWindow;
            }
        }

        /// <summary>
        /// Gets the text preview item.
        /// </summary>
        public SubtitleItem TextPreviewItem
        {
            get
            {
                // Is null until UpdateProperty receives a non-empty list, and SetDefaultProperty
                // sets it back to null. Every non-apply-to-all branch checks it before writing.
                return this.textPreviewItem;
            }
        }

        /// <summary>
        /// Changable properties.
        /// </summary>
        private bool _isChangable;
        public bool IsChangable
        {
            get
            {
                return _isChangable;
            }

            set
            {
                _isChangable = value;
                // Raises the notification on every assignment, even when the value does not
                // change. UpdateChangable and SetDefaultProperty are the callers shown here.
                this.OnPropertyChanged("IsChangable");
            }
        }

        /// <summary>
        /// Set true by the OffsetY setter on any real change, including changes made while
        /// _isInitProperty is set. SetDefaultProperty and RestoreProperty clear it. ApplyProperty
        /// and UpdateChangable read it to decide whether the panel's OffsetY or an automatic value
        /// is used.
        /// </summary>
        private bool isOffsetYChanged;

        /// <summary>
        /// Gets or sets the value indicating whether the OffsetY value has been changed by user.
        /// </summary>
        public bool IsOffsetYChanged
        {
            get
            {
                return isOffsetYChanged;
            }
            set
            {
                // The equality guard keeps repeated identical assignments from raising
                // IsOffsetYChanged notifications.
                if (isOffsetYChanged != value)
                {
                    isOffsetYChanged = value;
                    this.OnPropertyChanged("IsOffsetYChanged");
                }
            }
        }

        /// <summary>
        /// Starts as true, so a new instance sends style edits to every timeline item rather than
        /// only to the preview item.
        /// </summary>
        private bool isApplyToAll = true;

        /// <summary>
        /// Gets or sets a value indicating apply to all or not.
        /// </summary>
        public bool IsApplyToAll
        {
            get
            {
                return isApplyToAll;
            }

            set
            {
                if (isApplyToAll != value)
                {
                    isApplyToAll = value;
                    // Only switching the flag on does any work. The panel's whole current style,
                    // OffsetY included, is copied onto every item. No StartAction/EndAction is
                    // used, so this bulk copy adds no entry to SubtitleEditHistory.
                    if (isApplyToAll)
                    {
                        // Update all items with current setting.
                        List<SubtitleProperty> updateProperties = new List<SubtitleProperty>
                        {
                            SubtitleProperty.Font,
                            SubtitleProperty.FontSize,
                            SubtitleProperty.FontStyle,
                            SubtitleProperty.Alignment,
                            SubtitleProperty.TextColor,
                            SubtitleProperty.OutlineColor,
                            SubtitleProperty.ShadowColor,
                            SubtitleProperty.LetterSpacing,
                            SubtitleProperty.LineSpacing,
                            SubtitleProperty.Scale,
                            SubtitleProperty.OffsetX,
                            SubtitleProperty.OffsetY,
                            SubtitleProperty.OutlineThickness,
                            SubtitleProperty.ShadowPosition
                        };

                        // Every item receives the panel's _offsetY whatever IsOffsetYChanged says.
                        // ApplyProperty, by contrast, only writes OffsetY conditionally.
                        foreach (var item in this.timeline.SubtitleItems)
                        {
                            item.Font = this._selectedFontFamily;
                            item.FontSize = this._selectedFontSize;
                            item.FontStyle = (int)this._selectedFontStyle;
                            item.Alignment = (int)this._alignment;
                            item.TextColor = this._textColorValue;
                            item.OutlineColor = this._outlineColorValue;
                            item.ShadowColor = this._shadowColorValue;
                            item.LetterSpacing = this.letterSpacing;
                            item.LineSpacing = this.lineSpacing;
                            item.Scale = this.scale;
                            item.OffsetX = this._offsetX;
                            item.OffsetY = this._offsetY;
                            item.OutlineThickness = this.outlineThickness;
                            item.ShadowPosition = this.shadowPosition;
                        }

                        // One refresh call with the full property list is made after all items
                        // have been written, not one call per property.
                        this.timeline.UpdateAllSubtitleStyle(updateProperties);
                    }

                    // Raised whether the flag was turned on or off, but only when it actually
                    // changed.
                    this.OnPropertyChanged("IsApplyToAll");
                }
            }
        }

        /// <summary>
        /// Gets all fonts avaliable.
        /// </summary>
        public IList<string> Fonts
        {
            get
            {
                // The list comes from FontManager on each read. UpdateFonts raises "Fonts" so that
                // bindings read it again.
                return FontManager.FontFamilies;
            }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        public string Font
        {
            get
            {
                return this._selectedFontFamily;
            }

            set
            {
                // A name not found in Fonts makes the setter store "Arial", announce it and return
                // early. The fallback is never written to the items or to the preview item.
                if (!this.Fonts.Contains(value))
                {
                    this._selectedFontFamily = "Arial";
                    this.OnPropertyChanged("Font");
                    return;
                }

                // The comparison ignores case. For example, assigning "arial" while "Arial" is
                // stored counts as no change, so nothing is stored or propagated.
                if (string.IsNullOrEmpty(this._selectedFontFamily) || string.Compare(this._selectedFontFamily, value, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    this._selectedFontFamily = value;

                    // While _isInitProperty is set, as inside UpdateProperty and RestoreProperty,
                    // only the field changes. The items are then left for ApplyProperty or the
                    // timeline to update.
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                // Each write is wrapped as an UndoType.PropertyChanged action. The
                                // single history entry after the loop is added only when the
                                // timeline has items, so an empty timeline records nothing.
                                item.StartAction(UndoType.PropertyChanged);
                                item.Font = this._selectedFontFamily;
                                item.EndAction();
                            }

                            // The timeline is refreshed once, after every item has its new font.
                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.Font);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            // This branch runs only when IsApplyToAll is false, so IsUpdate is
                            // always set to true on the preview item before its font changes.
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.Font = this._selectedFontFamily;
                        }
                    }

                    this.OnPropertyChanged("Font");
                }
            }
        }
        
        /// <summary>
        /// Gets the available font size values.
        /// </summary>
        public IList<int> AvaliableFontSize
        {
            get
            {
                // Returns the one static list shared by every instance. Nothing in the FontSize
                // setter checks a value against it.
                return _fontSizeSet;
            }
        }

        /// <summary>
        /// Gets or sets the Font size.
        /// </summary>
        public string FontSize
        {
            get
            {
                // The size is kept as an int and converted to and from a string at this boundary.
                // For example, 24 is read as "24".
                return Convert.ToString(this._selectedFontSize);
            }

            set
            {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for text
                // such as "12pt". For example, "28" stores 28 and, outside init, pushes it to the
                // items.
                var intValue = Convert.ToInt32(value);
                if (this._selectedFontSize != intValue)
                {
                    this._selectedFontSize = intValue;

                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.FontSize = this._selectedFontSize;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.FontSize);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.FontSize = this._selectedFontSize;
                        }
                    }

                    this.OnPropertyChanged("FontSize");
                }

            }
        }

        /// <summary>
        /// Gets or sets the font style.
        /// </summary>
        public FXFontStyle FontStyle
        {
            get
            {
                return this._selectedFontStyle;
            }

            set
            {
                // The whole flag set is compared. Assigning Bold|Italic when Bold|Italic is
                // already stored does nothing.
                if (this._selectedFontStyle != value)
                {
                    this._selectedFontStyle = value;

                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                // Items store the style as its integer value, so each flag
                                // combination maps to one int.
                                item.FontStyle = (int)this._selectedFontStyle;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.FontStyle);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.FontStyle = (int)this._selectedFontStyle;
                        }
                    }

                    this.OnPropertyChanged("FontStyle");
                }
            }
        }

        private bool _isBold;

        /// <summary>
        /// Gets or sets a value indicating whether it's bold.
        /// </summary>
        public bool IsBold
        {
            get
            {
                return _isBold;
            }

            set
            {
                // The flag is stored first and then the style is rebuilt from the current
                // FontStyle. For example, with Italic stored and IsBold set true, Italic|Bold goes
                // to the FontStyle setter, which propagates it. This setter raises no notification
                // of its own; UpdateFontStyleState does that.
                _isBold = value;

                var currentFontStyle = this.FontStyle;
                if (_isBold && ((currentFontStyle & FXFontStyle.Bold) != FXFontStyle.Bold))
                {
                    currentFontStyle |= FXFontStyle.Bold;
                }
                else if (!_isBold && ((currentFontStyle & FXFontStyle.Bold) == FXFontStyle.Bold))
                {
                    // XOR clears Bold here only because the condition has just confirmed that the
                    // bit is set.
                    currentFontStyle ^= FXFontStyle.Bold;
                }

                // When the bit already matches, currentFontStyle equals the stored style and the
                // FontStyle setter's equality check makes this assignment a no-op.
                this.FontStyle = currentFontStyle;
            }
        }

        private bool _isStrikeout;
        /// <summary>
        /// Gets or sets a value indicating whether it's strikeout.
        /// </summary>
        public bool IsStrikeout
        {
            get
            {
                return _isStrikeout;
            }

            set
            {
                // Follows the same rebuild as IsBold, for the Strikeout bit only. The other bits
                // of the stored style are kept.
                _isStrikeout = value;

                var currentFontStyle = this.FontStyle;

                if (_isStrikeout && ((currentFontStyle & FXFontStyle.Strikeout) != FXFontStyle.Strikeout))
                {
                    currentFontStyle |= FXFontStyle.Strikeout;
                }
                else if (!_isStrikeout && ((currentFontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout))
                {
                    currentFontStyle ^= FXFontStyle.Strikeout;
                }

                this.FontStyle = currentFontStyle;
            }
        }

        private bool _isItalic;
        /// <summary>
        /// Gets or sets a value indicating whether it's italic.
        /// </summary>
        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }

            set
            {
                // Follows the same rebuild as IsBold for the Italic bit. For example, with Bold
                // stored and IsItalic set false, the style stays Bold and no propagation happens.
                _isItalic = value;

                var currentFontStyle = this.FontStyle;

                if (_isItalic && ((currentFontStyle & FXFontStyle.Italic) != FXFontStyle.Italic))
                {
                    currentFontStyle |= FXFontStyle.Italic;
                }
                else if (!_isItalic && ((currentFontStyle & FXFontStyle.Italic) == FXFontStyle.Italic))
                {
                    currentFontStyle ^= FXFontStyle.Italic;
                }

                this.FontStyle = currentFontStyle;
            }
        }

        private bool _isUnderLine;
        /// <summary>
        /// Gets or sets a value indicating whether it's underline.
        /// </summary>
        public bool IsUnderLine
        {
            get
            {
                return _isUnderLine;
            }

            set
            {
                // Follows the same rebuild as IsBold for the Underline bit. The final FontStyle
                // assignment is where the change reaches the items.
                _isUnderLine = value;

                var currentFontStyle = this.FontStyle;

                if (_isUnderLine && ((currentFontStyle & FXFontStyle.Underline) != FXFontStyle.Underline))
                {
                    currentFontStyle |= FXFontStyle.Underline;
                }
                else if (!_isUnderLine && ((currentFontStyle & FXFontStyle.Underline) == FXFontStyle.Underline))
                {
                    currentFontStyle ^= FXFontStyle.Underline;
                }

                this.FontStyle = currentFontStyle;
            }
        }

        /// <summary>
        /// Gets or sets the font alignment.
        /// </summary>
        public TextAlignment Alignment
        {
            get
            {
                return this._alignment;
            }

            set
            {
                if (this._alignment != value)
                {
                    this._alignment = value;

                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.Alignment = (int)this._alignment;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.Alignment);
                            // After the new alignment reaches every item, OffsetX is read back
                            // from the preview item through the OffsetX setter. If that value
                            // differs from _offsetX, the setter pushes it to every item and adds
                            // its own history entry, before the alignment entry added below.
                            if (this.textPreviewItem != null)
                            {
                                this.OffsetX = this.textPreviewItem.OffsetX;
                            }
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.Alignment = (int)this._alignment;
                        }
                    }
                    // Raised only on a real change, after items and history have been updated.
                    this.OnPropertyChanged("Alignment");
                }
            }
        }

        private int letterSpacing = 0;
        /// <summary>
        /// Gets or sets the letter gap.
        /// </summary>
        public int LetterSpacing
        {
            get
            {
                return this.letterSpacing;
            }
            set
            {
                if (this.letterSpacing != value)
                {
                    // Unlike Font or OffsetX, the apply-to-all path here writes items without
                    // StartAction/EndAction and without a history entry. LineSpacing and Scale
                    // behave the same way.
                    letterSpacing = value;
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.LetterSpacing = this.letterSpacing;
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.LetterSpacing);
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.LetterSpacing = this.letterSpacing;
                        }
                    }

                    this.OnPropertyChanged("LetterSpacing");
                }
            }
        }

        private int lineSpacing = 0;
        /// <summary>
        /// Gets or sets the line spacing.
        /// </summary>
        public int LineSpacing
        {
            get
            {
                return this.lineSpacing;
            }
            set
            {
                if (this.lineSpacing != value)
                {
                    // Follows the same flow as LetterSpacing. The value is an int and
                    // SetDefaultProperty and RestoreProperty reset it to 0.
                    lineSpacing = value;
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.LineSpacing = this.lineSpacing;
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.LineSpacing);
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.LineSpacing = this.lineSpacing;
                        }
                    }
                    this.OnPropertyChanged("LineSpacing");
                }
            }
        }

        /// <summary>
        /// Starts at 100, the same value that SetDefaultProperty and RestoreProperty restore.
        /// </summary>
        private double scale = 100;
        /// <summary>
        /// Gets or sets the scale of the font, which can present a magnification.
        /// </summary>
        public double Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                // Uses exact double equality. 100 and 100.0 compare equal, but values produced by
                // arithmetic may differ in their last bits and still count as a change.
                if (this.scale != value)
                {
                    scale = value;
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.Scale = this.scale;
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.Scale);
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.Scale = this.scale;
                        }
                    }
                    this.OnPropertyChanged("Scale");
                }
            }
        }

        /// <summary>
        /// Gets or sets the OffsetX of subtitle.
        /// </summary>
        public long OffsetX
        {
            get
            {
                return this._offsetX;
            }
            set
            {
                if (this._offsetX != value)
                {
                    this._offsetX = value;

                    // Inside init, only the field changes. Outside init, the apply-to-all loop
                    // records undo history as Font does.
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.OffsetX = this._offsetX;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.OffsetX);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        
                        // This block is not an else branch. With apply-to-all on, the preview item
                        // also gets the offset, and IsUpdate becomes false.
                        if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.OffsetX = this._offsetX;
                        }
                    }
                }

                // Raised even when the value is unchanged, so bound controls re-read _offsetX
                // after every assignment.
                OnPropertyChanged("OffsetX");
            }
        }

        /// <summary>
        /// Gets or sets the default OffsetY value.
        /// </summary>
        long defaultOffsetY = 0;

        /// <summary>
        /// Gets or sets the OffsetY of subtitle.
        /// </summary>
        public long OffsetY
        {
            get
            {
                return this._offsetY;
            }
            set
            {
                if (this._offsetY != value)
                {
                    // The flag is set before the _isInitProperty check, so changes made through
                    // UpdateProperty or RestoreProperty raise it too. UpdateOffsetY writes the
                    // field directly and leaves it untouched.
                    this.IsOffsetYChanged = true;
                    this._offsetY = value;

                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.OffsetY = this._offsetY;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.OffsetY);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.OffsetY = this._offsetY;
                        }
                    }
                }
                // Like OffsetX, this notification is raised whether or not the value changed.
                OnPropertyChanged("OffsetY");
            }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        public ColorValueViewModel TextColor
        {
            get
            {
                // The cached view model is rebuilt when none exists or when _textColorValue has
                // drifted from its _color. Drift happens after UpdateProperty, SetDefaultProperty
                // or RestoreProperty write the field directly.
                if (this._textColor == null || this._textColorValue != this._textColor._color)
                {
                    if (this._textColor != null)
                    {
                        // The handler is detached before Dispose so the discarded view model no
                        // longer calls into this instance.
                        this._textColor.PropertyChanged -= this._textColor_PropertyChanged;
                        this._textColor.Dispose();
                    }
                    if (this.textPreviewItem != null)
                    {
                        // On a rebuild, the value is read from the preview item when there is one,
                        // so a value written straight into _textColorValue is replaced by the
                        // preview item's own colour. Without a preview item, the fallback is
                        // white.
                        this._textColorValue = this.textPreviewItem.TextColor;
                    }
                    else
                    {
                        this._textColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.White);
                    }

                    this._textColor = new ColorValueViewModel(this._textColorValue, DorleRex.Resources.Strings.IDS_TEXT_COLOR);
                    this._textColor.PropertyChanged += this._textColor_PropertyChanged;
                }
                else if (this.textPreviewItem != null)
                {
                    // When the cache still matches, each read still copies the preview item's
                    // colour into the existing view model's _color instead of building a new one.
                    this._textColorValue = this.textPreviewItem.TextColor;
                    this._textColor._color = this._textColorValue;
                }
                return this._textColor;
            }

            set
            {
                // Stores the given object and copies its colour. The setter does not attach
                // _textColor_PropertyChanged, so only view models built by the getter report
                // SelectedColor changes here. A null value throws NullReferenceException on the
                // next line.
                this._textColor = value;
                this._textColorValue = this._textColor._color;
                this.OnPropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// Gets or sets the outline color.
        /// </summary>
        public ColorValueViewModel OutlineColor
        {
            get
            {
                // Uses the same rebuild rule as TextColor, driven by _outlineColorValue.
                if (this._outlineColor == null
                     || this._outlineColorValue != this._outlineColor._color)
                {
                    if (this._outlineColor != null)
                    {
                        this._outlineColor.PropertyChanged -= this._outlineColor_PropertyChanged;
                        this._outlineColor.Dispose();
                    }
                    if (this.textPreviewItem != null)
                    {
                        this._outlineColorValue = this.textPreviewItem.OutlineColor;
                    }
                    else
                    {
                        // Without a preview item, the outline falls back to black.
                        this._outlineColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.Black);
                    }

                    this._outlineColor = new ColorValueViewModel(this._outlineColorValue, DorleRex.Resources.Strings.IDS_OUTLINE);
                    this._outlineColor.PropertyChanged += this._outlineColor_PropertyChanged;
                }
                else if (this.textPreviewItem != null)
                {
                    this._outlineColorValue = this.textPreviewItem.OutlineColor;
                    // Uses the same in-place sync from the preview item as TextColor when the
                    // cache matches.
                    this._outlineColor._color = this._outlineColorValue;
                }
                return this._outlineColor;
            }

            set
            {
                this._outlineColor = value;
                // Uses the same storage as the TextColor setter. The outline change handler is not
                // attached here.
                this._outlineColorValue = this._outlineColor._color;
                this.OnPropertyChanged("OutlineColor");
            }
        }

        /// <summary>
        /// Gets or sets the shadow color.
        /// </summary>
        public ColorValueViewModel ShadowColor
        {
            get
            {
                // Uses the same rebuild rule as TextColor, driven by _shadowColorValue.
                if (this._shadowColor == null
                     || this._shadowColorValue != this._shadowColor._color)
                {
                    if (this._shadowColor != null)
                    {
                        this._shadowColor.PropertyChanged -= this._shadowColor_PropertyChanged;
                        this._shadowColor.Dispose();
                    }
                    if (this.textPreviewItem != null)
                    {
                        this._shadowColorValue = this.textPreviewItem.ShadowColor;
                    }
                    else
                    {
                        // Without a preview item, the shadow falls back to black with alpha 128,
                        // translated to a Win32 value in the same way as the field initializer.
                        this._shadowColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Color.FromArgb(128, 0, 0, 0));
                    }

                    this._shadowColor = new ColorValueViewModel(this._shadowColorValue, DorleRex.Resources.Strings.IDS_SHADOW);
                    this._shadowColor.PropertyChanged += this._shadowColor_PropertyChanged;
                }
                else if (this.textPreviewItem != null)
                {
                    this._shadowColorValue = this.textPreviewItem.ShadowColor;
                    this._shadowColor._color = this._shadowColorValue;
                }

                return this._shadowColor;
            }

            set
            {
                this._shadowColor = value;
                // Uses the same storage as the other colour setters. The shadow change handler is
                // not attached here.
                this._shadowColorValue = this._shadowColor._color;
                this.OnPropertyChanged("ShadowColor");
            }
        }

        /// <summary>
        /// Starts at 1, matching the reset value in SetDefaultProperty and RestoreProperty.
        /// </summary>
        private long outlineThickness = 1;
        /// <summary>
        /// Gets or sets the outline thickness.
        /// </summary>
        public long OutlineThickness
        {
            get
            {
                return this.outlineThickness;
            }
            set
            {
                if (this.outlineThickness != value)
                {
                    this.outlineThickness = value;
                    // Follows the same init, apply-to-all and preview flow as Font, with undo
                    // history recorded in apply-to-all mode.
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.OutlineThickness = this.outlineThickness;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.OutlineThickness);

                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.OutlineThickness = this.outlineThickness;
                        }
                    }

                    this.OnPropertyChanged("OutlineThickness");
                }
            }
        }

        /// <summary>
        /// Starts at 1, matching the reset value in SetDefaultProperty and RestoreProperty.
        /// </summary>
        private long shadowPosition = 1;
        /// <summary>
        /// Gets or sets the shadow position.
        /// </summary>
        public long ShadowPosition
        {
            get
            {
                return this.shadowPosition;
            }
            set
            {
                if (this.shadowPosition != value)
                {
                    this.shadowPosition = value;
                    // Follows the same init, apply-to-all and preview flow as OutlineThickness.
                    if (!this._isInitProperty)
                    {
                        if (this.IsApplyToAll)
                        {
                            foreach (var item in this.timeline.SubtitleItems)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.ShadowPosition = this.shadowPosition;
                                item.EndAction();
                            }

                            this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.ShadowPosition);
                            if (this.timeline.SubtitleItems.Count > 0)
                            {
                                SubtitleEditHistory.AddHistory(new UndoRedoOperation(this.timeline.SubtitleItems));
                            }
                        }
                        else if (this.textPreviewItem != null)
                        {
                            this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                            this.textPreviewItem.ShadowPosition = this.shadowPosition;
                        }
                    }
                    this.OnPropertyChanged("ShadowPosition");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to notify.
        /// </summary>
        public bool NotifyPreviewUI
        {
            get
            {
                return this._notifyPreviewUI;
            }
            set
            {
                // Only stores the flag and raises no notification. SetDefaultProperty and
                // UpdateProperty clear it and set it again around their work.
                this._notifyPreviewUI = value;
            }
        }

        /// <summary>
        /// Gets the FillingColorCommand command.
        /// </summary>
        public ICommand FillingColorCommand
        {
            get
            {
                // A new command object is created on every read, and it can always execute.
                return new GenericCommand
                {
                  CanExecuteCallback = (a) => true,
                  ExecuteCallback = (a) =>
                  {
                      // Every item starts a PropertyChanged action before the dialog opens. Colour
                      // picks reach the items through _textColor_PropertyChanged, which writes
                      // them without bracketing of its own.
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          item.StartAction(UndoType.PropertyChanged);
                      }
                      // ShowDialog blocks until the picker closes. Reading TextColor here may
                      // first rebuild the view model that is handed to the dialog.
                      this.ShowColorDialog(this.TextColor);
                      
                      List<SubtitleItem> modifiedItems = new List<SubtitleItem>();
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          // EndAction's result selects the items that go into history. One entry
                          // covers all changed items, and no entry is added if the dialog changed
                          // nothing.
                          if (item.EndAction())
                          {
                              modifiedItems.Add(item);
                          }
                      }

                      if (modifiedItems.Count > 0)
                      {
                          SubtitleEditHistory.AddHistory(new UndoRedoOperation(modifiedItems));
                      }
                  }
                };
            }
        }

        /// <summary>
        /// Gets the OutlineColorCommand command.
        /// </summary>
        public ICommand OutlineColorCommand
        {
            get
            {
                return new GenericCommand
                {
                  CanExecuteCallback = (a) => true,
                  ExecuteCallback = (a) =>
                  {
                      // Uses the same bracketing around the dialog as FillingColorCommand. Here
                      // changes arrive through _outlineColor_PropertyChanged.
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          item.StartAction(UndoType.PropertyChanged);
                      }
                      // Reading OutlineColor may rebuild its view model from the preview item
                      // before the dialog receives it.
                      this.ShowColorDialog(this.OutlineColor);

                      List<SubtitleItem> modifiedItems = new List<SubtitleItem>();
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          if (item.EndAction())
                          {
                              modifiedItems.Add(item);
                          }
                      }

                      if (modifiedItems.Count > 0)
                      {
                          SubtitleEditHistory.AddHistory(new UndoRedoOperation(modifiedItems));
                      }
                  }
                };
            }
        }

        /// <summary>
        /// Gets the ShadowColorCommand command.
        /// </summary>
        public ICommand ShadowColorCommand
        {
            get
            {
                return new GenericCommand
                {
                  CanExecuteCallback = (a) => true,
                  ExecuteCallback = (a) =>
                  {
                      // Uses the same bracketing around the dialog as FillingColorCommand, fed by
                      // _shadowColor_PropertyChanged.
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          item.StartAction(UndoType.PropertyChanged);
                      }
                      this.ShowColorDialog(this.ShadowColor);

                      List<SubtitleItem> modifiedItems = new List<SubtitleItem>();
                      foreach (var item in this.timeline.SubtitleItems)
                      {
                          if (item.EndAction())
                          {
                              modifiedItems.Add(item);
                          }
                      }

                      if (modifiedItems.Count > 0)
                      {
                          SubtitleEditHistory.AddHistory(new UndoRedoOperation(modifiedItems));
                      }
                  }
                };
            }
        }

        /// <summary>
        /// Displays the color picker dialog.
        /// </summary>
        /// <param name="viewModel">
        /// The color value view model.
        /// </param>
        public void ShowColorDialog(ColorValueViewModel viewModel)
        {
            var dialog = new ColorPickerDialog();
            // The view model becomes the dialog's DataContext, so the picker edits that object
            // directly and its change handler propagates the picks.
            dialog.DataContext = viewModel;
            // The call is modal. It returns only after the dialog closes, which the commands rely
            // on to end their actions afterwards.
            dialog.ShowDialog();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the property to default value.
        /// </summary>
        public void SetDefaultProperty()
        {
            this.IsChangable = false;
            this.NotifyPreviewUI = false;
            // The preview item is cleared before the setters run, so non-apply-to-all branches
            // have no target. _isInitProperty stays false, though, so with IsApplyToAll on, each
            // setter whose value differs pushes the default to every item and records history.
            this.textPreviewItem = null;

            // Goes through the string setter. The default size is converted to text and parsed
            // back.
            this.FontSize = Convert.ToString(SubtitleItem.DEFAULT_FONT_SIZE);
            this.FontStyle = FXFontStyle.Regular;
            this.Font = "Arial";
            this.Alignment = TextAlignment.Center;
            this.LetterSpacing = 0;
            this.LineSpacing = 0;
            this.Scale = 100;
            this.OffsetX = 0;
            this.OffsetY = 0;

            this.OutlineThickness = 1;
            this.ShadowPosition = 1;
            // The colour fields are assigned directly, with no item update and no notification.
            // The next getter read sees the mismatch and rebuilds each view model from the
            // defaults.
            this._textColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.White);
            this._outlineColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.Black);
            this._shadowColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Color.FromArgb(128, 0, 0, 0));

            // Each IsX assignment passes through the FontStyle setter, which is a no-op whenever
            // the bit already agrees with Regular.
            this.IsBold = (this.FontStyle & FXFontStyle.Bold) == FXFontStyle.Bold;
            this.IsItalic = (this.FontStyle & FXFontStyle.Italic) == FXFontStyle.Italic;
            this.IsUnderLine = (this.FontStyle & FXFontStyle.Underline) == FXFontStyle.Underline;
            this.IsStrikeout = (this.FontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout;
            // Cleared after the OffsetY assignment above, which sets the flag whenever the offset
            // actually changed.
            this.IsOffsetYChanged = false;
            // Resetting to 0 lets the next UpdateOffsetY capture a fresh default.
            this.defaultOffsetY = 0;
            // Set back on as the last step, after every default has been applied.
            this.NotifyPreviewUI = true;
        }

        /// <summary>
        /// Restores the property to default value.
        /// </summary>
        public void RestoreProperty()
        {
            // With the flag set, each setter below only stores its value. Items are updated
            // afterwards, one at a time, through ApplyProperty.
            this._isInitProperty = true;

            this.FontSize = Convert.ToString(SubtitleItem.DEFAULT_FONT_SIZE);
            this.FontStyle = FXFontStyle.Regular;
            this.Font = "Arial";
            this.Alignment = TextAlignment.Center;
            this.LetterSpacing = 0;
            this.LineSpacing = 0;
            this.Scale = 100;
            this.OffsetX = 0;
            // Restores the offset captured by UpdateOffsetY. This can set IsOffsetYChanged, which
            // is cleared again after the per-item pass.
            this.OffsetY = this.defaultOffsetY;

            this.OutlineThickness = 1;
            this.ShadowPosition = 1;
            this._textColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.White);
            this._outlineColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Colors.Black);
            this._shadowColorValue = (uint)ColorTranslator.TranslateMediaColorToWin32Color(System.Windows.Media.Color.FromArgb(128, 0, 0, 0));

            // Cleared before the per-item pass. ApplyProperty writes item fields directly
            // regardless of the flag.
            this._isInitProperty = false;

            List<SubtitleItem> modifiedItems = new List<SubtitleItem>();
            foreach (var item in this.timeline.SubtitleItems)
            {
                item.StartAction(UndoType.PropertyChanged);
                // With isReset true, OffsetY is never taken from the panel. It is recomputed from
                // each item's EffectScope when the height is positive, so every item is re-centred
                // on its own size.
                ApplyProperty(item, false, true);
                // Only items whose EndAction reports a change join the single history entry added
                // below.
                if (item.EndAction())
                {
                    modifiedItems.Add(item);
                }
            }

            if (modifiedItems.Count > 0)
            {
                SubtitleEditHistory.AddHistory(new UndoRedoOperation(modifiedItems));
            }

            this.IsOffsetYChanged = false;

            // Syncs the style checkboxes to the restored Regular style and notifies them.
            UpdateFontStyleState();

            // These notifications make bindings re-run the colour getters, which rebuild the view
            // models because the colour fields were just reassigned.
            this.OnPropertyChanged("TextColor");
            this.OnPropertyChanged("OutlineColor");
            this.OnPropertyChanged("ShadowColor");
        }

        /// <summary>
        /// Update the bold/italic/underline/strikeout with flag.
        /// </summary>
        private void UpdateFontStyleState()
        {
            // Each IsX setter routes through the FontStyle setter, but the values are derived from
            // that same style, so no bits change.
            this.IsBold = (this.FontStyle & FXFontStyle.Bold) == FXFontStyle.Bold;
            this.IsItalic = (this.FontStyle & FXFontStyle.Italic) == FXFontStyle.Italic;
            this.IsUnderLine = (this.FontStyle & FXFontStyle.Underline) == FXFontStyle.Underline;
            this.IsStrikeout = (this.FontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout;
            // Explicit notifications are needed because the IsX setters raise none of their own.
            this.OnPropertyChanged("IsBold");
            this.OnPropertyChanged("IsItalic");
            this.OnPropertyChanged("IsUnderLine");
            this.OnPropertyChanged("IsStrikeout");
        }

        /// <summary>
        /// Updates the property.
        /// </summary>
        /// <param name="items">The selected items.</param>
        public void UpdateProperty(List<SubtitleItem> items)
        {
            SubtitleItem sItem = null;
            if (items.IsNullOrEmpty() == false)
            {
                // Only the first item becomes the preview item; the rest of the selection is
                // ignored.
                sItem = items.ElementAt(0);
            }

            this.NotifyPreviewUI = false;
            this._isInitProperty = true;

            // A null or empty list leaves the previous preview item in place.
            if (sItem != null)
            {
                this.textPreviewItem = sItem;
            }

            this.NotifyPreviewUI = true;
            this._isInitProperty = false;
        }

        /// <summary>
        /// Apply current style to the item specified by it's id.
        /// </summary>
        /// <param name="item">The item gets updated.</param>
        /// <param name="isAuto">The value indicating if the position is set automatically.</param>
        /// <param name="isReset">The value indicating if the reset button was clicked.</param>
        public void ApplyProperty(SubtitleItem item, bool isAuto = false, bool isReset = false)
        {
            // OffsetY is left out of the list. It is added only when one of the branches below
            // actually writes it.
            List<SubtitleProperty> updateProperties = new List<SubtitleProperty>
            {
                SubtitleProperty.Font,
                SubtitleProperty.FontSize,
                SubtitleProperty.FontStyle,
                SubtitleProperty.Alignment,
                SubtitleProperty.TextColor,
                SubtitleProperty.OutlineColor,
                SubtitleProperty.ShadowColor,
                SubtitleProperty.LetterSpacing,
                SubtitleProperty.LineSpacing,
                SubtitleProperty.Scale,
                SubtitleProperty.OffsetX,
                SubtitleProperty.OutlineThickness,
                SubtitleProperty.ShadowPosition
            };

            item.Font = this._selectedFontFamily;
            item.FontSize = this._selectedFontSize;
            item.FontStyle = (int)this._selectedFontStyle;
            item.Alignment = (int)this._alignment;
            item.TextColor = this._textColorValue;
            item.OutlineColor = this._outlineColorValue;
            item.ShadowColor = this._shadowColorValue;
            item.LetterSpacing = this.letterSpacing;
            item.LineSpacing = this.lineSpacing;
            item.Scale = this.scale;
            item.OffsetX = this._offsetX;
            item.OutlineThickness = this.outlineThickness;
            item.ShadowPosition = this.shadowPosition;
            // An OffsetY set by the user wins, except during a reset.
            if (this.IsOffsetYChanged && !isReset)
            {
                updateProperties.Add(SubtitleProperty.OffsetY);
                item.OffsetY = this._offsetY;
            }
            else if (isAuto | isReset)
            {
                // A zero or negative EffectScope height skips the recalculation, leaving the
                // item's OffsetY and _offsetY unchanged.
                if (item.EffectScope.height > 0)
                {
                    // Places the item relative to the vertical centre, offset by DEFAULT_OFFSETY.
                    // For example, with ResolutionHeight 1080 and height 100, the result is 540 -
                    // 50 - DEFAULT_OFFSETY. _offsetY is overwritten without a notification.
                    this._offsetY = (long)(item.ResolutionHeight / 2 - item.EffectScope.height / 2 - SubtitleItem.DEFAULT_OFFSETY);
                    updateProperties.Add(SubtitleProperty.OffsetY);
                    item.OffsetY = this._offsetY;
                }
            }

            // The timeline refreshes just this one item, for exactly the properties collected
            // above.
            this.timeline.UpdateSubtitle(new List<SubtitleItem> { item }, updateProperties);
        }
        #endregion

        /// <summary>
        /// Updates the OffsetX without changing it's value, since the offsetX may differ from user inputted
        /// value after arrangment keeps subtitle items in bounds.
        /// </summary>
        /// <param name="offsetX">OffsetX description</param>
        public void UpdateOffsetX(long offsetX)
        {
            // Writes the field directly, so nothing reaches the items and no history is added.
            // Only the binding is refreshed.
            this._offsetX = offsetX;
            this.OnPropertyChanged("OffsetX");
        }

        /// <summary>
        /// Updates the OffsetY without changing it's value, since the offsetY may differ from user inputted
        /// value after arrangment keeps subtitle items in bounds.
        /// </summary>
        /// <param name="offsetY">OffsetY description</param>
        public void UpdateOffsetY(long offsetY)
        {
            this._offsetY = offsetY;
            // The first non-zero offset written here becomes the default that RestoreProperty
            // returns to. A zero keeps the slot open, so the next non-zero value is captured
            // instead.
            if (this.defaultOffsetY == 0)
            {
                this.defaultOffsetY = offsetY;
            }
            this.OnPropertyChanged("OffsetY");
        }

        public void UpdateFonts()
        {
            // Both notifications are raised so the font list and the selected font are re-read
            // together.
            OnPropertyChanged("Fonts");
            OnPropertyChanged("Font");
        }

        public void UpdateChangable()
        {
            // Make changable if there are subtitles and the caption is not empty.
            if (timeline.SubtitleItems.Count > 0
                && timeline.SubtitleItems.FirstOrDefault(item => !string.IsNullOrEmpty(item.Text)) != null)
            {
                // The condition needs at least one item with non-empty text. Items with only empty
                // text leave the panel unchangeable.
                IsChangable = true;

                // Update the offset x and y only when IsOffsetYChanged == false, it can cuase inconsistency of the arrange command 
                // which is to arrange subtitles and keeps subtitle item in timeline bounds.
                // However, the offsetX and offsetY will be updated in arry command so no more update here.
                if (IsOffsetYChanged == false)
                {
                    // The offsets are taken from the first item in timeline order, which need not
                    // be the item that has text.
                    UpdateOffsetX(timeline.SubtitleItems.ElementAt(0).OffsetX);
                    UpdateOffsetY(timeline.SubtitleItems.ElementAt(0).OffsetY);
                }
            }
            else
            {
                IsChangable = false;
            }
        }

        public void UpdateProperty(string propertyName, object value)
        {
            // Type.GetProperty matches public properties by exact, case-sensitive name. Unknown
            // names return without touching _isInitProperty.
            PropertyInfo property = this.GetType().GetProperty(propertyName);
            if (property == null)
            {
                return;
            }

            // Set so that the setters below only store values and do not write to items.
            _isInitProperty = true;

            switch (propertyName)
            {
                case "TextColor":
                    // Unboxing requires a boxed uint; a boxed int throws InvalidCastException. The
                    // notification makes the getter rebuild, and with a preview item present the
                    // colour is reloaded from it.
                    _textColorValue = (uint)value;
                    this.OnPropertyChanged("TextColor");
                    break;
                case "OutlineColor":
                    _outlineColorValue = (uint)value;
                    this.OnPropertyChanged("OutlineColor");
                    break;
                case "ShadowColor":
                    _shadowColorValue = (uint)value;
                    this.OnPropertyChanged("ShadowColor");
                    break;
                case "FontStyle":
                    // The checkbox flags are resynced right after the style changes, because the
                    // FontStyle setter does not update them.
                    this.FontStyle = (FXFontStyle)value;
                    this.UpdateFontStyleState();
                    break;
                case "Alignment":
                    this.Alignment = (TextAlignment)value;
                    break;
                default:
                    var t = property.PropertyType;
                    // Convert.ChangeType adapts the value to the property type. For example, a
                    // boxed 24 sent for "FontSize" becomes "24" before the setter parses it.
                    // Setting "IsApplyToAll" this way still runs its bulk copy, because that
                    // setter does not check _isInitProperty.
                    var realValue = Convert.ChangeType(value, t);
                    property.SetValue(this, realValue);
                    break;
            }

            // Cleared after every branch, so later user edits propagate again.
            _isInitProperty = false;
        }

        #region Private Methods

        /// <summary>
        /// Invokes then the text color view model changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void _textColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var viewModel = sender as ColorValueViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Only SelectedColor changes matter; other notifications from the colour view model
            // are ignored.
            if (e.PropertyName == "SelectedColor")
            {
                // The equality check stops a repeated pick from rewriting the items. The TextColor
                // notification below is still raised.
                if (this._textColorValue != viewModel._color)
                {
                    this._textColorValue = viewModel._color;
                    if (this.IsApplyToAll)
                    {
                        foreach (var item in this.timeline.SubtitleItems)
                        {
                            // Items are written without StartAction/EndAction here. The colour
                            // commands provide that bracketing around the dialog.
                            item.TextColor = this._textColorValue;
                        }

                        this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.TextColor);
                    }
                    else if (this.textPreviewItem != null)
                    {
                        this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                        this.textPreviewItem.TextColor = this._textColorValue;
                    }
                }
                this.OnPropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// Invokes then the outline color view model changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void _outlineColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var viewModel = sender as ColorValueViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Follows the same SelectedColor filter and propagation as the text colour handler,
            // for the outline.
            if (e.PropertyName == "SelectedColor")
            {
                if (this._outlineColorValue != viewModel._color)
                {
                    this._outlineColorValue = viewModel._color;
                    if (this.IsApplyToAll)
                    {
                        foreach (var item in this.timeline.SubtitleItems)
                        {
                            // Like the text colour handler, this writes items without its own undo
                            // bracketing.
                            item.OutlineColor = this._outlineColorValue;
                        }

                        this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.OutlineColor);
                    }
                    else if (this.textPreviewItem != null)
                    {
                        this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                        this.textPreviewItem.OutlineColor = this._outlineColorValue;
                    }
                }
                this.OnPropertyChanged("OutlineColor");
            }
        }

        /// <summary>
        /// Invokes then the shadow color view model changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void _shadowColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var viewModel = sender as ColorValueViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Follows the same SelectedColor filter and propagation as the text colour handler,
            // for the shadow.
            if (e.PropertyName == "SelectedColor")
            {
                if (this._shadowColorValue != viewModel._color)
                {
                    this._shadowColorValue = viewModel._color;
                    if (this.IsApplyToAll)
                    {
                        foreach (var item in this.timeline.SubtitleItems)
                        {
                            item.ShadowColor = this._shadowColorValue;
                        }

                        this.timeline.UpdateAllSubtitleStyle(SubtitleProperty.ShadowColor);
                    }
                    else if (this.textPreviewItem != null)
                    {
                        this.textPreviewItem.IsUpdate = !this.IsApplyToAll;
                        this.textPreviewItem.ShadowColor = this._shadowColorValue;
                    }
                }
                // Raised for every SelectedColor change, so bindings re-read ShadowColor, whose
                // getter then syncs from the preview item.
                this.OnPropertyChanged("ShadowColor");
            }
        }
        #endregion
    }
}
