/*
 * A WPF view model holds one subtitle style and writes it onto the subtitle items of a
 * SubtitleTrack, either for the main subtitles or, when isTranslate is set, for the translated
 * subtitles. Property setters check _isInitProperty: while it is set they only store values and
 * raise notifications. Otherwise they write the value either to every item (IsApplyToAll) or only
 * to textPreviewItem. Bulk writes are wrapped in StartAction/EndAction on each item and recorded
 * as one VideoEditHistory entry. When the translate view model mirrors the main one
 * (IsSameAsSubtitle), main-track edits are copied onto the linked translate items and into that
 * view model through UpdateProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Media;
using DorleRex.ViewModels;
using DorleRex.Resources;
using DorleRex.Helper;
using DorleRex.Dialog;
using DorleRex.Playback;
using DorleRex.Timeline.Helper;
using System.ComponentModel;
using System.Windows.Input;
using System.Reflection;

using DorleRex.View;
using TextAlignment = DorleRex.Timeline.Helper.TextAlignment;

namespace DorleRex.Timeline.ViewModels
{
    /// <summary>
    /// Holds the editable style state for one subtitle track side. The translate side and the main
    /// side each have their own instance, and they reach each other through
    /// subtitleTrack.SubtitlePropertyViewModel and subtitleTrack.TranslatePropertyViewModel.
    /// </summary>
    public class SubtitlePropertyViewModel : ViewModeBase
    {
        /// <summary>
        /// Casts the application's main window to MainWindow. The result is null if the main window
        /// is of another type.
        /// </summary>
        public MainWindow MainWindow
        {
            get { return Application.Current.MainWindow as MainWindow; }
        }
        public bool IsTranslate
        {
            get { return isTranslate; }
            set
            {
                if(isTranslate != value)
                {
                    isTranslate = value;
                    OnPropertyChanged("IsTranslate");
                }
            }
        }
        /// <summary>
        /// IsChangable is derived from this flag, so its change notification is raised here as
        /// well.
        /// </summary>
        public bool IsSameAsSubtitle
        {
            get { return isSameAsSubtitle; }
            set
            {
                if (isSameAsSubtitle != value)
                {
                    isSameAsSubtitle = value;
                    OnPropertyChanged("IsSameAsSubtitle");
                    OnPropertyChanged("IsChangable");
                }
            }
        }
        /// <summary>
        /// The fields below hold the current style values that the setters, ApplyProperty and
        /// IsApplyToAll copy onto items. A color value of 0 is used across this class to mean that
        /// the color is switched off.
        /// </summary>
        private TextAlignment _alignment = TextAlignment.Center;
        private FXFontStyle _selectedFontStyle;
        private long _offsetX = 0;
        private long _offsetY = 0;
        /// <summary>
        /// While true, the property setters only store the new value and notify bindings; they do
        /// not write to items, touch the preview item or add undo history. Every method that sets
        /// it restores it to false when it is done.
        /// </summary>
        private bool _isInitProperty = false;

        /// <summary>
        /// These are the default colors in Win32 form: white text, black outline, and a
        /// half-transparent black shadow and background. The same defaults are set again in
        /// SetDefaultProperty and RestoreProperty.
        /// </summary>
        private uint _textColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
        private uint _outlineColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
        private uint _shadowColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128,0,0,0));
        private uint _backgroundColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
        private uint transparentValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Transparent);

        /// <summary>
        /// RestoreProperty fills this list with the items its reset actually changed. When the
        /// translate side mirrors the main side, the translate view model merges the main view
        /// model's list into its own, so both land in one undo entry.
        /// </summary>
        public List<SubtitleItem> ChangedItems = new List<SubtitleItem>();
        /// <summary>
        /// These are the lazily created color pickers' view models. The color getters dispose a
        /// wrapper and replace it when the stored color value no longer matches it.
        /// </summary>
        private ColorValueViewModel _textColor = null;
        private ColorValueViewModel _outlineColor = null;
        private ColorValueViewModel _shadowColor = null;
        private ColorValueViewModel _backgroundColor = null;
        private Dictionary<string, FontFamily> fonts = new Dictionary<string, FontFamily>();

        /// <summary>
        /// A translate-side instance starts in mirroring mode (IsSameAsSubtitle true) and a
        /// main-side instance starts out independent. Because the setters compare with the field
        /// defaults, passing false raises no notifications.
        /// </summary>
        public SubtitlePropertyViewModel(SubtitleTrack subtitleTrack, bool isTranslate)
        {
            this.subtitleTrack = subtitleTrack;
            this.IsTranslate = isTranslate;
            this.IsSameAsSubtitle = isTranslate;
        }

        /// <summary>
        /// The single item that non-apply-to-all edits go to. UpdateProperty(List) sets it, and
        /// SetDefaultProperty clears it.
        /// </summary>
        public SubtitleItem TextPreviewItem
        {
            get 
            { 
                return textPreviewItem; 
            }
        }

        SubtitleItem textPreviewItem;
        SubtitleTrack subtitleTrack;
        /// <summary>
        /// This is the OffsetY captured by the first UpdateOffsetY call while it was still 0.
        /// RestoreProperty restores OffsetY to it, and SetDefaultProperty clears it.
        /// </summary>
        long defaultOffsetY = 0;
        bool isTranslate = false;

        /// <summary>
        /// On the main side each read builds a new list that keeps only the SubtitleItem entries of
        /// subtitleTrack.Items. On the translate side it returns the track's TranslateItems list
        /// itself. Code that reads Items several times in one operation therefore gets separate
        /// main-side snapshots.
        /// </summary>
        public List<SubtitleItem> Items
        {
            get {
                if (!isTranslate)
                    return subtitleTrack.Items.OfType<SubtitleItem>().ToList();
                else
                    return subtitleTrack.TranslateItems;
            }
        }

        bool isSameAsSubtitle = true;
        /// <summary>
        /// This is true only when the backing flag is set (see UpdateChangable) and the instance is
        /// not mirroring the main style. SameAsSubtitleCommand checks the raw backing field
        /// instead.
        /// </summary>
        public bool IsChangable
        {
            get
            {
                return _isChangable && !IsSameAsSubtitle;
            }
            set
            {
                _isChangable = value;
                OnPropertyChanged("IsChangable");
            }
        }

        bool _isChangable = false;
        bool isOffsetYChanged = false;
        /// <summary>
        /// This becomes true whenever OffsetY changes, including during initialization.
        /// ApplyProperty then keeps the user's OffsetY instead of computing a bottom margin.
        /// RestoreProperty and SetDefaultProperty clear it again.
        /// </summary>
        public bool IsOffsetYChanged
        {
            get
            {
                return isOffsetYChanged;
            }
            set
            {
                if (isOffsetYChanged != value)
                {
                    isOffsetYChanged = value;
                    OnPropertyChanged("IsOffsetYChanged");
                }
            }
        }

        bool isApplyToAll = true;
        /// <summary>
        /// Turning this on immediately stamps the whole current style onto every item and refreshes
        /// their effects. Turning it off changes no item; later edits then go only to
        /// textPreviewItem.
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
                    if (isApplyToAll)
                    {
                        // Unlike ApplyProperty, this list includes OffsetY, so switching to
                        // apply-to-all also pushes the current vertical offset to every item.
                        List<EffectProperty> properties = new List<EffectProperty>()
						{
							EffectProperty.Font,
							EffectProperty.FontSize,
							EffectProperty.FontStyle,
							EffectProperty.Alignment,
							EffectProperty.TextColor,
                            EffectProperty.OutlineColor,
                            EffectProperty.ShadowColor,
                            EffectProperty.BackgroundColor,
                            EffectProperty.LetterSpacing,
							EffectProperty.LineSpacing,
							EffectProperty.Scale,
							EffectProperty.OffsetX,
                            EffectProperty.OffsetY,
                            EffectProperty.OutlineThickness,
							EffectProperty.ShadowPosition,
                        };
                        foreach (var item in Items)
                        {
                            item.Font = _selectedFontFamily.Key;
                            item.FontSize = _selectedFontSize;
                            item.FontStyle = (int)_selectedFontStyle;
                            item.Alignment = (int)_alignment;
                            // A disabled color is written as 0, the same marker that
                            // LoadFormTimeline reads back as disabled.
                            item.TextColor = isTextColorEnabled? _textColorValue:0;
                            item.OutlineColor = isOutlineColorEnabled? _outlineColorValue:0;
                            item.ShadowColor = isShadowColorEnabled? _shadowColorValue:0;
                            item.BackgroundColor = isBackgroundColorEnabled? _backgroundColorValue:0;
                            item.LetterSpacing = letterSpacing;
                            item.LineSpacing = lineSpacing;
                            item.Scale = scale;
                            item.OffsetX = _offsetX;
    						item.OffsetY = _offsetY;
                            item.OutlineThickness = outlineThickness;
							item.ShadowPosition = shadowPosition;
                        }
                        // No StartAction/EndAction or history entry wraps this bulk write.
                        subtitleTrack.UpdateEffect(Items.OfType<VisualItem>().ToList(), properties);
                    }
                    OnPropertyChanged("IsApplyToAll");
                }
            }
        }

        bool isBold = false;
        bool isStrikeout = false;
        bool isItalic = false;
        bool isUnderLine = false;

        int letterSpacing = 0;
        int lineSpacing = 0;
        double scale = 100;

        #region Font
        /// <summary>
        /// Until the font manager reports that it is initialized, each read subscribes
        /// Instance_Initialized, so a binding that reads the list early gets a later Fonts
        /// notification and reads it again.
        /// </summary>
        public Dictionary<string, FontFamily> Fonts
        {
            get
            {
                if (!DorleRex.Helper.SingletonObject<FontManager>.Instance.IsInitialized)
                    DorleRex.Helper.SingletonObject<FontManager>.Instance.Initialized += Instance_Initialized;
                return FontManager.FontFamilies;
            }
        }

        /// <summary>
        /// The handler removes itself before raising Fonts, so the notification comes from the
        /// initialization event and not from each later read.
        /// </summary>
        void Instance_Initialized(object sender, EventArgs e)
        {
            DorleRex.Helper.SingletonObject<FontManager>.Instance.Initialized -= Instance_Initialized;
            OnPropertyChanged("Fonts");
        }

        /// <summary>
        /// This is the fixed list of sizes offered by AvaliableFontSize. FontSize itself accepts
        /// any integer string, not only these values.
        /// </summary>
        static IList<int> _fontSizeSet = new List<int>() { 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 60, 72, 84, 96, 120, 144 };

		KeyValuePair<string, FontFamily> _selectedFontFamily = new KeyValuePair<string, FontFamily>("Arial", new FontFamily("Arial"));
        /// <summary>
        /// The setter checks the whole key/value pair against Fonts. If the pair is not listed, the
        /// selection falls back to Arial and only a notification is raised; no item is changed.
        /// </summary>
        public KeyValuePair<string, FontFamily> Font
        {
            get
            {
                return _selectedFontFamily;
            }
            set
            {
                if (!Fonts.Contains(value))
                {
                    _selectedFontFamily = new KeyValuePair<string, FontFamily>("Arial", new FontFamily("Arial"));
                    OnPropertyChanged("Font");
                    return;
                }

                // Two pairs with the same family name count as the same font, so re-selecting a
                // font never triggers an ApplyAll.
                if (_selectedFontFamily.Key == value.Key)
                {
                    return;
                }
                _selectedFontFamily = value;
                if (!_isInitProperty)
                {
                    if (IsApplyToAll)
                    {
						// ApplyAll sets the item property named "Font" to the family name string,
						// mirrors it to the linked translate items, and records one undo entry.
						ApplyAll("Font", _selectedFontFamily.Key,EffectProperty.Font);
                    }
                    else
                    {
						if (textPreviewItem != null)
						{
							textPreviewItem.IsUpdate = !IsApplyToAll;
							textPreviewItem.Font = _selectedFontFamily.Key;
						}
                    }
                }
                OnPropertyChanged("Font");
            }
        }

        #endregion

        #region FontSize

        int _selectedFontSize = SubtitleItem.DEFAULT_FONT_SIZE;
        public IList<int> AvaliableFontSize
        {
            get
            {
                return _fontSizeSet;
            }
        }
        /// <summary>
        /// The value is exposed as a string for the editable size box. Convert.ToInt32 turns null
        /// into 0 and throws FormatException for non-numeric text, so invalid input never reaches
        /// the items. For example, "36" becomes 36 and is applied only if it differs from the
        /// current size.
        /// </summary>
        public string FontSize
        {
            get
            {
                return Convert.ToString(_selectedFontSize);
            }
            set
            {
                int fontSize = Convert.ToInt32(value);
                if (_selectedFontSize == fontSize)
                {
                    return;
                }
                _selectedFontSize = fontSize;
                if (!_isInitProperty)
                {
                    if (IsApplyToAll)
                    {
						ApplyAll("FontSize", _selectedFontSize,EffectProperty.FontSize);
                    }
                    else
                    {
						if (textPreviewItem != null)
						{
							textPreviewItem.IsUpdate = !IsApplyToAll;
							textPreviewItem.FontSize = _selectedFontSize;
						}
                    }
                }
                OnPropertyChanged("FontSize");
            }
        }

        #endregion

        #region Font Style

        /// <summary>
        /// The value is a flags enum that combines Bold, Italic, Underline and Strikeout. The
        /// IsBold-style setters below change one flag and route the result through this setter, so
        /// only this setter writes to items.
        /// </summary>
        public FXFontStyle FontStyle
        {
            get
            {
                return _selectedFontStyle;
            }
            set
            {
                if (_selectedFontStyle == value)
                {
                    return;
                }
                _selectedFontStyle = value;
                if (!_isInitProperty)
                {
                    if (IsApplyToAll)
                    {
						ApplyAll("FontStyle", _selectedFontStyle,EffectProperty.FontStyle);
                    }
                    else
                    {
						if (textPreviewItem != null)
						{
							textPreviewItem.IsUpdate = !IsApplyToAll;
							textPreviewItem.FontStyle = (int)_selectedFontStyle;
						}
                    }
                }
                OnPropertyChanged("FontStyle");
            }
        }

        /// <summary>
        /// The field is updated first, then only the Bold flag of FontStyle is changed. For
        /// example, with Bold|Italic, setting false XORs Bold away and leaves Italic. XOR is used
        /// only when the flag is already set, so it always clears it. Setting a flag that already
        /// matches leaves FontStyle equal, so nothing is applied.
        /// </summary>
        public bool IsBold
        {
            get
            {
                return isBold;
            }
            set
            {
                isBold = value;
                var fontStyle = FontStyle;
                if (isBold && (fontStyle & FXFontStyle.Bold) != FXFontStyle.Bold)
                {
                    fontStyle |= FXFontStyle.Bold;
                }
                else if (!isBold && (fontStyle & FXFontStyle.Bold) == FXFontStyle.Bold)
                {
                    fontStyle ^= FXFontStyle.Bold;
                }
                FontStyle = fontStyle;
            }
        }

        /// <summary>
        /// This works like IsBold but on the Strikeout flag. It raises no notification of its own;
        /// UpdateFontStyleState does that.
        /// </summary>
        public bool IsStrikeout
        {
            get
            {
                return isStrikeout;
            }
            set
            {
                isStrikeout = value;
                var fontStyle = FontStyle;
                if (isStrikeout && (fontStyle & FXFontStyle.Strikeout) != FXFontStyle.Strikeout)
                {
                    fontStyle |= FXFontStyle.Strikeout;
                }
                else if (!isStrikeout && (fontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout)
                {
                    fontStyle ^= FXFontStyle.Strikeout;
                }
                FontStyle = fontStyle;
            }
        }

        /// <summary>
        /// This works like IsBold but on the Italic flag.
        /// </summary>
        public bool IsItalic
        {
            get
            {
                return isItalic;
            }
            set
            {
                isItalic = value;
                var fontStyle = FontStyle;
                if (isItalic && (fontStyle & FXFontStyle.Italic) != FXFontStyle.Italic)
                {
                    fontStyle |= FXFontStyle.Italic;
                }
                else if (!isItalic && (fontStyle & FXFontStyle.Italic) == FXFontStyle.Italic)
                {
                    fontStyle ^= FXFontStyle.Italic;
                }
                FontStyle = fontStyle;
            }
        }

        /// <summary>
        /// This works like IsBold but on the Underline flag.
        /// </summary>
        public bool IsUnderLine
        {
            get
            {
                return isUnderLine;
            }
            set
            {
                isUnderLine = value;
                var fontStyle = FontStyle;
                if (isUnderLine && (fontStyle & FXFontStyle.Underline) != FXFontStyle.Underline)
                {
                    fontStyle |= FXFontStyle.Underline;
                }
                else if (!isUnderLine && (fontStyle & FXFontStyle.Underline) == FXFontStyle.Underline)
                {
                    fontStyle ^= FXFontStyle.Underline;
                }
                FontStyle = fontStyle;
            }
        }


        #endregion

        #region Alignment

        /// <summary>
        /// This is the text alignment, stored on items as an int.
        /// </summary>
        public TextAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
							ApplyAll("Alignment", _alignment,EffectProperty.Alignment);

                            // After the alignment is applied to every item, the preview item's
                            // current OffsetX is read back and routed through the OffsetX setter.
                            // If it differs from _offsetX, that setter pushes it to all items with
                            // its own undo entry.
                            if (textPreviewItem != null)
                            {
                                OffsetX = textPreviewItem.OffsetX;
                            }
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.Alignment = (int)_alignment;
							}
                        }
                    }
                    OnPropertyChanged("Alignment");
                }
            }
        }

        #endregion

        #region Letter Spacing
        /// <summary>
        /// Letter spacing follows the common pattern: it is applied to all items via ApplyAll, or
        /// only to the preview item, unless initialization is in progress.
        /// </summary>
        public int LetterSpacing
        {
            get
            {
                return letterSpacing;
            }
            set
            {
                if (letterSpacing != value)
                {
                    letterSpacing = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
							ApplyAll("LetterSpacing", letterSpacing, EffectProperty.LetterSpacing);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.LetterSpacing = letterSpacing;
							}
                        }
                    }
                    OnPropertyChanged("LetterSpacing");
                }
            }
        }
        #endregion

        #region Line Spacing
        /// <summary>
        /// Line spacing uses the same pattern as LetterSpacing.
        /// </summary>
        public int LineSpacing
        {
            get
            {
                return lineSpacing;
            }
            set
            {
                if (lineSpacing != value)
                {
                    lineSpacing = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
							ApplyAll("LineSpacing", lineSpacing,EffectProperty.LineSpacing);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.LineSpacing = lineSpacing;
							}
                        }
                    }
                    OnPropertyChanged("LineSpacing");
                }
            }
        }

        #endregion

        #region Scale

        /// <summary>
        /// Scale is 100 by default, as set in SetDefaultProperty and RestoreProperty.
        /// </summary>
        public double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                if (scale != value)
                {
                    scale = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
                            // In apply-to-all mode the scale is written directly rather than
                            // through ApplyAll, so these writes are not wrapped in
                            // StartAction/EndAction and add no history entry.
                            foreach (var item in Items)
                            {
                                item.Scale = scale;
                            }

							subtitleTrack.UpdateEffect(Items.OfType<VisualItem>().ToList(), EffectProperty.Scale);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.Scale = scale;
							}
                        }
                    }
                    OnPropertyChanged("Scale");
                }
            }
        }

        #endregion

		#region Offset

		/// <summary>
		/// The horizontal offset, a long. The change notification sits outside the equality check,
		/// so it fires even when the value is unchanged.
		/// </summary>
		public long OffsetX
        {
            get
            {
                return _offsetX;
            }
            set
            {
                if (_offsetX != value)
                {
                    _offsetX = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                // Each item gets its own StartAction/EndAction pair. The single
                                // history entry below then covers all items at once.
                                item.StartAction(UndoType.PropertyChanged);
                                item.OffsetX = _offsetX;
                                item.EndAction(false);
                            }

							subtitleTrack.UpdateEffect(Items.OfType<VisualItem>().ToList(), EffectProperty.OffsetX);

                            // If the track has no items, no empty undo entry is recorded.
                            if (Items.Count > 0)
                            {
                                VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(Items.OfType<VisualItem>().ToList()));
                            }
                        }

						// This block runs in both modes. In apply-to-all mode the preview item's
						// IsUpdate becomes false, and it receives the same offset as every other
						// item.
						if (textPreviewItem != null)
						{
							textPreviewItem.IsUpdate = !IsApplyToAll;
							textPreviewItem.OffsetX = _offsetX;
						}
                    }
                }
                OnPropertyChanged("OffsetX");
            }
        }

        /// <summary>
        /// The vertical offset. Any change marks IsOffsetYChanged, which ApplyProperty uses to
        /// decide whether to keep this value or compute a default bottom margin.
        /// </summary>
        public long OffsetY
        {
            get
            {
                return _offsetY;
            }
            set
            {
                if (_offsetY != value)
                {
                    // This flag is set even while _isInitProperty is true, so callers that load
                    // offsets during initialization clear it again themselves.
                    IsOffsetYChanged = true;
                    _offsetY = value;
                    if (!_isInitProperty)
                    {
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                item.OffsetY = _offsetY;
                                item.EndAction(false);
                            }

							subtitleTrack.UpdateEffect(Items.OfType<VisualItem>().ToList(), EffectProperty.OffsetY);

                            if (Items.Count > 0)
                            {
                                VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(Items.OfType<VisualItem>().ToList()));
                            }
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.OffsetY = _offsetY;
							}
                        }
                    }
                }
                OnPropertyChanged("OffsetY");
            }
        }
		#endregion 

        #region TextColor

        bool isTextColorEnabled = true;
        /// <summary>
        /// Switching the text color on or off always affects every item, regardless of
        /// IsApplyToAll. Off writes 0 as the color and on writes the stored _textColorValue. The
        /// sequence is: start actions, write the values, refresh effects, end actions, then add one
        /// history entry.
        /// </summary>
        public bool IsTextColorEnabled
        {
            get
            {
                return isTextColorEnabled;
            }
            set
            {
                if (isTextColorEnabled != value)
                {
                    isTextColorEnabled = value;
                    OnPropertyChanged("IsTextColorEnabled");
                    if (!_isInitProperty)
                    {
                        // On the main side each item's TranslateItem is dereferenced, so every
                        // main item must have a linked translate item. Translate items whose own
                        // view model mirrors the main one are opened for undo together with their
                        // main item.
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }

                        var textColorValue = _textColorValue;
                        if (!isTextColorEnabled)
                        {
                            textColorValue = (uint)0;
                        }

                        foreach (var item in Items)
                        {
                            item.IsTextColorEnabled = isTextColorEnabled;
                            item.TextColor = textColorValue;
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.IsTextColorEnabled = isTextColorEnabled;
                                item.TranslateItem.TextColor = textColorValue;
                            }
                        }

                        // The per-item checks above use each translate item's own view model. This
                        // block uses the track's translate view model to decide whether the whole
                        // translate track is refreshed, and it copies the color value into that
                        // view model without recording history.
                        var items = new List<SubtitleItem>();
                        items.AddRange(Items);
                        if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                        {
                            items.AddRange(subtitleTrack.TranslateItems);
                            subtitleTrack.TranslatePropertyViewModel.UpdateProperty("TextColor", textColorValue, false);
                        }
                        subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.TextColor);

                        // Only items whose EndAction reports a change are collected, so toggling
                        // to a value they already had leaves no undo entry.
                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The getter keeps the picker wrapper in step with _textColorValue. If the stored value no
        /// longer matches the wrapper, the old wrapper is unsubscribed, disposed and rebuilt from
        /// the stored value. If it still matches, the value is refreshed from the preview item
        /// while text color is enabled. On first use it is seeded from the preview item, or white
        /// when that item has no preview or its color is 0.
        /// </summary>
        public ColorValueViewModel TextColor
        {
            get
            {
                if (_textColor != null)
                {
                    // This is how a change to _textColorValue followed by
                    // OnPropertyChanged("TextColor") makes bindings receive a new wrapper carrying
                    // the new color.
                    if (_textColorValue != _textColor._color)
                    {
                        _textColor.PropertyChanged -= _textColor_PropertyChanged;
                        _textColor.Dispose();
                    }
                    else
                    {
                        if (textPreviewItem != null && isTextColorEnabled)
                        {
                            _textColorValue = textPreviewItem.TextColor;
                            _textColor._color = _textColorValue;
                        }
                        return _textColor;
                    }
                }
                else
                {
                    if (textPreviewItem != null && textPreviewItem.TextColor != (uint)0)
                    {
                        _textColorValue = textPreviewItem.TextColor;
                    }
                    else
                    {
                        _textColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
                    }
                }

                // Each new wrapper is subscribed to _textColor_PropertyChanged, which is where
                // edits made in the color picker reach the items.
                _textColor = new ColorValueViewModel(_textColorValue, Strings.IDS_TEXT_COLOR, false, false, false);
                _textColor.PropertyChanged += _textColor_PropertyChanged;
                return _textColor;
            }
            // The setter replaces the wrapper and adopts its color. It does not subscribe to the
            // wrapper's events and writes nothing to the items.
            set
            {
                _textColor = value;
                _textColorValue = _textColor._color;
                OnPropertyChanged("TextColor");
            }
        }
        #endregion

        #region OutlineColor
        bool isOutlineColorEnabled = true;
        /// <summary>
        /// This follows the same sequence as IsTextColorEnabled, but for the outline color. Off
        /// writes 0 and on writes _outlineColorValue to every item and to mirroring translate
        /// items.
        /// </summary>
        public bool IsOutlineColorEnabled
        {
            get
            {
                return isOutlineColorEnabled;
            }
            set
            {
                if (isOutlineColorEnabled != value)
                {
                    isOutlineColorEnabled = value;
                    OnPropertyChanged("IsOutlineColorEnabled");
                    if (!_isInitProperty)
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }
                        var outlineColorValue = _outlineColorValue;
                        if (!isOutlineColorEnabled)
                        {
                            outlineColorValue = 0;
                        }

                        foreach (var item in Items)
                        {
                            item.IsOutlineColorEnabled = isOutlineColorEnabled;
                            item.OutlineColor = outlineColorValue;
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.IsOutlineColorEnabled = isOutlineColorEnabled;
                                item.TranslateItem.OutlineColor = outlineColorValue;
                            }
                        }
                        var items = new List<SubtitleItem>();
                        items.AddRange(Items);
                        if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                        {
                            items.AddRange(subtitleTrack.TranslateItems);
                            subtitleTrack.TranslatePropertyViewModel.UpdateProperty("OutlineColor", outlineColorValue, false);
                        }
                        subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.OutlineColor);

                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This has the same wrapper-sync logic as TextColor, with black as the fallback when there
        /// is no preview item or its outline color is 0.
        /// </summary>
        public ColorValueViewModel OutlineColor
        {
            get
            {
                if (_outlineColor != null)
                {
                    if (_outlineColorValue != _outlineColor._color)
                    {
                        _outlineColor.PropertyChanged -= _outlineColor_PropertyChanged;
                        _outlineColor.Dispose();
                    }
                    else
                    {
                        if (textPreviewItem != null && isOutlineColorEnabled)
                        {
                            _outlineColorValue = textPreviewItem.OutlineColor;
                            _outlineColor._color = _outlineColorValue;
                        }
                        return _outlineColor;
                    }
                }
                else
                {
                    if (textPreviewItem != null && textPreviewItem.OutlineColor != (uint)0)
                    {
                        _outlineColorValue = textPreviewItem.OutlineColor;
                    }
                    else
                    {
                        _outlineColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
                    }
                }

                _outlineColor = new ColorValueViewModel(_outlineColorValue, Strings.IDS_OUTLINE, false, false, false);
                _outlineColor.PropertyChanged += _outlineColor_PropertyChanged;
                return _outlineColor;
            }
            set{
                _outlineColor = value;
                _outlineColorValue = _outlineColor._color;
                OnPropertyChanged("OutlineColor");
            }
        }

        #endregion

        #region ShadowColor
        bool isShadowColorEnabled = true;
        /// <summary>
        /// This follows the same sequence as IsTextColorEnabled, but for the shadow color.
        /// </summary>
        public bool IsShadowColorEnabled
        {
            get
            {
                return isShadowColorEnabled;
            }
            set
            {
                if (isShadowColorEnabled != value)
                {
                    isShadowColorEnabled = value;
                    OnPropertyChanged("IsShadowColorEnabled");
                    if (!_isInitProperty)
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }

                        var shadowColorValue = _shadowColorValue;
                        if (!isShadowColorEnabled)
                        {
                            shadowColorValue = 0;
                        }

                        foreach (var item in Items)
                        {
                            item.IsShadowColorEnabled = isShadowColorEnabled;
                            item.ShadowColor = shadowColorValue;
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.IsShadowColorEnabled = isShadowColorEnabled;
                                item.TranslateItem.ShadowColor = shadowColorValue;
                            }
                        }

                        var items = new List<SubtitleItem>();
                        items.AddRange(Items);
                        if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                        {
                            items.AddRange(subtitleTrack.TranslateItems);
                            subtitleTrack.TranslatePropertyViewModel.UpdateProperty("ShadowColor", shadowColorValue, false);
                        }
                        subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.ShadowColor);

                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This has the same wrapper-sync logic as TextColor, with half-transparent black as the
        /// fallback.
        /// </summary>
        public ColorValueViewModel ShadowColor
        {
            get
            {
                if (_shadowColor != null)
                {
                    if (_shadowColorValue != _shadowColor._color)
                    {
                        _shadowColor.PropertyChanged -= _shadowColor_PropertyChanged;
                        _shadowColor.Dispose();
                    }
                    else
                    {
                        if (textPreviewItem != null && isShadowColorEnabled)
                        {
                            _shadowColorValue = textPreviewItem.ShadowColor;
                            _shadowColor._color = _shadowColorValue;
                        }
                        return _shadowColor;
                    }
                }
                else
                {
                    if (textPreviewItem != null && textPreviewItem.ShadowColor != (uint)0)
                    {
                        _shadowColorValue = textPreviewItem.ShadowColor;
                    }
                    else
                    {
                        _shadowColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
                    }
                }

                _shadowColor = new ColorValueViewModel(_shadowColorValue, Strings.IDS_SHADOW, false, false, false);
                _shadowColor.PropertyChanged += _shadowColor_PropertyChanged;
                return _shadowColor;
            }
            set
            {
                _shadowColor = value;
                _shadowColorValue = _shadowColor._color;
                OnPropertyChanged("ShadowColor");
            }
        }

        #endregion

        #region Background Color

        /// <summary>
        /// The background starts disabled, unlike the other three colors, and SetDefaultProperty
        /// and RestoreProperty restore that state.
        /// </summary>
        bool isBackgroundColorEnabled = false;

        /// <summary>
        /// This follows the same sequence as IsTextColorEnabled, but for the background color.
        /// </summary>
        public bool IsBackgroundColorEnabled
        {
            get
            {
                return isBackgroundColorEnabled;
            }
            set
            {
                if (isBackgroundColorEnabled != value)
                {
                    isBackgroundColorEnabled = value;
                    OnPropertyChanged("IsBackgroundColorEnabled");
                    if (!_isInitProperty)
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }

                        var BackgroundColorValue = _backgroundColorValue;
                        if (!isBackgroundColorEnabled)
                        {
                            BackgroundColorValue = (uint)0;
                        }
                        foreach (var item in Items)
                        {
                            item.IsBackgroundColorEnabled = isBackgroundColorEnabled;
                            item.BackgroundColor = BackgroundColorValue;
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.IsBackgroundColorEnabled = isBackgroundColorEnabled;
                                item.TranslateItem.BackgroundColor = BackgroundColorValue;
                            }
                        }

                        var items = new List<SubtitleItem>();
                        items.AddRange(Items);
                        if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                        {
                            items.AddRange(subtitleTrack.TranslateItems);
                            subtitleTrack.TranslatePropertyViewModel.UpdateProperty("BackgroundColor", BackgroundColorValue, false);
                        }
                        subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.BackgroundColor);

                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This has the same wrapper-sync logic as TextColor. The wrapper is built with its last
        /// constructor argument set to true, whereas the other three colors pass false.
        /// </summary>
        public ColorValueViewModel BackgroundColor
        {
            get
            {
                if (_backgroundColor != null)
                {
                    if (_backgroundColorValue != _backgroundColor._color)
                    {
                        _backgroundColor.PropertyChanged -= _backgroundColor_PropertyChanged;
                        _backgroundColor.Dispose();
                    }
                    else
                    {
                        if (textPreviewItem != null && isBackgroundColorEnabled)
                        {
                            _backgroundColorValue = textPreviewItem.BackgroundColor;
                            _backgroundColor._color = _backgroundColorValue;
                        }
                        return _backgroundColor;
                    }
                }
                else
                {
                    if (textPreviewItem != null && textPreviewItem.BackgroundColor != (uint)0)
                    {
                        _backgroundColorValue = textPreviewItem.BackgroundColor;
                    }
                    else
                    {
                        _backgroundColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
                    }
                }

                _backgroundColor = new ColorValueViewModel(_backgroundColorValue, Strings.IDS_BACKGROUND, false, false, true);
                _backgroundColor.PropertyChanged += _backgroundColor_PropertyChanged;
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                _backgroundColorValue = _backgroundColor._color;
                OnPropertyChanged("BackgroundColor");
            }
        }

        #endregion

        #region Outline Thickness

        /// <summary>
        /// The outline thickness defaults to 1.
        /// </summary>
        long outlineThickness = 1;

        public long OutlineThickness
        {
            get
            {
                return outlineThickness;
            }
            set
            {
                if (outlineThickness != value)
                {
                    outlineThickness = value;
                    // Thickness edits are applied only while the outline color is enabled.
                    // Otherwise the value is stored and shown but reaches items only through a
                    // later ApplyProperty or IsApplyToAll.
                    if (!_isInitProperty && isOutlineColorEnabled)
                    {
                        if (IsApplyToAll)
                        {
							ApplyAll("OutlineThickness", outlineThickness, EffectProperty.OutlineThickness);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.OutlineThickness = outlineThickness;
							}
                        }
                    }
                    OnPropertyChanged("OutlineThickness");
                }
            }
		}

		#endregion

		#region ShadowPosition

		/// <summary>
		/// ShadowPosition is a single value. LoadFormTimeline fills it from the effect's ShadowX.
		/// </summary>
		long shadowPosition = 1;

		public long ShadowPosition
		{
			get
			{
				return shadowPosition;
			}
			set
			{
				if (shadowPosition != value)
				{
					shadowPosition = value;
					// Like OutlineThickness, changes reach items only while the shadow color is
					// enabled.
					if (!_isInitProperty && isShadowColorEnabled)
					{
						if (IsApplyToAll)
						{
							ApplyAll("ShadowPosition", shadowPosition, EffectProperty.ShadowPosition);
						}
						else
						{
                            if (textPreviewItem != null)
                            {
                                textPreviewItem.IsUpdate = !IsApplyToAll;
                                textPreviewItem.ShadowPosition = shadowPosition;
                            }
						}
					}
					OnPropertyChanged("ShadowPosition");
				}
			}
		}

		#endregion

		#region FillingColor

		/// <summary>
		/// SetDefaultProperty and UpdateProperty(List) set this flag to false while they rewrite
		/// state and back to true afterwards.
		/// </summary>
		private bool _notifyPreviewUI = true;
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

        #endregion

        #region FillingColorCommand

        /// <summary>
        /// Each read creates a new command. It can run only while the text color is enabled. Items
        /// are opened for undo before the modal picker is shown, so every color change made in the
        /// dialog through _textColor_PropertyChanged is grouped into one history entry when it
        /// closes.
        /// </summary>
        public ICommand FillingColorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return IsTextColorEnabled;
                    },
                    ExecuteCallback = parameter =>
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }
                        // Reading TextColor here may rebuild the wrapper, so the dialog always
                        // gets a wrapper that is subscribed and holds the current color.
                        ShowColorDialog(TextColor, parameter as System.Windows.Controls.Primitives.ToggleButton);
                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        // If the dialog closes without any item changing, no history entry is
                        // added.
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                };
            }
        }

        #endregion

        #region OutlineColorCommand

        /// <summary>
        /// This is the same dialog-with-undo wrapper as FillingColorCommand, for the outline color.
        /// </summary>
        public ICommand OutlineColorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return IsOutlineColorEnabled;
                    },
                    ExecuteCallback = parameter =>
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }
                        ShowColorDialog(OutlineColor, parameter as System.Windows.Controls.Primitives.ToggleButton);
                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                };
            }
        }

        #endregion

        #region ShadowColorCommand

        /// <summary>
        /// This is the same dialog-with-undo wrapper as FillingColorCommand, for the shadow color.
        /// </summary>
        public ICommand ShadowColorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return IsShadowColorEnabled;
                    },
                    ExecuteCallback = parameter =>
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }
                        ShowColorDialog(ShadowColor, parameter as System.Windows.Controls.Primitives.ToggleButton);
                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                };
            }
        }

        #endregion

        #region BackgroundColorCommand

        /// <summary>
        /// This is the same dialog-with-undo wrapper as FillingColorCommand, for the background
        /// color.
        /// </summary>
        public ICommand BackgroundColorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        return IsBackgroundColorEnabled;
                    },
                    ExecuteCallback = parameter =>
                    {
                        foreach (var item in Items)
                        {
                            item.StartAction(UndoType.PropertyChanged);
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                item.TranslateItem.StartAction(UndoType.PropertyChanged);
                            }
                        }
                        ShowColorDialog(BackgroundColor, parameter as System.Windows.Controls.Primitives.ToggleButton);
                        var cmdItems = new List<SubtitleItem>();
                        foreach (var item in Items)
                        {
                            if (item.EndAction(false))
                            {
                                cmdItems.Add(item);
                            }
                            if (!isTranslate && item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                            {
                                if (item.TranslateItem.EndAction(false))
                                {
                                    cmdItems.Add(item.TranslateItem);
                                }
                            }
                        }
                        if (cmdItems.Count > 0)
                        {
                            VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(cmdItems.OfType<VisualItem>().ToList()));
                        }
                    }
                };
            }
        }

        #endregion

        #region other func

        /// <summary>
        /// Opens the color picker modally on the given color wrapper. When a toggle button is
        /// passed, the dialog is owned by the playback window and centered on the button.
        /// </summary>
        public void ShowColorDialog(ColorValueViewModel viewModel, System.Windows.Controls.Primitives.ToggleButton toggleButton)
        {
            Point position;

            ColorPickerDialog colorPickerDialog = new ColorPickerDialog();
            colorPickerDialog.DataContext = viewModel;
            colorPickerDialog.WindowStartupLocation = WindowStartupLocation.Manual;

            var videoPlaybackWindow = (Application.Current.MainWindow as MainWindow).VideoPlaybackViewModel.PlaybackWindow;

            if (toggleButton != null)
            {
                colorPickerDialog.Owner = videoPlaybackWindow;

                // The button's center is converted to screen pixels and then, through
                // TransformFromDevice, into device-independent units for Left and Top. For
                // example, at 150% scaling a screen point of (300, 600) becomes (200, 400).
                Point p = new Point(toggleButton.ActualWidth / 2, toggleButton.ActualHeight / 2);
                Point p2 = toggleButton.PointToScreen(p);

                var source = System.Windows.PresentationSource.FromVisual(toggleButton);
                if (source != null)
                {
                    var matrix = source.CompositionTarget.TransformFromDevice;
                    position = matrix.Transform(p2);
                    // The position is set when the window source is created, just before the
                    // dialog is shown. The dialog's own size is subtracted so that its center
                    // lands on the button.
                    colorPickerDialog.SourceInitialized += (s, e) =>
                    {
                        colorPickerDialog.Left = position.X - colorPickerDialog.ActualWidth / 2;
                        colorPickerDialog.Top = position.Y - colorPickerDialog.ActualHeight / 2;
                    };
                }

            }

            // ShowDialog blocks until the picker closes. This lets the calling commands bracket
            // the whole interaction with StartAction/EndAction.
            colorPickerDialog.ShowDialog();

            if (toggleButton != null)
            {
                // The button that opened the picker is unchecked once the dialog has closed.
                toggleButton.IsChecked = false;
            }
        }

        #endregion

        /// <summary>
        /// Resets the style to the defaults without touching any item, because every assignment
        /// runs with _isInitProperty true. It also clears the preview item and the captured default
        /// OffsetY.
        /// </summary>
        public void SetDefaultProperty()
        {
            IsChangable = false;
            NotifyPreviewUI = false;
            textPreviewItem = null;
            _isInitProperty = true;

            // A translate instance goes back to mirroring the main style, and a main instance goes
            // back to being independent.
            IsSameAsSubtitle = isTranslate;

            FontSize = Convert.ToString(SubtitleItem.DEFAULT_FONT_SIZE);
            FontStyle = FXFontStyle.Regular;
            Font = new KeyValuePair<string, FontFamily>("Arial", new FontFamily("Arial"));
            Alignment = TextAlignment.Center;

            LetterSpacing = 0;
            LineSpacing = 0;

            Scale = 100;
            // Assigning OffsetY here marks IsOffsetYChanged, so that flag is cleared again below.
            OffsetX = 0;
            OffsetY = 0;
            OutlineThickness = 1;
            ShadowPosition = 1;

            IsBackgroundColorEnabled = false;
            IsTextColorEnabled = true;
            IsOutlineColorEnabled = true;
            IsShadowColorEnabled = true;

            _textColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
            _outlineColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
            _shadowColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
            _backgroundColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));

            // FontStyle already equals Regular, so the flag setters only store false and route an
            // unchanged style back. They still run under _isInitProperty.
            UpdateFontStyleState();
            IsOffsetYChanged = false;
            defaultOffsetY = 0;

            _isInitProperty = false;
            NotifyPreviewUI = true;

            // The color fields were set directly, so these notifications make the getters rebuild
            // their wrappers from the new values.
            OnPropertyChanged("TextColor");
            OnPropertyChanged("OutlineColor");
            OnPropertyChanged("ShadowColor");
            OnPropertyChanged("BackgroundColor");
        }

        /// <summary>
        /// Resets the style to the defaults, restoring OffsetY to the captured defaultOffsetY, and
        /// then applies it to every item with isReset set. With isReset set, ApplyProperty
        /// recomputes the bottom margin for items that have a measured height.
        /// </summary>
        public void RestoreProperty()
        {
            ChangedItems.Clear();
            _isInitProperty = true;

            FontSize = Convert.ToString(SubtitleItem.DEFAULT_FONT_SIZE);
            FontStyle = FXFontStyle.Regular;
            Font = new KeyValuePair<string, FontFamily>("Arial", new FontFamily("Arial"));
            Alignment = TextAlignment.Center;

            LetterSpacing = 0;
            LineSpacing = 0;

            {
                Scale = 100;
                OffsetX = 0;
                OffsetY = defaultOffsetY;
            }
            OutlineThickness = 1;
            ShadowPosition = 1;

            IsBackgroundColorEnabled = false;
            IsTextColorEnabled = true;
            IsOutlineColorEnabled = true;
            IsShadowColorEnabled = true;

            _textColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
            _outlineColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
            _shadowColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
            _backgroundColorValue = DorleRex.Timeline.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));

            _isInitProperty = false;

            // Each item is opened for undo separately. Only items that EndAction reports as
            // changed are kept in ChangedItems.
            foreach (var item in Items)
            {
                item.StartAction(UndoType.PropertyChanged);
                ApplyProperty(item, false, true);
                if (item.EndAction(false))
                {
                    ChangedItems.Add(item);
                }
            }

            // When the translate side is independent, each instance records its own undo entry.
            // When it mirrors, only the translate instance records one entry, which merges the
            // main instance's ChangedItems. The main instance triggers that step at the end of
            // this method, after its own list is filled.
            if (!subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
            {
                if (ChangedItems.Count > 0)
                {
                    VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(ChangedItems.OfType<VisualItem>().ToList()));
                }
            }
            else
            {
                if (isTranslate)
                {
                    ChangedItems.AddRange(subtitleTrack.SubtitlePropertyViewModel.ChangedItems);
                    if (ChangedItems.Count > 0)
                    {
                        VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(ChangedItems.OfType<VisualItem>().ToList()));
                    }
                }
            }

            // This is cleared after the items were reset, so the OffsetY assigned above does not
            // count as a user change.
            IsOffsetYChanged = false;
            UpdateFontStyleState();

            OnPropertyChanged("TextColor");
            OnPropertyChanged("OutlineColor");
            OnPropertyChanged("ShadowColor");
            OnPropertyChanged("BackgroundColor");

            // The main instance resets a mirroring translate instance last. That instance's undo
            // entry then contains both sides' changed items.
            if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
            {
                subtitleTrack.TranslatePropertyViewModel.RestoreProperty();
            }
        }

        /// <summary>
        /// Loads the style of an existing effect into the editor without writing to any item. A
        /// color of 0 in the effect is read as disabled, and the stored value then falls back to
        /// the default color so that re-enabling it shows a sensible color.
        /// </summary>
        public void LoadFormTimeline(SubtitleEffect subtitleEffect)
        {
            _isInitProperty = true;

            FontSize = Convert.ToString(subtitleEffect.FontSize);
            // The enum values are cast through int, so the int stored in the effect maps directly
            // to the flags and enum values.
            FontStyle = (FXFontStyle)(int)subtitleEffect.FontStyle;
            Font = new KeyValuePair<string, FontFamily>(subtitleEffect.Font, new FontFamily(subtitleEffect.Font));
            Alignment = (TextAlignment)(int)subtitleEffect.Alignment;

            LetterSpacing = subtitleEffect.LetterSpacing;
            LineSpacing = subtitleEffect.LineSpacing;

            Scale = subtitleEffect.Scale;
            OffsetX = (long)subtitleEffect.OffsetX;
            OffsetY = (long)subtitleEffect.OffsetY;
            OutlineThickness = (long)subtitleEffect.OutlineThickness;
            ShadowPosition = (long)subtitleEffect.ShadowX;

            if (subtitleEffect.TextColor != (uint)0)
            {
                // Under _isInitProperty the enabled setters only raise their notification. They
                // skip the item loop.
                IsTextColorEnabled = true;
                _textColorValue = subtitleEffect.TextColor;
            }
            else
            {
                IsTextColorEnabled = false;
                _textColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
            }

            if (subtitleEffect.OutlineColor != (uint)0)
            {
                IsOutlineColorEnabled = true;
                _outlineColorValue = subtitleEffect.OutlineColor;
            }
            else
            {
                IsOutlineColorEnabled = false;
                _outlineColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.Black);
            }

            if (subtitleEffect.ShadowColor != (uint)0)
            {
                IsShadowColorEnabled = true;
                _shadowColorValue = subtitleEffect.ShadowColor;
            }
            else
            {
                IsShadowColorEnabled = false;
                _shadowColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
            }

            if (subtitleEffect.BackgroundColor != (uint)0)
            {
                IsBackgroundColorEnabled = true;
                _backgroundColorValue = subtitleEffect.BackgroundColor;
            }
            else
            {
                IsBackgroundColorEnabled = false;
                _backgroundColorValue = (uint)DorleRex.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Color.FromArgb(128, 0, 0, 0));
            }

            // The flag is cleared before UpdateFontStyleState. This is harmless because each flag
            // is derived from FontStyle itself, so FontStyle never actually changes.
            _isInitProperty = false;

            UpdateFontStyleState();

            OnPropertyChanged("TextColor");
            OnPropertyChanged("OutlineColor");
            OnPropertyChanged("ShadowColor");
            OnPropertyChanged("BackgroundColor");
        }

        /// <summary>
        /// Derives the four style check boxes from FontStyle and notifies them. Each flag setter
        /// writes back the same style, so the FontStyle setter returns early and no item is
        /// touched.
        /// </summary>
        private void UpdateFontStyleState()
        {
            IsBold = (FontStyle & FXFontStyle.Bold) == FXFontStyle.Bold;
            IsItalic = (FontStyle & FXFontStyle.Italic) == FXFontStyle.Italic;
            IsUnderLine = (FontStyle & FXFontStyle.Underline) == FXFontStyle.Underline;
            IsStrikeout = (FontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout;

            OnPropertyChanged("IsBold");
            OnPropertyChanged("IsItalic");
            OnPropertyChanged("IsUnderLine");
            OnPropertyChanged("IsStrikeout");
        }

        /// <summary>
        /// The only effect is to make the first item of the list the preview target, or none for an
        /// empty list. The style values themselves are not read from that item.
        /// </summary>
        public void UpdateProperty(List<SubtitleItem> items)
        {
            SubtitleItem firstItem = null;
            if (!items.IsNullOrEmpty())
            {
                firstItem = items.ElementAt(0);
            }

            NotifyPreviewUI = false;
            _isInitProperty = true;

            {
                if (firstItem != null)
                {
                    textPreviewItem = firstItem;
                }
                else
                {
                    textPreviewItem = null;
                }
            }

            NotifyPreviewUI = true;
            _isInitProperty = false;
        }

        /// <summary>
        /// This will apply all the  property to SubtitleItem
        /// </summary>
        public void ApplyProperty(SubtitleItem item, bool isAuto = false, bool isReset = false,bool isLoadTimeline = false)
        {
            // Writes the whole current style onto one item and refreshes its effect. isAuto and
            // isReset allow the default vertical position to be computed. isLoadTimeline sets the
            // values but skips the effect refresh.
            if (item == null)
            {
                return;
            }

            // OffsetY is absent from this list. It is added below only when the offset is actually
            // written.
            var properties = new List<EffectProperty>()
            {
                EffectProperty.Font,
                EffectProperty.FontSize,
                EffectProperty.FontStyle,
                EffectProperty.Alignment,
                EffectProperty.TextColor,
                EffectProperty.OutlineColor,
                EffectProperty.ShadowColor,
                EffectProperty.BackgroundColor,
                EffectProperty.LetterSpacing,
                EffectProperty.LineSpacing,
                EffectProperty.Scale,
                EffectProperty.OffsetX,
                EffectProperty.OutlineThickness,
                EffectProperty.ShadowPosition,
            };

            item.Font = _selectedFontFamily.Key;
            item.FontSize = _selectedFontSize;
            item.FontStyle = (int)_selectedFontStyle;
            item.Alignment = (int)_alignment;
            item.IsTextColorEnabled = isTextColorEnabled;
            item.TextColor = isTextColorEnabled ? _textColorValue : 0;
            item.IsOutlineColorEnabled = isOutlineColorEnabled;
            item.OutlineColor = isOutlineColorEnabled ? _outlineColorValue : 0;
            item.IsShadowColorEnabled = isShadowColorEnabled;
            item.ShadowColor = isShadowColorEnabled ? _shadowColorValue : 0;
            item.IsBackgroundColorEnabled = isBackgroundColorEnabled;
            item.BackgroundColor = isBackgroundColorEnabled ? _backgroundColorValue : 0;
            item.LetterSpacing = letterSpacing;
            item.LineSpacing = lineSpacing;
            item.Scale = scale;
            item.OffsetX = _offsetX;
            item.OutlineThickness = outlineThickness;
            item.ShadowPosition = shadowPosition;

            // A user-set OffsetY wins unless a reset is in progress. Loading from the timeline
            // always keeps the stored offset.
            if ((IsOffsetYChanged && !isReset) || isLoadTimeline)
            {
                properties.Add(EffectProperty.OffsetY);
                item.OffsetY = _offsetY;
            }
            else
            {
                // Without a measured height, OffsetY is left untouched on the item.
                if ((isAuto || isReset) && item.EffectScope.height > 0)
                {
                    // Translated lines use one fifth of the default margin. The offset places the
                    // text's center a margin above half the resolution height. For example, height
                    // 1080 and text height 100 give 1080/2 - 100/2 = 490 minus the margin. The
                    // result is also stored in _offsetY, so the last item processed sets the
                    // displayed value.
                    long versticalMargin = isTranslate ? SubtitleItem.DEFAULT_OFFSETY / 5 : SubtitleItem.DEFAULT_OFFSETY;// default margin
                    _offsetY = (long)(item.ResolutionHeight / 2 - item.EffectScope.height / 2 - versticalMargin);
                    properties.Add(EffectProperty.OffsetY);
                    item.OffsetY = _offsetY;
                }
            }

            // This returns before UpdateEffect, so when loading from the timeline the item values
            // are set but no effect refresh is requested.
            if(isLoadTimeline)
            {
                return;
            }

			subtitleTrack.UpdateEffect(new List<VisualItem>() { item }, properties);
        }

        /// <summary>
        /// This syncs the displayed offset from an item without writing to any item and without
        /// marking IsOffsetYChanged.
        /// </summary>
        public void UpdateOffsetX(long offsetX)
        {
            _offsetX = offsetX;
            OnPropertyChanged("OffsetX");
        }

        /// <summary>
        /// The first offset reported while defaultOffsetY is still 0 becomes the value that
        /// RestoreProperty returns to. Reporting 0 leaves it uncaptured, so the next call can still
        /// set it.
        /// </summary>
        public void UpdateOffsetY(long offsetY)
        {
            _offsetY = offsetY;
            if (defaultOffsetY == 0)
            {
                defaultOffsetY = offsetY;
            }
            OnPropertyChanged("OffsetY");
        }

        public void UpdateFonts()
        {
            OnPropertyChanged("Fonts");
            OnPropertyChanged("Font");
        }

        /// <summary>
        /// Editing is allowed only when at least one item has non-empty text. Unless the user has
        /// moved the text vertically, both offsets are taken from the first item so that the editor
        /// shows where the subtitles currently are.
        /// </summary>
        public void UpdateChangable()
        {
            if (Items.Count > 0)
            {
				if (Items.FirstOrDefault(item=>!string.IsNullOrEmpty(item.Text))!=null)
				{
	                IsChangable = true;
	                if (!IsOffsetYChanged)
	                {
    	                UpdateOffsetX(Items.ElementAt(0).OffsetX);
    	                UpdateOffsetY(Items.ElementAt(0).OffsetY);
    	            }
				}
				else
				{
					IsChangable = false;
				}
            }
            else
            {
                IsChangable = false;
            }
        }

        /// <summary>
        /// Sets a property by name, as used for undo/redo and for mirroring. Names that are not
        /// properties of this class are ignored. The write happens under _isInitProperty, so it
        /// changes only this view model's state and never the items.
        /// </summary>
        public void UpdateProperty(string propertyName, object value, bool isUndoRedo = false)
        {
            var pi = this.GetType().GetProperty(propertyName);

            if (pi == null)
            {
                return;
            }

            _isInitProperty = true;

            switch (propertyName)
            {
                case "TextColor":
                    // During undo/redo a disabled color keeps its stored value, so the color shown
                    // when it is re-enabled is not replaced by the 0 held on the items.
                    if (isUndoRedo && !isTextColorEnabled)
                    {
                        break;
                    }
                    _textColorValue = (uint)value;
                    OnPropertyChanged("TextColor");
                    break;
                case "OutlineColor":
                    if (isUndoRedo && !isOutlineColorEnabled)
                    {
                        break;
                    }
                    _outlineColorValue = (uint)value;
                    OnPropertyChanged("OutlineColor");
                    break;
                case "ShadowColor":
                    if (isUndoRedo && !isShadowColorEnabled)
                    {
                        break;
                    }
                    _shadowColorValue = (uint)value;
                    OnPropertyChanged("ShadowColor");
                    break;
                case "BackgroundColor":
                    if (isUndoRedo && !isBackgroundColorEnabled)
                    {
                        break;
                    }
                    _backgroundColorValue = (uint)value;
                    OnPropertyChanged("BackgroundColor");
                    break;
                // FontStyle changes also need the four check boxes updated. The other named cases
                // go through the setters so that their validation still runs.
                case "FontStyle":
                    FontStyle = (FXFontStyle)value;
                    UpdateFontStyleState();
                    break;
                case "Alignment":
                    Alignment = (TextAlignment)value;
                    break;
                case "Font":
                    // The font arrives as a family name. The Font setter falls back to Arial if
                    // this pair is not in Fonts.
                    Font = new KeyValuePair<string, FontFamily>((string)value, new FontFamily((string)value));
                    break;
                // Convert.ChangeType adapts the boxed value to the property type. For example, an
                // int 24 for "FontSize" becomes the string "24". A value that cannot be converted
                // throws.
                default:
                    var type = pi.PropertyType;
                    var targetType = Convert.ChangeType(value, type);
                    pi.SetValue(this, targetType);
                    break;
            }

            _isInitProperty = false;
        }

        #region Event Handler
        /// <summary>
        /// This receives edits made in the text-color picker. Only "SelectedColor" changes count,
        /// and only when they differ from the stored value. A disabled color updates only the
        /// stored value. The command that opened the picker records the undo entry for these
        /// writes.
        /// </summary>
        void _textColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel colorValue = sender as ColorValueViewModel;
            if (colorValue == null)
            {
                return;
            }

            if (e.PropertyName == "SelectedColor")
            {
                if (_textColorValue != colorValue._color)
                {
                    _textColorValue = colorValue._color;

                    if (isTextColorEnabled)
                    {
                        // In apply-to-all mode every item gets the color, mirroring translate
                        // items get it too, the effects are refreshed, and the mirroring translate
                        // view model is updated.
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                item.TextColor = _textColorValue;
                                if (!isTranslate)
                                {
                                    if (item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                                    {
                                        item.TranslateItem.TextColor = _textColorValue;
                                    }
                                }
                            }

                            var items = new List<SubtitleItem>();
                            items.AddRange(Items);
                            if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                            {
                                items.AddRange(subtitleTrack.TranslateItems);
                                subtitleTrack.TranslatePropertyViewModel.UpdateProperty("TextColor", _textColorValue, false);
                            }
                            subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.TextColor);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.TextColor = _textColorValue;
							}
                        }
                    }
                }
                // After the store, _textColorValue equals the wrapper's color, so the getter
                // returns the same wrapper instead of rebuilding it.
                OnPropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// This is the outline counterpart of _textColor_PropertyChanged.
        /// </summary>
        void _outlineColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel colorValue = sender as ColorValueViewModel;
            if (colorValue == null)
            {
                return;
            }
            if (e.PropertyName == "SelectedColor")
            {
                if (_outlineColorValue != colorValue._color)
                {
                    _outlineColorValue = colorValue._color;

                    if (isOutlineColorEnabled)
                    {
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                item.OutlineColor = _outlineColorValue;
                                if (!isTranslate)
                                {
                                    if (item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                                    {
                                        item.TranslateItem.OutlineColor = _outlineColorValue;
                                    }
                                }
                            }

                            var items = new List<SubtitleItem>();
                            items.AddRange(Items);
                            if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                            {
                                items.AddRange(subtitleTrack.TranslateItems);
                                subtitleTrack.TranslatePropertyViewModel.UpdateProperty("OutlineColor", _outlineColorValue, false);
                            }
					subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.OutlineColor);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.OutlineColor = _outlineColorValue;
							}
                        }
                    }
                }
                OnPropertyChanged("OutlineColor");
            }
        }

        /// <summary>
        /// This is the shadow counterpart of _textColor_PropertyChanged.
        /// </summary>
        void _shadowColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel colorValue = sender as ColorValueViewModel;
            if (colorValue == null)
            {
                return;
            }

            if (e.PropertyName == "SelectedColor")
            {
                if (_shadowColorValue != colorValue._color)
                {
                    _shadowColorValue = colorValue._color;
                    if (isShadowColorEnabled)
                    {
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                item.ShadowColor = _shadowColorValue;
                                if (!isTranslate)
                                {
                                    if (item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                                    {
                                        item.TranslateItem.ShadowColor = _shadowColorValue;
                                    }
                                }
                            }

                            var items = new List<SubtitleItem>();
                            items.AddRange(Items);
                            if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                            {
                                items.AddRange(subtitleTrack.TranslateItems);
                                subtitleTrack.TranslatePropertyViewModel.UpdateProperty("ShadowColor", _shadowColorValue, false);
                            }
							subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.ShadowColor);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.ShadowColor = _shadowColorValue;
							}
                        }
                    }
                }
                OnPropertyChanged("ShadowColor");
            }
        }

        /// <summary>
        /// This is the background counterpart of _textColor_PropertyChanged.
        /// </summary>
        void _backgroundColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel colorValue = sender as ColorValueViewModel;
            if (colorValue == null)
            {
                return;
            }

            if (e.PropertyName == "SelectedColor")
            {
                if (_backgroundColorValue != colorValue._color)
                {
                    _backgroundColorValue = colorValue._color;
                    if (isBackgroundColorEnabled)
                    {
                        if (IsApplyToAll)
                        {
                            foreach (var item in Items)
                            {
                                item.BackgroundColor = _backgroundColorValue;
                                if (!isTranslate)
                                {
                                    if (item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
                                    {
                                        item.TranslateItem.BackgroundColor = _backgroundColorValue;
                                    }
                                }
                            }

                            var items = new List<SubtitleItem>();
                            items.AddRange(Items);
                            if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                            {
                                items.AddRange(subtitleTrack.TranslateItems);
                                subtitleTrack.TranslatePropertyViewModel.UpdateProperty("BackgroundColor", _backgroundColorValue, false);
                            }
							subtitleTrack.UpdateEffect(items.OfType<VisualItem>().ToList(), EffectProperty.BackgroundColor);
                        }
                        else
                        {
							if (textPreviewItem != null)
							{
								textPreviewItem.IsUpdate = !IsApplyToAll;
								textPreviewItem.BackgroundColor = _backgroundColorValue;
							}
                        }
                    }
                }
                OnPropertyChanged("BackgroundColor");
            }
        }

        #endregion

		/// <summary>
		/// Writes one named property to every item by reflection, converting the value to each item
		/// property's type. Each item is wrapped in its own StartAction/EndAction. On the main side
		/// the value is mirrored to linked translate items and the translate view model. The method
		/// ends with one history entry covering every item touched.
		/// </summary>
		public void ApplyAll(string propertyName,object value,EffectProperty subtitleProperty)
		{
			foreach (var item in Items)
			{
				// Items that lack the named property are skipped.
				var pi = item.GetType().GetProperty(propertyName);

			    if (pi == null)
			    {
			        continue;
			    }

			    var type = pi.PropertyType;
			    var targetType = Convert.ChangeType(value, type);
				item.StartAction(UndoType.PropertyChanged);
				pi.SetValue(item, targetType);
				item.EndAction(false);

				// On the main side each item's TranslateItem must be non-null. If the translate
				// item lacks the property, the loop moves on to the next main item.
				if (!isTranslate)
				{
					if (item.TranslateItem.PropertyViewModel.IsSameAsSubtitle)
					{
						var pi_Translate = item.TranslateItem.GetType().GetProperty(propertyName);

						if (pi_Translate == null)
						{
						    continue;
						}

						var type_Translate = pi_Translate.PropertyType;
						var targetType_Translate = Convert.ChangeType(value, type_Translate);

						item.TranslateItem.StartAction(UndoType.PropertyChanged);
						pi_Translate.SetValue(item.TranslateItem, targetType_Translate);
						item.TranslateItem.EndAction(false);
					}
				}
			}

			// Effects are refreshed once for the whole list, after all values are written.
			subtitleTrack.UpdateEffect(Items.OfType<VisualItem>().ToList(), subtitleProperty);

            if (!isTranslate)
            {
                if (subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                {
                    subtitleTrack.UpdateEffect(subtitleTrack.TranslateItems.OfType<VisualItem>().ToList(), subtitleProperty);

                    // The value is passed as given, for example an FXFontStyle or TextAlignment,
                    // so the translate view model's named cases can cast it back.
                    subtitleTrack.TranslatePropertyViewModel.UpdateProperty(propertyName, value, false);
                }
            }

            // The entry is added even when no value actually changed. When the translate side
            // mirrors, its track items are included in the same entry.
            if (Items.Count > 0)
            {
                var undoItems = new List<SubtitleItem>();
                undoItems.AddRange(Items);
                if (!isTranslate && subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle)
                {
                    undoItems.AddRange(subtitleTrack.TranslateItems);
                }
                VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(undoItems.OfType<VisualItem>().ToList()));
            }
		}

		/// <summary>
		/// Copies the main instance's font, size, style, alignment, outline, shadow and color
		/// settings into this instance. Spacing, scale and offsets are not copied. Items are
		/// rewritten only when this is a mirroring translate instance.
		/// </summary>
		public ICommand SameAsSubtitleCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = param =>
                    {
                        // The raw backing flag is used here, so the command can run even while
                        // IsSameAsSubtitle makes IsChangable false.
                        return _isChangable;
                    },
                    ExecuteCallback = param =>
                    {
                        // The assignments below only store values, because the item writes happen
                        // once in ApplyProperty below.
                        _isInitProperty = true;

                        FontSize = subtitleTrack.SubtitlePropertyViewModel.FontSize;
                        FontStyle = subtitleTrack.SubtitlePropertyViewModel.FontStyle;
                        Font = subtitleTrack.SubtitlePropertyViewModel.Font;
                        Alignment = subtitleTrack.SubtitlePropertyViewModel.Alignment;

                        OutlineThickness = subtitleTrack.SubtitlePropertyViewModel.OutlineThickness;
                        ShadowPosition = subtitleTrack.SubtitlePropertyViewModel.ShadowPosition;

                        IsTextColorEnabled = subtitleTrack.SubtitlePropertyViewModel.isTextColorEnabled;
                        // Reading the main instance's TextColor goes through its getter, so the
                        // copied value includes the refresh from its preview item.
                        _textColorValue = subtitleTrack.SubtitlePropertyViewModel.TextColor._color;

                        IsOutlineColorEnabled = subtitleTrack.SubtitlePropertyViewModel.isOutlineColorEnabled;
                        _outlineColorValue = subtitleTrack.SubtitlePropertyViewModel.OutlineColor._color;

                        IsShadowColorEnabled = subtitleTrack.SubtitlePropertyViewModel.isShadowColorEnabled;
                        _shadowColorValue = subtitleTrack.SubtitlePropertyViewModel.ShadowColor._color;

                        IsBackgroundColorEnabled = subtitleTrack.SubtitlePropertyViewModel.isBackgroundColorEnabled;
                        _backgroundColorValue = subtitleTrack.SubtitlePropertyViewModel.BackgroundColor._color;

                        _isInitProperty = false;

                        // Each translate item gets the full style through ApplyProperty. Only
                        // items that EndAction reports as changed join the single undo entry.
                        if (IsSameAsSubtitle && IsTranslate)
                        {
                            var items = new List<SubtitleItem>();
                            foreach (var item in Items)
                            {
                                item.StartAction(UndoType.PropertyChanged);
                                ApplyProperty(item, false, false);
                                if (item.EndAction(false))
                                {
                                    items.Add(item);
                                }
                            }
                            if (items.Count > 0)
                            {
                                VideoEditHistory.AddHistory(new DorleRex.Helper.UndoRedoOperation(items.OfType<VisualItem>().ToList()));
                            }
                        }

                        // The copied FontStyle must also be reflected in the check boxes, and the
                        // colors were assigned directly, so their wrappers are rebuilt through
                        // these notifications.
                        UpdateFontStyleState();

                        OnPropertyChanged("TextColor");
                        OnPropertyChanged("OutlineColor");
                        OnPropertyChanged("ShadowColor");
                        OnPropertyChanged("BackgroundColor");
                    }
                };
            }
        }

    }
}
