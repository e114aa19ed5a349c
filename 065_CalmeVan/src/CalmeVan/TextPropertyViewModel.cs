/*
 * Bridges a text-properties panel and the currently selected text overlay (a TextPreviewItem) in
 * the main window's attachment list. UpdateProperty copies a selected item's values into this view
 * model while _isInitProperty is true. Later edits from the panel go through the property setters,
 * which write to that item, snapshot its old values for StartAction/EndAction and call
 * AttachmentViewModel.UpdateText. AddTextCommand builds a new item from the current defaults, and
 * ApplyFontTemplate copies a stored template onto the item. The three colour view models are
 * cached and kept in sync through their PropertyChanged handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using CalmeVan.Helper;
using CalmeVan.ViewModels;
using CalmeVan.Resources;
using System.Windows.Media;
using TextAlignment = CalmeVan.Helper.TextAlignment;

namespace CalmeVan
{
	public class TextPropertyViewModel : ViewModeBase
	{
		string _value = "";
		FXFontStyle _selectedFontStyle;
		string _selectedFontFamily = "Arial";
		int _selectedFontSize = 24;
		long _offsetX;
		long _offsetY;
		double _rotation;
		/// <summary>
		/// While true, setters only store and notify: the textPreviewItem != null &amp;&amp;
		/// !_isInitProperty guard skips writing to the item and recording undo. UpdateProperty and
		/// AddTextCommand set it so that copying values in does not echo back to the item.
		/// </summary>
		bool _isInitProperty;
		TextAlignment _alignment = TextAlignment.None;
		/// <summary>
		/// These three hold the colour value last synced with the matching ColorValueViewModel; the
		/// getters and change handlers compare against them to spot a changed colour.
		/// </summary>
		uint _textColorValue;
		uint _outlineColorValue;
		uint _shadowColorValue;
		ColorValueViewModel _textColor;
		ColorValueViewModel _outlineColor;
		ColorValueViewModel _shadowColor;
		/// <summary>
		/// Starting size used by SetDefaultProperty; Reset recomputes it from the loaded image
		/// width.
		/// </summary>
		int defaultFontSize = 24;
		/// <summary>
		/// Static, so every instance shares one list; AvaliableFontSize returns this list itself.
		/// </summary>
		static IList<int> _fontSizeSet = new List<int> { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72, 84, 96, 120, 144 };
		TextPreviewItem textPreviewItem;
		bool _notifyPreviewUI = true;
		bool _isChangable;
		bool _isTemplateEnable = true;

		public MainWindow MainWindow
		{
			get
			{
				// The 'as' cast yields null when the application's main window is not a
				// MainWindow, so callers that dereference it need that window type.
				return Application.Current.MainWindow as MainWindow;
			}
		}
		/// <summary>
		/// When true, SelectedFontSize pushes a new size to the item without opening an undo
		/// action.
		/// </summary>
		public Boolean IsScale { get; set; }
		public TextPreviewItem TextPreviewItem { get { return textPreviewItem; } }
		public Boolean IsTemplateEnable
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

		bool _isBold;
		bool _isStrikeout;
		bool _isItalic;
		bool _isUnderLine;

		/// <summary>
		/// Gates the three colour commands through their CanExecuteCallback; true only while
		/// exactly one text item is bound.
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

		public string Value
		{
			get{
				return _value;
			}
			// Unlike the style setters, a text change is pushed to the item and refreshed without
			// any StartAction/EndAction pair, so it adds no undo step here.
			set{
				if (_value != value){
					_value = value;

					if (textPreviewItem != null && !_isInitProperty){
						textPreviewItem.Text = _value;
						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}

					OnPropertyChanged("Value");
				}
			}
		}
		public IList<string> Fonts
		{
			get
			{
				return (Application.Current.MainWindow as MainWindow).AttachmentViewModel.Fonts;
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
		/// The getter always reports -1, so the bound control never holds a template index. A set
		/// applies template 'value' only when 0 &lt;= value &lt; FontManager.FontTemplates.Count
		/// and templates are enabled; out-of-range values just raise the notification.
		/// </summary>
		public int SelectedFontTemplateIndex
		{
			get
			{
				return -1;
			}
			set
			{
				int max = FontManager.FontTemplates.Count;
				if (value >= 0 && value < max && _isTemplateEnable)
				{
					ApplyFontTemplate(value);
				}
				OnPropertyChanged("SelectedFontTemplateIndex");
			}
		}

		public string SelectedFontFamily
		{
			get{
				return _selectedFontFamily;
			}
			set{
				// A name missing from the font list falls back to "Arial" and is notified without
				// touching the item, so the item keeps its old font.
				if (!Fonts.Contains(value))
				{
					_selectedFontFamily = "Arial";
					OnPropertyChanged("SelectedFontFamily");

					return;
				}

				// The comparison ignores case: changing "arial" to "Arial" counts as no change, so
				// nothing is written and no undo step is made.
				if (string.IsNullOrEmpty(_selectedFontFamily) ||
					string.Compare(_selectedFontFamily, value, StringComparison.OrdinalIgnoreCase) != 0)
				{
					_selectedFontFamily = value;

					if (textPreviewItem != null && !_isInitProperty){
						// The old font is captured before the change; StartAction receives it and
						// EndAction(true) closes the step after the item is redrawn.
						List<UndoProperty > defaultProperty =  new List<UndoProperty>();
						defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "Font", textPreviewItem.Font));

						textPreviewItem.StartAction(defaultProperty);

						textPreviewItem.Font = _selectedFontFamily;
						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);

						textPreviewItem.EndAction(true);
					}

					OnPropertyChanged("SelectedFontFamily");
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
			get{
				return Convert.ToString(_selectedFontSize);
			}
			set
			{
				// Convert.ToInt32 turns a null string into 0 and throws FormatException on
				// non-numeric text such as "12pt"; "36" becomes 36.
				int val = Convert.ToInt32(value);
				if (_selectedFontSize != val)
				{
					_selectedFontSize = val;

					if (textPreviewItem != null && !_isInitProperty){
						// Outside scale mode each size change becomes its own undo step; in scale
						// mode the size is written and redrawn with no undo bracket.
						if (!IsScale)
						{
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "FontSize", textPreviewItem.FontSize));

							textPreviewItem.StartAction(defaultProperty);

							textPreviewItem.FontSize = _selectedFontSize;
							this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);

							textPreviewItem.EndAction(true);
						}
						else
						{
							textPreviewItem.FontSize = _selectedFontSize;
							this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
						}
					}

					OnPropertyChanged("SelectedFontSize");
				}
			}
		}

		public FXFontStyle SelectedFontStyle
		{
			get{
				return _selectedFontStyle;
			}
			set{
				if (_selectedFontStyle != value){
					_selectedFontStyle = value;

					if (textPreviewItem != null && !_isInitProperty){
						List<UndoProperty > defaultProperty =  new List<UndoProperty>();
						defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "FontStyle", textPreviewItem.FontStyle));

						textPreviewItem.StartAction(defaultProperty);

						textPreviewItem.FontStyle = (int)_selectedFontStyle;
						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);

						textPreviewItem.EndAction(true);
					}

					OnPropertyChanged("SelectedFontStyle");
				}
			}
		}

		public Boolean IsBold
		{
			get
			{
				return _isBold;
			}

			// Each style toggle rebuilds the flag set from SelectedFontStyle and assigns it back,
			// so the change reaches the item through that setter's undo path. Only _isBold is
			// stored here and no IsBold notification is raised; UpdateFontStyleState raises it.
			set
			{
				_isBold = value;

				var CurrentFontType = SelectedFontStyle;

				// Only flips the bit when it disagrees. For example, with Bold|Italic and
				// IsBold=false, the XOR clears Bold and leaves Italic. When the bit already
				// matches, the value assigned is unchanged and the style setter does nothing.
				if (_isBold && (CurrentFontType & FXFontStyle.Bold) != FXFontStyle.Bold)
				{
					CurrentFontType |= FXFontStyle.Bold;
				}
				else if (!_isBold && (CurrentFontType & FXFontStyle.Bold) == FXFontStyle.Bold)
				{
					CurrentFontType ^= FXFontStyle.Bold;
				}
				SelectedFontStyle = CurrentFontType;
			}
		}

		public Boolean IsStrikeout
		{
			get
			{
				return _isStrikeout;
			}

			set
			{
				_isStrikeout = value;

				var CurrentFontType = SelectedFontStyle;

				if (_isStrikeout && (CurrentFontType & FXFontStyle.Strikeout) != FXFontStyle.Strikeout)
				{
					CurrentFontType |= FXFontStyle.Strikeout;
				}
				else if (!_isStrikeout && (CurrentFontType & FXFontStyle.Strikeout) == FXFontStyle.Strikeout)
				{
					CurrentFontType ^= FXFontStyle.Strikeout;
				}

				SelectedFontStyle = CurrentFontType;
			}
		}

		public Boolean IsItalic
		{
			get
			{
				return _isItalic;
			}

			set
			{
				_isItalic = value;

				var CurrentFontType = SelectedFontStyle;

				if (_isItalic && (CurrentFontType & FXFontStyle.Italic) != FXFontStyle.Italic)
				{
					CurrentFontType |= FXFontStyle.Italic;
				}
				else if (!_isItalic && (CurrentFontType & FXFontStyle.Italic) == FXFontStyle.Italic)
				{
					CurrentFontType ^= FXFontStyle.Italic;
				}
				SelectedFontStyle = CurrentFontType;
			}
		}

		public Boolean IsUnderLine
		{
			get
			{
				return _isUnderLine;
			}

			set
			{
				_isUnderLine = value;

				var CurrentFontType = SelectedFontStyle;

				if (_isUnderLine && (CurrentFontType & FXFontStyle.Underline) != FXFontStyle.Underline)
				{
					CurrentFontType |= FXFontStyle.Underline;
				}
				else if (!_isUnderLine && (CurrentFontType & FXFontStyle.Underline) == FXFontStyle.Underline)
				{
					CurrentFontType ^= FXFontStyle.Underline;
				}

				SelectedFontStyle = CurrentFontType;
			}
		}

		public TextAlignment Alignment
		{
			get{
				return _alignment;
			}
			set{
				if (_alignment != value){
					_alignment = value;

					// Like the font setters, the old alignment is saved as one undo step before
					// the new value is written and the item is redrawn.
					if (textPreviewItem != null && !_isInitProperty){
						List<UndoProperty > defaultProperty =  new List<UndoProperty>();
						defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "Alignment", textPreviewItem.Alignment));

						textPreviewItem.StartAction(defaultProperty);

						textPreviewItem.Alignment = (int)_alignment;
						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);

						textPreviewItem.EndAction(true);
					}

					OnPropertyChanged("Alignment");
				}
			}
		}

		public long OffsetX
		{
			get{
				return _offsetX;
			}
			set
			{
				// The notification below is raised even when the value is unchanged, unlike most
				// setters here.
				if (_offsetX != value){
					_offsetX = value;

					if (textPreviewItem != null && !_isInitProperty){

						// An undo step is recorded only while the offset editor is in text-editing
						// mode. The snapshot also holds the image offsets and width/height ratios,
						// so an undo of this step restores them with OffsetX. In other cases the
						// value goes straight onto the item with no undo step and no UpdateText
						// call.
						if (this.MainWindow.textControl.offsetXEditor.IsTextEditing)
						{


							List<UndoProperty > defaultProperty =  new List<UndoProperty>();

							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OffsetX", textPreviewItem.OffsetX));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "LeftImageOffset", textPreviewItem.LeftImageOffset));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "TopImageOffset", textPreviewItem.TopImageOffset));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "WidthRatio", textPreviewItem.WidthRatio));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "HeightRatio", textPreviewItem.HeightRatio));

							textPreviewItem.StartAction(defaultProperty);

						}
						// The IsTextEditing check is made again here, so StartAction and EndAction
						// pair up only if the mode stays the same while OffsetX is set.
						textPreviewItem.OffsetX = _offsetX;

						if (this.MainWindow.textControl.offsetXEditor.IsTextEditing)
						{

							textPreviewItem.EndAction(true);
						}

					}
				}
				OnPropertyChanged("OffsetX");
			}
		}

		public long OffsetY
		{
			get{
				return _offsetY;
			}
			set
			{
				if (_offsetY != value){
					_offsetY = value;

					if (textPreviewItem != null && !_isInitProperty){

						// Same rule as OffsetX: the undo snapshot, with the image offset and ratio
						// values, is taken only while the Y editor is text-editing.
						if (this.MainWindow.textControl.offsetYEditor.IsTextEditing)
						{
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();

							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OffsetY", textPreviewItem.OffsetY));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "LeftImageOffset", textPreviewItem.LeftImageOffset));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "TopImageOffset", textPreviewItem.TopImageOffset));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "WidthRatio", textPreviewItem.WidthRatio));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "HeightRatio", textPreviewItem.HeightRatio));

							textPreviewItem.StartAction(defaultProperty);
						}

						textPreviewItem.OffsetY = _offsetY;

						if (this.MainWindow.textControl.offsetYEditor.IsTextEditing)
						{
							textPreviewItem.EndAction(true);
						}

					}
				}

				OnPropertyChanged("OffsetY");
			}
		}

		public double Rotation
		{
			get{
				return _rotation;
			}
			set{
				if (_rotation != value){
					_rotation = value;

					if (textPreviewItem != null && !_isInitProperty){

						// The rotation is recorded for undo only while the rotate editor is
						// text-editing; otherwise RotationValue is set directly.
						if (this.MainWindow.textControl.rotateEditor.IsTextEditing)
						{
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "RotationValue", textPreviewItem.RotationValue));

							textPreviewItem.StartAction(defaultProperty);
						}

						textPreviewItem.RotationValue = _rotation;

						if (this.MainWindow.textControl.rotateEditor.IsTextEditing)
						{
							textPreviewItem.EndAction(true);
						}

					}
				}

				OnPropertyChanged("Rotation");
			}
		}

		public ColorValueViewModel TextColor
		{
			// Reuses the cached colour model while its _color still equals _textColorValue,
			// refreshing it from the item. If the colour differs, the old model is unsubscribed
			// and disposed, then rebuilt from the item with the change handler attached. With no
			// item and no cached model, the getter returns null.
			get{
				if (_textColor != null){
					if (_textColorValue != _textColor._color){
						_textColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_textColor_PropertyChanged);
						_textColor.Dispose();
					}else{
						if (textPreviewItem != null)
						{
							_textColorValue = textPreviewItem.TextColor;
							_textColor._color = _textColorValue;
						}
						return _textColor;
					}
				}

				if (textPreviewItem != null){

					_textColorValue = textPreviewItem.TextColor;

					_textColor = new ColorValueViewModel(_textColorValue, false, false);

					_textColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_textColor_PropertyChanged);
				}
				return _textColor;
			}
			set
			{
				// The setter does not attach _textColor_PropertyChanged. A null value throws when
				// _color is read.
				_textColor = value;
				_textColorValue = _textColor._color;
				OnPropertyChanged("TextColor");
			}
		}

		public ColorValueViewModel OutlineColor
		{
			// Same caching rule as TextColor. OutlineThickness is also refreshed from the item,
			// rounded with Math.Round (banker's rounding, so 2.5 becomes 2).
			get{
				if (_outlineColor != null){
					if (_outlineColorValue != _outlineColor._color){
						_outlineColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_outlineColor_PropertyChanged);
						_outlineColor.Dispose();
					}else{
						if (textPreviewItem != null)
						{
							_outlineColorValue = textPreviewItem.OutlineColor;

							_outlineColor._color = _outlineColorValue;
							_outlineColor.OutlineThickness = Math.Round(textPreviewItem.OutlineThickness);
						}
						return _outlineColor;
					}
				}

				if (textPreviewItem != null){

					_outlineColorValue = textPreviewItem.OutlineColor;
					_outlineColor = new ColorValueViewModel(_outlineColorValue, true, false);
					_outlineColor.OutlineThickness = Math.Round(textPreviewItem.OutlineThickness);

					_outlineColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_outlineColor_PropertyChanged);
				}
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
			// Same caching rule as TextColor, plus ShadowX, ShadowY and ShadowBlur rounded from
			// the item's values.
			get{
				if (_shadowColor != null){
					if (_shadowColorValue != _shadowColor._color){
						_shadowColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_shadowColor_PropertyChanged);
						_shadowColor.Dispose();
					}else{
						if (textPreviewItem != null)
						{
							_shadowColorValue = textPreviewItem.ShadowColor;

							_shadowColor._color = _shadowColorValue;
							_shadowColor.ShadowX = Math.Round(textPreviewItem.ShadowX);
							_shadowColor.ShadowY = Math.Round(textPreviewItem.ShadowY);
							_shadowColor.ShadowBlur = Math.Round(textPreviewItem.ShadowBlur);
						}
						return _shadowColor;
					}
				}

				if (textPreviewItem != null){

					_shadowColorValue = textPreviewItem.ShadowColor;

					_shadowColor = new ColorValueViewModel(_shadowColorValue, false, true);
					_shadowColor.ShadowX = Math.Round(textPreviewItem.ShadowX);
					_shadowColor.ShadowY = Math.Round(textPreviewItem.ShadowY);
					_shadowColor.ShadowBlur = Math.Round(textPreviewItem.ShadowBlur);

					_shadowColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_shadowColor_PropertyChanged);
				}
				return _shadowColor;
			}
			set
			{
				_shadowColor = value;
				_shadowColorValue = _shadowColor._color;
				OnPropertyChanged("ShadowColor");
			}
		}

		public Boolean NotifyPreviewUI { get { return _notifyPreviewUI; } set { _notifyPreviewUI = value; } }

		public ICommand AddTextCommand{
			get{
				// A new command object is built on every read of this property.
				return new GenericCommand(){
					CanExecuteCallback = (a)=>((!string.IsNullOrEmpty(MainWindow.CurrentSelectedImage))),
					ExecuteCallback = (a)=>{
						if (string.IsNullOrEmpty(MainWindow.CurrentSelectedImage))//no current image.
							return;

						_isInitProperty = true;

						// Remembers whether an item was bound before SetDefaultProperty clears
						// textPreviewItem. When one was, the new item gets the sample text instead
						// of the current Value.
						bool isNotDefaultProperty = false;
						if (textPreviewItem != null){
							isNotDefaultProperty = true;
						}

						// Resets size, style, font, alignment, offsets and rotation to defaults,
						// so the new item starts at the default size whatever the previous
						// selection used.
						SetDefaultProperty();
						TextPreviewItem textItem =  new TextPreviewItem();
						textItem.Font = _selectedFontFamily;
						textItem.FontSize = _selectedFontSize;
						textItem.FontStyle = (int)SelectedFontStyle;

						// The typed text is used only with no prior selection. For example, Value
						// "Hi" with nothing selected gives "Hi"; the same Value with an item
						// selected gives IDS_SAMPLE_TEXT.
						if (!string.IsNullOrEmpty(Value) && !isNotDefaultProperty)
						{
							textItem.Text = Value;
						}
						else
						{
							textItem.Text = Strings.IDS_SAMPLE_TEXT;
						}

						textItem.OffsetX = OffsetX;
						textItem.OffsetY = OffsetY;
						textItem.RotationValue = Rotation;
						textItem.Alignment = (int)Alignment;

						// textPreviewItem is bound before AddText, so later panel edits target the
						// new item. _isInitProperty stays true until after SaveOriginalValue.
						textPreviewItem = textItem;
						this.MainWindow.AttachmentViewModel.AddText(textItem);
						textItem.SaveOriginalValue();

						_isInitProperty = false;
					}
				};
			}
		}
		public ICommand FillingColorCommand{
			get{
				return new GenericCommand(){
					CanExecuteCallback = (a)=>(IsChangable),
					ExecuteCallback = (a)=>{
						if (textPreviewItem != null)
						{
							// The old colour is captured before the modal dialog opens. Changes
							// made in the dialog reach the item live through
							// _textColor_PropertyChanged, and EndAction closes them into one undo
							// step after the dialog returns.
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "TextColor", textPreviewItem.TextColor));

							textPreviewItem.StartAction(defaultProperty);

							ShowColorDialog(TextColor);

							textPreviewItem.EndAction(true);
						}
					}
				};
			}
		}
		public ICommand OutlineColorCommand{
			get{
				return new GenericCommand(){
					CanExecuteCallback = (a)=>(IsChangable),
					ExecuteCallback = (a)=>{
						if (textPreviewItem != null)
						{
							// Colour and thickness are both captured, because the outline dialog
							// can change either through _outlineColor_PropertyChanged.
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineColor", textPreviewItem.OutlineColor));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineThickness", textPreviewItem.OutlineThickness));

							textPreviewItem.StartAction(defaultProperty);

							ShowColorDialog(OutlineColor);

							textPreviewItem.EndAction(true);
						}
					}
				};
			}
		}
		public ICommand ShadowColorCommand{
			get{
				return new GenericCommand(){
					CanExecuteCallback = (a)=>(IsChangable),
					ExecuteCallback = (a)=>{
						if (textPreviewItem != null)
						{
							// All four shadow values are captured, because the dialog's handler
							// can change colour, blur and both offsets.
							List<UndoProperty > defaultProperty =  new List<UndoProperty>();
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowColor", textPreviewItem.ShadowColor));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowBlur", textPreviewItem.ShadowBlur));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowX", textPreviewItem.ShadowX));
							defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowY", textPreviewItem.ShadowY));

							textPreviewItem.StartAction(defaultProperty);

							ShowColorDialog(ShadowColor);

							textPreviewItem.EndAction(true);
						}
					}
				};
			}
		}

		/// <summary>
		/// ShowDialog blocks until the dialog closes; the caller's EndAction runs only after that.
		/// </summary>
		public void ShowColorDialog(ColorValueViewModel viewModel){
			var colorPickerDlg = new ColorPickerDialog();
			colorPickerDlg.DataContext = viewModel;
			colorPickerDlg.ShowDialog();
		}

		public void Reset()
		{
			var mainWindow = Application.Current.MainWindow as MainWindow;
			// Picks a default size by image pixel width: 999 gives 24, 1200 gives 48, 1999 gives
			// 72, 2500 gives 84, 3200 gives 96, 3800 gives 120, and 4000 or more gives 144. With
			// no image loaded, the previous default is kept.
			if (mainWindow.ImageBefore != null)
			{
				int iWidth = mainWindow.ImageBefore.PixWidth;
				if(iWidth < 1000)
				{
					defaultFontSize = 24;
				}
				else if(iWidth < 1500)
				{
					defaultFontSize = 48;
				}
				else if(iWidth < 2000)
				{
					defaultFontSize = 72;
				}
				else if(iWidth < 3000)
				{
					defaultFontSize = 84;
				}
				else if(iWidth < 3500)
				{
					defaultFontSize = 96;
				}
				else if(iWidth < 4000)
				{
					defaultFontSize = 120;
				}
				else
				{
					defaultFontSize = 144;
				}
			}

			// SetDefaultProperty clears textPreviewItem first, so the setters that follow leave
			// every existing item alone.
			SetDefaultProperty();
			UpdateFontStyleState();

			Value = "";
			IsChangable = false;
		}

		void SetDefaultProperty()
		{
			NotifyPreviewUI = false;
			// Cleared before the setters run, so none of the default values below is written to an
			// item or added to undo.
			textPreviewItem = null;
			SelectedFontSize = Convert.ToString(defaultFontSize);
			SelectedFontStyle = FXFontStyle.Regular;
			SelectedFontFamily = "Arial";
			Alignment = TextAlignment.Left;

			OffsetX = OffsetY = 0;

			Rotation = 0;

			OffsetX = 0;

			NotifyPreviewUI = true;
		}

		void UpdateFontStyleState()
		{
			// After the defaults or a copied style, each Is* setter assigns SelectedFontStyle its
			// current value, which changes nothing. Their own notifications are raised explicitly
			// below because those setters raise none.
			IsBold = (SelectedFontStyle & FXFontStyle.Bold) == FXFontStyle.Bold;
			IsItalic = (SelectedFontStyle & FXFontStyle.Italic) == FXFontStyle.Italic;
			IsUnderLine = (SelectedFontStyle & FXFontStyle.Underline) == FXFontStyle.Underline;
			IsStrikeout = (SelectedFontStyle & FXFontStyle.Strikeout) == FXFontStyle.Strikeout;

			OnPropertyChanged("IsBold");
			OnPropertyChanged("IsItalic");
			OnPropertyChanged("IsUnderLine");
			OnPropertyChanged("IsStrikeout");
		}

		public void UpdateProperty(TextPreviewItem item, bool isSelected){
			NotifyPreviewUI = false;
			_isInitProperty = true;

			var mainWindow = Application.Current.MainWindow as MainWindow;
			// The panel binds to an item only when exactly one selected attachment is a
			// TextPreviewItem. With zero, or two or more, the panel falls back to defaults and
			// disables the colour commands.
			if (mainWindow.AttachmentViewModel.AttachmentPreviewItems.Where(
				textItem => (textItem.IsSelected && textItem is TextPreviewItem)).Count() == 1)
			{
				// When this call reports a deselection, the single remaining selected text item is
				// looked up instead of using 'item'.
				if (isSelected)
				{
					textPreviewItem = item;
				}
				else
				{
					var temp = mainWindow.AttachmentViewModel.AttachmentPreviewItems.FirstOrDefault(
						textItem => (textItem.IsSelected && textItem is TextPreviewItem));
					textPreviewItem = temp as TextPreviewItem;
				}

				if (textPreviewItem != null)
				{
					// With _isInitProperty set, these assignments only load the panel from the
					// item. They write nothing back, record no undo and call no UpdateText.
					OffsetX = textPreviewItem.OffsetX;
					OffsetY = textPreviewItem.OffsetY;
					Rotation = textPreviewItem.RotationValue;

					Value = textPreviewItem.Text;

					// A font missing from the font list falls back to "Arial" in the panel only;
					// the item keeps its own font.
					SelectedFontFamily = textPreviewItem.Font;
					SelectedFontSize = Convert.ToString(textPreviewItem.FontSize);

					SelectedFontStyle = (FXFontStyle)textPreviewItem.FontStyle;
					Alignment = (TextAlignment)textPreviewItem.Alignment;

					UpdateFontStyleState();
					IsChangable = true;
				}
				else
				{

					SetDefaultProperty();
					UpdateFontStyleState();
					Value = "";
					IsChangable = false;
				}
			}
			else{
				SetDefaultProperty();
				UpdateFontStyleState();
				Value = "";
				IsChangable = false;
			}

			NotifyPreviewUI = true;
			_isInitProperty = false;
		}

		/// <summary>
		/// Sets the field and notifies without going through the setter, so nothing is written to
		/// the item and no undo step is made.
		/// </summary>
		public void UpdateOffsetX(long offsetX)
		{
			_offsetX = offsetX;

			OnPropertyChanged("OffsetX");
		}

		public void UpdateOffsetY(long offsetY)
		{
			_offsetY = offsetY;

			OnPropertyChanged("OffsetY");
		}

		void _textColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ColorValueViewModel viewModel = sender as ColorValueViewModel;
			if (viewModel == null)
				return;
			// Only a real colour change is pushed. Comparing with _textColorValue skips repeated
			// notifications that carry the same colour.
			if (e.PropertyName == "SelectedColor")
			{
				if (textPreviewItem != null && _textColorValue != viewModel._color){
					_textColorValue = viewModel._color;
					textPreviewItem.TextColor = _textColorValue;

					this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
				}
			}
		}

		void _outlineColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ColorValueViewModel viewModel = sender as ColorValueViewModel;
			if (viewModel == null)
				return;
			switch (e.PropertyName)
			{
				case "SelectedColor":
					if (textPreviewItem != null && _outlineColorValue != viewModel._color)
					{
						_outlineColorValue = viewModel._color;
						textPreviewItem.OutlineColor = _outlineColorValue;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
				// Thickness is pushed on every notification, with no check that it changed.
				case "OutlineThickness":
					if (textPreviewItem != null)
					{
						textPreviewItem.OutlineThickness = viewModel.OutlineThickness;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
			}
		}

		void _shadowColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ColorValueViewModel viewModel = sender as ColorValueViewModel;
			if (viewModel == null)
				return;
			switch (e.PropertyName)
			{
				case "SelectedColor":
					if (textPreviewItem != null && _shadowColorValue != viewModel._color)
					{
						_shadowColorValue = viewModel._color;
						textPreviewItem.ShadowColor = _shadowColorValue;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
				// Offsets and blur are copied straight from the colour model on each notification,
				// with no check that they changed.
				case "ShadowX":
					if (textPreviewItem != null){
						textPreviewItem.ShadowX = viewModel.ShadowX;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
				case "ShadowY":
					if (textPreviewItem != null){
						textPreviewItem.ShadowY = viewModel.ShadowY;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
				case "ShadowBlur":
					if (textPreviewItem != null)
					{
						textPreviewItem.ShadowBlur = viewModel.ShadowBlur;

						this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
					}
					break;
			}
		}

		/// <summary>
		/// All the properties a template can change are captured first, so applying a template
		/// makes one undo step. The method reads textPreviewItem without a null check, so it needs
		/// a bound item; SelectedFontTemplateIndex checks only the index and IsTemplateEnable.
		/// </summary>
		public void ApplyFontTemplate(int index)
		{
			List<UndoProperty > defaultProperty =  new List<UndoProperty>();
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "FontStyle", textPreviewItem.FontStyle));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "Alignment", textPreviewItem.Alignment));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "Font", textPreviewItem.Font));

			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "TextColor", textPreviewItem.TextColor));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "BodyFillMode", textPreviewItem.BodyFillMode));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "BodyGradientColor", textPreviewItem.BodyGradientColor));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "BodyGradientAngle", textPreviewItem.BodyGradientAngle));

			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineFillMode", textPreviewItem.OutlineFillMode));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineGradientAngle", textPreviewItem.OutlineGradientAngle));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineGradientColor", textPreviewItem.OutlineGradientColor));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineThickness", textPreviewItem.OutlineThickness));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OutlineColor", textPreviewItem.OutlineColor));

			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowBlur", textPreviewItem.ShadowBlur));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowColor", textPreviewItem.ShadowColor));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowX", textPreviewItem.ShadowX));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowY", textPreviewItem.ShadowY));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowFillMode", textPreviewItem.ShadowFillMode));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowGradientColor", textPreviewItem.ShadowGradientColor));
			defaultProperty.Add(new UndoProperty(UndoType.PropertyChanged, "ShadowGradientAngle", textPreviewItem.ShadowGradientAngle));

			textPreviewItem.StartAction(defaultProperty);


			FontTemplate template = FontManager.FontTemplates[index];
			textPreviewItem.FontStyle = template.FontStyle;
			textPreviewItem.Alignment = (int)template.Alignment;
			textPreviewItem.Font = template.FontName;
			// Opacity fills the top byte: multiplying by 0x1000000 shifts it left 24 bits. For
			// example, Opacity 1.0 gives 255 * 0x1000000 = 0xFF000000, and added to a Color of
			// 0x00FF0000 it gives 0xFFFF0000. That layout holds only when Color uses just the low
			// 24 bits.
			textPreviewItem.TextColor =
				(uint)(template.Color + (uint)((template.Opacity * 255.0) * 0x1000000));
			textPreviewItem.BodyFillMode = (TLTextFillMode)template.FillMode;
			textPreviewItem.BodyGradientColor =
				(uint)(template.GradientColor + (uint)((template.Opacity * 255.0) * 0x1000000));
			textPreviewItem.BodyGradientAngle = template.GradientAngle;

			textPreviewItem.OutlineFillMode = (TLTextFillMode)template.OutlineFillMode;
			textPreviewItem.OutlineGradientAngle = template.OutlineGradientAngle;
			textPreviewItem.OutlineGradientColor =
				(uint)(template.OutlineGradientColor + (uint)((template.OutlineOpacity * 255.0) * 0x1000000));
			// Thickness scales with the template's font size. For example, FontSize 40 and
			// OutlineThickness 2 give 40 * 2 * 10 / 100.0 = 8. The template's FontSize is used
			// only for scaling and is never written to the item.
			textPreviewItem.OutlineThickness = ((template.FontSize) * template.OutlineThickness * 10 / 100.0);
			textPreviewItem.OutlineColor =
				(uint)(template.OutlineColor + (uint)((template.OutlineOpacity * 255.0) * 0x1000000));

			// Blur is ShadowSmooth * FontSize * 1.2. For example, 0.5 smooth at size 40 gives 24.
			textPreviewItem.ShadowBlur = template.ShadowSmooth * template.FontSize * 0.3 * 4;
			textPreviewItem.ShadowColor = (uint)(template.ShadowColor +
				(uint)((template.ShadowOpacity * 255.0) * 0x1000000));
			// Offset length is FontSize * 0.5 * ShadowDistance, at ShadowAngle in radians
			// (Math.Cos/Math.Sin). For example, size 40, distance 1 and angle π/2 give ShadowX ≈ 0
			// and ShadowY = -20, because Y is negated.
			textPreviewItem.ShadowX = template.FontSize * 0.5 * template.ShadowDistance * Math.Cos(template.ShadowAngle);
			textPreviewItem.ShadowY = -template.FontSize * 0.5 * template.ShadowDistance * Math.Sin(template.ShadowAngle);
			textPreviewItem.ShadowFillMode = (TLTextFillMode)template.ShadowFillMode;
			textPreviewItem.ShadowGradientColor = (uint)(template.ShadowGradientColor +
				(uint)((template.ShadowOpacity * 255.0) * 0x1000000));
			textPreviewItem.ShadowGradientAngle = template.ShadowGradientAngle;

			// These notifications do not go through the property setters, so the matching
			// backing fields (_selectedFontStyle, _alignment, _selectedFontFamily) are copied
			// from the item first.
			_selectedFontStyle = (FXFontStyle)textPreviewItem.FontStyle;
			_alignment = (TextAlignment)textPreviewItem.Alignment;
			_selectedFontFamily = textPreviewItem.Font;
			// Refreshes the Is* toggles from the new style. The colour properties are only
			// notified, so their getters rebuild or refresh from the item on the next read.
			UpdateFontStyleState();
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

			OnPropertyChanged("OutlineColor");
			OnPropertyChanged("ShadowBlur");
			OnPropertyChanged("ShadowColor");
			OnPropertyChanged("ShadowX");
			OnPropertyChanged("ShadowY");
			OnPropertyChanged("OutlineThickness");
			OnPropertyChanged("ShadowGradientAngle");

			// The redraw comes before EndAction, so the undo step closes on the item's final
			// state.
			this.MainWindow.AttachmentViewModel.UpdateText(textPreviewItem);
			textPreviewItem.EndAction(true);
		}

	}
}
