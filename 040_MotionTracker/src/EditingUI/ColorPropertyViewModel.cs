/*
 * Wraps a color effect property for the editing UI and converts between the model's packed RGBA
 * Win32 integer and a WPF Color through ColorTranslator. SelectedColor is the hub: the preset
 * brushes, picker colors, adjusting color and dialog commands all write through it. It writes the
 * model inside its own history step unless a drag or command already owns one (isPartOfAction) or
 * the template is not loaded. While IsColorPicking is set, writes go to a separate pen color and
 * leave the model alone. RememberOriginalColors takes the snapshot that ResetColor later restores
 * for cancel and apply.
 */
using MotionTracker.EditingView;
using SelleVan.Common;
using SelleVan.Editing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace MotionTracker.EditingUI
{
    public sealed class ColorPropertyViewModel : PropertyBaseViewModel
    {
        private bool _isPersetColorsPopUp;
        private bool _isColorPicking;
        private bool isShowPickingColor = false;
        /// <summary>
        /// Each SettingStart flag makes its setter skip the first assignment, which only sets the
        /// flag; every later assignment is forwarded to SelectedColor.
        /// </summary>
        private bool isPickingColorSettingStart = false;
        private bool isPickedColorSettingStart = false;
        private bool isAdjustingColorSettingStart = false;
        private bool _isLoaded = false;
        /// <summary>
        /// Twelve preset hex strings are turned into brushes in the constructor; ConvertFromString
        /// throws if any string cannot be parsed.
        /// </summary>
        private List<string> colorStrings = new List<string>() { "#FFFFFF", "#999999", "#666666",
                                                "#333333", "#181818", "#000000",
                                                "#FF0000", "#00FF00", "#0000FF",
                                                "#FF00FF", "#FFFF00", "#FFAA00" };
        private List<SolidColorBrush> _presetColors = new List<SolidColorBrush>();
        private System.Windows.Media.Color _pickingColor = Colors.Black;
        private System.Windows.Media.Color _pickedColor = Colors.Black;
        /// <summary>
        /// Snapshot written by RememberOriginalColors; it stays black until that method runs.
        /// </summary>
        private System.Windows.Media.Color _originalSelectedColor = Colors.Black;
        private System.Windows.Media.Color _adjustingColor = Colors.Black;
        /// <summary>
        /// Color shown while IsColorPicking is true, kept apart from the model value.
        /// </summary>
        private System.Windows.Media.Color penPickingColor = Colors.Black;
        /// <summary>
        /// Cached packed model value. It is refreshed from the model in the constructor and during
        /// undo or redo reads, and it is overwritten on every SelectedColor write made outside
        /// picking.
        /// </summary>
        public uint _color;
        private ColorFormat _colorFormat = ColorFormat.RGBA;

        public ColorPropertyViewModel(FXPropertyColor property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
            foreach (string colorString in colorStrings)
            {
                SolidColorBrush color = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString));
                _presetColors.Add(color);
            }
            // Seeds the cache so that SelectedColor reads the model's color before any write
            // happens.
            _color = ((FXPropertyColor)this.model).Value;
        }
        public System.Windows.Media.Color SelectedColor
        {
            get
            {
                // While picking, the pen color is returned and neither the cache nor the model is
                // consulted.
                if (this.IsColorPicking)
                {
                    return penPickingColor;
                }
                // Undo or redo changes the model behind the cache, so the cache is re-read here;
                // at other times _color is taken as current.
                if (History.IsInUndoRedo)
                {
                    _color = ((FXPropertyColor)this.model).Value;
                }
                // The uint is cast to int for the translator; a value such as 0xFF000000 becomes
                // negative under the default unchecked context but keeps its bit pattern.
                return ColorTranslator.TranslateRGBAWin32ColorToMediaColor((int)_color);
            }
            set
            {
                if (!IsColorPicking)
                {
                    // The cache is updated even when the model already holds this value.
                    _color = (uint)ColorTranslator.TranslateMediaColorToRGBAWin32Color(value);
                    if (((FXPropertyColor)this.model).Value != _color)
                    {
                        // When isPartOfAction is set, or the template is not loaded, the model is
                        // written without a step of its own, so the change joins the caller's step
                        // or is written with no step.
                        if (!isPartOfAction && this._isLoaded)
                        {
                            History.Start("ColorValue", GetEffectPropertiesChangedAction(), true);
                            this.NotifyStartPropertyChange();
                        }
                        ((FXPropertyColor)this.model).Value = _color;
                        if (!isPartOfAction && this._isLoaded)
                        {
                            History.Commit();
                        }
                    }
                }
                else
                {
                    penPickingColor = value;
                }
                // Raised on every set, including when neither the model nor the pen color changed.
                this.OnPropertyChanged("SelectedColor");
            }
        }

        public System.Windows.Media.Color DefaultValue
        {
            // The model default is translated the same way as the current value.
            get { return ColorTranslator.TranslateRGBAWin32ColorToMediaColor((int)((FXPropertyColor)this.model).DefaultValue); }
        }

        public List<SolidColorBrush> PresetColors
        {
            get { return _presetColors; }
        }

        public bool IsBorder
        {
            get { return false; }
        }

        public bool IsShadow
        {
            get { return false; }
        }

        /// <summary>
        /// IsBorder and IsShadow both return false, so this always yields 304.
        /// </summary>
        public int DialogHeight
        {
            get
            {
                if (IsBorder)
                {
                    return 346;
                }
                else if (IsShadow)
                {
                    return 388;
                }
                else
                {
                    return 304;
                }
            }
        }

        public bool IsPersetColorsPopUp
        {
            get { return _isPersetColorsPopUp; }
            set
            {
                _isPersetColorsPopUp = value;
                this.OnPropertyChanged("IsPersetColorsPopUp");
            }
        }

        public System.Windows.Media.Color PickingColor
        {
            private get { return _pickingColor; }
            set
            {
                _pickingColor = value;
                // The first assignment only sets isPickingColorSettingStart and leaves
                // SelectedColor alone; from the second assignment on, each value is forwarded.
                if (isPickingColorSettingStart)
                    SelectedColor = _pickingColor;
                else
                    isPickingColorSettingStart = true;
            }
        }

        public System.Windows.Media.Color PickedColor
        {
            private get { return _pickedColor; }
            set
            {
                _pickedColor = value;
                if (isPickedColorSettingStart)
                    SelectedColor = _pickedColor;
                else
                    isPickedColorSettingStart = true;
            }
        }

        public bool IsColorPicking
        {
            private get { return _isColorPicking; }
            set
            {
                _isColorPicking = value;
                this.OnPropertyChanged("Value");
            }
        }

        public ColorFormat CurrentColorFormat
        {
            get { return _colorFormat; }
            set
            {
                _colorFormat = value;
                this.OnPropertyChanged("CurrentColorFormat");
            }
        }

        public System.Windows.Media.Color AdjustingColor
        {
            get { return _adjustingColor; }
            set
            {
                _adjustingColor = value;

                // isShowPickingColor is true only while the forwarded SelectedColor write runs.
                isShowPickingColor = true;
                if (isAdjustingColorSettingStart)
                    SelectedColor = _adjustingColor;
                else
                    isAdjustingColorSettingStart = true;
                isShowPickingColor = false;
            }
        }

        internal void RememberOriginalColors()
        {
            // This reads the model value with the same translator that SelectedColor uses.
            _originalSelectedColor = ColorTranslator.TranslateRGBAWin32ColorToMediaColor((int)((FXPropertyColor)this.model).Value);
        }

        internal void ResetColor()
        {
            // Goes through the SelectedColor setter, so the restored color is written like any
            // other edit, with its own history step when loaded and outside an action, or it goes
            // to the pen color while picking.
            SelectedColor = _originalSelectedColor;
        }

        /// <summary>
        /// Follows the SelectedColor of a ColorValueViewModel; other senders and other property
        /// names are ignored, and the timeline is notified only when the color actually differs.
        /// </summary>
        private void colorValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel colorValue = sender as ColorValueViewModel;
            if(colorValue == null)
                return;    
        
            if(e.PropertyName == "SelectedColor")
            {
                if (SelectedColor != colorValue.SelectedColor)
                {
                    SelectedColor = colorValue.SelectedColor;
                    EditingViewSolution.OnTimelineChanged();
                }   
            }      
           
        }
        protected override void PropertyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model Value changes, including those from undo and redo, are raised again as
            // SelectedColor so that bindings re-read the translated color.
            base.PropertyPropertyChanged(sender, e);
            if (e.PropertyName == "Value")
            {
                this.OnPropertyChanged("SelectedColor");
            }
        }

        protected override void OnDataTypeUILoaded(object sender)
        {
            // _isLoaded decides whether SelectedColor opens its own history step.
            this._isLoaded = true;
        }

        protected override void OnDataTypeUIUnLoaded(object sender)
        {
            this._isLoaded = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public ICommand IColorSelectCommand
        {
            get
            {
                // Each getter returns a new command instance bound to this view model.
                return new ColorSelectCommand(this);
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

        public ICommand ValueDragStartedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnValueDragStarted);
            }
        }

        public ICommand ValueDragCompletedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnValueDragCompleted);
            }
        }

        /// <summary>
        /// A drag opens one history step and sets isPartOfAction, so every SelectedColor write
        /// during the drag lands in that step. OnValueDragCompleted commits the step and clears the
        /// flag, and the two calls must stay paired.
        /// </summary>
        private void OnValueDragStarted(object sender)
        {
            this.isPartOfAction = true;
            this.History.Start("ColorValue", this.GetEffectPropertiesChangedAction(), true);
            this.NotifyStartPropertyChange();
        }

        private void OnValueDragCompleted(object sender)
        {
            this.History.Commit();
            this.isPartOfAction = false;
        }

        #region Commands
        private class ApplyColorCommand : ViewModelCommandBase<ColorPropertyViewModel>
        {
            public ApplyColorCommand(ColorPropertyViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // The parameter must be a boxed Color, otherwise this unboxing cast throws.
                System.Windows.Media.Color color = (System.Windows.Media.Color)parameter;
                // The reset runs before History.Start, so it falls outside the step that records
                // the applied color.
                viewModel.ResetColor();
                viewModel.History.Start("ColorValue", viewModel.GetEffectPropertiesChangedAction(), true);
                viewModel.isPartOfAction = true;
                viewModel.SelectedColor = color;
                viewModel.isPartOfAction = false;
                viewModel.History.Commit();
            }
        }

        private class ColorSelectCommand : ViewModelCommandBase<ColorPropertyViewModel>
        {
            public ColorSelectCommand(ColorPropertyViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // set SelectedColor
                SolidColorBrush solidColor = (SolidColorBrush)parameter;
                viewModel.History.Start("ColorValue", viewModel.GetEffectPropertiesChangedAction(), true);
                // isPartOfAction is set only around the write so that SelectedColor does not open
                // a nested step inside this one.
                viewModel.isPartOfAction = true;
                viewModel.SelectedColor = solidColor.Color;
                viewModel.isPartOfAction = false;
                viewModel.History.Commit();
                // hide PresetColorControl 
                viewModel.IsPersetColorsPopUp = false;
            }
        }

        private class OpenColorPickerDialogCommand : ViewModelCommandBase<ColorPropertyViewModel>
        {
            public OpenColorPickerDialogCommand(ColorPropertyViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // One history step spans the whole modal dialog. isPartOfAction stays set while
                // ShowDialog blocks, so every color change made in the dialog joins that step,
                // which is committed when the dialog closes.
                viewModel.History.Start("Set font color", EditingViewSolution.OnTimelineChanged);
                ColorPickerDialog dlg = new ColorPickerDialog();
                dlg.DataContext = viewModel;
                viewModel.isPartOfAction = true;
                dlg.ShowDialog();
                viewModel.isPartOfAction = false;
                viewModel.History.Commit();
            }
        }

        private class CancelColorApplyCommand : ViewModelCommandBase<ColorPropertyViewModel>
        {
            public CancelColorApplyCommand(ColorPropertyViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // No step is opened here, so SelectedColor opens its own step when the template is
                // loaded and no action is in progress.
                viewModel.ResetColor();
            }
        }
        #endregion

    }
}
