/*
 * Hosts the image edit panel: it holds the current adjust and straighten operations, turns their
 * Changed events into live previews, and commits them through Apply to the main window and to the
 * undo history kept by ImageEditHelper. Rendering runs on a background thread. Setting
 * PreviewOperation raises a flag and signals an AutoResetEvent, and the thread copies the
 * operation and display size under syncRoot, renders through ImageManager, and posts the frozen
 * bitmap back to the dispatcher. Resize first rewrites the preview file as a cropped,
 * display-sized copy of the visible region, so renders work on fewer pixels. Each mode command
 * clears the other mode flags through CloseAllEnhanceControls before setting its own, and
 * Dispose(true) commits pending adjustments and stops the thread.
 */
namespace CalmeVan.UIControl
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using AlmeLin;

    using CalroRix;

    using Newtonsoft.Json;

    using ImageProcessLib;

    using CalmeVan.Resources;

    public partial class ImageModificationControl : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Straighten mode flag. The registered callback is empty, so a change raises no
        /// PropertyChanged event of this class. StraightenCommand refuses to run while it is true.
        /// </summary>
        public static readonly DependencyProperty IsStraightenActiveProperty =
                DependencyProperty.Register("IsStraightenActive", typeof(bool), typeof(ImageModificationControl), new PropertyMetadata(IsStraightenActive_Changed));
        public bool IsStraightenActive
        {
            get
            {
                return (bool)GetValue(IsStraightenActiveProperty);
            }
            set
            {
                SetValue(IsStraightenActiveProperty, value);
            }
        }

        /// <summary>
        /// The default BitmapImage is built once, when the property is registered, and every
        /// instance shares it until expandEnhanceButton_Click assigns per-instance images.
        /// </summary>
        public static readonly DependencyProperty EnhanceDefaultImageProperty =
                    DependencyProperty.Register("EnhanceDefaultImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhanceDefaultImage
        {
            get
            {
                return (ImageSource)GetValue(EnhanceDefaultImageProperty);
            }
            set
            {
                SetValue(EnhanceDefaultImageProperty, value);
            }
        }

        public static readonly DependencyProperty EnhanceHoverImageProperty =
                    DependencyProperty.Register("EnhanceHoverImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhanceHoverImage
        {
            get
            {
                return (ImageSource)GetValue(EnhanceHoverImageProperty);
            }
            set
            {
                SetValue(EnhanceHoverImageProperty, value);
            }
        }

        public static readonly DependencyProperty EnhancePressImageProperty =
                    DependencyProperty.Register("EnhancePressImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute))));
        public ImageSource EnhancePressImage
        {
            get
            {
                return (ImageSource)GetValue(EnhancePressImageProperty);
            }
            set
            {
                SetValue(EnhancePressImageProperty, value);
            }
        }

        /// <summary>
        /// Expanded state of the enhance section. It starts true and is flipped by
        /// expandEnhanceButton_Click, which also swaps the three arrow images.
        /// </summary>
        public static readonly DependencyProperty IsShowEnhanceProperty =
                    DependencyProperty.Register("IsShowEnhance", typeof(bool), typeof(ImageModificationControl), new PropertyMetadata(true));
        public bool IsShowEnhance
        {
            get
            {
                return (bool)GetValue(IsShowEnhanceProperty);
            }
            set
            {
                SetValue(IsShowEnhanceProperty, value);
            }
        }

        public static readonly DependencyProperty AdjustDefaultImageProperty =
                    DependencyProperty.Register("AdjustDefaultImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute))));
        public ImageSource AdjustDefaultImage
        {
            get
            {
                return (ImageSource)GetValue(AdjustDefaultImageProperty);
            }
            set
            {
                SetValue(AdjustDefaultImageProperty, value);
            }
        }

        public static readonly DependencyProperty AdjustHoverImageProperty =
                    DependencyProperty.Register("AdjustHoverImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute))));
        public ImageSource AdjustHoverImage
        {
            get
            {
                return (ImageSource)GetValue(AdjustHoverImageProperty);
            }
            set
            {
                SetValue(AdjustHoverImageProperty, value);
            }
        }

        public static readonly DependencyProperty AdjustPressImageProperty =
                    DependencyProperty.Register("AdjustPressImage", typeof(ImageSource), typeof(ImageModificationControl), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute))));
        public ImageSource AdjustPressImage
        {
            get
            {
                return (ImageSource)GetValue(AdjustPressImageProperty);
            }
            set
            {
                SetValue(AdjustPressImageProperty, value);
            }
        }

        /// <summary>
        /// Expanded state of the adjust section. It starts true and is flipped by
        /// expandAdjustButton_Click.
        /// </summary>
        public static readonly DependencyProperty IsShowAdjustProperty =
            DependencyProperty.Register("IsShowAdjust", typeof(bool), typeof(ImageModificationControl), new PropertyMetadata(true));
        public bool IsShowAdjust
        {
            get
            {
                return (bool)GetValue(IsShowAdjustProperty);
            }
            set
            {
                SetValue(IsShowAdjustProperty, value);
            }
        }
        
        /// <summary>
        /// Crop mode flag. Its callback re-raises it through INotifyPropertyChanged, and
        /// ResetStraighten and ApplyStraighten leave the view alone while it is true.
        /// </summary>
        public static readonly DependencyProperty IsCropSelectionActiveProperty =
            DependencyProperty.Register("IsCropSelectionActive", typeof(bool), typeof(ImageModificationControl), new PropertyMetadata(IsCropSelectionActive_Changed));
        public bool IsCropSelectionActive
        {
            get
            { 
                return (bool)GetValue(IsCropSelectionActiveProperty);
            }
            set
            { 
                SetValue(IsCropSelectionActiveProperty, value); 
            }
        }

        /// <summary>
        /// Redeye mode flag. Its callback raises both this name and IsRedeyeCommandEnabled so that
        /// bindings on either refresh together.
        /// </summary>
        public static readonly DependencyProperty IsRedeyeSelectionActiveProperty =
            DependencyProperty.Register("IsRedeyeSelectionActive", typeof(bool), typeof(ImageModificationControl), new PropertyMetadata(IsRedeyeSelectionActive_Changed));
        public bool IsRedeyeSelectionActive
        {
            get
            { 
                return (bool)GetValue(IsRedeyeSelectionActiveProperty);
            }
            set
            { 
                SetValue(IsRedeyeSelectionActiveProperty, value); 
            }
        }


        private bool isMouseOver;
        private bool wasClicked;

        private int DpiX;
        private int DpiY;

        private bool isClipSelectionActive;

        /// <summary>
        /// Reads true when either the private field or the crop dependency property is set. Writing
        /// only changes the field, so setting false still reads true while crop mode is active.
        /// </summary>
        public bool IsClipSelectionActive
        {
            get
            {
                return this.isClipSelectionActive || IsCropSelectionActive;
            }
            set
            {
                this.isClipSelectionActive = value;
            }
        }

        /// <summary>
        /// The selected proportion is the current item of the CropProportionModes view, so the
        /// getter and the setter both go through that view's cursor instead of a field.
        /// </summary>
        public CropProportionMode CropProportionMode
        {
            get
            {
                return (CropProportionMode)CropProportionModes.CurrentItem;
            }
            set
            {
                CropProportionModes.MoveCurrentTo(value);
            }
        }

        /// <summary>
        /// Default collection view over all CropProportionMode enum values. InitializeResources
        /// builds it and moves it to the first value.
        /// </summary>
        public ICollectionView CropProportionModes { get; private set; }

        private ImageEditOperation previewOperation;

        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// 编辑预览内容，
        /// </summary>
        public ImageEditOperation PreviewOperation
        {
            get
            {
                lock (syncRoot)
                {
                    return previewOperation;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    if (value != previewOperation)
                    {
                        previewOperation = value;

                        OnPropertyChanged("PreviewOperation");

                        if (previewOperation != null)
                        {
                            UpdatePreview();
                        }
                    }
                }
            }
        }

        private System.Windows.Media.ImageSource imageOperationPreview;

        /// <summary>
        /// 编辑预览内容，
        /// </summary>
        public System.Windows.Media.ImageSource ImageOperationPreview
        {
            get
            {
                lock (syncRoot)
                {
                    return imageOperationPreview;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    imageOperationPreview = value;

                    OnPropertyChanged("ImageOperationPreview");
                }
            }
        }

        AdjustImageOperation adjustImage;
        /// <summary>
        /// 
        /// 调整
        /// </summary>
        public AdjustImageOperation AdjustImage
        {
            get
            {
                return adjustImage;
            }
            private set
            {
                if (adjustImage != value)
                {

                    if (adjustImage != null)
                    {
                        adjustImage.Changed -= adjustImage_Changed;
                    }

                    adjustImage = value;

                    if (adjustImage != null)
                    {
                        adjustImage.Changed += adjustImage_Changed;
                    }


                    OnPropertyChanged("AdjustImage");
                }
            }
        }

        StraightenOperation straightenImage;
        /// <summary>
        /// 
        /// 拉直
        /// </summary>
        public StraightenOperation StraightenImage
        {
            get
            {
                return straightenImage;
            }
            private set
            {
                if (straightenImage != value)
                {
                    if (straightenImage != null)
                    {
                        straightenImage.Changed -= straightenImage_Changed;
                    }

                    straightenImage = value;

                    if (straightenImage != null)
                    {
                        straightenImage.Changed += straightenImage_Changed;
                    }

                    OnPropertyChanged("StraightenImage");
                }
            }
        }


        bool isImageEdited;

        /// <summary>
        /// Builds a fresh RedeyeCommand on each read, and that command's CanExecute callback
        /// returns true.
        /// </summary>
        public bool IsRedeyeCommandEnabled { get { return RedeyeCommand.CanExecute(null); } }

        /// <summary>
        /// The setter raises PropertyChanged only on a real change, but any assignment of true also
        /// clears MainWindow.IsSaved, even if the flag was already true.
        /// </summary>
        public bool IsImageEdited
        {
            get
            {
                return isImageEdited;
            }
            set
            {
                if (value != isImageEdited)
                {
                    isImageEdited = value;

                    OnPropertyChanged("IsImageEdited");

                }

                if (value)
                {
                    MainWindow.IsSaved = false;
                }
            }
        }

        /// <summary>
        /// Visible area of the image in the coordinates of the picture. Resize uses it to crop the
        /// preview file, and the preview thread reads its size. It starts as Rect.Empty and
        /// SetDisplayRect replaces it under syncRoot.
        /// </summary>
        Rect displayRect = Rect.Empty;//选中图片区域,是图片的坐标

        bool isStopPreviewEnabled = true;
        /// <summary>
        /// The worker runs the static DoCreatePreview with this instance as its argument. As a
        /// background thread it does not keep the process alive on exit.
        /// </summary>
        Thread createPreviewThread = new Thread(DoCreatePreview) { Name = "CreatePreviewThread", IsBackground = true };
        /// <summary>
        /// Starts unsignalled. UpdatePreview sets it to wake the worker, and each WaitOne resets
        /// it, so several requests before one wake fold into a single render.
        /// </summary>
        AutoResetEvent createPreviewHandle = new AutoResetEvent(false);

        /// <summary>
        /// True when the last Resize cut the preview to a sub-rectangle. The worker passes it to
        /// MainWindow.UpdatePreview, and straightenImage_Changed clears it.
        /// </summary>
        bool iscuted = false;
        /// <summary>
        /// Pending-render flag, set by UpdatePreview and cleared by the worker under syncRoot.
        /// </summary>
        bool isCreatePreview = false;
        /// <summary>
        /// Set by ReleaseResources before the final signal. The worker clears it again on exit.
        /// </summary>
        bool isStopCreatePreviewThread = false;
        readonly Object syncRoot = new Object();

        public ImageModificationControl()
        {
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // this control from the start.
            this.DataContext = this;
            this.InitializeComponent();

            this.Loaded += self_Loaded;
            this.Unloaded += self_Unloaded;

            this.InitializeResources();
            // The worker thread is started through the dispatcher queue, not inline, so it starts
            // after the constructor returns.
            Dispatcher.BeginInvoke(new Action(delegate()
                    {
                        this.createPreviewThread.Start(this);
                    }));
        }
        // finalizer
        ~ImageModificationControl()
        {
            // The finalizer passes false, so ReleaseResources, which touches MainWindow and the
            // worker thread, is skipped on that path.
            Dispose(false);
        }

        bool _alreadyDisposed = false;

        /// <summary>
        /// Requires Application.Current.MainWindow to be a MainWindow at construction time, because
        /// the next lines subscribe to it and IsImageEdited dereferences it.
        /// </summary>
        private void InitializeResources()
        {
            // Enum.GetValues gives every CropProportionMode in declaration order. Moving to the
            // first one picks the initial mode and raises the CropProportionMode notification
            // hooked just above.
            CropProportionModes = CollectionViewSource.GetDefaultView(Enum.GetValues(typeof(CropProportionMode)));
            CropProportionModes.CurrentChanged += (sender, e) => OnPropertyChanged("CropProportionMode");
            CropProportionModes.MoveCurrentToFirst();

            this.MainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            MainWindow.PropertyChanged += MainWindow_PropertyChanged;
            IsImageEdited = false;
        }

        /// <summary>
        /// Teardown order matters. Straighten is reset and pending adjustments committed while
        /// MainWindow is still subscribed and the worker still alive. Then the stop flag is set
        /// before the signal, so the woken worker sees it and returns. The join waits at most two
        /// seconds before the handle is disposed.
        /// </summary>
        private void ReleaseResources()
        {
            ResetStraighten();
            ApplyPreview();
            MainWindow.PropertyChanged -= MainWindow_PropertyChanged;
            if (createPreviewThread != null)
            {
                this.isStopCreatePreviewThread = true;
                CreatePreviewHandle.Set();
                createPreviewThread.Join(TimeSpan.FromSeconds(2));

                createPreviewThread = null;
            }
            if (createPreviewHandle != null)
            {
                createPreviewHandle.Dispose();
                createPreviewHandle = null;
            }

        }

        /// <summary>
        /// A new non-empty selection starts a clean session: fresh operations, no preview file, not
        /// edited and not resized. An empty selection changes nothing.
        /// </summary>
        private void MainWindow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSelectedImage")
            {
                if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                {
                    AdjustImage = new AdjustImageOperation();
                    StraightenImage = new StraightenOperation();
                    MainWindow.PreviewImageName = null;
                    IsImageEdited = false;

                    IsResized = false;
                    

                }
            }
        }


        /// <summary>
        /// cropOptions is an element defined in the XAML of this control. It gets a back reference
        /// once the control is loaded.
        /// </summary>
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.cropOptions != null)
            {
                this.cropOptions.ImageModificationControl = this;
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// True once Resize has written the cropped preview file for the current adjust session.
        /// UpdatePreviewImage only runs while it is true and clears it afterwards.
        /// </summary>
        public bool IsResized { get; set; }

        /// <summary>
        /// Synchronous re-render on the UI thread after the display rect changes. It rebuilds the
        /// preview file, renders the current PreviewOperation into it, and loads the result into
        /// ImageLater. The file is not cropped again here, because Resize is not called.
        /// </summary>
        public void UpdatePreviewImage()
        {
            if (adjustImage == null || !IsResized)
                return;
            MainWindow.CreatePreviewImage();
            var img = CreatePreviewImage(previewOperation);
            MainWindow.ImageLater.LoadImage(img);
            if (MainWindow.ImageLater.FixedMode == StretchType.Normal)
                MainWindow.ImageLater.DoRefresh(ImageEditType.None);
            IsResized = false;
        }

        /// <summary>
        /// Runs on every change of the adjust operation. It drops any straighten in progress,
        /// widens the right grid column in single view when the left one is wider, and makes sure a
        /// cropped preview file exists before queuing a render of a copy of the operation.
        /// </summary>
        public void adjustImage_Changed(object sender, EventArgs e)
        {
            if (adjustImage == null || String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                return;

            ResetStraighten();

            if (MainWindow.ImageViewMode == ImageViewMode.SingleImage && MainWindow.ImageGridLeft.ActualWidth > MainWindow.ImageGridRight.ActualWidth)
            {
                MainWindow.ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                MainWindow.ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
            }
            MainWindow.SetAfterImage(ImageEditType.Adjust);
            // With no preview file yet, this is the first adjust change since the last apply or
            // reset. Mode panels are closed, then the preview file is created and cut to the
            // visible area.
            if (String.IsNullOrEmpty(MainWindow.PreviewImageName))
            {
                CloseAllEnhanceControls();
                MainWindow.CreatePreviewImage();
                Resize();

                IsResized = true;
			}
			else
			{
				// The preview file already exists but may not have been cropped, for example after
				// a straighten preview created it, so Resize runs once.
				if (!IsResized)
				{
					Resize();
					IsResized = true;
				}
			}
			Preview(adjustImage.CreateCopy());

            // Asks WPF to requery CanExecute, so apply and reset buttons bound to the adjust
            // commands update their enabled state.
            CommandManager.InvalidateRequerySuggested();
            IsImageEdited = true;

        }
        /// <summary>
        /// The straighten preview works on the full preview file, because Resize is not called
        /// here, so iscuted is cleared before a copy of the operation is queued. IsImageEdited is
        /// not touched until the straighten is applied.
        /// </summary>
        private void straightenImage_Changed(object sender, EventArgs e)
        {
            if (straightenImage == null || String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                return;

            MainWindow.SetAfterImage(ImageEditType.Straighten);

            if (String.IsNullOrEmpty(MainWindow.PreviewImageName))
            {
                MainWindow.CreatePreviewImage();
            }

            iscuted = false;
            Preview(straightenImage.CreateCopy());

            CommandManager.InvalidateRequerySuggested();
        }

        private static void IsStraightenActive_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Static callback of the dependency property. It forwards the change to the
        /// INotifyPropertyChanged event so bindings using this control as DataContext see it.
        /// </summary>
        private static void IsCropSelectionActive_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ImageModificationControl self = source as ImageModificationControl;
            if (self != null)
            {
                self.OnPropertyChanged("IsCropSelectionActive");
            }
        }

        private static void IsRedeyeSelectionActive_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ImageModificationControl self = source as ImageModificationControl;
            if (self != null)
            {
                self.OnPropertyChanged("IsRedeyeSelectionActive");
                self.OnPropertyChanged("IsRedeyeCommandEnabled");
            }
        }

        private void Button_MouseEnter(Object sender, MouseEventArgs e)
        {
        }
        private void Button_MouseLeave(Object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Discards the straighten and, through the default argument, may switch back to the
        /// compared view.
        /// </summary>
        private void StraightenExtensionCancelButton_Click(object sender, RoutedEventArgs e)
        {
            ResetStraighten(true);
        }
        private void StraightenExtensionApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyStraighten();
            IsImageEdited = true;
        }
        /// <summary>
        /// Commits the pending adjustment only when ApplyAdjustCommand allows it, meaning an adjust
        /// operation exists and is not a null operation.
        /// </summary>
        public void ApplyAdjustments()
        {
            if (ApplyAdjustCommand.CanExecute(null))
            {
                ApplyAdjustCommand.Execute(null);
            }
        }
        /// <summary>
        /// Applies the given adjust operation directly and resets the session as ApplyAdjustCommand
        /// does, but it adds no undo entry.
        /// </summary>
        public void UndoAdjustments(AdjustImageOperation adjust)
        {
            Apply(adjust, ImageEditType.Adjust);
            AdjustImage = new AdjustImageOperation();
            PreviewOperation = null;
            MainWindow.PreviewImageName = null;
            IsImageEdited = true;
        }
        /// <summary>
        /// The reset command runs only if there is a straighten to discard. The view switch back to
        /// compared mode happens only when no crop or redeye mode still needs the single view.
        /// Straighten mode is always left.
        /// </summary>
        public void ResetStraighten(bool isChangeView = true)
        {
            if (ResetStraightenCommand.CanExecute(null))
            {
                ResetStraightenCommand.Execute(null);
            }
            if (isChangeView && !IsCropSelectionActive && !IsRedeyeSelectionActive)
            {
                if (MainWindow.ImageViewMode == ImageViewMode.SingleImage && MainWindow.IsAutoSwithView)
                {
                    MainWindow.SwitchToComparedView();
                }
            }
            IsStraightenActive = false;
        }
        /// <summary>
        /// Same view handling as ResetStraighten, but the straighten is committed. Callers such as
        /// the apply button also mark the image edited.
        /// </summary>
        public void ApplyStraighten()
        {
            if (ApplyStraightenCommand.CanExecute(null))
            {
                ApplyStraightenCommand.Execute(null);
            }
            if (!IsCropSelectionActive && !IsRedeyeSelectionActive)
            {
                if (MainWindow.ImageViewMode == ImageViewMode.SingleImage && MainWindow.IsAutoSwithView)
                {
                    MainWindow.SwitchToComparedView();
                }
            }
            IsStraightenActive = false;
        }

        public void ResetAdjustments()
        {
            if (ResetAdjustCommand.CanExecute(null))
            {
                ResetAdjustCommand.Execute(null);
            }
        }

        /// <summary>
        /// Clears all three mode flags and hides the redeye panel. With bchangeView true and auto
        /// switching on, it returns to the compared view, and the mode commands pass false to stay
        /// in single view.
        /// </summary>
        public void CloseAllEnhanceControls(bool bchangeView = true)
        {
            IsCropSelectionActive = false;
            IsRedeyeSelectionActive = false;
            IsStraightenActive = false;

            MainWindow.IsShowRedeyeRemovalControl = false;
            if (bchangeView && MainWindow.IsAutoSwithView)
            {
                MainWindow.SwitchToComparedView();
            }

        }
        /// <summary>
        /// Each read builds a new GenericCommand. Its CanExecute blocks re-entry while straighten
        /// mode is on.
        /// </summary>
        public ICommand StraightenCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => !IsStraightenActive,
                    ExecuteCallback = (a) => 
                    {
                        if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                        {
                            // Other modes are closed first, without a view change, and pending
                            // adjustments are committed before straighten mode starts.
                            CloseAllEnhanceControls(false);
                            ApplyPreview();

                            IsStraightenActive = true;
                            MainWindow.SetAfterImage(ImageEditType.Crop);
                            // Auto switching is turned on only when leaving the two-image view, so
                            // that ending the mode can switch back to it.
                            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
                            {
                                MainWindow.IsAutoSwithView = true;
                            }
                            MainWindow.SwitchToSingleView();
                        }
                    }
                };
            }
        }

        public ICommand CropCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => !IsCropSelectionActive,
                    ExecuteCallback = (a) => 
                    {
                        if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                        {
                            // Unlike StraightenCommand, crop first discards any straighten in
                            // progress before the other modes are closed.
                            ResetStraighten(true);
                            CloseAllEnhanceControls(false);
                            ApplyPreview();

                            IsCropSelectionActive = true;
                            MainWindow.SetAfterImage(ImageEditType.Crop);
                            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
                            {
                                MainWindow.IsAutoSwithView = true;
                            }
                            MainWindow.SwitchToSingleView();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The auto commands share one pattern: leave every mode, commit pending adjustments, apply
        /// the operation right away through MainWindow.Apply, and record the returned file path as
        /// an undo entry tagged with its edit type.
        /// </summary>
        public ICommand AutoEnhanceCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => 
                    {
                        if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                        {
                            ResetStraighten();
                            CloseAllEnhanceControls();
                            ApplyPreview();
                            ImageEditOperation operation = new AutoEnhanceOperation();
                            var filepath = MainWindow.Apply(operation, ImageEditType.AutoEnhance);
                            IsImageEdited = true;
                            ImageEditHelper.AddEditOperation(new EditOperation()
                                {
                                    ActionName = Strings.IDS_DLGMODIFYIMAGE_AUTO_ENHANCE,
                                    filePath = filepath,    
                                    sourcePath = MainWindow.SourceImageName,
                                    editType = ImageEditType.AutoEnhance
                                });
                        }
                    }
        };
            }
        }

        public ICommand AutoExposureCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => 
                    {
                        if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                        {
                            ResetStraighten();
                            CloseAllEnhanceControls();
                            ApplyPreview();
                            ImageEditOperation operation = new AutoExposureOperation();
                            var filepath = MainWindow.Apply(operation, ImageEditType.AutoExposure);
                            IsImageEdited = true;
                            ImageEditHelper.AddEditOperation(new EditOperation()
                                {
                                    ActionName = Strings.IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE,
                                    filePath = filepath,
                                    sourcePath = MainWindow.SourceImageName,
                                    editType = ImageEditType.AutoExposure
                                });
                        }
                    }
                };
            }
        }

        public ICommand AutoColorCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => 
                    {
                        if (!String.IsNullOrEmpty(MainWindow.CurrentSelectedImage))
                        {
                            ResetStraighten();
                            CloseAllEnhanceControls();
                            ApplyPreview();
                            var operation = new AutoColorOperation();
                            var filepath = MainWindow.Apply(operation, ImageEditType.AutoColor);
                            IsImageEdited = true;
                            ImageEditHelper.AddEditOperation(new EditOperation()
                                {
                                    ActionName = Strings.IDS_DLGMODIFYIMAGE_AUTO_COLOR,
                                    filePath = filepath,
                                    sourcePath = MainWindow.SourceImageName,
                                    editType = ImageEditType.AutoColor
                                });
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Guarded by MainWindow.HasImageSelected rather than by the selected image name. The image
        /// is marked edited as soon as redeye mode opens, before any eye is corrected.
        /// </summary>
        public ICommand RedeyeCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => 
                    {
                        if(MainWindow.HasImageSelected) 
                        {
                            ResetStraighten();
                            CloseAllEnhanceControls(false);
                            ApplyPreview();

                            IsRedeyeSelectionActive = true;
                            MainWindow.SetAfterImage(ImageEditType.RedeyeRemoval);
                            if (MainWindow.ImageViewMode == ImageViewMode.TwoImage)
                            {
                                MainWindow.IsAutoSwithView = true;
                            }
                            MainWindow.SwitchToSingleView();
                            IsImageEdited = true;
                        }
                    }
                };
        }
        }

		public ICommand ApplyAdjustCommand
		{
			get
			{
				return new GenericCommand()
						{
							CanExecuteCallback = (a) => AdjustImage != null && !AdjustImage.IsNullOperation,
							ExecuteCallback = (a) => 
							{
                                // The copy of the adjust operation is committed through this
                                // control's Apply, then the session is cleared so the next slider
                                // change starts a new preview file.
                                var filepath = Apply(AdjustImage.CreateCopy(), ImageEditType.Adjust);
								AdjustImage = new AdjustImageOperation();
								PreviewOperation = null;
								MainWindow.PreviewImageName = null;
								IsImageEdited = true;

                                var editOperation = new EditOperation()
                                {
                                    ActionName = Strings.IDS_DLGMODIFYIMAGE_TAB_ADJUST,
                                    filePath = filepath,
                                    sourcePath = MainWindow.SourceImageName,
                                    editType = ImageEditType.Adjust,
                                };

                                // Slider_MouseLeftButtonUp records interim adjust entries flagged
                                // IsAdjustImage. If the newest undo entry is one of these, it is
                                // replaced by the committed entry. Only that one entry is removed,
                                // and older interim entries stay.
                                if (ImageEditHelper.UndoOperations.Count > 0)
                                {
                                    var lastOperation = ImageEditHelper.UndoOperations[ImageEditHelper.UndoOperations.Count - 1] as EditOperation;
                                    if (lastOperation != null && lastOperation.IsAdjustImage)
                                    {
                                        ImageEditHelper.UndoOperations.RemoveAt(ImageEditHelper.UndoOperations.Count - 1);
                                    }
                                }
                                ImageEditHelper.AddEditOperation(editOperation);
							}
						};
			}
		}

		/// <summary>
		/// Drops the pending adjustment without applying it. The null PreviewOperation requests no
		/// render, and clearing PreviewImageName makes the next adjust change build a new preview
		/// file.
		/// </summary>
		public ICommand ResetAdjustCommand
		{
			get
			{
				return new GenericCommand()
						{
							CanExecuteCallback = (a) => AdjustImage != null && !AdjustImage.IsNullOperation,
							ExecuteCallback = (a) => 
							{
								AdjustImage = new AdjustImageOperation();
								PreviewOperation = null;
                                MainWindow.ShowSuccess();
                                MainWindow.PreviewImageName = null;
							}
						};
			}
		}

        /// <summary>
        /// Mirrors ApplyAdjustCommand for straighten, but the undo entry is always appended with no
        /// removal.
        /// </summary>
        public ICommand ApplyStraightenCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => StraightenImage != null && !StraightenImage.IsNullOperation,
                    ExecuteCallback = (a) => 
                    {
                        var filepath = Apply(StraightenImage.CreateCopy(), ImageEditType.Straighten);
                        StraightenImage = new StraightenOperation();
                        PreviewOperation = null;
                        MainWindow.PreviewImageName = null;
                        IsImageEdited = true;
                        ImageEditHelper.AddEditOperation(new EditOperation()
                            {
                                ActionName = Strings.IDS_DLGMODIFYIMAGE_STRAIGHTEN2,
                                filePath = filepath,
                                sourcePath = MainWindow.SourceImageName,
                                editType = ImageEditType.Straighten
                            });
                    }
                };
            }
        }

        public ICommand ResetStraightenCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (a) => StraightenImage != null&& !StraightenImage.IsNullOperation,
                    ExecuteCallback = (a) => 
                    {
                        StraightenImage = new StraightenOperation();
                        PreviewOperation = null;
                        MainWindow.ShowSuccess();
                        MainWindow.PreviewImageName = null;
                }
                };
            }
        }

        /// <summary>
        /// Commits pending adjustments if there are any. PreviewImageName is always cleared
        /// afterwards, even when nothing was applied.
        /// </summary>
        public void ApplyPreview()
        {
            ApplyAdjustments();
            MainWindow.PreviewImageName = null;
        }


        

		/// <summary>
		/// Rewrites the preview file so it holds only the visible part of the image, scaled to the
		/// display size. Offsets and the display rect are in screen units and are converted to
		/// pixels by PixWidth / img.Width.
		/// </summary>
		public void Resize()
		{
			iscuted = false;
			// In single view, a zero-width display rect falls back to the canvas width of
			// ImageBefore.
			if (displayRect.Width == 0 && MainWindow.ImageViewMode == ImageViewMode.SingleImage)//双视图时的校对
			{
				displayRect.Width = MainWindow.ImageBefore.canvas.ActualWidth;
			}
            // Example: LeftImageOffset -50, img.Width 400, PixWidth 2000 and display width 300.
            // Then l is 50 and becomes 5 × 50 = 250 pixels. The right edge r is 50 + 300 = 350,
            // below 400, so it becomes 1750. With a positive offset such as 20, l is negative and
            // is clamped to 0.
            double l = -MainWindow.ImageLaterSource.LeftImageOffset;//相对于界面左上角的偏移,界面大小
            l = l < 0 ? 0 : MainWindow.ImageLaterSource.PixWidth / MainWindow.ImageLaterSource.img.Width * l;//这里换算成显示区域的大小

            double t = -MainWindow.ImageLaterSource.TopImageOffset;
            t = t < 0 ? 0 : MainWindow.ImageLaterSource.PixHeight / MainWindow.ImageLaterSource.img.Height * t;
            double r = -MainWindow.ImageLaterSource.LeftImageOffset + displayRect.Width;
            // A right edge beyond the shown image width is clamped to the full pixel width, and
            // the bottom edge is clamped the same way to the pixel height.
            r = r < MainWindow.ImageLaterSource.img.Width ? MainWindow.ImageLaterSource.PixWidth / MainWindow.ImageLaterSource.img.Width * r : MainWindow.ImageLaterSource.PixWidth;


            double b = -MainWindow.ImageLaterSource.TopImageOffset + displayRect.Height;
            b = b < MainWindow.ImageLaterSource.img.Height ? MainWindow.ImageLaterSource.PixHeight / MainWindow.ImageLaterSource.img.Height * b : MainWindow.ImageLaterSource.PixHeight;

            ImageProcessLib.INMImageOperationResize resizeOperation = new ImageProcessLib.ImageOperationFactoryClass().CreateOperation("Image.Operation.Resize.{CAED5A4E-31D8-4c35-AB97-857102300D2C}") as INMImageOperationResize;

            ImageProcessLib.tagRECT rect = new ImageProcessLib.tagRECT() { left = (int)l, top = (int)t, right = (int)r, bottom = (int)b };


            // Any edge inside the full picture means the preview shows a cut region. iscuted is
            // set for the worker to pass along, but it is never reset to false here.
            if (l > 0 || t > 0 || r < MainWindow.ImageLaterSource.PixWidth || b < MainWindow.ImageLaterSource.PixHeight)
            {
                iscuted = true;
            }
            
            //3/12,修改bug:当变亮/变黑的时候，canvas的大小和当然canvas上image的宽高不一样，这里修改成用缓存的图片位置来处理
            var sourcepath = MainWindow.PreviewImageName; //预览文件
            var targetpath = sourcepath; //预览文件
            ImageManager manager = new ImageManager(sourcepath);
            // The resize operation is queued only when the rectangle differs from the whole
            // picture. It keeps aspect ratio and fits the region into the display size. Otherwise
            // the file is exported unchanged.
            if (l != 0 || t != 0 || r != MainWindow.ImageLaterSource.PixWidth || b != MainWindow.ImageLaterSource.PixHeight)
            {
                resizeOperation.SourceRect = rect;
                resizeOperation.KeepAspectRatio = true;
                resizeOperation.CropToAspectRatio = true;
                resizeOperation.ResizeMode = ImageProcessLib.ImageProcess_ResizeMode.ImageProcess_ResizeToFit;
                ImageProcessLib.tagSIZE s = new ImageProcessLib.tagSIZE() { cx = (int)displayRect.Width, cy = (int)displayRect.Height };
                resizeOperation.Resolution = s;
                manager.NMImageManager.OperationList.AddOperation(resizeOperation);
            }

            // For raw input, the last three characters of the path are replaced by png. For
            // example shot.xyz becomes shot.png, and the export is forced to PNG.
            if (EllemexWICProxy.WIC_IsRawFile(sourcepath))
            {
                targetpath = targetpath.Remove(targetpath.Length - 3, 3);
                targetpath = targetpath + "png";
            }

            // FileMode.Create truncates the target. When the source is not raw, the target is the
            // file the manager was opened on, so the export overwrites it.
            using (var outputStream = FileOperations.Open(targetpath, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
            {
                if (EllemexWICProxy.WIC_IsRawFile(sourcepath))
                {
                    manager.ExportTo(outputStream, ImageProcessLib.ImageProcess_ImageFormat.ImageProcess_ImageFormat_Png, Strings.IDS_APPLICATION_TITLE);
                }
                else
                {
                    manager.ExportTo(outputStream, Strings.IDS_APPLICATION_TITLE);
                }
            }
            // The preview name now points at the cropped output, which may be the new PNG path.
            MainWindow.PreviewImageName = targetpath;
        }

        /// <summary>
        /// Flips the section state and loads the matching arrow set: arrow images while expanded
        /// and arrow2 images while collapsed. expandAdjustButton_Click does the same for the adjust
        /// section.
        /// </summary>
        private void expandEnhanceButton_Click(object sender, RoutedEventArgs e)
        {
            IsShowEnhance = !IsShowEnhance;
            if (IsShowEnhance)
            {
                EnhanceDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute));
                EnhanceHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute));
                EnhancePressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                EnhanceDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_normal.png", UriKind.RelativeOrAbsolute));
                EnhanceHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_hover.png", UriKind.RelativeOrAbsolute));
                EnhancePressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_press.png", UriKind.RelativeOrAbsolute));
            }
        }
        private void expandAdjustButton_Click(object sender, RoutedEventArgs e)
        {
            IsShowAdjust = !IsShowAdjust;
            if (IsShowAdjust)
            {
                AdjustDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_normal.png", UriKind.RelativeOrAbsolute));
                AdjustHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_hover.png", UriKind.RelativeOrAbsolute));
                AdjustPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow_press.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                AdjustDefaultImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_normal.png", UriKind.RelativeOrAbsolute));
                AdjustHoverImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_hover.png", UriKind.RelativeOrAbsolute));
                AdjustPressImage = new BitmapImage(new Uri("pack://application:,,,/CalmeVan;Component/Resources/Image/arrow2_press.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// The rect is replaced under syncRoot because the worker reads its size. A synchronous
        /// re-render follows only when a preview file exists and Resize has already run for this
        /// session.
        /// </summary>
        internal void SetDisplayRect(Rect newRect)
        {
            lock(syncRoot)
            {
                displayRect = newRect;
            }

            if (!String.IsNullOrEmpty(MainWindow.PreviewImageName))
            {
                if (IsResized)
                {
                    UpdatePreviewImage();
                }
            }
        }
        /// <summary>
        /// Commits through MainWindow.Apply under syncRoot, so it cannot interleave with a preview
        /// render. The finally block runs even when the null check throws. If preview stopping had
        /// been disabled, it re-enables it and clears PreviewOperation.
        /// </summary>
        public virtual string Apply(ImageEditOperation operation, ImageEditType type)
        {
            string retPath = "";
            try
            {
                if (operation == null)
                {
                    throw new ArgumentNullException("operation");
                }
                lock (syncRoot)
                {
                    retPath = MainWindow.Apply(operation, type);
                }
            }
            finally
            {
                if (!IsStopPreviewEnabled)
                {
                    IsStopPreviewEnabled = true;
                    StopPreview();
                }
            }

            return retPath;
        }
        private bool IsStopPreviewEnabled
        {
            get { return isStopPreviewEnabled; }
            set { isStopPreviewEnabled = value; }
        }
        /// <summary>
        /// Clears the preview operation only while stopping is enabled. Setting null queues no
        /// render.
        /// </summary>
        internal void StopPreview()
        {
            if (IsStopPreviewEnabled)
            {
                PreviewOperation = null;
            }
        }
        /// <summary>
        /// Routes through the PreviewOperation setter, which queues a render when the operation is
        /// a new non-null one.
        /// </summary>
        internal void Preview(ImageEditOperation operation)
        {
            PreviewOperation = operation;
        }


        private AutoResetEvent CreatePreviewHandle
        {
            get
            {
                lock (syncRoot)
                {
                    return createPreviewHandle;
                }
            }
        }
        /// <summary>
        /// Worker loop. It sleeps on the event, exits when the stop flag is set, and otherwise
        /// renders the latest requested operation off the UI thread. The bitmap is handed to
        /// MainWindow.UpdatePreview through BeginInvoke, because UI objects may only be touched on
        /// the dispatcher thread.
        /// </summary>
        private static void DoCreatePreview(object obj)
        {
            if (obj == null)
                return;
            ImageModificationControl self = (ImageModificationControl)obj;
            
            while (true)
            {
                self.createPreviewHandle.WaitOne();

                if (self.isStopCreatePreviewThread)
                {
                    self.isStopCreatePreviewThread = false;
                    return;
                }

                bool isCreatePreview;
                ImageEditOperation operation;
                Size size = new Size();

                // The operation, the flag and the display size are copied together under the lock,
                // and the flag is cleared there too, so a request made after the copy stays pending.
                // This keeps a render from mixing a new operation with an old display size.
                lock (self.syncRoot)
                {
                    isCreatePreview = self.isCreatePreview;
                    self.isCreatePreview = false;
                    operation = self.PreviewOperation;
                    size = self.displayRect.Size;
                }
                
                ImageSource previewImage = null;
                // A wake with no pending request (isCreatePreview false) renders and posts nothing.
                if(isCreatePreview)
				{
					// operation may be null here if PreviewOperation was cleared after the
					// request. In that case CreatePreviewImageData passes a null image operation
					// to the delegate.
					previewImage = self.CreatePreviewImage(operation);
                    self.Dispatcher.BeginInvoke(new Action(delegate()
                        {
                            lock (self.syncRoot)
                            {
                                // iscuted is read when the posted delegate runs on the UI thread,
                                // not when the render finished, so a later Resize may change the
                                // value passed.
                                self.MainWindow.UpdatePreview(previewImage, self.iscuted);
                            }
                        }));
                }
            }
        }

		/// <summary>
		/// The flag and the signal are set together under the lock, so the worker cannot copy a
		/// cleared flag between them and miss this request.
		/// </summary>
		void UpdatePreview()
		{
            lock (syncRoot)
            {
                isCreatePreview = true;
                CreatePreviewHandle.Set();
            }
        }

        /// <summary>
        /// Set by each CreatePreviewImage call and read by CreatePreviewImageData. A render on the
        /// UI thread and one on the worker both assign it.
        /// </summary>
        ImageManager manager;
        /// <summary>
        /// Reads the DPI of the target file, makes sure a preview file exists, opens a new
        /// ImageManager on it, and renders through PreviewDirect. Any failure ends as a null image.
        /// </summary>
        private ImageSource CreatePreviewImage(ImageEditOperation operation)
        {
            if (!String.IsNullOrEmpty(MainWindow.TargetImageName))
            {
                GetImageDPI(MainWindow.TargetImageName);
            }
            if (String.IsNullOrEmpty(MainWindow.PreviewImageName))
            {
                MainWindow.CreatePreviewImage();
            }

            manager = new ImageManager(MainWindow.PreviewImageName);
            return CreatePreviewImageSource(operation, DpiX, DpiY, (imageOperation) => manager.PreviewDirect(operation));
        }

        /// <summary>
        /// Both values are reset to 0 first, so an unreadable file or missing property leaves 0 and
        /// the exception is swallowed. Each value is taken from the first byte of the raw property
        /// data read by id.
        /// </summary>
        private void GetImageDPI(string fileName)
        {
            if (!String.IsNullOrEmpty(fileName))
            {
                try
                {
                    this.DpiX = this.DpiY = 0;
                    using (System.Drawing.Image objImage = System.Drawing.Image.FromFile(fileName))
                    {
                        System.Drawing.Imaging.PropertyItem objProp = objImage.GetPropertyItem(0x011A);
                        this.DpiX = objProp.Value[0];
                        objProp = objImage.GetPropertyItem(0x011B);
                        this.DpiY = objProp.Value[0];
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        
        /// <summary>
        /// Wraps data creation and conversion. Any exception, or null data, gives null, and the
        /// caller passes that on as the preview.
        /// </summary>
        private ImageSource CreatePreviewImageSource(ImageEditOperation operation, int dpiX, int dpiY, Func<ImageProcessLib.INMImageOperation, ImageProcessLib.INMImageData> previewDirect)
        {
            try
            {
                var data = CreatePreviewImageData(operation, previewDirect);
                if (data == null)
                {
                    return null;
                }

                return CreateImageSource(data, dpiX, dpiY);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns null when no manager exists or the render throws. The operation is turned into a
        /// library operation for this manager under syncRoot, and the delegate is called inside the
        /// same lock.
        /// </summary>
        private ImageProcessLib.INMImageData CreatePreviewImageData(ImageEditOperation operation, Func<INMImageOperation, INMImageData> previewDirect)
        { 
            INMImageData result = null;
            try
            {

                if (manager != null)
                {
                    lock (syncRoot)
                    {
                        ImageProcessLib.INMImageOperation imageOperation = null;
                        if (operation != null)
                        {
                            imageOperation = operation.GetNMImageOperation(manager.NMImageManager);
                        }

                        result = previewDirect(imageOperation);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }




        /// <summary>
        /// Builds a 32-bit BGRA bitmap from the library buffer. The buffer length is height ×
        /// stride, for example 50 rows × 400 bytes = 20000 bytes for a 100-pixel row. The DPI
        /// passed to BitmapSource.Create is 0, not dpiX or dpiY.
        /// </summary>
        public static ImageSource CreateImageSource( ImageProcessLib.INMImageData data, int dpiX, int dpiY)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var result = System.Windows.Media.Imaging.BitmapSource.Create(
                    data.size.cx,
                    data.size.cy,
                    0,
                    0,
                    System.Windows.Media.PixelFormats.Bgra32,
                    null,//cannot call Freeze on the returned value since its read&write accessible property Palette is not null
                    data.Buffer,
                    data.size.cy * data.Stride,
                    data.Stride);
            // Freezing lets a bitmap made on the worker thread be used on the UI thread. The COM
            // image data is then released once the bitmap has been created.
            result.Freeze();
            if (Marshal.IsComObject(data)) Marshal.ReleaseComObject(data);
            return result;
        }

		static Point dpi;


		/// <summary>
		/// Screen DPI from a Graphics on the desktop window, read lazily and cached in a static
		/// field. A zero X value counts as not read yet, so it is fetched again.
		/// </summary>
		public static Point Dpi
		{
			get
			{

				if(dpi.X == 0)
				{
					using(var desktop = System.Drawing.Graphics.FromHwnd(NativeImageAPI.GetDesktopWindow()))
					{
						dpi = new Point(desktop.DpiX, desktop.DpiY);
					}

				}

				return dpi;
			}
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so a concurrent unsubscribe
        /// cannot null it between the check and the calls. One event is raised per name passed.
        /// </summary>
        void OnPropertyChanged(params string[] properties)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                foreach (string p in properties)
                {
                    handler(this, new PropertyChangedEventArgs(p));
                }
            }
        }

        #endregion

        /// <summary>
        /// Each slider release records an interim undo entry. It points at the current target file
        /// and carries a copy of the adjust settings, flagged IsAdjustImage, and ApplyAdjustCommand
        /// later replaces it if it is still the newest entry.
        /// </summary>
        private void Slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImageEditHelper.AddEditOperation(new EditOperation()
                {
                    ActionName = Strings.IDS_DLGMODIFYIMAGE_TAB_ADJUST,
                    filePath = MainWindow.TargetImageName,
                    sourcePath = MainWindow.SourceImageName,
                    editType = ImageEditType.Adjust,
                    IsAdjustImage = true,
                    AdjustImageOperation = AdjustImage.CreateCopy()
                });
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Runs at most once. Only the explicit Dispose path releases managed resources, while the
        /// finalizer path just marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool isDispose)
        {
            if (_alreadyDisposed)
                return;

            if (isDispose)
            {
                ReleaseResources();
            }

            _alreadyDisposed = true;
        }

        #endregion
    }
}
