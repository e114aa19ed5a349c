/*
 * Wraps a crop selection rectangle and drives it from two property bindings. When a DataContext
 * arrives, the control binds to that object's SelectedItem. BindingCrop separately binds two-way
 * to CropProportionMode on the main window's ImageModification. A new selected item, or the
 * control becoming visible with a DataContext, resets the selection and forces Custom mode. Mode
 * changes set the selection's aspect ratio, and Dispose or a null DataContext tears down both
 * bindings.
 */
namespace CalmeVan.UIControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class CropSelectionControl : UserControl, IDisposable
    {
        public static readonly DependencyProperty LeftImageOffsetProperty =
            DependencyProperty.Register("LeftImageOffset", typeof(double), typeof(CropSelectionControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TopImageOffsetProperty =
            DependencyProperty.Register("TopImageOffset", typeof(double), typeof(CropSelectionControl), new PropertyMetadata(0.0));

        public CropSelectionControl()
        : base()
        {
            this.InitializeComponent();
            selection.SetDefaultSelection(20, 1.111, 20, 1.111);
        }

        public double LeftImageOffset
        {
            get
            {
                return (double)GetValue(LeftImageOffsetProperty);
            }
            set
            {
                SetValue(LeftImageOffsetProperty, value);
            }
        }

        public double TopImageOffset
        {
            get
            {
                return (double)GetValue(TopImageOffsetProperty);
            }
            set
            {
                SetValue(TopImageOffsetProperty, value);
            }
        }

        public static readonly DependencyProperty TargetContainerProperty =
            DependencyProperty.Register(
                "TargetContainer",
                typeof(FrameworkElement),
                typeof(CropSelectionControl),
                new UIPropertyMetadata(null));

        // usercontrol에 속성 추가
        public FrameworkElement TargetContainer
        {
            get
            {
                return (FrameworkElement)GetValue(TargetContainerProperty);
            }
            set
            {
                SetValue(TargetContainerProperty, value);
            }
        }

        PropertyBinding<CropProportionMode> cropProportionMode;
        PropertyBinding<object> selectedMediaItem;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Becoming visible needs both bindings: selectedMediaItem gates the branch, and
            // cropProportionMode must already exist through BindingCrop.
            if (e.Property == UIElement.VisibilityProperty)
            {
                if (Visibility.Visible.Equals(e.NewValue) && selectedMediaItem != null)
                {
                    // A synchronous layout pass makes actual sizes current before the selection is
                    // reset and handed to CropSelectionOptions.
                    this.UpdateLayout();

                    cropProportionMode.Value = CropProportionMode.Custom;
                    selection.Reset();
                    CropSelectionOptions.SelectionRectangle = selection;
                }
            }
            else if (e.Property == FrameworkElement.DataContextProperty)
            {
                if (e.NewValue != null)
                {
                    // The assertion passes only while the mode binding is absent, so the
                    // DataContext is expected to be set before BindingCrop runs.
                    System.Diagnostics.Trace.Assert(cropProportionMode == null, "DataContext must not change!");

                    selectedMediaItem = new PropertyBinding<object>(e.NewValue, "SelectedItem");
                    selectedMediaItem.ValueChanged += selectedMediaItem_ValueChanged;
                }
                else
                {
                    // A null DataContext also drops the mode binding that BindingCrop created, not
                    // just the SelectedItem binding.
                    ClearBindings();
                }
            }
        }

        public void BindingCrop()
        {
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            // Nothing is bound unless the main window is a MainWindow.
            if (mw != null)
            {
                cropProportionMode = new PropertyBinding<CropProportionMode>(mw.ImageModification, System.Windows.Data.BindingMode.TwoWay, "CropProportionMode");
                cropProportionMode.ValueChanged += cropProportionMode_ValueChanged;
            }
        }

        private void ClearBindings()
        {
            if (cropProportionMode != null)
            {
                cropProportionMode.ValueChanged -= cropProportionMode_ValueChanged;
                cropProportionMode.Dispose();
                cropProportionMode = null;
            }
            if (selectedMediaItem != null)
            {
                selectedMediaItem.ValueChanged -= selectedMediaItem_ValueChanged;
                selectedMediaItem.Dispose();
                selectedMediaItem = null;
            }
        }

        private void selectedMediaItem_ValueChanged(object sender, PropertyChangedEventArgs<object> e)
        {
            // Any change of the selected item returns to free-form Custom mode and a fresh
            // selection.
            cropProportionMode.Value = CropProportionMode.Custom;
            selection.Reset();
        }

        private void SetOriginalRatio()
        {
            // The original ratio is applied only once the control has a size. While it is visible
            // but zero-sized, the call re-queues itself on the dispatcher after pending work such
            // as layout; if it is hidden, the request is dropped.
            if (this.ActualHeight != 0 && this.ActualWidth != 0)
            {
                selection.SetOriginalRatio();
            }
            else
            {
                if (this.IsVisible)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        SetOriginalRatio();
                    }));
                }
            }
        }

        private void cropProportionMode_ValueChanged(object sender, PropertyChangedEventArgs<CropProportionMode> e)
        {
            // Custom gives an aspect ratio of 0. Original takes its ratio from the selection
            // itself. Any other mode uses its CropProportionAttribute value, and a mode without
            // one gets 0.
            switch (e.NewValue)
            {
                case CropProportionMode.Custom:
                    selection.AspectRatio = 0;
                    break;
                case CropProportionMode.Original:
                    SetOriginalRatio();
                    break;
                default:
                    selection.AspectRatio = e.NewValue.GetValue();
                    break;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Setting DataContext to null raises the DataContext branch of OnPropertyChanged,
            // which calls ClearBindings again. That second call does nothing because both fields
            // are already null.
            ClearBindings();
            this.DataContext = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
