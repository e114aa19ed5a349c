using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CalmeVan.Account;
using CalmeVan.helper;
using CalmeVan.ImageHandle;
using CalmeVan.Properties;
using CalmeVan.Resources;
using CalmeVan.ViewModels;
using CalroRix;
using ZenroRen;

namespace CalmeVan
{
    /// <summary>
    /// The state the main window's partial files share: the working image files, the engine
    /// handles, the view mode, the LUT list and the view models of the panels, with the few steps
    /// they all call (load the current result, drop a pending filter or LUT, commit a filter).
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Most images the thumbnail list takes.
        /// </summary>
        private const int MaxFileCount = 50;

        private Log _log = new Log("MainWindow", true);
        private readonly object selectedItemLock = new object();

        // Working copies of the open image (all under AppDataPath): the untouched copy, the copy
        // edits read from (rotations replace it), the last committed result and the previews.
        private string originalImageName = "";
        private string unchangedImageName = "";
        private string sourceImageName = "";
        private string targetImageName = "";
        private string filterImageName = "";
        private string lutImageName = "";
        private string currentSelectedImage = "";
        private string selectedCubeFile = "";
        private bool useWICForTIFF;
        private bool hasChange;
        private bool loadImageFailed;
        private bool heicImageLoadFailed;
        private bool isSASAvailable;
        private IntPtr imageHandle = IntPtr.Zero;
        private RotateFlipType rotateState = RotateFlipType.RotateNoneFlipNone;
        private ImageViewMode imageViewMode = ImageViewMode.TwoImage;
        private ImageProcessType imageProcessType = ImageProcessType.NONE;
        private int pencent = 100;
        private double effectValue = 100;
        private string lastOpenFilePath = "";
        private string lastSaveFilePath = "";
        private string lastLUTFilePath = "";
        // 0 normal, 1 minimised, 2 maximised (as CommonSettings.ShowMode keeps it).
        private int windowShowMode;
        // Title-bar click counter for the double-click test.
        private int i;
        private int currentDisplayedPicture;
        private string signInTitle = Strings.IDS_SIGN_IN;
        private AccountInformation sasInformation;
        private ImageSource accountImageSource;
        private string trackTooltip = Strings.IDS_COLLAPSE;
        private string redEyeText = "";
        private bool isApplyLUTEnabled;
        private bool isOpenExportToOtherAppMenu;
        private bool isShowRedeyeRemovalControl;
        private bool checkingAccountInfo;
        private DispatcherTimer loginTimeoutTimer;
        private readonly RotateImage roateImage = new RotateImage();
        private readonly List<Bitmap> bitmaps = new List<Bitmap>();
        private readonly List<ImageData> imageDatas = new List<ImageData>();
        private readonly AttachmentViewModel attachmentViewModel;
        private readonly ObservableCollection<string> lutFiles = new ObservableCollection<string>();
        private readonly ICollectionView lutFilesView;

        public MainWindow()
        {
            attachmentViewModel = new AttachmentViewModel();
            lutFilesView = CollectionViewSource.GetDefaultView(lutFiles);
            TextPropertyViewModel = new TextPropertyViewModel();
            ClipArtPropertyViewModel = new ClipArtPropertyViewModel();
            ApplyLUTCommand = new GenericCommand(OnApplyLUT) { CanExecuteCallback = o => IsApplyLUTEnabled };
            DataContext = this;
            InitializeComponent();
            ConfineToWorkingArea();
            RestoreWindowPlacement();
            AccountManager.Instance.OnAccountChanged += Instance_OnAccountChanged;
            AITaskManager.Instance.OnAITaskCompleted += AITaskManager_OnAITaskCompleted;
        }

        #region Shared state

        /// <summary>
        /// Folder of the working copies; DeleteTempFile empties it.
        /// </summary>
        public string AppDataPath
        {
            get { return Path.Combine(CommonSettings.FolderPath, "Temp"); }
        }

        public static IntPtr WICHandle
        {
            get
            {
                if (wicHandle == IntPtr.Zero)
                {
                    wicHandle = AlmeLin.EllemexWICProxy.WIC_Create();
                }
                return wicHandle;
            }
        }

        public string SourceImageName
        {
            get { return sourceImageName; }
            set { sourceImageName = value; OnPropertyChanged("SourceImageName"); }
        }

        public string TargetImageName
        {
            get { return targetImageName; }
            set { targetImageName = value; OnPropertyChanged("TargetImageName"); }
        }

        public string PreviewImageName { get; set; }

        /// <summary>
        /// The file the user opened (not a working copy).
        /// </summary>
        public string CurrentSelectedImage
        {
            get { return currentSelectedImage; }
            set
            {
                currentSelectedImage = value;
                OnPropertyChanged("CurrentSelectedImage");
                OnPropertyChanged("HasImageSelected");
                OnPropertyChanged("CurrentSelectedFileExt");
            }
        }

        public bool HasImageSelected
        {
            get { return !string.IsNullOrEmpty(currentSelectedImage); }
        }

        public string CurrentSelectedFileExt
        {
            get { return string.IsNullOrEmpty(currentSelectedImage) ? "" : Path.GetExtension(currentSelectedImage); }
        }

        /// <summary>
        /// The file an AI task or an export reads: the last committed result, else the source copy.
        /// </summary>
        public string AIOperationSourceFilePath
        {
            get { return string.IsNullOrEmpty(TargetImageName) ? sourceImageName : TargetImageName; }
        }

        /// <summary>
        /// The picture shown in the before pane.
        /// </summary>
        public ImageSource Source
        {
            get { return ImageBefore.img.Source; }
        }

        public string LastOpenFilePath
        {
            get { return lastOpenFilePath; }
            set { lastOpenFilePath = value; }
        }

        public ImageViewMode ImageViewMode
        {
            get { return imageViewMode; }
        }

        /// <summary>
        /// True until the user picks a view; an edit then switches to the compared view by itself.
        /// </summary>
        public bool IsAutoSwithView { get; set; } = true;

        public bool IsSaved { get; set; }

        public bool CanUndo
        {
            get { return ImageEditHelper.UndoOperations.Count > 0; }
        }

        public AttachmentViewModel AttachmentViewModel
        {
            get { return attachmentViewModel; }
        }

        public TextPropertyViewModel TextPropertyViewModel { get; private set; }

        public ClipArtPropertyViewModel ClipArtPropertyViewModel { get; private set; }

        public ObservableCollection<string> LUTFiles
        {
            get { return lutFiles; }
        }

        public ICollectionView LUTFilesView
        {
            get { return lutFilesView; }
        }

        /// <summary>
        /// The LUT files shipped in the LUTs folder (shown by name only).
        /// </summary>
        public List<string> DefaultLUTFiles { get; } = new List<string>();

        /// <summary>
        /// First entry of the LUT list: no LUT.
        /// </summary>
        public string SelectLUTString
        {
            get { return string.Format(Strings.IDS_SELECT_LUT, "LUT"); }
        }

        public ICommand ApplyLUTCommand { get; private set; }

        public bool IsApplyLUTEnabled
        {
            get { return isApplyLUTEnabled; }
            set { isApplyLUTEnabled = value; OnPropertyChanged("IsApplyLUTEnabled"); }
        }

        public double EffectValue
        {
            get { return effectValue; }
            set { effectValue = value; OnPropertyChanged("EffectValue"); }
        }

        public bool IsOpenExportToOtherAppMenu
        {
            get { return isOpenExportToOtherAppMenu; }
            set { isOpenExportToOtherAppMenu = value; OnPropertyChanged("IsOpenExportToOtherAppMenu"); }
        }

        public bool IsShowRedeyeRemovalControl
        {
            get { return isShowRedeyeRemovalControl; }
            set { isShowRedeyeRemovalControl = value; OnPropertyChanged("IsShowRedeyeRemovalControl"); }
        }

        public string RedEyeText
        {
            get { return redEyeText; }
            set { redEyeText = value; OnPropertyChanged("RedEyeText"); }
        }

        public string TrackTooltip
        {
            get { return trackTooltip; }
            set { trackTooltip = value; OnPropertyChanged("TrackTooltip"); }
        }

        public string SignInTitle
        {
            get { return signInTitle; }
        }

        public bool IsSASAvailable
        {
            get { return isSASAvailable; }
        }

        public AccountInformation SasInformation
        {
            get { return sasInformation; }
        }

        public ImageSource AccountImageSource
        {
            get { return accountImageSource; }
            set { accountImageSource = value; OnPropertyChanged("AccountImageSource"); }
        }

        public bool CheckingAccountInfo
        {
            get { return checkingAccountInfo; }
            set { checkingAccountInfo = value; OnPropertyChanged("CheckingAccountInfo"); }
        }

        public string Version { get; set; }

        public string NewVersion { get; set; }

        public string ReleaseNote { get; set; }

        // Tool panels shown in the edit bar.
        public bool IsEditorSupported { get; set; } = true;
        public bool IsFilterSupported { get; set; } = true;
        public bool IsTextSupported { get; set; } = true;
        public bool IsClipArtSupported { get; set; } = true;

        private static string GetResourceString(string key)
        {
            return StringLoader.LoadString(key);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Shared steps

        /// <summary>
        /// Shows the last committed result in the after panes, or the source copy when there is
        /// none yet.
        /// </summary>
        private void UILoadTargetImage()
        {
            string file = string.IsNullOrEmpty(TargetImageName) ? sourceImageName : TargetImageName;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return;
            }

            ImageLater.LoadImage(file, useWICForTIFF);
            ImageLater.Refresh(ImageEditType.None);
            ImageLaterSource.LoadImage(file, useWICForTIFF);
            ImageLaterSource.Refresh(ImageEditType.None);
        }

        /// <summary>
        /// A finished AI task's image is committed as the new result and an undo step, and shown in
        /// the after panes.
        /// </summary>
        private void AITaskManager_OnAITaskCompleted(object sender, AITaskManager.AITaskCompletedEventArgs e)
        {
            if (!e.IsSuccessful || string.IsNullOrEmpty(e.EffectedImageFilePath) || !File.Exists(e.EffectedImageFilePath))
            {
                return;
            }

            TargetImageName = e.EffectedImageFilePath;
            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = e.ActionTag,
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.None
            });
            hasChange = true;
            UILoadTargetImage();
        }

        /// <summary>
        /// Shows an undo step's result as the current one (the source copy when empty).
        /// </summary>
        internal void ShowEditResult(string filePath)
        {
            TargetImageName = filePath;
            UILoadTargetImage();
        }

        /// <summary>
        /// The LUT preview runs on the dispatcher after the waiting mask is shown.
        /// </summary>
        private Task ApplyLUTAsync(string strCubeFile, bool addToOperationSerier)
        {
            return Dispatcher.InvokeAsync(() => ApplyLUT(strCubeFile, addToOperationSerier), DispatcherPriority.Background).Task;
        }

        /// <summary>
        /// Drops a pending LUT: the list goes back to "no LUT", which shows the committed result.
        /// </summary>
        private void CancelLUTApply()
        {
            OperationCache.ClearLUTCache();
            lutImageName = "";
            selectedCubeFile = "";
            IsApplyLUTEnabled = false;
            if (LUTFilesView.CurrentPosition > 0)
            {
                LUTFilesView.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Drops the previewed filter and shows the committed result again.
        /// </summary>
        private void CancelFilter()
        {
            if (string.IsNullOrEmpty(filterImageName))
            {
                return;
            }

            filterImageName = "";
            imageProcessType = ImageProcessType.NONE;
            UILoadTargetImage();
        }

        /// <summary>
        /// Commits the previewed filter as the new result and an undo step.
        /// </summary>
        private void ApplyFilter()
        {
            if (string.IsNullOrEmpty(filterImageName) || !File.Exists(filterImageName))
            {
                return;
            }

            var filter = FilterListBox.SelectedItem as Filter;
            TargetImageName = filterImageName;
            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = filter != null ? filter.FilterName : imageProcessType.ToString(),
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.None
            });
            filterImageName = "";
            imageProcessType = ImageProcessType.NONE;
        }

        /// <summary>
        /// With no thumbnail left: closes the image and shows the first-open button again.
        /// </summary>
        private void BtnLoadImage_Click(object sender, RoutedEventArgs e)
        {
            ImprotFileUIPrepare();
            ImageEditHelper.Reset();
            OperationCache.ClearLUTCache();
            originalImageName = "";
            unchangedImageName = "";
            SourceImageName = "";
            TargetImageName = "";
            PreviewImageName = "";
            filterImageName = "";
            lutImageName = "";
            CurrentSelectedImage = "";
            txtStatus.Text = "";
            statusTooltip.Text = "";
            btnFirstOpen.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The same source file whatever case or relative form its path takes.
        /// </summary>
        private string OpenSourceImageName(string fileName)
        {
            return string.IsNullOrEmpty(fileName) ? "" : Path.GetFullPath(fileName).ToUpperInvariant();
        }

        /// <summary>
        /// Offers the upgrade dialog. Only an explicit request shows it when no newer version is
        /// known (there is no update service here, so NewVersion stays the running version).
        /// </summary>
        private void CheckAndShowNewVersionDetailInfoDialog(bool showAlways)
        {
            if (!showAlways && string.Equals(NewVersion, Version))
            {
                return;
            }

            var dlg = new UpgradeDialog(Ellemex.License.EllemexApplicationId.EllemexApp_CalmeVan2027, false, NewVersion, ReleaseNote) { Owner = this };
            dlg.ShowDialog();
        }

        /// <summary>
        /// A sign-in that does not finish within two minutes stops counting as in progress.
        /// </summary>
        private void StartLoginTimeoutTimer()
        {
            StopLoginTimeoutTimer();
            loginTimeoutTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(2) };
            loginTimeoutTimer.Tick += (s, e) =>
            {
                StopLoginTimeoutTimer();
                CheckingAccountInfo = false;
            };
            loginTimeoutTimer.Start();
        }

        private void StopLoginTimeoutTimer()
        {
            if (loginTimeoutTimer != null)
            {
                loginTimeoutTimer.Stop();
                loginTimeoutTimer = null;
            }
        }

        #endregion
    }
}
