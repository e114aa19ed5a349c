/*
 * Holds one color setting (fill, outline or shadow, chosen by the constructor flags) as a
 * Win32-format uint. It also offers a preset palette, hover preview, color-picker feedback and
 * cancel or restore. Commands exposed as ICommand properties drive it: StoreColorCommand snapshots
 * the current color, hover and picker setters change SelectedColor live, and RestoreColorCommand
 * or CancelColorApplyCommand put back the snapshot and the original fill mode. ColorSelectCommand
 * and ApplyColorCommand make FillColor both the current and the original fill mode, so a later
 * reset keeps it. The SelectedColor getter picks what the view shows from three sources in a fixed
 * order.
 */
using System.Collections.Generic;

using SelleVan.Common;
using System.Windows.Input;
using System.Windows.Media;
using SelleVan.Editing;
using MotionTracker.EditingView;
using MotionTracker.MTResources;

using SelleVan.Utilities.UndoRedo;

namespace MotionTracker.EditingUI
{	
	public sealed class ColorValueViewModel : TreeViewItemViewModel
    {
        private bool _isOutlineViewModel;
        private bool _isShadowViewModel;
        private double _outlineThickness;
       
        private double _shadowX;
        private double _shadowY;
        private double _shadowBlur;

        private bool _isPersetColorsPopUp;
        /// <summary>
        /// The palette source: 60 hex strings in six rows of ten, parsed in the constructor into
        /// _presetColors in the same order.
        /// </summary>
        private List<string> colorStrings = new List<string>
        {
           "#FFFFFF","#000000","#F23030","#0000FF","#00E500","#FFFF00","#FF6600","#00CCCC","#FF3385","#B26B00"
          ,"#E5E5E5","#666666","#991F1F","#000099","#006600","#997A00","#993D00","#336666","#991F4F","#593500"
          ,"#CCCCCC","#4B4C4D","#CC2929","#0000CC","#009900","#CCA300","#CC5200","#009999","#CC296A","#8C5400"
          ,"#B2B2B2","#332E33","#FF3333","#3333FF","#00CC00","#FFE533","#FFA640","#00CCCC","#FF3399","#CCA329"
          ,"#999599","#1A1A1A","#FF8080","#8080FF","#66FF66","#FFFF66","#FFB280","#66FFDC","#FF66CC","#E5B75C"
          ,"#808080","#000000","#FFCCCC","#CCCCFF","#99FF99","#FFFFB2","#FFD9B2","#99FFCC","#FFB2E5","#F2DA91"
        };

        private List<SolidColorBrush> _presetColors = new List<SolidColorBrush>();

        /// <summary>
        /// The current color as a Win32 color value; SelectedColor converts it to and from a media
        /// Color.
        /// </summary>
        public uint _color;
        /// <summary>
        /// The constructor's color, exposed unchanged through DefaultValue.
        /// </summary>
        private uint _defaultColor;

        private string _title = Strings.GetString("EditingUI.Filling");

        private bool _isColorPicking;

        private Color _pickingColor = Colors.Black;
        private Color _pickedColor = Colors.Black;
        private Color _originalSelectedColor = Colors.Black;
        private Color _adjustingColor = Colors.Black;

        /// <summary>
        /// True only while an AdjustingColor set is running, so that SelectedColor reports
        /// _originalSelectedColor during that time.
        /// </summary>
        private bool isShowPickingColor;

        private Color penPickingColor = Colors.Black;
        /// <summary>
        /// Each of these flags makes its setter ignore the first value it gets and apply the later
        /// ones. For example, the first PickingColor set only arms the flag, and the second one
        /// changes SelectedColor.
        /// </summary>
        private bool isPickingColorSettingStart = false;
        private bool isPickedColorSettingStart = false;
        private bool isAdjustingColorSettingStart = false;

        private History _history;
      
        /// <summary>
        /// Both start as the cast of -1. CurrentFillMode returns that value until a fill mode is
        /// applied or a color selected, unless IsOnlyShowPureColor is set.
        /// </summary>
        private TextFillMode oriFillMode = (TextFillMode)(-1);
        private TextFillMode currentFillMode = (TextFillMode)(-1);
        
        private bool isOnlyShowPureColor = false;
        /// <summary>
        /// When choosing the title, the outline flag wins over the shadow flag; with neither flag
        /// set, the fill title stays.
        /// </summary>
        public ColorValueViewModel(uint color,bool isOutlineViewModel = false,bool isShadowViewModel = false):base(null)
        {
            this._isOutlineViewModel = isOutlineViewModel;
            this._isShadowViewModel = isShadowViewModel;
            if (_isOutlineViewModel)
            {
                _title = Strings.GetString("EditingUI.Outline");
            }
            else if (_isShadowViewModel)
            {
                _title = Strings.GetString("EditingUI.Shadow");
            }


            // The starting color is also kept as the default.
            _color = color;
            _defaultColor = _color;

            //初始化色板
            foreach (string c in colorStrings)
            {
                SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(c));
                _presetColors.Add(scb);
            }
        }
        public bool IsOnlyShowPureColor
        {
            get
            {
                return isOnlyShowPureColor;
            }
            set
            {
                isOnlyShowPureColor = value;
            }
        }

        public bool IsBorder
        {
            get
            {
                return _isOutlineViewModel;
            }
        }

        public bool IsShadow
        {
            get
            {
                return _isShadowViewModel;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public bool IsNeedStoreData
        {
            get
            {
                return true;
            }
        }

        public int DialogHeight
        {
            get
            {
                // Outline is checked before shadow, so a view model flagged as both gets the
                // outline height.
                if (IsBorder)
                {
                    return 346;
                }

                if (IsShadow)
                {
                    return 388;
                }

                return 304;
            }
        }

        public TextFillMode CurrentFillMode
        {
            get {
                // While only pure colors are shown, the mode is reported as FillColor whatever
                // currentFillMode holds.
                if (isOnlyShowPureColor)
                {
                    return TextFillMode.FillColor;
                }
                return currentFillMode;
            }
        }

        public bool IsHideShadowText
        {
            get
            {
                return false;
            }
        }

        public bool IsMultiLine
        {
            get
            {
                return false;
            }
        }

		public Color SelectedColor
        {
            get
            {
                // The getter checks three sources in order. During an AdjustingColor set it
                // returns the remembered original color; otherwise, while picking, it returns the
                // pen color; otherwise it returns the stored _color converted from Win32 form.
                if (isShowPickingColor)
                {
                    return _originalSelectedColor;
                }
                else if (IsColorPicking)
                {
                    return penPickingColor;
                }
                return ColorTranslator.TranslateWin32ColorToMediaColor((int)this._color);
            }
            set
            {
                // While picking, the value goes only to penPickingColor and _color is left
                // untouched. Otherwise the value is converted to Win32 form and stored.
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

        public double OutlineThickness
        {
            get
            {
                return _outlineThickness;
            }
            set
            {
                _outlineThickness = value;
                OnPropertyChanged("OutlineThickness");
            }
        }

        public double ShadowX
        {
            get
            {
                return _shadowX;
            }
            set
            {
                _shadowX = value;
                OnPropertyChanged("ShadowX");
            }
        }

        public double ShadowY
        {
            get
            {
                return _shadowY;
            }
            set
            {
                _shadowY = value;
                OnPropertyChanged("ShadowY");
            }
        }

        public double ShadowBlur
        {
            get
            {
                return _shadowBlur;
            }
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
                return ColorTranslator.TranslateWin32ColorToMediaColor((int)this._defaultColor);
            }
        }

        public List<SolidColorBrush> PresetColors
        {
            get
            {
                return this._presetColors;
            }
        }

        public History History
        {
            get
            {
                return _history;
            }
            private set
            {
                _history = value;
            }
        }

        public bool IsPersetColorsPopUp
        {
            get
            {
                return _isPersetColorsPopUp;
            }
            set
            {
                _isPersetColorsPopUp = value;
                OnPropertyChanged("IsPersetColorsPopUp");
            }

        }
        public Color PickingColor
        {
            private get
            {
                return _pickingColor;
            }
            set
            {
                _pickingColor = value;
                if (isPickingColorSettingStart) {
                    this.SelectedColor = _pickingColor;
                }
                else {
                    isPickingColorSettingStart = true;
                }
                
            }
        }
        public Color PickedColor
        {
            private get
            {
                return _pickedColor;
            }
            set
            {
                _pickedColor = value;
			    if (isPickedColorSettingStart)
                {
                    SelectedColor = _pickedColor;
                }
                else {
                    isPickedColorSettingStart = true;
                }
            }
        }

        public bool IsColorPicking
        {
            private get
            {
                return _isColorPicking;
            }
            set
            {
                _isColorPicking = value;
                OnPropertyChanged("Value");
            }
        }

        public Color AdjustingColor
        {
            private get
            {
                return _adjustingColor;
            }
            set
            {
                _adjustingColor = value;
                // The flag is raised before SelectedColor is set, so listeners that read
                // SelectedColor during its change notification get _originalSelectedColor. The
                // flag is cleared again afterward.
                isShowPickingColor = true;
                if (isAdjustingColorSettingStart)
                {
                    this.SelectedColor = _adjustingColor; 
                }
                else
                {
                    isAdjustingColorSettingStart = true;
                }
                
                isShowPickingColor = false;
            }
        }

        internal void RememberOriginalColors()
        {
            // This snapshot is used by ResetColor and by the SelectedColor getter during
            // AdjustingColor sets; before the first call it is Black.
            this._originalSelectedColor = ColorTranslator.TranslateWin32ColorToMediaColor((int)this._color);
        }
        
        internal void ResetColor()
        {
            // Restores the fill mode saved as the original, then writes the snapshot back through
            // SelectedColor. While IsColorPicking is true, that value lands in penPickingColor
            // instead of _color.
            currentFillMode = oriFillMode;
            this.SelectedColor = _originalSelectedColor;
        }
        
        internal void ApplyFillMode()
        {
            // Sets both modes, so a later ResetColor keeps FillColor.
            oriFillMode = currentFillMode = TextFillMode.FillColor;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private class ApplyColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ApplyColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // The parameter must be a boxed Color; any other type throws on the cast.
                Color selectedColor = (Color)parameter;
                this.viewModel.ApplyFillMode();
                this.viewModel.SelectedColor = selectedColor;
            }
        }
        private class ColorSelectCommand : ViewModelCommandBase<ColorValueViewModel>
        {

            public ColorSelectCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                SolidColorBrush penColor = (SolidColorBrush)parameter;
                // Both fill modes become FillColor, so a later cancel keeps that mode and only
                // restores the snapshot color. The palette popup is then closed.
                viewModel.currentFillMode = viewModel.oriFillMode = TextFillMode.FillColor;
                viewModel.SelectedColor = penColor.Color;
                viewModel.IsPersetColorsPopUp = false;
                viewModel.ClickApplied = true;//点击取色不需要操作完后自动pop弹窗
            }
        }
        private class StoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public StoreColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                viewModel.RememberOriginalColors();
            }
        }

        private class RestoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public RestoreColorCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // Forward execute to restore colors
                viewModel.ResetColor();
            }
        }

        private class ColorOverCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ColorOverCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }
            public override void Execute(object parameter)
            {
                // Hover preview, applied only while MouseEntered is set. Only currentFillMode
                // changes, so ResetColor can return to oriFillMode. The parameter must be a
                // SolidColorBrush.
                if (viewModel.MouseEntered)
                {
                    viewModel.currentFillMode = TextFillMode.FillColor;
                    SolidColorBrush color = (SolidColorBrush)parameter;
                    viewModel.SelectedColor = color.Color;

                }
            }
        }
        private class OpenColorPickerDialogCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public OpenColorPickerDialogCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                
            }
        }      

        private class CancelColorApplyCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public CancelColorApplyCommand(ColorValueViewModel viewModel)
                : base(viewModel)
            {

            }

            public override void Execute(object parameter)
            {
                // IsNeedStoreData always returns true, so pure-color-only mode is cleared before
                // every reset.
                if (viewModel.IsNeedStoreData)
                {
                    viewModel.IsOnlyShowPureColor = false;
                }
                viewModel.ResetColor();
            }
        }

        public bool ClickApplied { get; set; }

        public bool MouseEntered { get; set; }

        /// <summary>
        /// Each of these command properties creates a new command instance, bound to this view
        /// model, on every get.
        /// </summary>
        public ICommand IColorSelectCommand
        {
            get
            {
                return new ColorSelectCommand(this);
            }
        }

        public ICommand IColorOverCommand
        {
            get
            {
                return new ColorOverCommand(this);
            }
        }

        public ICommand IStoreColorCommand
        {
            get
            {
                return new StoreColorCommand(this);
            }
        }

        public ICommand IRestoreColorCommand
        {
            get
            {
                return new RestoreColorCommand(this);
            }
        }

        public ICommand IOpenColorPickerDialogCommand
        {
            get
            {
                return new OpenColorPickerDialogCommand(this);
            }
        }

        public ICommand IApplyColorCommand
        {
            get
            {
                return new ApplyColorCommand(this);
            }
        }



        public ICommand ICancelColorApplyCommand
        {
            get
            {
                return new CancelColorApplyCommand(this);
            }
        }
        
    }
}
