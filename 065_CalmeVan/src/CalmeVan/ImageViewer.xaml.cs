/*
 * Shows one image on a canvas and lets the user pan it by dragging with the left button, zoom it
 * with the mouse wheel and fit it to the frame with a double-click. It also keeps that layout when
 * the canvas is resized. Several instances are told apart by Name ("ImageBefore", "ImageLater",
 * "ImageLaterSource") and work together through the main window. ImageLater forwards its mouse
 * input to ImageLaterSource, and while a resized preview is shown it copies that viewer's size and
 * offsets. ImageLaterSource pushes its layout back to ImageLater through SyncZoom. The shared
 * state is the fixedMode field (0 fits the frame, -1 is free wheel zoom, positive values are a
 * percent set by Zoom), the offset and size dependency properties, and the pixel size that
 * LoadImage records and matchFrame needs. ZoomChanged reports each new position and size to
 * listeners. A drag-over preview of clip art and commands that delegate to the main window's
 * attachment view model complete the control.
 */
using Microsoft.Win32;
using Mono.Options;
using EllemexAGE.GraphicsEngine.Common;
using CalmeVan.Util;
using CalmeVan.UtilHelpers;
using EllemexUtil;
using EllemexUtilHelpers;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace CalmeVan
{
    public partial class ImageViewer : UserControl
    {
        /// <summary>
        /// Displayed width of the image element, copied from img.Width after every fit, zoom, pan
        /// sync or resize so bindings can follow it; defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty CurrentWidthProperty =
            DependencyProperty.Register("CurrentWidth", typeof(Double), typeof(ImageViewer), new PropertyMetadata(0.0));

        /// <summary>
        /// Displayed height of the image element, kept in step with img.Height in the same places
        /// as CurrentWidth.
        /// </summary>
        public static readonly DependencyProperty CurrentHeightProperty =
            DependencyProperty.Register("CurrentHeight", typeof(Double), typeof(ImageViewer), new PropertyMetadata(0.0));

        /// <summary>
        /// Mirrors Canvas.Left of the image; each method that moves the image writes both, so code
        /// reading this value sees the last applied position.
        /// </summary>
        public static readonly DependencyProperty LeftImageOffsetProperty =
            DependencyProperty.Register("LeftImageOffset", typeof(Double), typeof(ImageViewer), new PropertyMetadata(0.0));

        /// <summary>
        /// Mirrors Canvas.Top of the image, updated alongside LeftImageOffset.
        /// </summary>
        public static readonly DependencyProperty TopImageOffsetProperty =
            DependencyProperty.Register("TopImageOffset", typeof(Double), typeof(ImageViewer), new PropertyMetadata(0.0));

        /// <summary>
        /// Registered without metadata, so it starts false; ImageViewer_Loaded and
        /// ImageModification_PropertyChanged copy it from the main window's ImageModification.
        /// </summary>
        public static readonly DependencyProperty IsCropSelectionActiveProperty =
            DependencyProperty.Register("IsCropSelectionActive", typeof(Boolean), typeof(ImageViewer));

        public static readonly DependencyProperty CropSelectionControlVisibleProperty =
            DependencyProperty.Register("CropSelectionControlVisible", typeof(Boolean), typeof(ImageViewer));

        /// <summary>
        /// Copied from ImageModification in the same way as IsCropSelectionActive.
        /// </summary>
        public static readonly DependencyProperty IsRedeyeSelectionActiveProperty =
            DependencyProperty.Register("IsRedeyeSelectionActive", typeof(Boolean), typeof(ImageViewer));

        /// <summary>
        /// Drag-and-drop handler for the drop zone; the constructor assigns a new DropZoneDragDrop
        /// instance.
        /// </summary>
        public static readonly DependencyProperty DropZoneDragDropProperty =
             DependencyProperty.Register("DropZoneDragDrop", typeof(IDragDropHandler), typeof(ImageViewer));

        /// <summary>
        /// Margin used by DrawAdornRect: once the pointer passes CurrentWidth or CurrentHeight
        /// minus this value, the clip art preview is not drawn.
        /// </summary>
        private const double DROP_BOUNDARY = 5;

        private bool _isMoving;
        private Point _startPoint;
        private Log _log = new Log("ImageViewer", true);

        /// <summary>
        /// One-shot flag read by Canvas_SizeChanged: when set, that handler raises ZoomChanged with
        /// isToogleMode true, and it clears the flag at the end of every size change.
        /// </summary>
        public bool ToogleMode { get; set; }

        /// <summary>
        /// Raised with the zoom mode, image left and top, size, whether the change was a pan, and
        /// the toggle flag; ImageLaterSource never raises it itself, only through ImageLater in
        /// Canvas_SizeChanged.
        /// </summary>
        public event ZoomEventHandle ZoomChanged;

        public double CurrentWidth
        {
            get { return (Double)GetValue(ImageViewer.CurrentWidthProperty); }
            set { SetValue(ImageViewer.CurrentWidthProperty, value); }
        }

        public double CurrentHeight
        {
            get { return (Double)GetValue(ImageViewer.CurrentHeightProperty); }
            set { SetValue(ImageViewer.CurrentHeightProperty, value); }
        }

        public double LeftImageOffset
        {
            get { return (Double)GetValue(ImageViewer.LeftImageOffsetProperty); }
            set { SetValue(ImageViewer.LeftImageOffsetProperty, value); }
        }

        public double TopImageOffset
        {
            get { return (Double)GetValue(ImageViewer.TopImageOffsetProperty); }
            set { SetValue(ImageViewer.TopImageOffsetProperty, value); }
        }

        public bool IsCropSelectionActive
        {
            get { return (Boolean)GetValue(ImageViewer.IsCropSelectionActiveProperty); }
            set { SetValue(ImageViewer.IsCropSelectionActiveProperty, value ); }
        }

        public bool CropSelectionControlVisible
        {
            get { return (Boolean)GetValue(ImageViewer.CropSelectionControlVisibleProperty); }
            set { SetValue(ImageViewer.CropSelectionControlVisibleProperty, value ); }
        }

        public bool IsRedeyeSelectionActive
        {
            get { return (Boolean)GetValue(ImageViewer.IsRedeyeSelectionActiveProperty); }
            set { SetValue(ImageViewer.IsRedeyeSelectionActiveProperty, value ); }
        }

        public IDragDropHandler DropZoneDragDrop
        {
            get { return (IDragDropHandler)GetValue(ImageViewer.DropZoneDragDropProperty); }
            set { SetValue(ImageViewer.DropZoneDragDropProperty, value); }
        }

        /// <summary>
        /// Layout mode that decides what a canvas resize does: 0 refits with matchFrame, a negative
        /// value scales the image by the width ratio, and a positive value keeps the size and
        /// recenters the shift.
        /// </summary>
        private int fixedMode  = 0;
        public int FixedMode
        {
            get { return fixedMode; }
            set { fixedMode = value; }
        }

        /// <summary>
        /// Pixel width of the loaded image, set only by the LoadImage overloads; matchFrame and
        /// Zoom compute from it.
        /// </summary>
        private int pixWidth;
        public int PixWidth
        {
            get { return pixWidth; }
        }

        private int pixHeight;
        public int PixHeight
        {
            get { return pixHeight; }
        }

        /// <summary>
        /// Pointer position in canvas coordinates at the last drag step; public so ImageLater can
        /// copy it from ImageLaterSource while a resized preview is shown.
        /// </summary>
        public Point moveStart;
        /// <summary>
        /// True between a single left click and the button release or mouse leave; Canvas_MouseMove
        /// pans only while it is set (except in ImageLaterSource).
        /// </summary>
        private bool isMove = false;

        // Whether the last mouse wheel step changed the zoom
        public bool IsZoomed { get; set; }

        // Whether the clip art drag preview is currently drawn
        public bool IsDrawAdorn { get; set; }
        
        /// <summary>
        /// Wires the canvas mouse and size events to the handlers below and uses the control itself
        /// as the binding source for its XAML.
        /// </summary>
        public ImageViewer()
        {
            InitializeComponent();
            this.DataContext = this;
            // Attach listeners for the mouse events.
            canvas.MouseLeftButtonDown += new MouseButtonEventHandler(Canvas_MouseLeftButtonDown);
            canvas.MouseRightButtonDown += new MouseButtonEventHandler(Canvas_MouseRightButtonDown);
            canvas.MouseMove += new MouseEventHandler(Canvas_MouseMove);
            canvas.MouseLeftButtonUp += new MouseButtonEventHandler(Canvas_MouseLeftButtonUp);
            canvas.MouseWheel += new MouseWheelEventHandler(Canvas_MouseWheel);
            canvas.MouseLeave += new MouseEventHandler(Canvas_MouseLeave);
            canvas.SizeChanged += new SizeChangedEventHandler(Canvas_SizeChanged);

            this.Loaded += ImageViewer_Loaded;
            this.Unloaded += ImageViewer_Unloaded;

            // Gives every viewer its own drop zone handler before any bindings read
            // DropZoneDragDrop.
            this.DropZoneDragDrop = new DropZoneDragDrop();
        }

        /// <summary>
        /// Loaded handler: "ImageBefore" gets a collapsed crop canvas; the other viewers take crop
        /// and redeye state from the main window, subscribe to its changes and route the crop
        /// overlay's mouse events to the canvas handlers.
        /// </summary>
        void ImageViewer_Loaded(object sender, RoutedEventArgs e)
        {
            this.cropCanvas.Visibility = (this.Name == "ImageBefore") ? Visibility.Collapsed : Visibility.Visible;

            if (cropCanvas.Visibility == Visibility.Visible)
            {
                // Uses the main window's ImageModification as the source of the crop and redeye
                // flags, so the main window must exist and be a MainWindow by the time the control
                // loads.
                var pImageModification = (Application.Current.MainWindow as MainWindow).ImageModification;

                this.IsCropSelectionActive = pImageModification.IsCropSelectionActive;
                this.IsRedeyeSelectionActive = pImageModification.IsRedeyeSelectionActive;

                (Application.Current.MainWindow as MainWindow).ImageModification.PropertyChanged += ImageModification_PropertyChanged;

                cropSelectionControl.BindingCrop();

		        // The crop selection overlay sits above the canvas, so its mouse events are sent
		        // to the same handlers; this keeps panning and zooming working while the pointer
		        // is over the selection.
		        cropSelectionControl.selection.MouseLeftButtonDown += new MouseButtonEventHandler(Canvas_MouseLeftButtonDown);
		        cropSelectionControl.selection.MouseRightButtonDown += new MouseButtonEventHandler(Canvas_MouseRightButtonDown);
		        cropSelectionControl.MouseMove += new MouseEventHandler(Canvas_MouseMove);    
		        cropSelectionControl.MouseLeftButtonUp += new MouseButtonEventHandler(Canvas_MouseLeftButtonUp);
		        cropSelectionControl.MouseWheel += new MouseWheelEventHandler(Canvas_MouseWheel);
		        cropSelectionControl.MouseLeave += new MouseEventHandler(Canvas_MouseLeave);

                // Tells ImageModification the area it draws into, using the canvas's laid-out size
                // at load time.
                pImageModification.SetDisplayRect(new Rect(0, 0, this.canvas.ActualWidth, this.canvas.ActualHeight));
            }

            if (this.Name == "ImageLater")
            {
                // Only ImageLater gets a clip art preview control; Canvas_MouseRightButtonDown
                // casts this Content to that type, which only holds for this viewer.
                this.clipArtPreviewControl.Content = new UIControl.ClipArtPreviewControl();
            }
           
            // The image's context menu is hidden exactly when the crop canvas is collapsed, so
            // "ImageBefore" shows no menu.
            this.img.ContextMenu.Visibility = this.cropCanvas.Visibility;
        }

        /// <summary>
        /// Detaches the crop overlay handlers added in ImageViewer_Loaded; removing a new delegate
        /// for the same method and target removes the earlier subscription.
        /// </summary>
        void ImageViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            cropSelectionControl.selection.MouseLeftButtonDown -= new MouseButtonEventHandler(Canvas_MouseLeftButtonDown);
            cropSelectionControl.selection.MouseRightButtonDown -= new MouseButtonEventHandler(Canvas_MouseRightButtonDown);
            cropSelectionControl.MouseMove -= new MouseEventHandler(Canvas_MouseMove);
            cropSelectionControl.MouseLeftButtonUp -= new MouseButtonEventHandler(Canvas_MouseLeftButtonUp);
            cropSelectionControl.MouseWheel -= new MouseWheelEventHandler(Canvas_MouseWheel);
            cropSelectionControl.MouseLeave -= new MouseEventHandler(Canvas_MouseLeave);
        }

        /// <summary>
        /// Copies the crop and redeye flags from ImageModification when they change;
        /// ImageLaterSource ignores these notifications.
        /// </summary>
        private void ImageModification_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(this.Name == "ImageLaterSource")
            {
                 return;
            }

            // Dependency properties must be set on the thread that owns the control, so the update
            // runs synchronously through the application dispatcher.
            Application.Current.Dispatcher.Invoke(new Action(()=> 
            {
                var pImageModification = (Application.Current.MainWindow as MainWindow).ImageModification;

                if (e.PropertyName == "IsCropSelectionActive")
                {
                    this.IsCropSelectionActive = pImageModification.IsCropSelectionActive;
                }
                else if (e.PropertyName == "IsRedeyeSelectionActive")
                {
                     this.IsRedeyeSelectionActive = pImageModification.IsRedeyeSelectionActive;

                }
            }));
        }

        /// <summary>
        /// Keeps the image laid out when the canvas is resized; the branch is picked by fixedMode
        /// (0 fit, negative scale, positive recenter), and ImageLaterSource then pushes the result
        /// to ImageLater.
        /// </summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            bool isMarkSyncZoom = false;

            if (fixedMode == 0)
            {
                // Fit screen
                matchFrame();
            }
            else if (fixedMode < 0)
            {
                // Record image zoom location
                Size prevSize = e.PreviousSize;
                Size currSize = e.NewSize;

                // Image resize
                if (prevSize.Width > 0 && prevSize.Height > 0 && currSize.Width > 0 && currSize.Height > 0) {
                    // Example: canvas goes from 800x600 to 1000x600, so widthRatio is 1.25 and
                    // heightRatio is 1.0; the image is scaled by 1.25 in both directions.
                    double widthRatio = currSize.Width / prevSize.Width;
                    double heightRatio = currSize.Height / prevSize.Height;
                    double minRatio = widthRatio;

                    img.Width = img.Width * minRatio;
                    img.Height = img.Height * minRatio;
                    CurrentWidth = img.Width;          
                    CurrentHeight = img.Height;

                    // img left location
                    double left = Canvas.GetLeft(img);
                    left *= minRatio;
                    Canvas.SetLeft(img, left);
        
                    // img top behavior
                    double top = Canvas.GetTop(img);
                    // Scales top by the same ratio, then moves it by half the previous height
                    // times the difference of ratios; in the example 600 * (1.25 - 1.0) / 2 = 75
                    // pixels upward.
                    top = top * minRatio - (prevSize.Height * (minRatio - heightRatio))/2;

                    // Ensure the top location 
                    double max = img.Height - canvas.ActualHeight;
                    if (max < 0)
                        top = -max/2;
                    else if (top > 0)
                        top = 0;
                    else
                    {
                        if (top < -max)
                            top = -max;
                    }
                    
                    Canvas.SetTop(img, top);

                    // A pending toggle is reported through ZoomChanged and remembered, so
                    // ImageLaterSource can raise the same event on ImageLater further down.
                    if (ToogleMode && ZoomChanged != null)
                    {
                        ZoomChanged(fixedMode, Canvas.GetLeft(img), Canvas.GetTop(img), CurrentWidth, CurrentHeight, false, this.ToogleMode);

                        isMarkSyncZoom = true;
                    }
                    else if (ToogleMode && this.Name == "ImageLaterSource")
                    {
                        isMarkSyncZoom = true;
                    }

                    // The offsets store the clamped top but the scaled left, which is the value
                    // written to Canvas.Left above.
                    LeftImageOffset = left;
                    TopImageOffset = top;
                }
            }
            else
            {
                // Record image zoom location
                Size prevSize = e.PreviousSize;
                Size currSize = e.NewSize;
                
                // img top behavior  
                if (prevSize.Width > 0 && prevSize.Height > 0 && currSize.Width > 0 && currSize.Height > 0) {
                    // Fixed-zoom branch: the size stays and the image moves by half the canvas
                    // growth, e.g. a canvas 200 wider moves the image 100 right, so its position
                    // relative to the centre holds.
                    double deltaX = (currSize.Width - prevSize.Width) / 2;
                    double deltaY = (currSize.Height - prevSize.Height) / 2;

                    double left = deltaX + Canvas.GetLeft(img);
                    double top = deltaY + Canvas.GetTop(img);

                    // Same clamp as the negative branch, applied to each axis: centre when smaller
                    // than the canvas, otherwise keep the edge between -max and 0.
                    double max = img.Width - canvas.ActualWidth;
                    if (max < 0)
                        left = -max / 2;
                    else if (left > 0)
                        left = 0;
                    else
                    {
                        if (left < -max)
                            left = -max;
                    }

                    max = img.Height - canvas.ActualHeight;
                    if (max < 0)
                        top = -max / 2;
                    else if (top > 0)
                        top = 0;
                    else
                    {
                        if (top < -max)
                            top = -max;
                    }

                    Canvas.SetLeft(img, left);
                    Canvas.SetTop(img, top);

                    CurrentWidth = img.Width;
                    CurrentHeight = img.Height;
                    if (ToogleMode && ZoomChanged != null)
                    {
                        ZoomChanged(fixedMode, Canvas.GetLeft(img), Canvas.GetTop(img), CurrentWidth, CurrentHeight, false, this.ToogleMode);

                        isMarkSyncZoom = true;
                    }
                    else if (ToogleMode && this.Name == "ImageLaterSource")
                    {
                        isMarkSyncZoom = true;
                    }

                    LeftImageOffset = left;
                    TopImageOffset = top;
                }
            }

            // ImageLaterSource is the viewer whose layout drives ImageLater: it updates the
            // display rect, refreshes the attachments and copies its mode, offsets and size to
            // ImageLater.
            if (this.Name == "ImageLaterSource")
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                mainWindow.ImageModification.SetDisplayRect(new Rect(0, 0, this.canvas.ActualWidth, this.canvas.ActualHeight));

                mainWindow.AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);
                mainWindow.ImageLater.SyncZoom(FixedMode, LeftImageOffset, TopImageOffset, CurrentWidth, CurrentHeight);

                // back call sync zoom
                if(isMarkSyncZoom)
                {
                    mainWindow.ImageLater.ZoomChanged(fixedMode, Canvas.GetLeft(img), Canvas.GetTop(img), CurrentWidth, CurrentHeight, false, this.ToogleMode);
                }
            }
            
            // Cleared for every viewer on every size change, so a toggle request affects only the
            // next resize.
            ToogleMode = false;
        }

        /// <summary>
        /// Left-button handler: a double-click fits the image to the frame, and a single click
        /// starts a pan.
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignored when the pointer is not over this viewer or no image is loaded, except in
            // ImageLaterSource, which receives calls forwarded from ImageLater while not under the
            // pointer itself.
            if (!this.IsMouseOver || img.Source == null) 
            {
                if(this.Name != "ImageLaterSource") 
                    return;
            }
            
            // ImageLater clears the clip art selection and first passes the click to
            // ImageLaterSource, so both viewers start a pan or refit together.
            if(this.Name == "ImageLater")
            {
                var mainWindow = (Application.Current.MainWindow as MainWindow);
                mainWindow.AttachmentViewModel.UnSelectAllClipArt();
                mainWindow.ImageLaterSource.Canvas_MouseLeftButtonDown(sender, e);
            }

            if (e.ClickCount >= 2)
            {
                // Double-click returns to fit mode and ends any pan; ImageLaterSource does not
                // raise ZoomChanged here because ImageLater raises it for the pair.
                fixedMode = 0;
                isMove = false;
                matchFrame();
                if (ZoomChanged != null && this.Name != "ImageLaterSource")
                {
                    ZoomChanged(fixedMode, Canvas.GetLeft(img), Canvas.GetTop(img), CurrentWidth, CurrentHeight, false, false);
                }
            }
            else if (e.ClickCount == 1)
            {
                // Single click records the start point in canvas coordinates; Canvas_MouseMove
                // measures each delta from it.
                moveStart = e.GetPosition(canvas);
                isMove = true;
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// On right-click, ImageLater clears the clip art selection and hands the click point,
        /// measured in its own adornCanvas, to the preview control as MenuPoint.
        /// </summary>
        private void Canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Name == "ImageLater")
            {
                var mainWindow = (Application.Current.MainWindow as MainWindow);
                mainWindow.AttachmentViewModel.UnSelectAllClipArt();

                ((UIControl.ClipArtPreviewControl)clipArtPreviewControl.Content).MenuPoint = e.GetPosition(mainWindow.ImageLater.adornCanvas);
            }
        }
            
         //Handle mouse events;
        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Name == "ImageLater")
            {
                (Application.Current.MainWindow as MainWindow).ImageLaterSource.Canvas_MouseLeave(sender, e);
            }

            isMove = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Releasing the button ends a pan; ImageLater forwards it so both viewers stop together.
        /// </summary>
        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Name == "ImageLater")
            {
                (Application.Current.MainWindow as MainWindow).ImageLaterSource.Canvas_MouseLeftButtonUp(sender, e);
            }

            isMove = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Pans the image by the pointer movement while a drag is active, keeping every edge from
        /// being pulled into view past the canvas border.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.IsMouseOver || img.Source == null) 
            {
                if (this.Name != "ImageLaterSource")
                    return;
            }

            // ImageLaterSource runs the pan code whenever it is called, because it receives these
            // events only through forwarding from ImageLater.
            if(this.isMove || this.Name == "ImageLaterSource")
            {
                var mainWindow = (Application.Current.MainWindow as MainWindow);
                if (this.Name == "ImageLater")
                {
                    mainWindow.ImageLaterSource.Canvas_MouseMove(sender, e);

                    // While a named preview image is shown and ImageModification reports a resize,
                    // ImageLater does not pan on its own: it regenerates the preview, copies
                    // ImageLaterSource's size, offsets and drag start, notifies listeners and
                    // returns.
                    if (!string.IsNullOrEmpty(mainWindow.PreviewImageName) && mainWindow.ImageModification.IsResized)
                    {
                        mainWindow.ImageModification.UpdatePreviewImage();

                        this.img.Height = mainWindow.ImageLaterSource.img.Height;
                        this.img.Width = mainWindow.ImageLaterSource.img.Width;

                        Canvas.SetLeft(this.img, mainWindow.ImageLaterSource.LeftImageOffset);
                        Canvas.SetTop(this.img, mainWindow.ImageLaterSource.TopImageOffset);

                        this.CurrentHeight = this.img.Height;
                        this.CurrentWidth = this.img.Width;
                        LeftImageOffset = mainWindow.ImageLaterSource.LeftImageOffset;
                        TopImageOffset = mainWindow.ImageLaterSource.TopImageOffset;
                        moveStart = mainWindow.ImageLaterSource.moveStart;

                        if (ZoomChanged != null)
                        {
                            // Reports ImageLaterSource's laid-out control size, not the image
                            // size, as the width and height of this pan.
                            ZoomChanged(
                                self: this.fixedMode, 
                                left: Canvas.GetLeft(this.img), 
                                top: Canvas.GetTop(this.img), 
                                width: mainWindow.ImageLaterSource.ActualWidth, 
                                height: mainWindow.ImageLaterSource.ActualHeight,
                                isMove:true, 
                                isToogleMode: false);
                        }

                        mainWindow.AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);

                        return;
                    }
                }
                Point point = e.GetPosition(canvas);
                // Points to the left of or above the canvas, or beyond its Width and Height, are
                // ignored, and moveStart is left unchanged.
                if (point.X < 0 || point.Y < 0) { return; }
                if (point.X > canvas.Width || point.Y > canvas.Height) { return; }

                // How much has the mouse moved since we started moving the isMove?
                double deltaX = point.X - moveStart.X;
                double deltaY = point.Y - moveStart.Y;

                // Get the current image X and Y offset
                double left = Canvas.GetLeft(img);
                double top = Canvas.GetTop(img);
                double imgRight = left + img.Width;
                double imgBottom = top + img.Height;

                // Calculate the new left of image
                double newLeft;
                // Dragging right moves the image only while its left edge is off-canvas, and stops
                // at 0. Dragging left moves it only while its right edge is past the canvas, and
                // stops when that edge meets it. Example: left -100, width 1000, canvas 800 give
                // imgRight 900 and max 100, so a deltaX of -150 is limited to newLeft -200.
                if (deltaX >= 0)
                {
                    if (left >= 0)
                    {
                        newLeft = left;
                    }
                    else
                    {
                        newLeft = left + deltaX > 0 ? 0 : left + deltaX;
                    }
                }
                else
                {
                    if (imgRight <= canvas.ActualWidth)
                    {
                        newLeft = left;
                    }
                    else
                    {
                        double max = imgRight - canvas.ActualWidth;
                        newLeft = Math.Abs(deltaX) > max ? left - max : left + deltaX;
                    }
                }

                // Calculate the new top of image
                double newTop;
                // The vertical rule matches the horizontal one: down moves only while the top is
                // above 0, up only while the bottom is below the canvas.
                if (deltaY >= 0)
                {
                    if (top >= 0)
                    {
                        newTop = top;
                    }
                    else
                    {
                        newTop = top + deltaY > 0 ? 0 : top + deltaY;
                    }
                }
                else
                {
                    if (imgBottom <= canvas.ActualHeight)
                    {
                        newTop = top;
                    }
                    else
                    {
                        double max = imgBottom - canvas.ActualHeight;
                        newTop = Math.Abs(deltaY) > max ? top - max : top + deltaY;
                    }
                }

                // Set the new attached properties of the image to move it, and update the co-ordinates.
                Canvas.SetLeft(img, newLeft);
                Canvas.SetTop(img, newTop);
                // The start point moves to the current point, so each step applies only the
                // movement since the previous event.
                moveStart = point;

                // If the clamp left the image where it was, no event is raised and the attachments
                // are not refreshed.
                if (LeftImageOffset == newLeft && TopImageOffset == newTop)
                    return;

                // Raise event syn image zoom stste
                if (ZoomChanged != null && this.Name != "ImageLaterSource")
                {
                    ZoomChanged(
                        self: this.fixedMode, 
                        left: Canvas.GetLeft(img), 
                        top: Canvas.GetTop(img), 
                        width: img.ActualWidth, 
                        height: img.ActualHeight,
                        isMove: true, isToogleMode:false);
                }

                LeftImageOffset = newLeft;
                TopImageOffset = newTop;

                // Attachments drawn over ImageLater follow the image's new offsets.
                if (this.Name == "ImageLater")
                {
                    mainWindow.AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);
                }
            }
        }

        /// <summary>
        /// Wheel handler: zooms in by 1.2 or out by 0.8 around the pointer, switches to free-zoom
        /// mode and reports the new layout.
        /// </summary>
        private void Canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // IsZoomed reports whether this wheel step changed anything; ImageLater checks it on
            // ImageLaterSource after forwarding the event.
            if(!this.IsMouseOver || img.Source == null) 
            {
                if(this.Name != "ImageLaterSource") 
                {
                    IsZoomed = false;
                    return;
                }
            }
            
            IsZoomed = true;
            // Switches to free-zoom mode, so a later canvas resize scales the image instead of
            // refitting it.
            fixedMode = -1;

            var mainWindow = (Application.Current.MainWindow as MainWindow);

            if(this.Name == "ImageLater")
            {
                // ImageLater zooms ImageLaterSource first and stops when that viewer hit a limit,
                // so the two never get out of step.
                mainWindow.ImageLaterSource.Canvas_MouseWheel(sender, e);
                if(!mainWindow.ImageLaterSource.IsZoomed)
                {
                    return;
                }

                // With a resized preview shown, ImageLater takes ImageLaterSource's new geometry
                // as it is instead of zooming itself, then notifies and returns.
                if (!string.IsNullOrEmpty(mainWindow.PreviewImageName) && mainWindow.ImageModification.IsResized)
                {
                    mainWindow.ImageModification.UpdatePreviewImage();

                    fixedMode = -1;
                    this.img.Height = mainWindow.ImageLaterSource.img.Height;
                    this.img.Width = mainWindow.ImageLaterSource.img.Width;

                    Canvas.SetLeft(this.img, mainWindow.ImageLaterSource.LeftImageOffset);
                    Canvas.SetTop(this.img, mainWindow.ImageLaterSource.TopImageOffset);

                    this.LeftImageOffset = mainWindow.ImageLaterSource.LeftImageOffset;
                    this.TopImageOffset = mainWindow.ImageLaterSource.TopImageOffset;

                    this.CurrentHeight = this.img.Height;
                    this.CurrentWidth = this.img.Width;    
                    mainWindow.AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);    

                    if (ZoomChanged != null)
                    {
                        ZoomChanged(
                                    self: this.fixedMode, 
                                    left: Canvas.GetLeft(this.img), 
                                    top: Canvas.GetTop(this.img), 
                                    width: this.CurrentWidth, 
                                    height: this.CurrentHeight,
                                    isMove: false, 
                                    isToogleMode: false);
                    }

                    return;
                }
            }

            if (e.Delta > 0)
            {
                // Check the FlipRatio                
                if (img.Width / img.Source.Width > 5)
                {
                    IsZoomed = false;
                    return;
                }
                
                double left = Canvas.GetLeft(img);
                double top = Canvas.GetTop(img);

                // Zoom
                img.Width = img.ActualWidth * 1.2;
                img.Height = img.ActualHeight * 1.2;

                // New Location behavior
                Point mousePoint = e.GetPosition(img);
                // A point x into the image moves to 1.2x after scaling, so shifting left by 0.2x
                // keeps it under the pointer. Example: left 0 and pointer at 100 give newLeft -20,
                // and 120 - 20 = 100.
                double newLeft = left - mousePoint.X * 0.2;
                double newTop = top - mousePoint.Y * 0.2;

                // Ensure the location
                double w = img.Width - canvas.ActualWidth;
                // Zooming in only centres an axis where the image is still smaller than the
                // canvas; larger images keep the pointer-anchored offsets.
                if (w < 0)
                    newLeft = -w / 2;

                double h = img.Height - canvas.ActualHeight;
                if (h < 0)
                    newTop = -h / 2;

                Canvas.SetLeft(img, newLeft);
                Canvas.SetTop(img, newTop);

                LeftImageOffset = newLeft;
                TopImageOffset = newTop;
            }
            else
            {
                // Limit zoom ratio
                if (mainWindow.ImageBefore.img.Width <= canvas.ActualWidth &&
                    mainWindow.ImageBefore.img.Width <= mainWindow.ImageBefore.img.Source.Width &&
                    mainWindow.ImageBefore.img.Height <= canvas.ActualHeight &&
                    mainWindow.ImageBefore.img.Height <= mainWindow.ImageBefore.img.Source.Height)
                {
                    IsZoomed = false;
                    return;
                }

                double left = Canvas.GetLeft(img);
                double top = Canvas.GetTop(img);

                // Zoom
                img.Width = img.ActualWidth * 0.8;
                img.Height = img.ActualHeight * 0.8;

                // New Location behavior
                Point mousePoint = e.GetPosition(img);
                // Inverse of the zoom-in anchor: a point x moves to 0.8x, so left grows by 0.2x.
                // Example: left -50 and pointer 100 give newLeft -30, and -30 + 80 = 50, the same
                // screen spot as before.
                double newLeft = left + mousePoint.X * 0.2;
                double newTop = top + mousePoint.Y * 0.2;

                // Ensure the location
                double max = img.Width - canvas.ActualWidth;
                if (max < 0)
                    newLeft = -max / 2;
                else if (newLeft > 0)
                    newLeft = 0;
                else
                {
                    if (newLeft < -max)
                        newLeft = -max;
                }

                max = img.Height - canvas.ActualHeight;
                if (max < 0)
                    newTop = -max / 2;
                else if (newTop > 0)
                    newTop = 0;
                else
                {
                    if (newTop < -max)
                        newTop = -max;
                }

                Canvas.SetLeft(img, newLeft);
                Canvas.SetTop(img, newTop);

                LeftImageOffset = newLeft;
                TopImageOffset = newTop;
            }

            // New current size
            CurrentHeight = img.Height;
            CurrentWidth = img.Width;

            // Refresh attachment
            if (this.Name == "ImageLater")
            {
                mainWindow.AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);
            }

            // Raise event syn image zoom stste
            if (ZoomChanged != null && this.Name != "ImageLaterSource")
            {
                ZoomChanged(
                    self: this.fixedMode, 
                    left: Canvas.GetLeft(img), 
                    top: Canvas.GetTop(img), 
                    width: CurrentWidth, 
                    height: CurrentHeight,
                    isMove: false, 
                    isToogleMode: false);
            }
        }
        
        /// <summary>
        /// Fits the image to the canvas: a source at least as large as the canvas in either
        /// direction is scaled down with its aspect kept, a smaller one is shown at its own size;
        /// both are centred.
        /// </summary>
        public void matchFrame(CalroRix.ImageEditType imageEditType = CalroRix.ImageEditType.None)
        {
            // With no image size recorded, nothing changes, not even CurrentWidth and
            // CurrentHeight.
            if (pixHeight <= 0 && pixWidth <= 0)
                return;
            {
                // image is too big
                if (pixHeight >= canvas.ActualHeight || pixWidth >= canvas.ActualWidth)
                {
                    double Height = canvas.ActualHeight;
                    double Width = ((double)canvas.ActualHeight / pixHeight) * pixWidth;
                    if (Width > canvas.ActualWidth)
                    {
                        Width = canvas.ActualWidth;
                        Height = ((double)canvas.ActualWidth / pixWidth) * pixHeight;
                    }
                    img.Height = Height;
                    img.Width = Width;

                    double X = (canvas.ActualWidth - Width) / 2;
                    double Y = (canvas.ActualHeight - Height) / 2;
                    Canvas.SetLeft(img, X);
                    Canvas.SetTop(img, Y);
                    LeftImageOffset = X;
                    TopImageOffset = Y;
                }
                // image is small, but window is big
                if (pixHeight < canvas.ActualHeight && pixWidth < canvas.ActualWidth)
                {
                    img.Height = pixHeight;
                    img.Width = pixWidth;

                    double X = (canvas.ActualWidth - pixWidth) / 2;
                    double Y = (canvas.ActualHeight - pixHeight) / 2;
                    Canvas.SetLeft(img, X);
                    Canvas.SetTop(img, Y);
                    LeftImageOffset = X;
                    TopImageOffset = Y;
                }
            }
            CurrentHeight = img.Height;
            CurrentWidth = img.Width;

            // The edit type is passed to the attachment view model so ImageLater's attachments
            // follow the refit.
            if (this.Name == "ImageLater")
            {
                (Application.Current.MainWindow as MainWindow).AttachmentViewModel.SizeChanged(imageEditType);
            }
        }

        /// <summary>
        /// Loads an image from a file and records its pixel size for matchFrame; it returns false,
        /// after tracing the file name and exception, when any step throws.
        /// </summary>
        public bool LoadImage(string imageFile, bool useWIC)
        {
            bool ret = false;
            try
            {
                // The non-short-circuit | evaluates WIC_IsRawFile even when useWIC is already
                // true; either one sends the file to the native decoder.
                if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(imageFile) | useWIC)
                {
                    IntPtr topLayer = AlmeLin.EllemexWICProxy.WIC_Create();
                    AlmeLin.PHOTOINFO pi = new AlmeLin.PHOTOINFO();
                    IntPtr inPhoto = AlmeLin.EllemexWICProxy.WIC_OpenFile(topLayer, imageFile);
                    AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(topLayer, inPhoto, ref pi);
                    // just for performance
                    BitmapSource source = BitmapSource.Create(
                            pi.cols,
                            pi.rows,
                            0.0,
                            0.0,
                            PixelFormats.Bgr32,
                            null,
                            pi.data,
                            pi.cols * pi.channel * pi.rows,
                             pi.cols * pi.channel);
                    
                    AlmeLin.EllemexWICProxy.WIC_Close(topLayer);

                    pixWidth  = pi.cols;
                    pixHeight = pi.rows;
                    img.Source = source;
                    img.Stretch = System.Windows.Media.Stretch.UniformToFill;
                }
                else
                {
                    byte[] bytes;
                    BitmapImage image = null;
                    // The whole file is read and closed before decoding, and the BitmapImage
                    // decodes from the in-memory copy.
                    bytes = System.IO.File.ReadAllBytes(imageFile);

                    image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new System.IO.MemoryStream(bytes);
                    image.EndInit();

                    pixWidth  = image.PixelWidth;
                    pixHeight = image.PixelHeight;
                    img.Source = image;
                    img.Stretch = System.Windows.Media.Stretch.UniformToFill;
                }
                ret = true;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.TraceInformation(imageFile, e.ToString());
            }

            return ret;
        }
        
        /// <summary>
        /// Shows an existing ImageSource and takes its Width and Height, truncated to int, as the
        /// pixel size. Any exception, for example from a null argument after the source was set, is
        /// swallowed and the method returns false.
        /// </summary>
        public bool LoadImage(ImageSource imageSource)
        {
            bool ret = false;
            try
            {
                img.Source = imageSource;
                pixWidth = (int) imageSource.Width;
                pixHeight = (int) imageSource.Height;
                img.Stretch = System.Windows.Media.Stretch.UniformToFill;
                ret = true;
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Only the displayed source is removed; pixWidth, pixHeight and the offsets keep their
        /// values.
        /// </summary>
        public void Clear()
        {
            img.Source = null;
        }

        /// <summary>
        /// Refits the image to the frame and then tells ZoomChanged listeners about the new layout.
        /// </summary>
        public void Refresh(CalroRix.ImageEditType imageEditType = CalroRix.ImageEditType.None)
        {
            DoRefresh(imageEditType);
            if (ZoomChanged != null)
            {
                ZoomChanged(this.fixedMode, Canvas.GetLeft(this.img), Canvas.GetTop(this.img), this.CurrentWidth, this.CurrentHeight, false, false);
            }
        }

        /// <summary>
        /// Same refit as Refresh, but it raises no event; it resets fixedMode to 0, so later canvas
        /// resizes refit too.
        /// </summary>
        public void DoRefresh(CalroRix.ImageEditType imageEditType = CalroRix.ImageEditType.None)
        {
            fixedMode = 0;
            matchFrame(imageEditType);
        }

        /// <summary>
        /// Applies a pan received from another viewer; size, attachments and events are left as
        /// they are.
        /// </summary>
        public void UpdateMouseMove(int fixedMode, double left, double top)
        {
            this.fixedMode = fixedMode;
            Canvas.SetLeft(this.img, left);
            Canvas.SetTop(this.img, top);
            LeftImageOffset = left;
            TopImageOffset = top;
        }

        /// <summary>
        /// Applies a full layout received from another viewer. It raises no ZoomChanged, so
        /// applying a synced state does not emit another one.
        /// </summary>
        public void SyncZoom(int fixedMode, double left, double top, double width, double height, CalroRix.ImageEditType imageEditType = CalroRix.ImageEditType.None)
        {
            this.fixedMode = fixedMode;
            Canvas.SetLeft(this.img, left);
            Canvas.SetTop(this.img, top);
            this.img.Width = width;
            this.img.Height = height;
            this.CurrentHeight = img.Height;
            this.CurrentWidth = img.Width;
            LeftImageOffset = left;
            TopImageOffset = top;

            if (this.Name == "ImageLater")
            {
                (Application.Current.MainWindow as MainWindow).AttachmentViewModel.SizeChanged(imageEditType);
            }
        }

        /// <summary>
        /// Shows the image at a fixed multiple of its pixel size, centred, which may give negative
        /// offsets. fixedMode becomes the truncated percent, e.g. 1.5 gives 150; a multiple below
        /// 0.01 gives 0, which later resizes treat as fit.
        /// </summary>
        public void Zoom(double multiple)
        {
            this.fixedMode = (int) (multiple * 100);
                     
            this.img.Height = this.pixHeight * multiple;
            this.img.Width = this.pixWidth * multiple;
            double X = (canvas.ActualWidth - img.Width) / 2;
            double Y = (canvas.ActualHeight - img.Height) / 2;
            Canvas.SetLeft(this.img, X);
            Canvas.SetTop(this.img, Y);
            this.CurrentHeight = img.Height;
            this.CurrentWidth = img.Width;
            LeftImageOffset = X;
            TopImageOffset = Y;

            if (this.Name == "ImageLater")
            {                
                (Application.Current.MainWindow as MainWindow).AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.None);
            }
        }

        /// <summary>
        /// Same as Zoom, followed by a ZoomChanged notification.
        /// </summary>
        public void MakeZoom(double multiple)
        {
            this.Zoom(multiple);
            if (ZoomChanged != null)
            {
                ZoomChanged(this.fixedMode, Canvas.GetLeft(img), Canvas.GetTop(img), this.CurrentWidth, this.CurrentHeight, false, false);
            }
        }

        /// <summary>
        /// Centres the image at the given post-crop size and refreshes ImageLater's attachments
        /// with the Crop edit type; fixedMode is left unchanged.
        /// </summary>
        public void UpdateAfterCrop(double width, double height)
        {
            this.img.Width = width;
            this.img.Height = height;
            double X = (canvas.ActualWidth - img.Width) / 2;
            double Y = (canvas.ActualHeight - img.Height) / 2;
            Canvas.SetLeft(this.img, X);
            Canvas.SetTop(this.img, Y);
            this.CurrentHeight = img.Height;
            this.CurrentWidth = img.Width;
            LeftImageOffset = X;
            TopImageOffset = Y;

            if (this.Name == "ImageLater")
            {
                (Application.Current.MainWindow as MainWindow).AttachmentViewModel.SizeChanged(CalroRix.ImageEditType.Crop);
            }
        }

        /// <summary>
        /// While clip art is dragged from inside the application, draws or moves its preview;
        /// DragDropHelper decides which drags come from Windows Explorer, and those are ignored.
        /// </summary>
        private void control_root_DragOver(object sender, DragEventArgs e)
        {
            Point pos = e.GetPosition(this.adornCanvas);

            if (!DragDropHelper.IsFromWindowsExplorer(e))
            {
                // Before the preview exists, the drag text must name an existing file; the preview
                // is then built asynchronously on the dispatcher, and later DragOver events only
                // move it.
                if (!createOnce)
                {
                    string uri = e.Data.GetData(DataFormats.Text) as string;
                    if (uri != null && System.IO.File.Exists(uri))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            DrawAdornRect(pos, uri);
                        }));
                    }
                }
                else
                {
                    DrawAdornRect(pos);
                }
            }                       
        }

        /// <summary>
        /// Removes the preview when the drag leaves the control.
        /// </summary>
        private void control_root_DragLeave(object sender, DragEventArgs e)
        {
            this.CleanAdornRect();                   
        }

        /// <summary>
        /// Hides the preview, drops its image and resets createOnce, so the next drag builds a
        /// fresh preview.
        /// </summary>
        public void CleanAdornRect()
        {
            createOnce = false;
            this.AdornRect.Visibility = Visibility.Collapsed;
            ((Image)FindChildByName(AdornRect, "adornImage")).Source = null;
        }

        /// <summary>
        /// True once DrawAdornRect has built the preview for the current drag; CleanAdornRect
        /// resets it.
        /// </summary>
        private bool createOnce = false;
        /// <summary>
        /// Builds the clip art drag preview on the first call that brings a file path and only
        /// moves it on later calls; IsDrawAdorn tells whether the pointer is in a place where it is
        /// drawn.
        /// </summary>
        public void DrawAdornRect(Point pos, string uri = null)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

            CalmeVan.ViewModels.ClipArt vip = (Application.Current.MainWindow as MainWindow).ClipArtPropertyViewModel.CurrentItem;
            double width = 0;
            double height = 0;
            // big
            if (string.Compare(vip.Category, CalmeVan.Resources.Strings.IDS_FRAMES, StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(vip.Category, CalmeVan.Resources.Strings.IDS_VIGNETTES, StringComparison.OrdinalIgnoreCase) == 0)
            {
                width = mainWindow.ImageLater.CurrentWidth;
                height = mainWindow.ImageLater.CurrentHeight;
            }  //horizontal
            else if(string.Compare(vip.Category, CalmeVan.Resources.Strings.IDS_LINES, StringComparison.OrdinalIgnoreCase) == 0)
            {
                width = mainWindow.ImageLater.CurrentWidth * 3 / 5;
            }
            else
            {
                width = mainWindow.ImageLater.CurrentWidth / 5;
            }

            // Not drawn when two-image mode has no image, when the preview would lie fully left of
            // or above the origin, or when the pointer is past the displayed size minus
            // DROP_BOUNDARY; the method then returns without changing visibility.
            if ((img.Source == null && (mainWindow.ImageViewMode == ImageViewMode.TwoImage)) ||
                pos.X + width < 0 || (pos.X > this.CurrentWidth - DROP_BOUNDARY) ||
                pos.Y + height < 0 || (pos.Y > this.CurrentHeight - DROP_BOUNDARY))
            {
                IsDrawAdorn = false;
                return;
            }

            IsDrawAdorn = true;
            if (!createOnce && uri != null)
            {
                // In one-image mode with no image loaded, the main window first sets the after
                // image and switches to single view.
                if (img.Source == null && mainWindow.ImageViewMode == ImageViewMode.OneImage)
                {
                    mainWindow.SetAfterImage(CalroRix.ImageEditType.None);
                    mainWindow.SwitchToSingleView();
                }

                ImageSource iSource;
                // SVG files are measured through the shared MainWindow.WICHandle for their aspect
                // ratio and then rasterized at the preview size plus 20; Bgra32 keeps their
                // transparency.
                if (String.Compare(System.IO.Path.GetExtension(uri), ".svg", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    AlmeLin.PHOTOINFO outp = new AlmeLin.PHOTOINFO();
                    IntPtr svgP = AlmeLin.EllemexWICProxy.WIC_OpenFile(MainWindow.WICHandle, uri);
                    AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(MainWindow.WICHandle, svgP, ref outp);
                    AlmeLin.EllemexWICProxy.WIC_CloseFile(MainWindow.WICHandle, svgP);

                    if (height == 0)
                    {
                        // Example: width 200 with an SVG of 400x200 gives height 100, so the
                        // raster is requested at 220x120.
                        height = width * outp.rows / outp.cols;
                    }
                    IntPtr inPhoto = AlmeLin.EllemexWICProxy.WIC_ResizeSVG(MainWindow.WICHandle, uri, (int)width + 20, (int)height + 20);
                    AlmeLin.EllemexWICProxy.WIC_GetPhotoInfo(MainWindow.WICHandle, inPhoto, ref outp);
                    BitmapSource source = BitmapSource.Create(
                            outp.cols,
                            outp.rows,
                            0.0,
                            0.0,
                            PixelFormats.Bgra32,
                            null,
                            outp.data,
                            outp.cols * outp.channel * outp.rows,
                             outp.cols * outp.channel);
                    AlmeLin.EllemexWICProxy.WIC_CloseFile(MainWindow.WICHandle, inPhoto);
                    iSource = source;
                }
                else
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    Uri source = new Uri(uri);
                    bitmap.UriSource = source;
                    // OnLoad decodes the whole image at EndInit, so PixelWidth and PixelHeight are
                    // available for the aspect ratio right away.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();

                    if (height == 0)
                    {
                        height = width * bitmap.PixelHeight / bitmap.PixelWidth;
                    }

                    iSource = bitmap;
                }
                                
                // The 20-pixel margin matches the size the SVG raster was requested at.
                AdornRect.Width = width + 20;
                AdornRect.Height = height + 20;

                Image image = (Image)FindChildByName(AdornRect, "adornImage");
                image.Source = iSource;

                this.AdornRect.Visibility = Visibility.Visible;
                createOnce = true;
            }
            else
            {
                // Later calls place the preview's top-left corner at the pointer in adornCanvas
                // coordinates.
                Canvas.SetLeft(this.AdornRect, pos.X);
                Canvas.SetTop(this.AdornRect, pos.Y);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below obj that returns the first descendant with
        /// the given name; obj itself is not compared. When a child is not a FrameworkElement, the
        /// search returns null without checking later siblings.
        /// </summary>
        public FrameworkElement FindChildByName(FrameworkElement obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            DependencyObject parent = obj;
            int Count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < Count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                FrameworkElement frameworkElement = child as FrameworkElement;
                if (frameworkElement == null)
                {
                    return null;
                }
                if (frameworkElement.Name == name)
                {
                    return frameworkElement;
                }
                FrameworkElement grandChild = FindChildByName(frameworkElement, name);
                if (grandChild!=null)
                {
                    return grandChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Each read builds a new command that looks up the main window when it runs and forwards
        /// to its attachment view model's CopyCommand; the other three commands follow the same
        /// pattern.
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                GenericCommand command = new GenericCommand();
                command.CanExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.CopyCommand.CanExecute(null);
                command.ExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.CopyCommand.Execute(null);
                return command;
            }
        }

        /// <summary>
        /// Forwards CanExecute and Execute to the attachment view model's PasteCommand, passing
        /// null as the parameter.
        /// </summary>
        public ICommand PasteCommand
        {
            get
            {
                GenericCommand command = new GenericCommand();
                command.CanExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.PasteCommand.CanExecute(null);
                command.ExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.PasteCommand.Execute(null);
                return command;
            }
        }

        /// <summary>
        /// Forwards to the attachment view model's ToFrontCommand.
        /// </summary>
        public ICommand ToFrontCommand
        {
            get
            {
                GenericCommand command = new GenericCommand();
                command.CanExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.ToFrontCommand.CanExecute(null);
                command.ExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.ToFrontCommand.Execute(null);
                return command;
            }
        }

        /// <summary>
        /// Forwards to the attachment view model's ToBackCommand.
        /// </summary>
        public ICommand ToBackCommand
        {
            get
            {
                GenericCommand command = new GenericCommand();
                command.CanExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.ToBackCommand.CanExecute(null);
                command.ExecuteCallback = (a) => (Application.Current.MainWindow as MainWindow).AttachmentViewModel.ToBackCommand.Execute(null);
                return command;
            }
        }


        /// <summary>
        /// A left click anywhere on the control moves keyboard focus to the root element.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            root.Focus();
        }
	}
}
