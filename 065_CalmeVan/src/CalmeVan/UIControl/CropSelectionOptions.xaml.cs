/*
 * Drives a crop options panel around a shared selection rectangle. When the control becomes
 * visible it takes the static SelectionRectangle and listens to its NormalizedSelection. Each
 * selection change sets IsPortrait or IsLandscape from the aspect ratio, and switching either flag
 * on turns the ratio into its reciprocal if it points the other way. Apply hands a crop of the
 * normalized selection to the main window and records the edit. Apply, Cancel and hiding all end
 * the subscription through Dispose, so SelectionRectangle must be assigned before the panel is
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CalmeVan.UIControl
{
    using CalroRix;
    using CalmeVan.Resources;

    public partial class CropSelectionOptions : UserControl, IDisposable
    {
        /// <summary>
        /// Captured from the static SelectionRectangle each time the control becomes visible; the
        /// orientation, combo box and Apply handlers all read it.
        /// </summary>
        SelectionRectangleControl selectionRectangle;
        /// <summary>
        /// Exists only between becoming visible and Dispose; null otherwise.
        /// </summary>
        PropertyBinding<Rect> normalizedSelection;
        
        public MainWindow MainWindow { get { return Application.Current.MainWindow as MainWindow; } }
        
        #region SelectionRectangle
       
        /// <summary>
        /// Static, so every instance shares one rectangle; it is read again on each transition to
        /// Visible.
        /// </summary>
        public static SelectionRectangleControl SelectionRectangle { get; set; }
        #endregion SelectionRectangle

        #region IsAllowedScene
        private static readonly DependencyProperty IsAllowedSceneProperty =
           DependencyProperty.Register
           (
               "IsAllowedScene",
               typeof(bool),
               typeof(CropSelectionOptions),
               new UIPropertyMetadata(false)
           );
        public bool IsAllowedScene
        {
            get { return (bool)GetValue(IsAllowedSceneProperty); }
            set { SetValue(IsAllowedSceneProperty, value); }
        }
        #endregion IsAllowedScene

        #region IsPortrait
        /// <summary>
        /// Defaults to true, matching the false default of IsLandscape.
        /// </summary>
        private static readonly DependencyProperty IsPortraitProperty =
           DependencyProperty.Register
           (
               "IsPortrait",
               typeof(bool),
               typeof(CropSelectionOptions),
               new UIPropertyMetadata(true, IsIsPortrait_ValueChanged)
           );
        public bool IsPortrait
        {
            get { return (bool)GetValue(IsPortraitProperty); }
            set { SetValue(IsPortraitProperty, value); }
        }
        private static void IsIsPortrait_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as CropSelectionOptions).IsIsPortrait_ValueChanged((bool)e.NewValue);
        }
        #endregion IsPortrait

        #region IsLandcape
        private static readonly DependencyProperty IsLandscapeProperty =
           DependencyProperty.Register
           (
               "IsLandscape",
               typeof(bool),
               typeof(CropSelectionOptions),
               new UIPropertyMetadata(false, IsLandscape_ValueChanged)
           );
        public bool IsLandscape
        {
            get { return (bool)GetValue(IsLandscapeProperty); }
            set { SetValue(IsLandscapeProperty, value); }
        }
        private static void IsLandscape_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as CropSelectionOptions).IsLandscape_ValueChanged((bool)e.NewValue);
        }
        #endregion IsLandcape


       
        public ImageModificationControl ImageModificationControl { get; set; }
        public CropSelectionOptions()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                // Becoming visible creates a new binding and subscription; hidden or collapsed
                // releases them.
                if (Visibility.Visible.Equals(e.NewValue))
                {
                    selectionRectangle = SelectionRectangle;
                    normalizedSelection =
                        new PropertyBinding<Rect>(selectionRectangle, BindingMode.OneWay, "NormalizedSelection");
                    normalizedSelection.ValueChanged += normalizedSelection_ValueChanged;
                }
                else Dispose();
            }
        }

        private void IsLandscape_ValueChanged(bool newValue)
        {
            // Only a portrait ratio is inverted, e.g. 0.75 becomes 1/0.75 ≈ 1.333; a ratio of 0 is
            // left alone.
            if (newValue && selectionRectangle.AspectRatio != 0 && selectionRectangle.AspectRatio < 1)
            {
                 selectionRectangle.AspectRatio = 1 / selectionRectangle.AspectRatio; 
            }
        }

        private void IsIsPortrait_ValueChanged(bool newValue)
        {
            // Mirror of the landscape case: 1.5 becomes 1/1.5 ≈ 0.667.
            if (newValue && selectionRectangle.AspectRatio != 0 && selectionRectangle.AspectRatio > 1)
            {
                selectionRectangle.AspectRatio = 1 / selectionRectangle.AspectRatio;
            }
        }

        private void normalizedSelection_ValueChanged(object sender, PropertyChangedEventArgs<Rect> e)
        {
            // A ratio of exactly 1 counts as landscape. Because the values set here already agree
            // with the ratio, the change callbacks find nothing to invert, so no feedback loop
            // occurs.
            IsPortrait = selectionRectangle.AspectRatio < 1;
            IsLandscape = !IsPortrait;
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(ImageModificationControl != null)
            {
                // The scene option depends only on the mode, not on which combo item raised the
                // event.
                CropProportionMode cropMode = ImageModificationControl.CropProportionMode;

                switch(cropMode)
                {
                    case CropProportionMode.Free:
                    case CropProportionMode.SquareDiscCover:
                        IsAllowedScene = false;
                        break;

                    default:
                        // Enabled only when a rectangle exists and its ratio is non-zero.
                        IsAllowedScene = selectionRectangle != null && (selectionRectangle.AspectRatio != 0);
                        break;
                }
            }
        }
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            // The crop is built from the live normalized selection.
            CropOperation cropOperation = new CropOperation(selectionRectangle.NormalizedSelection);
            // The returned string becomes the file path of the recorded edit below.
            string apply = MainWindow.Apply(cropOperation, ImageEditType.Crop);
            ImageModificationControl.IsCropSelectionActive = false;
            ImageModificationControl.IsImageEdited = true;
            if (MainWindow.IsAutoSwithView)
            {
                this.MainWindow.SwitchToComparedView();
            }
            // Records the crop for edit history, keeping its left and top offsets from the static
            // SelectionRectangle.
            ImageEditHelper.AddEditOperation(new EditOperation() { ActionName = Strings.IDS_CROP, filePath= apply, sourcePath= MainWindow.SourceImageName, editType = ImageEditType.Crop, CropLeft=SelectionRectangle.NormalizedSelection.Left, CropTop= SelectionRectangle.NormalizedSelection.Top});
            // Ends the selection subscription after the crop is applied.
            Dispose();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ImageModificationControl.IsCropSelectionActive = false;

            if (MainWindow.IsAutoSwithView)
            {
                this.MainWindow.SwitchToComparedView();
            }

            // Cancelling also ends the subscription, without recording any edit.
            Dispose();
        }

        /// <summary>
        /// Unhooks the handler before disposing the binding and then nulls the field, so repeated
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (normalizedSelection != null)
                {
                    normalizedSelection.ValueChanged -= normalizedSelection_ValueChanged;
                    normalizedSelection.Dispose();
                    normalizedSelection = null;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
 }
