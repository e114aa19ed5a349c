/*
 * Runs a topmost tool window for the camera preview window: it sets the preview's size, shape,
 * frame width and frame colour. The constructor reads its start values from the main window and
 * CommonSettings. Loaded attaches handlers to the settings, the main window and this window's
 * size, and Unloaded detaches them. Width and height typed into the text boxes are checked by the
 * dependency-property validators and the TextChanged handlers. On LostFocus each value is held
 * within the camera's minimum size and the screen or restricted area, and kept to the aspect
 * ratio. The preview is then resized about its centre and the bar is repositioned, while shape and
 * frame changes are saved to CommonSettings and passed to the overlay through
 * ScreenRecorderViewModel.
 */
using CaptureScreenLib;
using DorleRex.Helper;
using DorleRex.Properties;
using DorleRex.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DorleRex.Dialog
{
    /// <summary>
    /// CameraControlBar.xaml 的交互逻辑
    /// </summary>
    public partial class CameraControlBar : Window
    {
        /// <summary>
        /// The preview window being edited: its Left, Top, strokeThickness and previewctr size are
        /// read, and its SetSize, UpdateControlBarPosition, Apply and Cancel are called.
        /// </summary>
        private CameraPreviewWindow cameraPreviewWindow;
        /// <summary>
        /// Width divided by height for the Original shape: height is found as width / ratio and
        /// width as height * ratio, and every other shape uses 1.0 instead.
        /// </summary>
        private double ratio;
        /// <summary>
        /// Backing field for CameraShapeView, left null until the property first builds it.
        /// </summary>
        public ICollectionView cameraShapeView;
        private ScreenRecorderViewModel screenRecorderViewModel;
        /// <summary>
        /// Win32 colour value last applied to the frame; it is compared with the colour model's
        /// _color to tell whether the user picked something new.
        /// </summary>
        private uint frameColorValue;
        private ColorValueViewModel frameColor;
        /// <summary>
        /// Area, in device-independent units, that the preview must stay inside when
        /// IsCameraRestrictedArea is set; the constructor replaces this initial empty rectangle.
        /// </summary>
        private ScreenRect boundRect = new ScreenRect();

        /// <summary>
        /// Application.Current.MainWindow must be a MainWindow: the as-cast gives null otherwise,
        /// and reading mw.IsShowProIcon then throws.
        /// </summary>
        public CameraControlBar(CameraPreviewWindow window, ScreenRect rect, double ratio)
        {
            InitializeComponent();
            this.DataContext = this;
            var mw = Application.Current.MainWindow as MainWindow;
            IsShowProIcon = mw.IsShowProIcon;
            screenRecorderViewModel = mw.ScreenRecorderViewModel;
            cameraPreviewWindow = window;
            boundRect = rect;
            this.ratio = ratio;
            // Builds the hint text from the saved shortcut key; Instance_PropertyChanged rebuilds
            // it if the shortcut is changed later.
            HideCameraMessage = string.Format(DorleRex.Resources.Strings.IDS_HIDE_CAMERA_MESSAGE, CommonSettings.Instance.ShowHideCameraShortcutKey);
            // Makes the saved shape the view's current item, so the shape list opens on it.
            CameraShapeView.MoveCurrentTo(CommonSettings.Instance.CameraShape);
            frameColorValue = CommonSettings.Instance.FrameColorValue;
            // The swatch shows the saved frame colour, converted from a Win32 value to a WPF
            // colour.
            frameColorbtn.Fill = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)frameColorValue));
            Topmost = true;
            // Handlers on long-lived objects are attached in Loaded and removed in Unloaded, so
            // the settings singleton and the main window do not keep calling into a closed bar.
            Loaded += CameraControlBar_Loaded;
            Unloaded += CameraControlBar_Unloaded;
        }
        /// <summary>
        /// Creates the view over the CameraShape enum values once and reuses it;
        /// ComboBox_SelectionChanged reads its CurrentItem as the chosen shape.
        /// </summary>
        public ICollectionView CameraShapeView
        {
            get
            {
                if (cameraShapeView == null)
                {
                    cameraShapeView = CollectionViewExtensions.CreateViewFromEnum(typeof(CameraShape));
                }
                return cameraShapeView;
            }
        }
        /// <summary>
        /// Copies IsShowProIcon again whenever the main window reports that property changed, so
        /// the bar follows licence state changes.
        /// </summary>
        private void Mainwindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainWindow.IsShowProIcon))
            {
                var mw = Application.Current.MainWindow as MainWindow;
                IsShowProIcon = mw.IsShowProIcon;
            }
        }

        /// <summary>
        /// Detaches each handler that CameraControlBar_Loaded attached, in matching pairs.
        /// </summary>
        private void CameraControlBar_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
            this.Deactivated -= CameraControlBar_Deactivated;
            (Application.Current.MainWindow as MainWindow).PropertyChanged -= Mainwindow_PropertyChanged;
            this.SizeChanged -= CameraControlBar_SizeChanged;
        }

        private void CameraControlBar_Loaded(object sender, RoutedEventArgs e)
        {
            // The hint's visibility is read from the settings each time the window loads;
            // CloseButton_Click turns it off.
            IsShowHideCameraMessage = CommonSettings.Instance.IsShowHideCameraMessage;
            CommonSettings.Instance.PropertyChanged += Instance_PropertyChanged;
            Deactivated += CameraControlBar_Deactivated;
            (Application.Current.MainWindow as MainWindow).PropertyChanged += Mainwindow_PropertyChanged;
            this.SizeChanged += CameraControlBar_SizeChanged;
        }

        /// <summary>
        /// Only a change in height asks the preview window to reposition the bar; a change in width
        /// alone leaves the bar where it is.
        /// </summary>
        private void CameraControlBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize.Height != e.NewSize.Height)
            {
                cameraPreviewWindow.UpdateControlBarPosition();
            }
        }

        /// <summary>
        /// Matches the property name as a string literal, so it must keep the exact spelling of the
        /// settings property.
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowHideCameraShortcutKey")
            {
                HideCameraMessage = string.Format(DorleRex.Resources.Strings.IDS_HIDE_CAMERA_MESSAGE, CommonSettings.Instance.ShowHideCameraShortcutKey);
            }
        }

        /// <summary>
        /// When the bar is deactivated while a text box has focus, focus moves to spButton so the
        /// text box loses focus and its pending edit goes through the LostFocus handling.
        /// </summary>
        private void CameraControlBar_Deactivated(object sender, EventArgs e)
        {
            if (Keyboard.FocusedElement is TextBox)
            {
                spButton.Focus();
            }
        }

        /// <summary>
        /// Bound from the window's markup through DataContext = this; the constructor and
        /// Mainwindow_PropertyChanged keep it in step with the main window.
        /// </summary>
        public static readonly DependencyProperty IsShowProIconProperty =
            DependencyProperty.Register("IsShowProIcon", typeof(Boolean), typeof(CameraControlBar));

        public bool IsShowProIcon
        {
            get { return (bool)GetValue(IsShowProIconProperty); }
            set { SetValue(IsShowProIconProperty, value); }
        }

        public static readonly DependencyProperty IsShowHideCameraMessageProperty =
            DependencyProperty.Register("IsShowHideCameraMessage", typeof(Boolean), typeof(CameraControlBar));

        public bool IsShowHideCameraMessage
        {
            get { return (bool)GetValue(IsShowHideCameraMessageProperty); }
            set { SetValue(IsShowHideCameraMessageProperty, value); }
        }

        public static readonly DependencyProperty HideCameraMessageProperty =
            DependencyProperty.Register("HideCameraMessage", typeof(String), typeof(CameraControlBar));

        /// <summary>
        /// HideCameraMessage
        /// </summary>
        public String HideCameraMessage
        {
            get { return (String)GetValue(HideCameraMessageProperty); }
            set { SetValue(HideCameraMessageProperty, value); }
        }

        /// <summary>
        /// Width in physical pixels, held as text, with a default of "20". ValidateWidthValue
        /// rejects any value outside 1–9999, so that value is never stored and the binding reports
        /// an UpdateSourceError instead.
        /// </summary>
        public static readonly DependencyProperty SelectionWidthProperty =
            DependencyProperty.Register("SelectionWidth", typeof(String), typeof(CameraControlBar), new PropertyMetadata("20"),
                new ValidateValueCallback(ValidateWidthValue));

        public String SelectionWidth
        {
            set { SetValue(SelectionWidthProperty, value); }
            get { return (String)GetValue(SelectionWidthProperty); }
        }

        /// <summary>
        /// Height in physical pixels, held as text, with a default of "20"; it follows the same
        /// 1–9999 rule through ValidateHeightValue.
        /// </summary>
        public static readonly DependencyProperty SelectionHeightProperty =
            DependencyProperty.Register("SelectionHeight", typeof(String), typeof(CameraControlBar), new PropertyMetadata("20"),
                new ValidateValueCallback(ValidateHeightValue));

        /// <summary>
        /// SelectionHeight
        /// </summary>
        public String SelectionHeight
        {
            get { return (String)GetValue(SelectionHeightProperty); }
            set { SetValue(SelectionHeightProperty, value); }
        }

        /// <summary>
        /// Frame thickness as text, with a default of "1"; unlike the size properties it accepts 0.
        /// </summary>
        public static readonly DependencyProperty FrameWidthProperty =
            DependencyProperty.Register("FrameWidth", typeof(String), typeof(CameraControlBar), new PropertyMetadata("1"),
                new ValidateValueCallback(ValidateFrameWidthValue));

        public String FrameWidth
        {
            get { return (String)GetValue(FrameWidthProperty); }
            set { SetValue(FrameWidthProperty, value); }
        }

        /// <summary>
        /// The setter stores the model and takes its colour. If the stored model still carries
        /// frameColorValue, the getter reloads the saved colour into it and returns it. If the
        /// colour has moved, the getter unhooks and disposes that model and builds a new one from
        /// the saved colour. Every new model is wired to _textColor_PropertyChanged.
        /// </summary>
        public ColorValueViewModel FrameColor
        {
            set
            {
                frameColor = value;
                frameColorValue = frameColor._color;
            }
            get
            {
                if (frameColor != null)
                {
                    if (frameColorValue != frameColor._color)
                    {
                        frameColor.PropertyChanged -= _textColor_PropertyChanged;
                        frameColor.Dispose();
                    }
                    else
                    {
                        frameColorValue = CommonSettings.Instance.FrameColorValue;
                        frameColor._color = frameColorValue;
                        return frameColor;
                    }
                }
                frameColorValue = CommonSettings.Instance.FrameColorValue;
                frameColor = new ColorValueViewModel(frameColorValue, "", false, false, false);
                frameColor.PropertyChanged += _textColor_PropertyChanged;
                return frameColor;

            }
        }
        /// <summary>
        /// Acts only on SelectedColor changes that differ from the current value, so reporting the
        /// same colour again does not save the settings again. A new colour is saved, shown on the
        /// swatch and sent to the recording overlay.
        /// </summary>
        private void _textColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColorValueViewModel cm = sender as ColorValueViewModel;
            if (cm == null)
            {
                return;
            }
            if (e.PropertyName == nameof(ColorValueViewModel.SelectedColor) && frameColorValue != cm._color)
            {
                frameColorValue = cm._color;
                CommonSettings.Instance.FrameColorValue = frameColorValue;
                CommonSettings.Instance.Save();
                frameColorbtn.Fill = new SolidColorBrush(ColorTranslator.TranslateWin32ColorToMediaColor((int)frameColorValue));
                (Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.SetFrameColorForOverlay(ColorTranslator.TranslateWin32ColorToMediaColor((int)frameColorValue));
            }
        }

        /// <summary>
        /// Accepts integer strings from 0 to 9999: "0" and "9999" pass, while "-1", "10000", "abc"
        /// and null fail; a value that is not a string makes the cast throw.
        /// </summary>
        public static bool ValidateFrameWidthValue(Object value)
        {
            if (Int32.TryParse((string)value, out int width) && width >= 0 && width <= 9999)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the frame check except that 0 is rejected, so the width must be 1–9999.
        /// </summary>
        public static bool ValidateWidthValue(Object value)
        {
            if (Int32.TryParse((string)value, out int width) && width > 0 && width <= 9999)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Height check: integer text from 1 to 9999.
        /// </summary>
        public static bool ValidateHeightValue(Object value)
        {
            if (Int32.TryParse((string)value, out int height) && height > 0 && height <= 9999)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// IsInitialized skips events raised while InitializeComponent builds the controls. If the
        /// validator refused the last edit, UpdateTarget puts the last valid value back into the
        /// box, and selecting all lets the next keystroke replace it.
        /// </summary>
        private void WidthText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            if (!IsInitialized || txtBox == null)
            {
                return;
            }

            BindingExpression expression = txtBox.GetBindingExpression(TextBox.TextProperty);
            if (expression != null && expression.Status == BindingStatus.UpdateSourceError)
            {
                expression.UpdateTarget();
                txtBox.Select(0, txtBox.Text.Length);
                return;
            }
        }

        private void HeightText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            if (!IsInitialized || txtBox == null)
            {
                return;
            }

            // Besides the binding status, any character outside '0'–'9' in the box counts as
            // invalid, so for example "-5" or "1 2" is also reverted.
            bool invalidStr = false;
            string str = txtBox.Text;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c < '0' || c > '9')
                {
                    invalidStr = true;
                }
            }

            BindingExpression expression = txtBox.GetBindingExpression(TextBox.TextProperty);
            if ((expression != null && expression.Status == BindingStatus.UpdateSourceError) || invalidStr)
            {
                expression.UpdateTarget();
                txtBox.Select(0, txtBox.Text.Length);
                return;
            }
        }

        /// <summary>
        /// Selecting everything on focus means typing replaces the old number instead of adding to
        /// it.
        /// </summary>
        private void Text_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null)
            {
                txtBox.Select(0, txtBox.Text.Length);
            }
        }

        /// <summary>
        /// Takes the typed width in pixels as the main side. It holds that width between the camera
        /// minimum and the screen width, or the restricted area's width converted to pixels. It
        /// then checks the derived height width / ratio against the same limits. Example: ratio
        /// 1.778 and a restricted area of 1000×500 pixels with 1000 entered: the width stays 1000,
        /// but 1000 / 1.778 ≈ 562 is more than 500, so the width becomes round(500 × 1.778) = 889.
        /// </summary>
        private void widthText_LostFocus(Object sender, RoutedEventArgs e)
        {
            double previewWidth = cameraPreviewWindow.previewctr.ActualWidth;
            double previewHeight = cameraPreviewWindow.previewctr.ActualHeight;
            // Positions refer to the inner preview, which sits one stroke thickness inside the
            // window edge; SetSize adds the border back.
            double windowLeft = cameraPreviewWindow.Left + cameraPreviewWindow.strokeThickness;
            double windowTop = cameraPreviewWindow.Top + cameraPreviewWindow.strokeThickness;
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            // Every shape except Original is square, so it uses a ratio of 1.
            double ratio = CommonSettings.Instance.CameraShape == CameraShape.Original ? this.ratio : 1.0;
            int cameraSmallestWidth = (int)screenRecorderViewModel.CameraSmallestSize.Width;
            int cameraSmallestHeight = (int)screenRecorderViewModel.CameraSmallestSize.Height;
            if (CommonSettings.Instance.CameraShape != CameraShape.Original)
            {
                // For square shapes both minimums become the smaller of the two camera minimums,
                // so for example 160×90 becomes 90×90.
                cameraSmallestWidth = cameraSmallestHeight = Math.Min(cameraSmallestWidth, cameraSmallestHeight);
            }
            // If the text is not a positive integer, the block is skipped and the preview is set
            // back to its current size and position.
            if (int.TryParse(SelectionWidth, out var width) && width > 0)
            {
                double scrnWidth = screen.Bounds.Width;
                double scrnHeight = screen.Bounds.Height;
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    scrnWidth = NativeMethods.ConvertDIUToPixel(boundRect.Width, screen);
                    scrnHeight = NativeMethods.ConvertDIUToPixel(boundRect.Height, screen);
                }
                if (width < cameraSmallestWidth)
                {
                    width = cameraSmallestWidth;
                }
                else if (width > scrnWidth)
                {
                    width = (int)scrnWidth;
                }
                if (width / ratio < cameraSmallestHeight)
                {
                    width = (int)Math.Round(cameraSmallestHeight * ratio);
                }
                else if (width / ratio > scrnHeight)
                {
                    width = (int)Math.Round(scrnHeight * ratio);
                }
                // Writes the clamped value back so the box shows what was actually applied.
                SelectionWidth = width.ToString();
                double selectionWidth = NativeMethods.ConvertPixelToDIU(width, screen);
                // Shifts the left edge by half the growth so the centre stays put: for example,
                // going from 200 to 300 DIU wide moves the left edge 50 DIU to the left.
                windowLeft -= ((selectionWidth - previewWidth) / 2);
                // In restricted mode the left edge is clamped first and the right edge second, so
                // when the preview is wider than the area the right-edge clamp decides.
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    if (windowLeft < boundRect.Left)
                    {
                        windowLeft = boundRect.Left;
                    }
                    if (windowLeft + selectionWidth > boundRect.Right)
                    {
                        windowLeft = boundRect.Right - selectionWidth;
                    }
                }
                previewWidth = selectionWidth;
                // The height comes from the DIU width and the ratio, so the aspect ratio holds
                // after the pixel-to-DIU conversion.
                double selectionHeight = selectionWidth / ratio;
                windowTop -= ((selectionHeight - previewHeight) / 2);
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    if (windowTop < boundRect.Top)
                    {
                        windowTop = boundRect.Top;
                    }
                    if (windowTop + selectionHeight > boundRect.Bottom)
                    {
                        windowTop = boundRect.Bottom - selectionHeight;
                    }
                }
                previewHeight = selectionHeight;
            }
            // SetSize takes the outer window bounds, so the stroke is subtracted from the position
            // and added twice to each side.
            cameraPreviewWindow.SetSize(windowLeft - cameraPreviewWindow.strokeThickness, windowTop - cameraPreviewWindow.strokeThickness, previewWidth + 2 * cameraPreviewWindow.strokeThickness, previewHeight + 2 * cameraPreviewWindow.strokeThickness);
            cameraPreviewWindow.UpdateControlBarPosition();
        }
        /// <summary>
        /// Mirrors widthText_LostFocus with height as the main side and width found as height *
        /// ratio. Example: minimums 160×90 and ratio 1.778 with 50 entered gives a height of 90,
        /// and 90 × 1.778 ≈ 160 meets the width minimum. With a 1000×500 pixel area, 600 entered
        /// becomes 500, and the width 889 fits.
        /// </summary>
        private void heightText_LostFocus(Object sender, RoutedEventArgs e)
        {
            double previewWidth = cameraPreviewWindow.previewctr.ActualWidth;
            double previewHeight = cameraPreviewWindow.previewctr.ActualHeight;
            double windowLeft = cameraPreviewWindow.Left + cameraPreviewWindow.strokeThickness;
            double windowTop = cameraPreviewWindow.Top + cameraPreviewWindow.strokeThickness;
            int cameraSmallestWidth = (int)screenRecorderViewModel.CameraSmallestSize.Width;
            int cameraSmallestHeight = (int)screenRecorderViewModel.CameraSmallestSize.Height;
            if (CommonSettings.Instance.CameraShape != CameraShape.Original)
            {
                cameraSmallestWidth = cameraSmallestHeight = Math.Min(cameraSmallestWidth, cameraSmallestHeight);
            }
            double ratio = CommonSettings.Instance.CameraShape == CameraShape.Original ? this.ratio : 1.0;
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            if (int.TryParse(SelectionHeight, out var height) && height > 0)
            {
                double scrnWidth = screen.Bounds.Width;
                double scrnHeight = screen.Bounds.Height;
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    scrnWidth = NativeMethods.ConvertDIUToPixel(boundRect.Width, screen);
                    scrnHeight = NativeMethods.ConvertDIUToPixel(boundRect.Height, screen);
                }
                if (height < cameraSmallestHeight)
                {
                    height = cameraSmallestHeight;
                }
                else if (height > scrnHeight)
                {
                    height = (int)scrnHeight;
                }
                // When the derived width is too small or too large, the height is recomputed from
                // that width limit, rounded to the nearest pixel.
                if (height * ratio < cameraSmallestWidth)
                {
                    height = (int)Math.Round(cameraSmallestWidth / ratio);
                }
                else if (height * ratio > scrnWidth)
                {
                    height = (int)Math.Round(scrnWidth / ratio);
                }
                SelectionHeight = height.ToString();
                double selectionHeight = NativeMethods.ConvertPixelToDIU(height, screen);
                // Keeps the vertical centre fixed while the height changes, then clamps it to the
                // restricted area, bottom edge last.
                windowTop -= ((selectionHeight - previewHeight) / 2);
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    if (windowTop < boundRect.Top)
                    {
                        windowTop = boundRect.Top;
                    }
                    if (windowTop + selectionHeight > boundRect.Bottom)
                    {
                        windowTop = boundRect.Bottom - selectionHeight;
                    }
                }
                previewHeight = selectionHeight;
                double selectionWidth = selectionHeight * ratio;
                windowLeft -= ((selectionWidth - previewWidth) / 2);
                if (CommonSettings.Instance.IsCameraRestrictedArea)
                {
                    if (windowLeft < boundRect.Left)
                    {
                        windowLeft = boundRect.Left;
                    }
                    if (windowLeft + selectionWidth > boundRect.Right)
                    {
                        windowLeft = boundRect.Right - selectionWidth;
                    }
                }
                previewWidth = selectionWidth;
            }
            cameraPreviewWindow.SetSize(windowLeft - cameraPreviewWindow.strokeThickness, windowTop - cameraPreviewWindow.strokeThickness, previewWidth + 2 * cameraPreviewWindow.strokeThickness, previewHeight + 2 * cameraPreviewWindow.strokeThickness);
            cameraPreviewWindow.UpdateControlBarPosition();
        }

        /// <summary>
        /// Enter moves focus away from the text box, which commits the value through its LostFocus
        /// handling; marking the key handled stops it from going any further.
        /// </summary>
        private void Text_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                spButton.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clicking the blank panel area also takes focus from the text boxes, which commits their
        /// values the same way.
        /// </summary>
        private void SpButton_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            spButton.Focus();
        }

        /// <summary>
        /// Blocks typed text made of anything other than digits; text that gets in by other means
        /// is reverted by the TextChanged handlers.
        /// </summary>
        private void Text_PreviewTextInput(Object sender, TextCompositionEventArgs e)
        {
            string str = e.Text;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c >= '0' && c <= '9')
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The bar only relays the command; applying and cancelling are done by the preview window.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            cameraPreviewWindow.Apply();
        }

        private void cancelbtn_Click(object sender, RoutedEventArgs e)
        {
            cameraPreviewWindow.Cancel();
        }
        /// <summary>
        /// Saves the new shape and has the overlay redraw with it. The next resize then uses a
        /// ratio of 1 and square minimums unless the shape is Original.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CommonSettings.Instance.CameraShape = (CameraShape)CameraShapeView.CurrentItem;
            CommonSettings.Instance.Save();
            (Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.SetShapeEffectForOverlay();
        }

        /// <summary>
        /// Holds the frame thickness to at most half the shorter side, using integer halves.
        /// Example: 101×60 gives min(50, 30) = 30, so 45 entered becomes 30. A size box that does
        /// not parse counts as 0, which clamps the frame to 0.
        /// </summary>
        private void FrameText_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            int frameWidth;
            if (Int32.TryParse(FrameWidth, out frameWidth) && frameWidth >= 0)
            {
                int.TryParse(SelectionWidth, out var width);
                int.TryParse(SelectionHeight, out var height);
                double halfShortEdge = Math.Min(width / 2, height / 2);
                if (frameWidth > halfShortEdge)
                {
                    frameWidth = (int)halfShortEdge;
                    FrameWidth = frameWidth.ToString();
                }
                // Saved and sent to the overlay even when it did not change, so the settings and
                // the overlay always match the box after focus leaves.
                CommonSettings.Instance.FrameWidth = frameWidth;
                CommonSettings.Instance.Save();
                (Application.Current.MainWindow as MainWindow).ScreenRecorderViewModel.SetFrameWidthForOverlay(frameWidth);
            }
        }

        /// <summary>
        /// Same revert-and-select rule as WidthText_TextChanged for the frame-thickness box.
        /// </summary>
        private void FrameText_TextChanged(Object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            if (!IsInitialized || txtBox == null)
            {
                return;
            }

            BindingExpression expression = txtBox.GetBindingExpression(TextBox.TextProperty);
            if (expression != null && expression.Status == BindingStatus.UpdateSourceError)
            {
                expression.UpdateTarget();
                txtBox.Select(0, txtBox.Text.Length);
                return;
            }
        }

        /// <summary>
        /// Builds a new command on each read and can always run. It opens a modal colour picker
        /// owned by the preview window and bound to FrameColor, and picked colours arrive through
        /// _textColor_PropertyChanged.
        /// </summary>
        public ICommand FrameColorCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (paramter) => { return true; },
                    ExecuteCallback = delegate (object a)
                    {
                        var window = new ColorPickerDialog()
                        {
                            Owner = cameraPreviewWindow,
                            DataContext = this.FrameColor
                        };
                        window.ShowDialog();
                    }
                };
            }
        }

        /// <summary>
        /// Hides the hint and saves that choice, so it stays hidden when the bar loads again.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            IsShowHideCameraMessage = false;
            CommonSettings.Instance.IsShowHideCameraMessage = false;
            CommonSettings.Instance.Save();
        }

        /// <summary>
        /// Unless App.IsVLProduct is set or the camera-shape licence check passes, the mouse press
        /// is marked handled so the shape list does not open.
        /// </summary>
        private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!App.IsVLProduct && !LicenseHelper.CheckLicense("NSR_Camera_Shape", true, false))
            {
                e.Handled = true;
                return;
            }
        }
    }
}
