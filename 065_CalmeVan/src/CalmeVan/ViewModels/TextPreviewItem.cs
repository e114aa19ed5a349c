/*
 * Models a text layer on the image: its text, font, colours, outline, shadow and gradient
 * settings, and its position as an offset of its centre from the image centre. Properties raise
 * change notices, and SaveOriginalValue captures them so that Reset can write them back. Move and
 * Scale keep absolute offsets and ratios to the ImageLater size in step, and Move refuses steps
 * that push the text too far out. Editing runs through a DTTextBox attached on load. Opening edit
 * mode focuses the box and starts an undo action holding the current text; losing focus or
 * selection closes it and ends the action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Ink;
using CalmeVan.Helper;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Threading;
using CalmeVan.DTTextEdit;

namespace CalmeVan.ViewModels
{
    #region Text

    public class TextPreviewItem : AttachmentPreviewItem
    {
        /// <summary>
        /// This is always true here, so the IsTextEdit checks in CurrentStatus and SetEditStatus
        /// always pass for this class.
        /// </summary>
        public override bool IsTextEdit
        {
            get
            {
                return true;
            }
        }

        public string Text
        {
            get { return text; }
            set { if (text != value) { text = value; ReportPropertyChanged("Text"); } }
        }

        public string Font
        {
            get { return font; }
            set { if (font != value) { font = value; ReportPropertyChanged("Font"); } }
        }

        public int FontSize
        {
            get { return fontSize; }
            set { if (fontSize != value) { fontSize = value; ReportPropertyChanged("FontSize"); } }
        }

        public int FontStyle
        {
            get { return fontStyle; }
            set { if (fontStyle != value) { fontStyle = value; ReportPropertyChanged("FontStyle"); } }
        }
        public uint TextColor
        {
            get { return textColor; }
            set { if (textColor != value) { textColor = value; ReportPropertyChanged("TextColor"); } }
        }
        public uint OutlineColor
        {
            get { return outlineColor; }
            set { if (outlineColor != value) { outlineColor = value; ReportPropertyChanged("OutlineColor"); } }
        }
        /// <summary>
        /// Unlike most setters here, OutlineThickness, ShadowX, ShadowY and ShadowBlur raise
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public double OutlineThickness
        {
            get { return _outlineThickness; }
            set { _outlineThickness = value; ReportPropertyChanged("OutlineThickness"); }
        }
        public uint ShadowColor
        {
            get { return shadowColor; }
            set { if (shadowColor != value) { shadowColor = value; ReportPropertyChanged("ShadowColor"); } }
        }

        public double ShadowX { get { return shadowX; } set { shadowX = value; ReportPropertyChanged("ShadowX"); } }
        public double ShadowY { get { return shadowY; } set { shadowY = value; ReportPropertyChanged("ShadowY"); } }
        public double ShadowBlur { get { return shadowBlur; } set { shadowBlur = value; ReportPropertyChanged("ShadowBlur"); } }

        public TLTextFillMode BodyFillMode { get { return _bodyFillMode; } set { if (_bodyFillMode != value) { _bodyFillMode = value; ReportPropertyChanged("BodyFillMode"); } } }
        public uint BodyGradientColor { get { return _bodyGradientColor; } set { if (_bodyGradientColor != value) { _bodyGradientColor = value; ReportPropertyChanged("BodyGradientColor"); } } }
        public double BodyGradientAngle { get { return _bodyGradientAngle; } set { if (_bodyGradientAngle != value) { _bodyGradientAngle = value; ReportPropertyChanged("BodyGradientAngle"); } } }
        public double OutlineGradientAngle { get { return _outlineGradientAngle; } set { if (_outlineGradientAngle != value) { _outlineGradientAngle = value; ReportPropertyChanged("OutlineGradientAngle"); } } }
        public uint OutlineGradientColor { get { return _outlineGradientColor; } set { if (_outlineGradientColor != value) { _outlineGradientColor = value; ReportPropertyChanged("OutlineGradientColor"); } } }
        public TLTextFillMode OutlineFillMode { get { return _outlineFillMode; } set { if (_outlineFillMode != value) { _outlineFillMode = value; ReportPropertyChanged("OutlineFillMode"); } } }
        public TLTextFillMode ShadowFillMode { get { return _shadowFillMode; } set { if (_shadowFillMode != value) { _shadowFillMode = value; ReportPropertyChanged("ShadowFillMode"); } } }
        public uint ShadowGradientColor { get { return _shadowGradientColor; } set { if (_shadowGradientColor != value) { _shadowGradientColor = value; ReportPropertyChanged("ShadowGradientColor"); } } }
        public double ShadowGradientAngle { get { return _shadowGradientAngle; } set { if (_shadowGradientAngle != value) { _shadowGradientAngle = value; ReportPropertyChanged("ShadowGradientAngle"); } } }
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }
        /// <summary>
        /// The value is the distance from the image's horizontal centre to the text's centre. For
        /// example, image width 1000, DisplayWidth 50 and OffsetX 100 give LeftImageOffset 500 +
        /// 100 - 25 = 575 and LeftRatio 0.575.
        /// </summary>
        public long OffsetX
        {
            get
            {
                return offsetX;
            }
            set
            {
                if (offsetX != value)
                {
                    offsetX = value;
                    LeftImageOffset = mainWindow.ImageLater.CurrentWidth / 2 + offsetX - DisplayWidth / 2;
                    LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
                    ReportPropertyChanged("OffsetX");
                }
            }
        }
        /// <summary>
        /// This is the same mapping vertically: half the image height plus offsetY, minus half the
        /// text height, gives the top edge.
        /// </summary>
        public long OffsetY
        {
            get
            {
                return offsetY;
            }
            set
            {
                if (offsetY != value)
                {
                    offsetY = value;
                    TopImageOffset = mainWindow.ImageLater.CurrentHeight / 2 + offsetY - DisplayHeight / 2;
                    TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;
                    ReportPropertyChanged("OffsetY");
                }
            }
        }
        public int Alignment { get; set; }

        /// <summary>
        /// Reads through to the window's view model, so every text item drives the same property
        /// panel.
        /// </summary>
        public TextPropertyViewModel TextPropertyViewModel
        {
            get { return mainWindow.TextPropertyViewModel; }
        }
        
        #region Member

        /// <summary>
        /// SaveOriginalValue fills this snapshot and Reset writes it back; it covers every editable
        /// property above except OriginalWidth and OriginalHeight.
        /// </summary>
        private string originalText;
        private string originalFont;
        private int originalFontSize;
        private int originalFontStyle;
        private uint originalTextColor;
        private uint originalOutlineColor;
        private double originalOutlineThickness;
        private uint originalShadowColor;
        private double originalShadowX;
        private double originalShadowY;
        private double originalShadowBlur;
        private long originalOffsetX;
        private long originalOffsetY;

        private int originalAlignment;

        private TLTextFillMode originalBodyFillMode;
        private uint originalBodyGradientColor;
        private double originalBodyGradientAngle;
        private TLTextFillMode originalOutlineFillMode;
        private double originalOutlineGradientAngle;
        private uint originalOutlineGradientColor;

        private TLTextFillMode originalShadowFillMode;
        private uint originalShadowGradientColor;
        private double originalShadowGradientAngle;

        private string text;
        private string font;
        private int fontSize;
        private int fontStyle;
        /// <summary>
        /// Colours are stored as uint values converted from WPF colours by ColorTranslator; text,
        /// outline and shadow all start as white.
        /// </summary>
        private uint textColor = (uint)CalmeVan.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
        private uint outlineColor = (uint)CalmeVan.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
        private double _outlineThickness;
        private uint shadowColor = (uint)CalmeVan.Helper.ColorTranslator.TranslateMediaColorToWin32Color(Colors.White);
        private double shadowX;
        private double shadowY;
        private double shadowBlur;

        private TLTextFillMode _bodyFillMode;
        private uint _bodyGradientColor;
        private double _bodyGradientAngle;

        private double _outlineGradientAngle;
        private uint _outlineGradientColor;
        private TLTextFillMode _outlineFillMode;

        private TLTextFillMode _shadowFillMode;
        private uint _shadowGradientColor;
        private double _shadowGradientAngle;
        /// <summary>
        /// The OffsetX and OffsetY setters and UpdatedOffsetX and UpdatedOffsetY keep these in step
        /// with LeftImageOffset and TopImageOffset.
        /// </summary>
        private long offsetX;
        private long offsetY;
        #endregion


        /// <summary>
        /// Edit state starts closed; SetEditStatus is the path that also focuses the box and starts
        /// or ends undo actions.
        /// </summary>
        private EditStatus _currentStatus = EditStatus.Close;
        public EditStatus CurrentStatus
        {
            get
            {
                if (!IsTextEdit)
                    return EditStatus.Close;

                return _currentStatus;
            }
            set
            {
                if (!IsTextEdit)
                    return;

                _currentStatus = value;
                ReportPropertyChanged("CurrentStatus");
            }
        }

        /// <summary>
        /// A new text item starts from a placeholder image read from the application's resources
        /// and is centred at 50x25.
        /// </summary>
        public TextPreviewItem()
            : base(true)
        {
            

            ImageSource = CreateImageSource(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/CalmeVan;component/Resources/Image/text_bg.png")).Stream);
            SetCenterPosition();
        }

        /// <summary>
        /// Values are assigned through the public setters, so each raises its notice. OffsetX and
        /// OffsetY recompute the screen position only when the copied offset differs from the
        /// starting zero. A new item then takes these values as its reset point.
        /// </summary>
        public TextPreviewItem(TextPreviewItem previewItem, bool isNewItem = true)
            :base(previewItem, isNewItem)
        {
            this.Text = previewItem.Text;
            this.Font = previewItem.Font;
            this.FontSize = previewItem.FontSize;
            this.FontStyle = previewItem.FontStyle;
            this.OriginalWidth = previewItem.OriginalWidth;
            this.OriginalHeight = previewItem.OriginalHeight;
            this.TextColor = previewItem.TextColor;
            this.OutlineColor = previewItem.OutlineColor;
            this.OutlineThickness = previewItem.OutlineThickness;
            this.ShadowColor = previewItem.ShadowColor;
            this.ShadowX = previewItem.ShadowX;
            this.ShadowY = previewItem.ShadowY;
            this.ShadowBlur = previewItem.ShadowBlur;
            this.OffsetX = previewItem.OffsetX;
            this.OffsetY = previewItem.OffsetY;
            this.Alignment = previewItem.Alignment;
            this.BodyFillMode = previewItem.BodyFillMode;
            this.BodyGradientColor = previewItem.BodyGradientColor;
            this.BodyGradientAngle = previewItem.BodyGradientAngle;
            this.OutlineFillMode = previewItem.OutlineFillMode;
            this.OutlineGradientAngle = previewItem.OutlineGradientAngle;
            this.OutlineGradientColor = previewItem.OutlineGradientColor;
            this.ShadowFillMode = previewItem.ShadowFillMode;
            this.ShadowGradientColor = previewItem.ShadowGradientColor;
            this.ShadowGradientAngle = previewItem.ShadowGradientAngle;
            if (isNewItem)
            {
                SaveOriginalValue();
            }

        }

        /// <summary>
        /// After the base undo, AttachmentViewModel.UpdateText receives the restored state, and the
        /// property panel is refreshed only if this item is selected.
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            mainWindow.AttachmentViewModel.UpdateText(this);

            if (IsSelected)
                mainWindow.TextPropertyViewModel.UpdateProperty(this, true);
        }

        public override void Redo()
        {
            base.Redo();
            mainWindow.AttachmentViewModel.UpdateText(this);
            if (IsSelected)
                mainWindow.TextPropertyViewModel.UpdateProperty(this, true);
        }

        /// <summary>
        /// Nothing happens while index is -1. Otherwise the base resets first, and then each
        /// snapshot value goes back through its setter, so changed offsets also move the box.
        /// </summary>
        public override void Reset()
        {
            if (index != -1)
            {
                base.Reset();
                this.Text = originalText;
                this.Font = originalFont;
                this.FontSize = originalFontSize;
                this.FontStyle = originalFontStyle;
                this.TextColor = originalTextColor;
                this.OutlineColor = originalOutlineColor;
                this.OutlineThickness = originalOutlineThickness;
                this.ShadowColor = originalShadowColor;
                this.ShadowX = originalShadowX;
                this.ShadowY = originalShadowY;
                this.ShadowBlur = originalShadowBlur;
                this.OffsetX = originalOffsetX;
                this.OffsetY = originalOffsetY;
                this.Alignment = originalAlignment;
                
                this.BodyFillMode = originalBodyFillMode;
                this.BodyGradientColor = originalBodyGradientColor;
                this.BodyGradientAngle = originalBodyGradientAngle;
                this.OutlineFillMode = originalOutlineFillMode;
                this.OutlineGradientAngle = originalOutlineGradientAngle;
                this.OutlineGradientColor = originalOutlineGradientColor;
                this.ShadowFillMode = originalShadowFillMode;
                this.ShadowGradientColor = originalShadowGradientColor;
                this.ShadowGradientAngle = originalShadowGradientAngle;
            }
        }

        /// <summary>
        /// The base snapshot is taken first, then every text property; the copy constructor calls
        /// this for new items.
        /// </summary>
        public override void SaveOriginalValue()
        {
            base.SaveOriginalValue();

            this.originalText = this.Text;
            this.originalFont = this.Font;
            this.originalFontSize = this.FontSize;
            this.originalFontStyle = this.FontStyle;
            this.originalTextColor = this.TextColor;
            this.originalOutlineColor = this.OutlineColor;
            this.originalOutlineThickness = this.OutlineThickness;
            this.originalShadowColor = this.ShadowColor;
            this.originalShadowX = this.ShadowX;
            this.originalShadowY = this.ShadowY;
            this.originalShadowBlur = this.ShadowBlur;
            this.originalOffsetX = this.OffsetX;
            this.originalOffsetY = this.OffsetY;
            this.originalAlignment = this.Alignment;

            this.originalBodyFillMode = this.BodyFillMode;
            this.originalBodyGradientColor = this.BodyGradientColor;
            this.originalBodyGradientAngle = this.BodyGradientAngle;
            this.originalOutlineFillMode = this.OutlineFillMode;
            this.originalOutlineGradientAngle = this.OutlineGradientAngle;
            this.originalOutlineGradientColor = this.OutlineGradientColor;
            this.originalShadowFillMode = this.ShadowFillMode;
            this.originalShadowGradientColor = this.ShadowGradientColor;
            this.originalShadowGradientAngle = this.ShadowGradientAngle;
        }

        /// <summary>
        /// Deselecting closes edit mode, which ends the undo action that SetEditStatus opened; the
        /// panel is updated on both selection and deselection.
        /// </summary>
        public override void SelectUpdated(bool isSelected)
        {
            if (!isSelected)
            {
                SetEditStatus(EditStatus.Close);
            }
            mainWindow.TextPropertyViewModel.UpdateProperty(this, isSelected);
        }

        /// <summary>
        /// This is the inverse of the OffsetX setter, but it writes the field directly, so no
        /// recompute or notice follows. For example, LeftImageOffset 575 and DisplayWidth 50 on a
        /// 1000-wide image give 575 + 25 - 500 = 100; the cast cuts fractions toward zero.
        /// </summary>
        public override void UpdatedOffsetX()
        {
            if (IsSelected) mainWindow.TextPropertyViewModel.UpdateOffsetX((long)(LeftImageOffset + DisplayWidth / 2 - mainWindow.ImageLater.CurrentWidth / 2));
            offsetX = (long)(LeftImageOffset + DisplayWidth / 2 - mainWindow.ImageLater.CurrentWidth / 2);
        }

        /// <summary>
        /// The same derivation works vertically: top edge plus half the height, minus half the
        /// image height.
        /// </summary>
        public override void UpdatedOffsetY()
        {
            if (IsSelected) mainWindow.TextPropertyViewModel.UpdateOffsetY((long)(TopImageOffset + DisplayHeight / 2 - mainWindow.ImageLater.CurrentHeight / 2));
            offsetY = (long)(TopImageOffset + DisplayHeight / 2 - mainWindow.ImageLater.CurrentHeight / 2);
        }

        /// <summary>
        /// Unlike clip art, text ignores its picture size and starts at a fixed size; on a 1000x600
        /// image the box sits at 475, 287.5 with WidthRatio 0.05.
        /// </summary>
        public override void SetCenterPosition()
        {

            if (mainWindow.ImageLater.CurrentWidth == 0 || mainWindow.ImageLater.CurrentHeight == 0)
                return;

            // 文本初始化时大小为50*25
            DisplayWidth = 50;
            DisplayHeight = 25;

            LeftImageOffset = (mainWindow.ImageLater.CurrentWidth - DisplayWidth) / 2;
            TopImageOffset = (mainWindow.ImageLater.CurrentHeight - DisplayHeight) / 2;

            LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
            TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;

            WidthRatio = DisplayWidth / mainWindow.ImageLater.CurrentWidth;
            HeightRatio = DisplayHeight / mainWindow.ImageLater.CurrentHeight;
        }

        /// <summary>
        /// 当文本添加滤镜时,会呈现出模糊或者投影,因此文本移动时
        /// 需要重新确定文本在预览图片中移动的范围,以免文本在移动
        /// 过程中,整体文本显示不完整
        /// </summary>
        /// <param name="xOffset">文本在预览图片中移动的偏移量</param>
        /// <param name="yOffset">文本在预览图片中移动的偏移量</param>
        /// <param name="isMoveOutAllowed">文本是否允许移动到整个预览图片之外</param>
        /// <returns></returns>
        public override bool Move(double xOffset, double yOffset, bool isMoveOutAllowed)
        {
            #region 计算文本可以移动的范围
            if (!isMoveOutAllowed)
            {
                // scale converts picture pixels to display pixels, so the shadow offset and half
                // the outline thickness are measured on screen. For example, Width 100 and
                // DisplayWidth 50 give 0.5, and ShadowX 10 with OutlineThickness 4 gives a margin
                // of 5 + 1 = 6.
                double scale = DisplayWidth / Width;

                // With that margin of 6 and a half width of 25 the sum exceeds 20, so minWidth is
                // 6 + 20 = 26. When the sum is 20 or less, minWidth falls back to half the width,
                // which keeps the text's centre inside the image.
                double minWidth = Math.Abs(ShadowX) * scale + OutlineThickness / 2 * scale + DisplayWidth / 2 > 20 //锁定20个像素
                                  ? Math.Abs(ShadowX) * scale + OutlineThickness / 2 * scale + 20
                                  : DisplayWidth / 2;
                double minHeight = Math.Abs(ShadowY) * scale + OutlineThickness / 2 * scale + DisplayHeight / 2 > 20
                                   ? Math.Abs(ShadowY) * scale + OutlineThickness / 2 * scale + 20
                                   : DisplayHeight / 2;
                //旋转时还按原来的方法算
                if (RotationValue != 0)
                {
                    // While rotated, the margin is half the box, which keeps the text's centre
                    // inside the image.
                    minWidth = DisplayWidth / 2;
                    minHeight = DisplayHeight / 2;
                }
                // A step is refused when the left edge would come within minWidth of the image's
                // right side, or the right edge within minWidth of its left side; with minWidth 26
                // on a 1000-wide image, the left edge must stay below 974 and the right edge above
                // 26.
                if (xOffset != 0)
                {
                    if ((LeftImageOffset + xOffset) >= mainWindow.ImageLater.CurrentWidth - minWidth
                        || LeftImageOffset + xOffset + DisplayWidth <= minWidth)
                        return false;
                }
                if (yOffset != 0)
                {
                    if ((TopImageOffset + yOffset) >= mainWindow.ImageLater.CurrentHeight - minHeight
                        || TopImageOffset + yOffset + DisplayHeight <= minHeight)
                        return false;
                }
            }
            #endregion

            // Only the absolute offsets and their ratios change here; the offsetX and offsetY
            // fields are left as they were.
            if (xOffset != 0)
            {
                LeftImageOffset += xOffset;
                LeftRatio = LeftImageOffset / mainWindow.ImageLater.CurrentWidth;
            }
            if (yOffset != 0)
            {
                TopImageOffset += yOffset;
                TopRatio = TopImageOffset / mainWindow.ImageLater.CurrentHeight;
            }
            return true;
        }

        /// <summary>
        /// 当文本添加滤镜时,会呈现出模糊或者投影,因此文本在缩放
        /// 时需要重新确定文本的最小缩放范围,以免文本在缩放时整体
        /// 文本显示不完整
        /// </summary>
        /// <param name="x">文本宽度缩放</param>
        /// <param name="y">文本高度缩放</param>
        /// <param name="isKeepRatio">文本是否保持长宽比</param>
        /// <returns></returns>
        public override bool Scale(double x, double y, bool isKeepRatio)
        {
            // When keeping the ratio, height follows the width change and y is ignored. For
            // example, 50x25 with x = 10 becomes 60x30. With x = -46 the width would be 4, under
            // the minimum of 5, so false is returned and nothing changes.
            if (isKeepRatio)
            {
                if (DisplayHeight * (DisplayWidth + x) / DisplayWidth >= 5 && DisplayWidth + x >= 5)
                {
                    DisplayHeight = DisplayHeight * (DisplayWidth + x) / DisplayWidth;
                    DisplayWidth = DisplayWidth + x;
                }
                else
                    return false;
            }
            else
            {
                // Free scaling applies x and y independently, but refuses the whole step if either
                // side would fall below 5.
                if (DisplayWidth + x >= 5 && DisplayHeight + y >= 5)
                {
                    DisplayWidth += x;
                    DisplayHeight += y;
                }
                else
                    return false;
            }
            // The offsets stay as they are, so the box grows from its top-left corner; only the
            // size ratios are refreshed.
            WidthRatio = DisplayWidth / mainWindow.ImageLater.CurrentWidth;
            HeightRatio = DisplayHeight / mainWindow.ImageLater.CurrentHeight;
            return true;
        }

        #region Text Edit

        /// <summary>
        /// Each read builds a new command object around OnTextBoxLoaded.
        /// </summary>
        public ICommand ITextBoxLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTextBoxLoaded);
            }
        }

        /// <summary>
        /// The box is held weakly so this view model does not keep it alive, and the getter returns
        /// null once it has been collected.
        /// </summary>
        private WeakReference _textBox; //weak reference
        private DTTextBox TextBox
        {
            get
            {
                if (_textBox == null || !_textBox.IsAlive)
                {
                    return null;
                }
                return (DTTextBox)_textBox.Target;
            }
            set
            {
                _textBox = new WeakReference(value);
            }
        }

        /// <summary>
        /// Connects the box's focus and size events and its text updates to this item. Focus is
        /// posted at background priority so it runs after loading; a selected item also gets its
        /// text selected and edit mode opened.
        /// </summary>
        private void OnTextBoxLoaded(object sender)
        {
            
            FrameworkElement fElement = sender as FrameworkElement;
            if (fElement != null)
            {
                TextBox = fElement as DTTextBox;
                TextBox.SizeChanged += Image_SizeChanged;
                TextBox.LostFocus += text_LostFocus;
                TextBox.LostKeyboardFocus += text_LostFocus;

                TextBox.RegisterTextUpdate(Document_Update);

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
               (Action)(() => { if (TextBox != null) TextBox.Focus(); }));
                if (IsSelected)
                {
                    TextBox.SelectAll();
                    SetEditStatus(EditStatus.Open);
                }

                TextBox.TextPreviewItem = this;
            }
        }

        /// <summary>
        /// Detaches each subscription made in OnTextBoxLoaded; if the box has already been
        /// collected, nothing is detached.
        /// </summary>
        private void OnTextBoxUnLoaded(object sender)
        {
            if (TextBox != null)
            {
                TextBox.LostFocus -= text_LostFocus;
                TextBox.SizeChanged -= Image_SizeChanged;
                TextBox.LostKeyboardFocus -= text_LostFocus;
                TextBox.UnRegisterTextUpdate(Document_Update);
            }
        }
        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        public ICommand ITextBoxUnloadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTextBoxUnLoaded);
            }
        }

        /// <summary>
        /// On each document update, the box's current text is copied into the shared property
        /// panel's Value.
        /// </summary>
        public void Document_Update(object sender, DocumentUpdateEventArgs e)
        {
            TextPropertyViewModel.Value = TextBox.ToString();
        }

        /// <summary>
        /// LostFocus and LostKeyboardFocus both route here, so leaving the box closes edit mode.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            SetEditStatus(EditStatus.Close);
        }

        /// <summary>
        /// Opening posts focus, content load and select-all to the dispatcher. It then starts an
        /// undo action whose UndoProperty records the current Text. Closing ends the action, and
        /// any other status does neither.
        /// </summary>
        internal void SetEditStatus(EditStatus status)
        {
            if (!IsTextEdit)
                return;

            CurrentStatus = status;

            if (_currentStatus == EditStatus.Open)
            {
               Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                (Action)(() => { if (TextBox != null) {
                                                        TextBox.Focus();
                                                        TextBox.SetDocumentContent();
                                                        TextBox.SelectAll();
                                                      }
                }));
                List<UndoProperty> undoList = new List<UndoProperty>();
                undoList.Add(new UndoProperty(UndoType.PropertyChanged, "Text", Text, "", -1));
                StartAction(undoList);
            }
            else if (_currentStatus == EditStatus.Close)
                EndAction(true);
        }

        /// <summary>
        /// A double-click selects the item if needed and then opens edit mode; CanExecute always
        /// returns true.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (object parameter) => { return true; },
                    ExecuteCallback = (object parameter) =>
                    {
                        if (!IsSelected)
                        {
                            IsSelected = true;
                        }
                        if (IsTextEdit)
                        {
                            SetEditStatus(EditStatus.Open);
                        }
                    }

                };
            }
        }

        #endregion
    }

    #endregion
}
