/*
 * Dialog for choosing a disc project type, together with an AVCHD medium or a DVD variant, either
 * to start a burn project or to switch the current project's format, depending on the
 * DiscFormatDlgType passed in. Init reads license permissions into read-only flags and default
 * selections, and the option lists are built on first access by the bindings. On OK, the burn path
 * sends a create or select-device command right away. The switch path runs the switch command on a
 * BackgroundWorker while a modal, indeterminate progress dialog is shown. The worker writes
 * _switchDiscFormatSucceed, and the completion callback reads it, on the UI thread, to decide
 * whether to send the follow-up switch command.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Ellemex.License;
using SelleVan.Common;
using SelleVan.EditingUI;
using SelleVan.NVResources;



namespace SelleVan
{
    /// <summary>
    /// Interaction logic for DiscFormatSelectionDlg.xaml
    /// </summary>
    public partial class DiscFormatSelectionDlg
    {
        #region vars

        AVCHDMedium_Mode _avchdMode;
        string _dvdMode;

        ObservableCollection<AVCHDMedium_Mode> _avchdOptions;
        ObservableCollection<string> _dvdOptions;

        DiscFormatDlgType _type;

        bool _switchDiscFormatSucceed = false;

        ProgressDlg _progressDialog = null;
        ProgressEventViewModel<int> _progressViewModel = null;

        #endregion

        #region priority functions

        /// <summary>
        /// Init must run before the optional overrides because it sets the defaults, AVCHD Disc and
        /// StartPageDVD. A non-empty dvdMode or a non-Invalid avchdMode then replaces them. For
        /// example, new DiscFormatSelectionDlg(type) keeps both defaults. _type is set first
        /// because DVDOptions reads it when the bindings built by InitializeComponent first query
        /// the list, and DataContext is assigned before InitializeComponent so those bindings
        /// resolve against this dialog.
        /// </summary>
        public DiscFormatSelectionDlg(DiscFormatDlgType type, AVCHDMedium_Mode avchdMode = AVCHDMedium_Mode.AVCHDMedium_Mode_Invalid, String dvdMode = "")
        {
            _type = type;
            Init();
            if (!string.IsNullOrEmpty(dvdMode))
            {
                _dvdMode = dvdMode;
            }
            if (avchdMode != AVCHDMedium_Mode.AVCHDMedium_Mode_Invalid)
            {
                _avchdMode = avchdMode;
            }
            DataContext = this;
            InitializeComponent();

            Owner = AppSolution.MainWindow;
        }

        #endregion

        #region properties

        public ProjectType SelectedProjectType
        {
            get { return (ProjectType)GetValue(SelectedProjectTypeProperty); }
            set { SetValue(SelectedProjectTypeProperty, value); }
        }
        /// <summary>
        /// Defaults to DVD-Video, so OK without any change in the UI treats the choice as
        /// DVD-Video.
        /// </summary>
        public static readonly DependencyProperty SelectedProjectTypeProperty =

            DependencyProperty.Register("SelectedProjectType", typeof(ProjectType), typeof(DiscFormatSelectionDlg),

            new UIPropertyMetadata(ProjectType.EProjectType_DVDVideo));

        /// <summary>
        /// These setters only store the field and raise no change notification, so changes made
        /// from code after binding are not pushed to the UI.
        /// </summary>
        public AVCHDMedium_Mode AVCHDMode
        {
            get { return _avchdMode; }
            set { _avchdMode = value; }
        }

        public string DVDMode
        {
            get { return _dvdMode; }
            set { _dvdMode = value; }
        }

        public ObservableCollection<AVCHDMedium_Mode> AVCHDOptions
        {
            get
            {
                // Built once and cached, and never rebuilt for the dialog's lifetime.
                if (_avchdOptions == null)
                {
                    // The order has been changed and the item which is the first one should be default value.
                    _avchdOptions = new ObservableCollection<AVCHDMedium_Mode>
                    {
                        AVCHDMedium_Mode.AVCHDMedium_Mode_Disc,
                        AVCHDMedium_Mode.AVCHDMedium_Mode_Hd,
                        AVCHDMedium_Mode.AVCHDMedium_Mode_Memory_Stick,
                        AVCHDMedium_Mode.AVCHDMedium_Mode_SD_Card,
                        AVCHDMedium_Mode.AVCHDMedium_Mode_USB_Stick
                    };
                }
                return _avchdOptions;
            }
        }

        public ObservableCollection<string> DVDOptions
        {
            get
            {
                // Built once and cached; it depends on _type and on the connected burners at the
                // moment of first access.
                if (_dvdOptions == null)
                {
                    _dvdOptions = new ObservableCollection<string>();
                    
                    if (DocTypePermission.IsDVDVideoEnabled())
                    {
                        _dvdOptions.Add(Strings.StartPageDVD);
                    }

                    // Editable-DVD entries appear only when burning and only when the license
                    // permits them; with no burner found, none are added.
                    if (_type == DiscFormatDlgType.BurnDisc && DocTypePermission.IsDVDVREnabled())
                    {
                        var deviceNameList = AMCMethods.ExpressFunc.GetDeviceNameList(ExEllemexDeviceType.EnDeviceType_Burn, "DISC");
                        // Each burner entry starts with its drive letter, and OKButton_Click later
                        // reads that first character back from DVDMode. With one burner the entry
                        // is the letter plus the editable-DVD text; with two or more, each entry
                        // also carries the device name in parentheses, so the entries can be told
                        // apart.
                        if (deviceNameList.Count == 1)
                        {
                            _dvdOptions.Add(deviceNameList[0].DriveLetter + Strings.StartPageEditableDVD);
                        }
                        else if (deviceNameList.Count > 1)
                        {
                            foreach (var deviceInfo in deviceNameList)
                            {
                                _dvdOptions.Add(deviceInfo.DriveLetter + String.Format("{0} ({1})", Strings.StartPageEditableDVD, deviceInfo.DeviceName));
                            }
                        }
                    }

                    if (DocTypePermission.IsMiniDVDEnabled())
                    {
                        _dvdOptions.Add(Strings.StartPageminiDVD);
                    }

                    
                }
                return _dvdOptions;
            }
        }

        #endregion

        #region Public properties
        public bool IsDVDVideoEnabled
        {
            get; private set;
        }

        public bool IsAVCHDEnabled
        {
            get; private set;
        }

        public bool IsBluRayEnabled
        {
            get; private set;
        }

        public bool IsSuperVCDEnabled
        {
            get; private set;
        }

        public bool IsVCDEnabled
        {
            get; private set;
        }

        public bool IsAVCHDLimited
        {
            get; private set;
        }

        public bool IsBluRayLimited
        {
            get; private set;
        }

        public bool IsDVDVideoLimited
        {
            get; private set;
        }
        #endregion

        #region Events

        /// <summary>
        /// Adapt the width of the combox box.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">event arg.</param>
        private void OnDialogLoaded(object sender, RoutedEventArgs e)
        {
            // After layout, both combo boxes are widened to the wider of the two, so they line up;
            // for example, widths 120 and 150 both become 150. Nothing happens if either box is
            // missing or the widths already match.
            if (AVCHDOptionsComboBox != null && DVDOptionsComboBox != null &&
                AVCHDOptionsComboBox.ActualWidth != DVDOptionsComboBox.ActualWidth)
            {
                double width = Math.Max(AVCHDOptionsComboBox.ActualWidth, DVDOptionsComboBox.ActualWidth);
                if (width > 0d)
                {
                    AVCHDOptionsComboBox.Width = DVDOptionsComboBox.Width = width;
                }
            }
        }

        /// <summary>
        /// Sets the default selections and reads the license flags that the XAML binds to for
        /// enabling formats and showing upgrade icons.
        /// </summary>
        private void Init()
        {
            _avchdMode = AVCHDMedium_Mode.AVCHDMedium_Mode_Disc;
            _dvdMode = Strings.StartPageDVD;

            IsAVCHDEnabled = DocTypePermission.IsAVCHDEnabled();
            IsBluRayEnabled = DocTypePermission.IsBluRayEnabled();
            IsDVDVideoEnabled = DocTypePermission.IsDVDVideoEnabled();
            bool isVCDEnabled = LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.EItag_FeatureBurnVCD, false) != 0;
            bool isSuperVCDEnabled = LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.EItag_AddSVCDFormat, false) != 0;
            // Super VCD is offered only when both the VCD and the SVCD limitation values are
            // non-zero. For example, a VCD value of 0 with an SVCD value of 1 leaves it disabled.
            IsSuperVCDEnabled = isSuperVCDEnabled && isVCDEnabled;
            IsVCDEnabled = isVCDEnabled;
            IsAVCHDLimited = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.EItag_BurnDiscInAVCHDFormat);
            IsBluRayLimited = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.EItag_BurnDiscInBluRayFormat);
            IsDVDVideoLimited = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.EItag_AddSVCDFormat);

            _switchDiscFormatSucceed = false;
        }

        /// <summary>
        /// A choice whose format is flagged as limited leaves the dialog open without setting
        /// DialogResult. The type-specific handling below runs in either case.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            bool limitedProduct = false;
            if ((SelectedProjectType == ProjectType.EProjectType_AVCHD && IsAVCHDLimited) ||
                (SelectedProjectType == ProjectType.EProjectType_BluRay && IsBluRayLimited) ||
                (SelectedProjectType == ProjectType.EProjectType_DVDVideo && IsDVDVideoLimited))
            {
                limitedProduct = true;
            }

            if (!limitedProduct)
            {
                DialogResult = true;
                Close();
            }
            // Burn path: the selected project type, and for AVCHD the medium mode, are passed as
            // integer arguments to the create-burn-project command.
            if (_type == DiscFormatDlgType.BurnDisc)
            {
                if (SelectedProjectType == ProjectType.EProjectType_AVCHD)
                {
                    // Records one analytics event per AVCHD medium; a mode not listed here records
                    // none at this level but still reaches the command below.
                    switch (AVCHDMode)
                    {
                        case AVCHDMedium_Mode.AVCHDMedium_Mode_Disc:
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - DVD", "Burn AVCHD", "Home screen");
                                break;
                            }
                        case AVCHDMedium_Mode.AVCHDMedium_Mode_Hd:
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - Hard Drive folder", "Burn AVCHD", "Home screen");
                                break;
                            }
                        case AVCHDMedium_Mode.AVCHDMedium_Mode_Memory_Stick:
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - Memory Stick", "Burn AVCHD", "Home screen");
                                break;
                            }
                        case AVCHDMedium_Mode.AVCHDMedium_Mode_SD_Card:
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - SD Card", "Burn AVCHD", "Home screen");
                                break;
                            }
                        case AVCHDMedium_Mode.AVCHDMedium_Mode_USB_Stick:
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - USB Stick", "Burn AVCHD", "Home screen");
                                break;
                            }
                    }
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn AVCHD", "Burn Video Disc", "Home screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
                    AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_CreateBurnProject, (IntPtr)(int)SelectedProjectType, (IntPtr)(int)AVCHDMode);
                }
                else if (SelectedProjectType == ProjectType.EProjectType_DVDVideo)
                {
                    // DVDMode is compared with the same localized strings used to build
                    // DVDOptions. Plain DVD and mini DVD each create a project of their type. Any
                    // other value is a burner entry, and its first character, the drive letter
                    // (for example 'E'), is passed to the select-burn-device command.
                    if (DVDMode == Strings.StartPageDVD)
                    {
                        GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn DVD-Video", "Burn Video Disc", "Home screen");
                        GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
                        AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_CreateBurnProject, (IntPtr)(int)ProjectType.EProjectType_DVDVideo, IntPtr.Zero);
                    }
                    else if (DVDMode == Strings.StartPageminiDVD)
                    {
                        AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_CreateBurnProject, (IntPtr)(int)ProjectType.EProjectType_MiniDVDVideo, IntPtr.Zero);
                    }
                    else
                    {
                        AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SelectBurnDevice, (IntPtr)DVDMode[0], IntPtr.Zero);
                    }
                }
                else
                {
                    // Every remaining type, such as Blu-ray or VCD, is passed through unchanged;
                    // only Blu-ray records analytics events.
                    if (SelectedProjectType == ProjectType.EProjectType_BluRay)
                    {
                        GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn Blu-ray", "Burn Video Disc", "Home screen");
                        GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
                    }
                    AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_CreateBurnProject, (IntPtr)(int)SelectedProjectType, IntPtr.Zero);
                }
            }
            else if (_type == DiscFormatDlgType.SwitchDiscFormat)
            {
                // Switch path: the switch command runs off the UI thread while a progress dialog
                // is shown.
                ShowProgressDialog();
            }
        }

        /// <summary>
        /// The worker is started before ShowDialog. ShowDialog then blocks this method in a modal
        /// loop until CloseProgressDialog closes the dialog, and RunWorkerCompleted is raised
        /// through the UI thread's dispatcher while that loop pumps messages. The null check keeps
        /// a second call from opening another progress dialog while one exists.
        /// </summary>
        private void ShowProgressDialog()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += SwitchDiscFormat_DoWork;
            worker.RunWorkerCompleted += SwitchDiscFormat_RunWorkerCompleted;
            worker.RunWorkerAsync();

            if (_progressDialog == null)
            {
                _progressViewModel = new ProgressEventViewModel<int>(0, 100);
                // Cancel is disabled and progress is indeterminate because the switch command
                // reports no progress and cannot be stopped.
                _progressViewModel.IsCancelEnabled = false;
                _progressViewModel.IsIndeterminate = true;
                _progressDialog = new ProgressDlg(null);
                _progressDialog.DataContext = _progressViewModel;
                _progressDialog.IsFinished = false;
                _progressDialog.SourceInitialized += _progressDialog_SourceInitialized;
                _progressDialog.ShowDialog();

            }
        }

        /// <summary>
        /// Closing is posted at Background priority instead of being done here. The follow-up
        /// command runs only after the progress dialog is closed, and only if the worker reported
        /// success.
        /// </summary>
        private void SwitchDiscFormat_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new Action(() =>
                {
                    CloseProgressDialog();
                    if (_switchDiscFormatSucceed)
                    {
                       AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SwitchDiscFormat, System.IntPtr.Zero, System.IntPtr.Zero);                      
                    }
                })
            );

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                // Detaching both handlers drops the worker's references to this dialog once it has
                // finished.
                worker.DoWork -= SwitchDiscFormat_DoWork;
                worker.RunWorkerCompleted -= SwitchDiscFormat_RunWorkerCompleted;
            }
        }

        /// <summary>
        /// Runs on a worker thread. SelectedProjectType is a dependency property, so it is read
        /// through the UI dispatcher, while AVCHDMode and DVDMode are plain fields read directly.
        /// proType starts as Invalid, and that is the value sent by the final branch if the
        /// dispatcher call does not set it.
        /// </summary>
        private void SwitchDiscFormat_DoWork(object sender, DoWorkEventArgs e)
        {
            ProjectType proType = ProjectType.EProjectType_Invalid;
            DispatcherExtension.TryInvoke(System.Windows.Application.Current.Dispatcher, DispatcherPriority.Background, new Action(() =>
            {
                proType = SelectedProjectType;
            }));
            if (proType == ProjectType.EProjectType_AVCHD)
            {
                _switchDiscFormatSucceed = AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SwitchTo, (IntPtr)(int)proType, (IntPtr)(int)AVCHDMode);
            }
            else if (proType == ProjectType.EProjectType_DVDVideo)
            {
                // A DVDMode that matches neither string, meaning a burner entry, sends no command.
                // _switchDiscFormatSucceed then keeps its value, false from Init, so no follow-up
                // command is issued.
                if (DVDMode == Strings.StartPageDVD)
                {
                    _switchDiscFormatSucceed = AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SwitchTo, (IntPtr)(int)ProjectType.EProjectType_DVDVideo, IntPtr.Zero);
                }
                else if (DVDMode == Strings.StartPageminiDVD)
                {
                     _switchDiscFormatSucceed = AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SwitchTo, (IntPtr)(int)ProjectType.EProjectType_MiniDVDVideo, IntPtr.Zero);
                }
            }
            else
            {
                _switchDiscFormatSucceed = AMCMethods.CommandHandler(AMCCommandId.EId_ChooseDiscType_SwitchTo, (IntPtr)(int)proType, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Both fields are cleared even when no dialog exists, so the next ShowProgressDialog
        /// builds a new dialog and view model.
        /// </summary>
        private void CloseProgressDialog()
        {
            if (_progressDialog != null)
            {
                _progressDialog.SourceInitialized -= _progressDialog_SourceInitialized;
                _progressDialog.IsFinished = true;
                _progressDialog.Close();
            }

            _progressDialog = null;
            _progressViewModel = null;
        }

        void _progressDialog_SourceInitialized(object sender, EventArgs e)
        {
            
        }

        #endregion
    }
}
