/*
 * Backs a color dialog: it keeps one color as a Win32 uint and exposes it to bindings as a WPF
 * Color through SelectedColor, alongside a fixed grid of preset brushes and outline and shadow
 * values. Preset clicks, hover previews and the picker feeds (PickingColor, PickedColor,
 * AdjustingColor) all pass through the SelectedColor setter, which writes either _color or a
 * separate pen color depending on IsColorPicking. Store and restore work as a pair: the store
 * command snapshots _color into _originalSelectedColor, and restore or cancel writes that snapshot
 * and the saved fill mode back. The nested command classes reach the view model's private fields
 * directly.
 */
namespace DorleRex.ViewModels
{
    using DorleRex.Helper;
    using DorleRex.Timeline.ViewModels;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Class ColorValueViewModel.
    /// Implements the <see cref="DorleRex.ViewModels.ViewModeBase" />
    /// </summary>
    /// <seealso cref="DorleRex.ViewModels.ViewModeBase" />
    public sealed class ColorValueViewModel : ViewModeBase
    {
        #region Fields

        /// <summary>
        /// Default dialog title from the string resources; the constructor replaces it only when a
        /// non-empty title is passed.
        /// </summary>
        private string _title = Resources.Strings.IDS_FRAME;

        /// <summary>
        /// Determines whether the specified _is outline view model is outline view model.
        /// </summary>
        private bool _isOutlineViewModel = false;

        /// <summary>
        /// The _is shadow view model
        /// </summary>
        private bool _isShadowViewModel = false;

        /// <summary>
        /// Selects the background variant of the dialog; it is read only through IsBackground.
        /// </summary>
        private bool _isBackgroundViewModel = false;
        /// <summary>
        /// The _outline thickness
        /// </summary>
        private double _outlineThickness;

        /// <summary>
        /// The _shadow x
        /// </summary>
        private double _shadowX;

        /// <summary>
        /// The _shadow y
        /// </summary>
        private double _shadowY;

        /// <summary>
        /// The _shadow blur
        /// </summary>
        private double _shadowBlur;



        /// <summary>
        /// Source strings for the preset palette, six rows of ten entries. The constructor converts
        /// them in list order, so PresetColors matches this list index for index, and repeated
        /// entries become separate brushes.
        /// </summary>
        List<string> colorStrings = new List<string>(new string[] { "#FFFFFF", "#000000", "#F23030", "#0000FF", "#00E500", "#FFFF00", "#FF6600", "#00CCCC", "#FF3385", "#B26B00",
                                                        "#E5E5E5", "#666666", "#991F1F", "#000099", "#006600", "#997A00", "#993D00", "#336666", "#991F4F", "#593500",
                                                        "#CCCCCC", "#4B4C4D", "#CC2929", "#0000CC", "#009900", "#CCA300", "#CC5200", "#009999", "#CC296A", "#8C5400",
                                                        "#B2B2B2", "#332E33", "#FF3333", "#3333FF", "#00CC00", "#FFE533", "#FFA640", "#00CCCC", "#FF3399", "#CCA329",
                                                        "#999599", "#1A1A1A", "#FF8080", "#8080FF", "#66FF66", "#FFFF66", "#FFB280", "#66FFDC", "#FF66CC", "#E5B75C",
                                                        "#808080", "#000000", "#FFCCCC", "#CCCCFF", "#99FF99", "#FFFFB2", "#FFD9B2", "#99FFCC", "#FFB2E5", "#F2DA91" ,});

        /// <summary>
        /// Filled once in the constructor and returned by reference from PresetColors, so a caller
        /// that changes this list changes the palette every binding sees.
        /// </summary>
        private List<SolidColorBrush> _presetColors = new List<SolidColorBrush>();

        /// <summary>
        /// Backs IsPersetColorsPopUp; the select command clears it after a preset is chosen.
        /// </summary>
        private bool _isPersetColorsPopUp = false;

        /// <summary>
        /// Current color in Win32 form. SelectedColor converts it to and from a WPF Color on every
        /// read and write.
        /// </summary>
        public uint _color = 0;
        /// <summary>
        /// Copy of the constructor's color. No shown member changes it after construction, so
        /// DefaultValue keeps reporting the starting color after later edits.
        /// </summary>
        private uint _defaultColor = 0;

        /// <summary>
        /// While true, SelectedColor reads and writes penPickingColor, so _color is left untouched.
        /// </summary>
        private bool _isColorPicking = false;
        /// <summary>
        /// Set only for the duration of the AdjustingColor setter; while it is set, SelectedColor
        /// reads _originalSelectedColor.
        /// </summary>
        private bool isShowPickingColor = false;
        /// <summary>
        /// These three flags make the first assignment to PickingColor, PickedColor or
        /// AdjustingColor only arm them; that first value is stored but not applied.
        /// </summary>
        private bool isPickingColorSettingStart = false;
        private bool isPickedColorSettingStart = false;
        private bool isAdjustingColorSettingStart = false;

        private Color _pickingColor = Colors.Black;
        private Color _pickedColor = Colors.Black;
        /// <summary>
        /// Snapshot taken by RememberOriginalColors. Until that runs it stays Black, so a restore
        /// with no earlier store sets SelectedColor to Black.
        /// </summary>
        private Color _originalSelectedColor = Colors.Black;
        private Color _adjustingColor = Colors.Black;
        private Color penPickingColor = Colors.Black;
        /// <summary>
        /// Fill mode that ResetColor goes back to. The apply and select commands set it to None
        /// together with currentFillMode.
        /// </summary>
        TextFillMode oriFillMode = TextFillMode.None;

        /// <summary>
        /// Working fill mode. The hover command sets it to Pure without touching oriFillMode, so a
        /// later restore undoes the hover.
        /// </summary>
        TextFillMode currentFillMode = TextFillMode.None;

        /// <summary>
        /// When true, CurrentFillMode reports Pure whatever currentFillMode holds. Its setter
        /// raises no change notification.
        /// </summary>
        private bool isOnlyShowPureColor = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorValueViewModel" /> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="title">The title.</param>
        /// <param name="isOutlineViewModel">if set to <c>true</c> [is outline view model].</param>
        /// <param name="isShadowViewModel">if set to <c>true</c> [is shadow view model].</param>
        /// <param name="isBackgroundViewModel">if set to <c>true</c> [is background view model].</param>
        public ColorValueViewModel(uint color, string title = "", bool isOutlineViewModel = false, bool isShadowViewModel = false, bool isBackgroundViewModel = false)
        {
            _isOutlineViewModel = isOutlineViewModel;
            _isShadowViewModel = isShadowViewModel;
            _isBackgroundViewModel = isBackgroundViewModel;
            _color = color;
            _defaultColor = _color;
            // A null or empty title keeps the resource default.
            if (!string.IsNullOrEmpty(title))
            {
                _title = title;
            }

            foreach (string colorString in colorStrings)
            {
                // The cast unboxes the converter result; the entries are all #RRGGBB strings, so
                // each conversion yields an opaque color.
                SolidColorBrush colorBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorString));
                _presetColors.Add(colorBrush);
            }
            this._isBackgroundViewModel = isBackgroundViewModel;
        }

        #endregion Constructors

        #region Properties

        public bool IsOnlyShowPureColor
        {
            get { return isOnlyShowPureColor; }
            set { isOnlyShowPureColor = value; }
        }

        /// <summary>
        ///  whether to show border controlls in color dialog
        /// </summary>
        public bool IsBorder { get { return _isOutlineViewModel; } }

        /// <summary>
        /// whether to show text shadow controlls in color dialog
        /// </summary>
        public bool IsShadow { get { return _isShadowViewModel; } }

        public bool IsBackground { get { return _isBackgroundViewModel; } }

        /// <summary>
        /// Title of this color value view model
        /// </summary>
        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Returns true in every case, so the cancel command always clears IsOnlyShowPureColor.
        /// </summary>
        public bool IsNeedStoreData
        {
            get { return true; }
        }

        /// <summary>
        /// 控制该dialog的高度
        /// </summary>
        public int DialogHeight
        {
            // Border is checked first, so a model that is both outline and shadow gets 340, not
            // 380; a model that is neither gets 300.
            get { return IsBorder ? 340 : (IsShadow ? 380 : 300); }
        }

        public bool ClickApplied { get; set; }
        public bool MouseEntered { get; set; }

        /// <summary>
        /// Only has a getter and raises no notification of its own, so a view sees a new fill mode
        /// only when it reads this property again.
        /// </summary>
        public TextFillMode CurrentFillMode
        {
            get
            {
                if (isOnlyShowPureColor)
                {
                    return TextFillMode.Pure;
                }
                return currentFillMode;
            }
        }

        public bool IsHideShadowText
        {
            get { return false; }
        }

        public bool IsMultiLine
        {
            get { return false; }
        }

        /// <summary>
        /// The getter picks its source in order: the stored original while AdjustingColor is being
        /// set, the pen color while picking, otherwise _color converted from Win32 form.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                // While the AdjustingColor setter runs, this branch makes any handler that reads
                // SelectedColor during the change notification get the original color rather than
                // the adjusted one.
                if (isShowPickingColor)
                {
                    return _originalSelectedColor;
                }
                if (IsColorPicking)
                {
                    return this.penPickingColor;
                }
                return Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)this._color);
            }
            set
            {
                // When not picking, the Color is converted back to Win32 form and stored in
                // _color; both branches raise the same notification.
                if (!IsColorPicking)
                {
                    this._color = (uint)Helper.ColorTranslator.TranslateMediaColorToWin32Color(value);
                    OnPropertyChanged("SelectedColor");
                }
                else
                {
                    penPickingColor = value;
                    OnPropertyChanged("SelectedColor");
                }

            }
        }

        /// <summary>
        /// Gets or sets the outline thickness.
        /// </summary>
        /// <value>The outline thickness.</value>
        public double OutlineThickness
        {
            get { return _outlineThickness; }
            set
            {
                _outlineThickness = value;
                OnPropertyChanged("OutlineThickness");
            }
        }

        /// <summary>
        /// Gets or sets the shadow X.
        /// </summary>
        /// <value>The shadow X.</value>
        public double ShadowX
        {
            get { return _shadowX; }
            set
            {
                _shadowX = value;
                OnPropertyChanged("ShadowX");
            }
        }

        /// <summary>
        /// Gets or sets the shadow Y.
        /// </summary>
        /// <value>The shadow Y.</value>
        public double ShadowY
        {
            get { return _shadowY; }
            set
            {
                _shadowY = value;
                OnPropertyChanged("ShadowY");
            }
        }

        /// <summary>
        /// Gets or sets the shadow blur.
        /// </summary>
        /// <value>The shadow blur.</value>
        public double ShadowBlur
        {
            get { return _shadowBlur; }
            set
            {
                _shadowBlur = value;
                OnPropertyChanged("ShadowBlur");
            }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public Color DefaultValue
        {

            get { return Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)this._defaultColor); }
        }

        /// <summary>
        /// Gets the preset colors.
        /// </summary>
        /// <value>The preset colors.</value>
        public List<SolidColorBrush> PresetColors
        {
            get { return _presetColors; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is preset colors pop up.
        /// </summary>
        /// <value><c>true</c> if this instance is preset colors pop up; otherwise, <c>false</c>.</value>
        public bool IsPersetColorsPopUp
        {
            get { return _isPersetColorsPopUp; }
            set
            {
                _isPersetColorsPopUp = value;
                OnPropertyChanged("IsPersetColorsPopUp");
            }
        }

        /// <summary>
        /// Gets or sets the color of the picking.
        /// </summary>
        /// <value>The color of the picking.</value>
        public Color PickingColor
        {
            // Receives picker updates; from the second assignment on, each value is forwarded to
            // SelectedColor.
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
        /// Gets or sets the color of the picked.
        /// </summary>
        /// <value>The color of the picked.</value>
        public Color PickedColor
        {
            // Follows the same pattern as PickingColor: the first value is only stored, and every
            // later one is applied through SelectedColor.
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
        /// Gets or sets a value indicating whether this instance is color picking.
        /// </summary>
        /// <value><c>true</c> if this instance is color picking; otherwise, <c>false</c>.</value>
        public bool IsColorPicking
        {
            // The getter is private, so only this class reads the mode; bindings can only set it.
            private get { return _isColorPicking; }
            set
            {
                _isColorPicking = value;
                OnPropertyChanged("Value");
            }
        }


        /// <summary>
        /// Gets or sets the color of the adjusting.
        /// </summary>
        /// <value>The color of the adjusting.</value>
        public Color AdjustingColor
        {
            // Sets isShowPickingColor around the forward to SelectedColor and clears it
            // afterwards. Like the other picker feeds, the first value is only stored.
            private get { return _adjustingColor; }
            set
            {
                _adjustingColor = value;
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

        #endregion Properties

        #region Methods

        /// <summary>
        /// Snapshots the current _color as the restore point that ResetColor and the cancel command
        /// write back.
        /// </summary>
        internal void RememberOriginalColors()
        {
            _originalSelectedColor = Helper.ColorTranslator.TranslateWin32ColorToMediaColor((int)this._color);
        }

        /// <summary>
        /// Restores the saved fill mode, then writes the snapshot through the SelectedColor setter,
        /// so if IsColorPicking is true the snapshot lands in penPickingColor instead of _color.
        /// </summary>
        internal void ResetColor()
        {
            currentFillMode = oriFillMode; ;
            SelectedColor = _originalSelectedColor;

        }

        /// <summary>
        /// Sets both fill modes to None together, so a later ResetColor also yields None.
        /// </summary>
        internal void ApplyFillMode()
        {
            this.oriFillMode = this.currentFillMode = TextFillMode.None;
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Methods


        #region Commands

        /// <summary>
        /// Each command property builds a new command object on every read, all bound to this same
        /// view model.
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

        class ApplyColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ApplyColorCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
                // The parameter must be a boxed Color: null throws NullReferenceException and any
                // other type throws InvalidCastException. The fill mode is cleared before the
                // color is written.
                var color = (Color)parameter;

                viewModel.ApplyFillMode();
                viewModel.SelectedColor = color;

            }
        }

        class ColorSelectCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ColorSelectCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
                // Expects a SolidColorBrush from the preset grid; any other type makes the cast
                // throw.
                var colorBrush = (SolidColorBrush)parameter;
                // Clearing both fill modes fixes the choice, so a later restore does not bring
                // back an earlier mode.
                viewModel.oriFillMode = viewModel.currentFillMode = TextFillMode.None;
                viewModel.SelectedColor = colorBrush.Color;
                viewModel.IsPersetColorsPopUp = false;
                // ClickApplied is set but not read by any code here; other code can read it to
                // tell a preset click from a hover.
                viewModel.ClickApplied = true;
            }
        }

        class StoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public StoreColorCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
                viewModel.RememberOriginalColors();
            }
        }

        class RestoreColorCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public RestoreColorCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
                viewModel.ResetColor();
            }
        }

        class ColorOverCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public ColorOverCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
                // Hover previews apply only while MouseEntered is set. They change currentFillMode
                // and the color but not oriFillMode or the snapshot, so RestoreColorCommand can
                // undo them.
                if (viewModel.MouseEntered)
                {
                    viewModel.currentFillMode = TextFillMode.Pure;
                    // This cast runs only inside the MouseEntered branch, so a parameter that is
                    // not a brush throws only while the mouse is marked as inside.
                    var colorBrush = (SolidColorBrush)parameter;
                    viewModel.SelectedColor = colorBrush.Color;
                }
            }
        }

        class OpenColorPickerDialogCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public OpenColorPickerDialogCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }
            public override void Execute(object parameter)
            {
            }
        }

        class CancelColorApplyCommand : ViewModelCommandBase<ColorValueViewModel>
        {
            public CancelColorApplyCommand(ColorValueViewModel viewModel) : base(viewModel)
            { }

            public override void Execute(object parameter)
            {
                // The condition always holds, so pure-only mode is always switched off before the
                // reset.
                if (viewModel.IsNeedStoreData)
                {
                    viewModel.IsOnlyShowPureColor = false;
                }
                // Goes back to the last stored snapshot and fill mode; without an earlier store
                // command this sets the color to Black.
                viewModel.ResetColor();
            }
        }

        #endregion Commands
    }
}
