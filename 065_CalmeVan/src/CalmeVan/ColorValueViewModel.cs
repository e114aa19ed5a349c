/*
 * Backs a color chooser used for text fill, outline or shadow. It keeps the chosen color as a
 * Win32 color integer in _color and exposes it to bindings as a media Color through
 * ColorTranslator. Preset swatches are built as brushes in the constructor, and nested command
 * classes route swatch clicks, hover previews, applying and cancelling back into SelectedColor.
 * RememberOriginalColors must run before ResetColor or a cancel has a real snapshot to restore;
 * until then the snapshot is black. Picking, picked and adjusting colors reach SelectedColor only
 * after their first assignment, and picking mode redirects writes away from _color.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalmeVan;
using CalmeVan.Resources;
using CalmeVan.Helper;


namespace CalmeVan
{
    /// <summary>
    /// Refactory class for separate UI-depended code 
    /// </summary>

    public sealed class ColorValueViewModel : ViewModeBase
    {
        #region Constructors

        /// <summary>
        /// Outline takes precedence over shadow when both flags are set, and with neither the title
        /// keeps its filling initializer. The incoming color is also kept as _defaultColor, which
        /// DefaultValue converts on each read.
        /// </summary>
        public ColorValueViewModel(uint color, bool isOutlineViewModel = false, bool isShadowViewModel = false)
        {
            _isOutlineViewModel = isOutlineViewModel;
            _isShadowViewModel = isShadowViewModel;
            if (_isOutlineViewModel)
            {
                _title = CalmeVan.Resources.Strings.IDS_OUTLINE;
            }
            else if (_isShadowViewModel)
            {
                _title = CalmeVan.Resources.Strings.IDS_SHADOW;
            }

            _color = color;
            _defaultColor = _color;

            // Field initializers, including colorStrings, run before this body, so the list is
            // already populated here; each hex string is parsed into a SolidColorBrush and
            // appended in list order.
            foreach (var colorString in colorStrings)
            {
                SolidColorBrush brush = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(colorString));
                _presetColors.Add(brush);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Hex color strings for the preset swatches, read only by the constructor; their order
        /// becomes the order of PresetColors.
        /// </summary>
        List<string> colorStrings = new List<string>()
        {
            "#FFFFFF",
		    "#000000",
		    "#F23030",
		    "#0000FF",
		    "#00E500",
		    "#FFFF00",
            "#FF6600",
            "#00CCCC",
		    "#FF3385",
		    "#B26B00",
		    "#E5E5E5",
		    "#666666",
		    "#991F1F",
		    "#000099",
		    "#006600",
		    "#997A00",
            "#993D00",
            "#336666",
		    "#991F4F",
		    "#593500",
		    "#CCCCCC",
		    "#4B4C4D",
		    "#CC2929",
		    "#0000CC",
		    "#009900",
		    "#CCA300",
            "#CC5200",
            "#009999",
		    "#CC296A",
		    "#8C5400",
		    "#B2B2B2",
		    "#332E33",
		    "#FF3333",
		    "#3333FF",
		    "#00CC00",
		    "#FFE533",
            "#FFA640",
            "#00CCCC",
		    "#FF3399",
		    "#CCA329",
		    "#999599",
		    "#1A1A1A",
		    "#FF8080",
		    "#8080FF",
            "#66FF66",
		    "#FFFF66",
		    "#FFB280",
		    "#66FFDC",
		    "#FF66CC",
		    "#E5B75C",
		    "#808080",
		    "#000000",
            "#FFCCCC",
		    "#CCCCFF",
		    "#99FF99",
		    "#FFFFB2",
		    "#FFD9B2",
		    "#99FFCC",
		    "#FFB2E5",
		    "#F2DA91"
        };

        private bool _isOutlineViewModel;      
        private bool _isShadowViewModel;

        private double _outlineThickness;        
        private double _shadowX;        
        private double _shadowY;        
        private double _shadowBlur;
        /// <summary>
        /// Filled once per instance by the constructor; PresetColors returns this same list object
        /// rather than a copy.
        /// </summary>
        private List<SolidColorBrush> _presetColors = new List<SolidColorBrush>();
        private bool _isPersetColorsPopUp;

        /// <summary>
        /// Current committed color in Win32 integer form; it is cast to int for ColorTranslator and
        /// back to uint when written.
        /// </summary>
        public uint _color;
        private uint _defaultColor;

        private bool _isColorPicking;

        /// <summary>
        /// When true, CurrentFillMode reports Pure whatever currentFillMode holds.
        /// </summary>
        private bool isOnlyShowPureColor;

        private string _title = CalmeVan.Resources.Strings.IDS_FILLING;

        public bool IsOnlyShowPureColor
        {
            get { return isOnlyShowPureColor; }
            set { isOnlyShowPureColor = value; }
        }

        public bool IsBorder
        {
            get { return _isOutlineViewModel; }
        }
        public bool IsShadow
        {
            get
            { return _isShadowViewModel; }
        }

        public string Title
        {
            get { return _title; }
        }

        public bool IsNeedStoreData
        {
            get { return true; }
        }

        /// <summary>
        /// Outline is checked before shadow, so the outline height of 340 wins if both flags are
        /// set; a plain fill dialog gets 300.
        /// </summary>
        public int DialogHeight
        {
            get
            {
                if (IsBorder)
                {
                    return 340;
                }
                else if (IsShadow)
                {
                    return 380;
                }

                return 300;
            }
        }

        public TextFillMode CurrentFillMode
        {
            get
            {
                if (isOnlyShowPureColor)
                {
                    return TextFillMode.Pure;
                }
                else
                {
                    return currentFillMode;
                }
            }
        }

        public bool IsHideShadowText {
            get { return false; }
        }

        public bool IsMultiLine {
            get { return false; }
        }

        /// <summary>
        /// Reads follow a priority: while an AdjustingColor write is in progress the remembered
        /// original color is returned, then the pen picking color if picking is active, otherwise
        /// _color converted to a media Color.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                if (isShowPickingColor)
                {
                    return _originalSelectedColor;
                }

                if (IsColorPicking)
                {
                    return penPickingColor;
                }
                else
                {
                    return ColorTranslator.TranslateWin32ColorToMediaColor((int)_color);
                }
            }

            // During picking the value goes only to penPickingColor, so _color keeps its committed
            // value while a pick is in progress; otherwise the color is stored in Win32 form. Both
            // branches raise the change notification.
            set
            {
                if (!IsColorPicking)
                {
                    _color = (uint)ColorTranslator.TranslateMediaColorToWin32Color(value);
                    OnPropertyChanged("SelectedColor");
                }
                else
                {
                    penPickingColor = value;
                    OnPropertyChanged("SelectedColor");
                }
            }
        }

        //增加勾边滑块
        public double OutlineThickness
        {
            get { return _outlineThickness; }
            set 
            {
                _outlineThickness = value;
                OnPropertyChanged("OutlineThickness");
            }
        }
        //增加投影X滑块
        public double ShadowX
        {
            get { return _shadowX; }
            set 
            {
                _shadowX = value;
                OnPropertyChanged("ShadowX");
            }
        }
        //增加投影Y滑块
        public double ShadowY
        {
            get { return _shadowY; }
            set 
            {
                _shadowY = value;
                OnPropertyChanged("ShadowY");
            }
        }
        //增加投影Blur滑块
        public double ShadowBlur
        {
            get { return _shadowBlur; }
            set 
            {
                _shadowBlur = value;
                OnPropertyChanged("ShadowBlur");
            }
        }

        public Color DefaultValue
        {
            get
            {
                return ColorTranslator.TranslateWin32ColorToMediaColor((int)_defaultColor);
            }
        }

        public List<SolidColorBrush> PresetColors
        {
            get { return _presetColors; }
        }

        public bool IsPersetColorsPopUp
        {
            get { return _isPersetColorsPopUp; }
            set
            {
                _isPersetColorsPopUp = value;
                OnPropertyChanged("IsPersetColorsPopUp");
            }
        }

        private Color _pickingColor = Colors.Black;

        private Color _pickedColor = Colors.Black;

        /// <summary>
        /// Snapshot taken by RememberOriginalColors and used by ResetColor, and by SelectedColor
        /// reads during AdjustingColor writes; it stays black until the first snapshot.
        /// </summary>
        private Color _originalSelectedColor = Colors.Black;

        private Color _adjustingColor = Colors.Black;

        private Color penPickingColor = Colors.Black;

        /// <summary>
        /// The first assignment only arms isPickingColorSettingStart and is otherwise dropped; from
        /// the second on, each value is pushed through SelectedColor. For example, a first set of
        /// red is ignored and a later set of blue becomes the selected color. The getter is
        /// private, so bindings can only write this property.
        /// </summary>
        public Color PickingColor
        {
            private get { return _pickingColor; }
            set
            {
                _pickingColor = value;
                if (isPickingColorSettingStart)
                {
                    SelectedColor = _pickingColor;
                }
                else
                {
                    isPickingColorSettingStart = true;
                }
            }
        }
        /// <summary>
        /// Uses the same first-assignment gate as PickingColor, with its own flag.
        /// </summary>
        public Color PickedColor
        {
            private get { return _pickedColor; }
            set
            {
                _pickedColor = value;
                if (isPickedColorSettingStart)
                {
                    SelectedColor = _pickedColor;
                }
                else
                {
                    isPickedColorSettingStart = true;
                }
            }
        }

        /// <summary>
        /// Switches where SelectedColor reads and writes go: while true they use penPickingColor
        /// instead of _color.
        /// </summary>
        public bool IsColorPicking
        {
            private get { return _isColorPicking; }
            set
            {
                _isColorPicking = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Each of the three start flags is set by the first write to its property, and nothing
        /// here clears them again.
        /// </summary>
        private bool isShowPickingColor = false;
        private bool isPickingColorSettingStart = false;
        private bool isPickedColorSettingStart = false;
        private bool isAdjustingColorSettingStart = false;

        /// <summary>
        /// isShowPickingColor is raised around the forwarding, so any read of SelectedColor made
        /// while the change notification is handled returns _originalSelectedColor; it is lowered
        /// again before the setter returns. As with PickingColor, the first assignment only arms
        /// isAdjustingColorSettingStart.
        /// </summary>
        public Color AdjustingColor
        {
            private get { return _adjustingColor; }
            set
            {
                _adjustingColor = value;
				//隐藏调色滑块时，会调用一次AdjustingColor，否则会使颜色显示不正常；
				isShowPickingColor = true;
                if (isAdjustingColorSettingStart)
                {
                    SelectedColor = _adjustingColor;

                }
                else
                {
                    isAdjustingColorSettingStart = true;
                }
				isShowPickingColor = false;
            }
        }

        /// <summary>
        /// Snapshots the committed color in _color, not penPickingColor, as the value that
        /// ResetColor and cancelling return to.
        /// </summary>
        internal void RememberOriginalColors()
        {
            _originalSelectedColor = ColorTranslator.TranslateWin32ColorToMediaColor((int)_color);
        }
        /// <summary>
        /// oriFillMode is the mode to fall back to on reset, and currentFillMode is the one in
        /// effect; a hover preview changes only the latter.
        /// </summary>
        private TextFillMode oriFillMode = TextFillMode.None;
        private TextFillMode currentFillMode = TextFillMode.None;

        /// <summary>
        /// Restores through the SelectedColor setter, so if picking is active the snapshot lands in
        /// penPickingColor rather than _color.
        /// </summary>
        internal void ResetColor()
        {
            currentFillMode = oriFillMode;
            SelectedColor = _originalSelectedColor;
        }
        /// <summary>
        /// Applying commits a plain color, so both the fallback and the current fill mode are
        /// cleared to None.
        /// </summary>
        internal void ApplyFillMode()
        {
            oriFillMode = currentFillMode = TextFillMode.None;
        }

        #endregion Properties

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Commands

        public bool ClickApplied { get; set; }

        public bool MouseEntered { get; set; }

        #region 选择预设颜色

        class ColorSelectCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ColorSelectCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // The parameter must be a SolidColorBrush, or this cast throws.
                SolidColorBrush brush = (SolidColorBrush)parameter;
                //当前颜色有渐变时，取消渐变数值
                viewModel.oriFillMode = viewModel.currentFillMode = TextFillMode.None;
                viewModel.SelectedColor = (brush).Color;
                
                // After the color is set, the preset popup is closed and ClickApplied is set to
                // true; nothing in this class sets it back.
                viewModel.IsPersetColorsPopUp = false;
                viewModel.ClickApplied = true;
            }
        }
        /// <summary>
        /// Each read creates a new command instance bound to this view model; the other command
        /// properties below behave the same way.
        /// </summary>
        public ICommand IColorSelectCommand
        {
            get { return new ColorSelectCommand(this); }
        }

        #endregion

        #region 右键恢复默认偏好颜色
        class StoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public StoreColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // Ignores its parameter and takes the snapshot that a later restore or cancel
                // returns to.
                viewModel.RememberOriginalColors();
            }
        }
        public ICommand IStoreColorCommand
        {
            get { return new StoreColorCommand(this); }
        }

        class RestoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public RestoreColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // Ignores its parameter and returns fill mode and color to the last snapshot.
                viewModel.ResetColor();
            }
        }
        public ICommand IRestoreColorCommand
        {
            get { return new RestoreColorCommand(this); }
        }

        /// <summary>
        /// 让鼠标移动到色块上也替换当前颜色
        /// </summary>
        class ColorOverCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ColorOverCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // Acts only while MouseEntered is true. It sets only currentFillMode to Pure and
                // leaves oriFillMode alone, so a later ResetColor returns to the mode in effect
                // before the hover. The parameter must be a SolidColorBrush.
                if (viewModel.MouseEntered)
                {
                    viewModel.currentFillMode = TextFillMode.Pure;
                    var brush = (SolidColorBrush)parameter;
                    viewModel.SelectedColor = (brush).Color;
                }
            }
        }
        public ICommand IColorOverCommand
        {
            get { return new ColorOverCommand(this); }
        }

        #endregion

        #region 打开拾色器

        class OpenColorPickerDialogCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public OpenColorPickerDialogCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
            }
        }
        public ICommand IOpenColorPickerDialogCommand
        {
            get { return new OpenColorPickerDialogCommand(this); }
        }

        #endregion

        class ApplyColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ApplyColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }
            public override void Execute(object parameter)
            {
                // The parameter must be a boxed Color; the unboxing cast throws for anything else.
                var color = (Color)parameter;

                // Runs before the color is set, so the new color is committed with fill mode None.
                viewModel.ApplyFillMode();
                viewModel.SelectedColor = color;
            }
        }
        public ICommand IApplyColorCommand
        {
            get { return new ApplyColorCommand(this); }
        }

        class CancelColorApplyCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public CancelColorApplyCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }
            public override void Execute(object parameter)
            {
                // IsNeedStoreData always returns true, so cancelling always clears
                // IsOnlyShowPureColor before ResetColor restores the snapshot color and fill mode.
                if (viewModel.IsNeedStoreData)
                {
                    viewModel.IsOnlyShowPureColor = false;
                }
                viewModel.ResetColor();
            }
        }
        public ICommand ICancelColorApplyCommand
        {
            get { return new CancelColorApplyCommand(this); }
        }

        #endregion Commands

    }

}
