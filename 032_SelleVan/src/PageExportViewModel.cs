/*
 * Runs the export page: it turns messages from the native export engine into bindable properties,
 * and it sends the user's choices back to the engine through AMCMethods.CommandHandler.
 * HandleMessage takes window-style messages whose wParam and lParam carry UTF-16 string pointers,
 * indexes or flags. OnCopyData takes copy-data commands that mark the start, end, failure or abort
 * of an export and that deliver the preview size. Several selections and check boxes write into
 * AppSolution.Configuration.Export as they change, and OnLoaded reads them back. Optional subtitle
 * export is staged in order: PrepareSubtitleExport swaps in a saved title,
 * CommitPreparedSubtitleExport confirms it, and the finished command writes the .srt file and
 * restores the title. Every failure path undoes the swap through CancelPreparedSubtitleExport.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;
using SelleVan.Common;
using Ellemex.License;
using SelleVan.Editing;
using SelleVan.AssetsManager;
using SelleVan.AssetsManager.Serialization;
using SelleVan.EditingUI;
using SelleVan.NVResources;

namespace SelleVan
{
    /// <summary>
    /// Every property setter raises OnPropertyChanged with its property name written as a string
    /// literal, so renaming a property also means changing that string and any binding that uses
    /// it. The base view model is built with a null parent.
    /// </summary>
    public class PageExportViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// These are the message identifiers that HandleMessage switches on. Each case reads wParam
        /// and lParam in its own way, so a value here has to match the number the engine sends for
        /// that message.
        /// </summary>
        private const int WM_EXPORT_INIT_FORMAT = 0xCB6;
        private const int WM_EXPORT_INIT_PROFILE = 0xCB7;
        private const int WM_EXPORT_INIT_HARDWARE = 0xCB8;
        private const int WM_EXPORT_ENABLE_CONTROL = 0xCB9;
        private const int WM_EXPORT_SHOW_CONTROL = 0xCBA;
        private const int WM_EXPORT_SETSTRING_CONTROL = 0xCBB;
        private const int WM_EXPORT_OUTPUT_FILE = 0xCBC;
        private const int WM_EXPORT_PROGRESS = 0xCBD;
        private const int WM_EXPORT_SAMPLE_RECEIVED = 0xCBE;
        private const int WM_EXPORT_IS_VERTICAL = 0xCBF;
        private const int WM_EXPORT_ENABLE_CHILDREN = 0xCC0;
        private const int WM_EXPORT_CONFIGURE_PROFILE = 0xCC1;

        /// <summary>
        /// Each list starts as null and is created on the first read of its public property.
        /// HandleMessage and EnableChild use the _formatList and _profileList fields directly, so
        /// those lists must already have been read, normally by the view's bindings.
        /// </summary>
        private ObservableCollection<ExportTypeItem> _exportTypeList = null;
        private ObservableCollection<string> _formatList = null;
        private ObservableCollection<string> _profileList = null;
        private ObservableCollection<string> _hardwareList = null;
        private ObservableCollection<string> _upScaleQualityList = null;
        /// <summary>
        /// An index of -1 means nothing is selected. The index setters only forward an index of 0
        /// or more to the engine.
        /// </summary>
        private int _selectExportTypeIndex = -1;
        private int _selectFormatIndex = -1;
        /// <summary>
        /// These fields are public. Writing one directly skips the change notification and the
        /// configuration write that the matching property setter performs.
        /// </summary>
        public int _selectUpscaleQuality = -1;
        public int _selectPriorityIndex = -1;
        public int _selectFinishIndex = -1;
        private int _selectProfileIndex = -1;
        private int _selectHardWareIndex = -1;
        private bool _formatComboBoxEnabled = false;
        private bool _profileComboBoxEnabled = false;
        private bool _upscaleComboBoxEnabled = false;
        private bool _exportTypeEnable = true;
        private bool _isConfigureEnabled = true;
        private bool _isHardwareEnabled = false;
        private bool _isHardwareChecked = false;
        private bool _hardwareComboBoxEnable = false;
        private bool _isUpscaleCheckBtnEnabled = false;
        private bool _isAIUpscaleChecked = false;
        private bool _isAddtoLibrary = false;
        private bool _isAddtoLibraryEnabled = true;
        /// <summary>
        /// This flag is true from a successful PrepareSubtitleExport until
        /// RestoreTitleInfoAfterSubtitleExport runs. While it is true, the subtitle option stays
        /// disabled and WM_EXPORT_OUTPUT_FILE keeps the pending .srt path up to date.
        /// </summary>
        private bool _isExportSubtitleToFile = false;
        private bool _exportSubtitleForCurrentJob = false;
        /// <summary>
        /// This holds the title info that was in effect before the subtitle export swapped it. It
        /// stays non-null after a restore whose SetTitleInfo threw, and while it is non-null
        /// PrepareSubtitleExport refuses to stage another job.
        /// </summary>
        private TitleLoadInfo _titleInfoBeforeSubtitleExport;
        private string _subtitleFilePathForCurrentJob = string.Empty;
        private bool _isBrowseEnable = true;
        private bool _isFileNameEnable = true;
        private bool _showProgress = false;
        private bool _showNoHardware = false;
        private bool _showVSRLink = true;
        private bool _showAISRHeader = false;
        private bool _showExportSubtitle = false;
        private bool _isVerticalVideo = false;
        private bool _isMultipleExport = false;
        private bool _isShutdownPC = false;
        private string _exportFileName = string.Empty;
        private string _outputDetail = string.Empty;
        private string _totalLength = string.Empty;
        private string _currentPos = string.Empty;
        private string _ETA = string.Empty;
        private string _formatDes = string.Empty;
        private string _formatToolTip = string.Empty;
        private string _exportToFileDes = string.Empty;
        /// <summary>
        /// Progress runs from 0 to 100. It is fed by WM_EXPORT_PROGRESS and forced to 100 when the
        /// finished command arrives.
        /// </summary>
        private double _progress = 0.0;
        private bool _isRunning = false;
        private bool _showPreviewImage = false;
        private BitmapSource _previewImage = null;
        private bool _showHardwareComboBox = true;
        private bool _showHardwareCheckBtn = true;
        private bool _showConfigure = true;
        private bool _showAIUpscaling = true;
        private bool _showProfile = true;

        /// <summary>
        /// The two labels set here are the same ones the non-vertical branch of
        /// WM_EXPORT_IS_VERTICAL sets, so the page reads correctly before that message arrives.
        /// </summary>
        public PageExportViewModel()
            : base(null)
        {
            FormatDes = Strings.GetString("EditingUI.AssetFormat");
            ExportToFileDes = Strings.GetString("idsExportToFile");
        }
        /// <summary>
        /// This field is filled by the TransTargetSetting copy-data command. Its bitmapWidth and
        /// bitmapHeight size the preview bitmap that WM_EXPORT_SAMPLE_RECEIVED fills, so that
        /// command has to arrive before preview samples do.
        /// </summary>
        TargetSetting _targetSetting;

        private byte[] _pixelsBuffer;
        private byte[] _flippedPixelsBuffer;
        /// <summary>
        /// The preview bitmap is reused from sample to sample while the target size stays the same.
        /// It is cleared on load and on unload so that the first new sample builds a fresh one.
        /// </summary>
        private WriteableBitmap _wb;

        #region Properties
        /// <summary>
        /// Each read builds a new DelegateCommand that opens the localized help page for AI
        /// upscaling.
        /// </summary>
        public ICommand AIUpscalingHelpCommand
        {
            get
            {
                return new DelegateCommand<object>(this.OnAIUpscalingHelp);
            }
        }

        /// <summary>
        /// Each read builds a new command that asks the engine to open its VSR prompt.
        /// </summary>
        public ICommand PromptVSRCommand
        {
            get
            {
                return new DelegateCommand<object>(this.OnPromptVSR);
            }
        }

        public BitmapSource PreviewImage
        {
            set
            {
                _previewImage = value;
                OnPropertyChanged("PreviewImage");
            }
            get
            {
                return _previewImage;
            }
        }
        /// <summary>
        /// Encodes the bitmap as a single-frame PNG. FileMode.Create overwrites any existing file
        /// at filePath, and the using block closes the stream even if Save throws.
        /// </summary>
        public static void SaveBitmapSourceToPng(BitmapSource bitmap, string filePath)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }

        public bool IsConfigureEnabled
        {
            set
            {
                _isConfigureEnabled = value;
                OnPropertyChanged("IsConfigureEnabled");
            }
            get
            {
                return _isConfigureEnabled;
            }
        }
        public bool IsBrowseEnable
        {
            set
            {
                _isBrowseEnable = value;
                OnPropertyChanged("IsBrowseEnable");
            }
            get
            {
                return _isBrowseEnable;
            }
        }
        /// <summary>
        /// Also raises IsExportSubtitleOptionEnabled, because that computed property reads
        /// _isFileNameEnable and would otherwise not refresh.
        /// </summary>
        public bool IsFileNameEnable
        {
            set
            {
                _isFileNameEnable = value;
                OnPropertyChanged("IsFileNameEnable");
                OnPropertyChanged("IsExportSubtitleOptionEnabled");
            }
            get
            {
                return _isFileNameEnable;
            }
        }
        public bool IsUpscaleCheckBtnEnabled
        {
            set
            {
                _isUpscaleCheckBtnEnabled = value;
                OnPropertyChanged("IsUpscaleCheckBtnEnabled");
            }
            get
            {
                return _isUpscaleCheckBtnEnabled;
            }
        }
        /// <summary>
        /// IsExportSubtitleOptionEnabled depends on _isRunning, so it is raised here as well, which
        /// greys out the subtitle option while an export runs.
        /// </summary>
        public bool IsRunning
        {
            set
            {
                _isRunning = value;
                OnPropertyChanged("IsRunning");
                OnPropertyChanged("IsExportSubtitleOptionEnabled");
            }
            get
            {
                return _isRunning;
            }
        }
        public bool ShowPreviewImage
        {
            set
            {
                _showPreviewImage = value;
                OnPropertyChanged("ShowPreviewImage");
            }
            get
            {
                return _showPreviewImage;
            }
        }
        public string FormatDes
        {
            set
            {
                _formatDes = value;
                OnPropertyChanged("FormatDes");
            }
            get
            {
                return _formatDes;
            }
        }
        public string FormatToolTip
        {
            set
            {
                _formatToolTip = value;
                OnPropertyChanged("FormatToolTip");
            }
            get
            {
                return _formatToolTip;
            }
        }

        /// <summary>
        /// Writes the choice into the export configuration at once, so OnLoaded can restore it the
        /// next time the page opens.
        /// </summary>
        public bool IsShutdownPC
        {
            set
            {
                _isShutdownPC = value;
                AppSolution.Configuration.Export.IsShutdownPCEnabled = value;
                OnPropertyChanged("IsShutdownPC");
            }
            get
            {
                return _isShutdownPC;
            }
        }

        public bool IsAddtoLibraryEnabled
        {
            set
            {
                _isAddtoLibraryEnabled = value;
                OnPropertyChanged("IsAddtoLibraryEnabled");
            }
            get
            {
                return _isAddtoLibraryEnabled;
            }
        }
        public bool ExportTypeEnabled
        {
            set
            {
                _exportTypeEnable = value;
                OnPropertyChanged("ExportTypeEnabled");
            }
            get
            {
                return _exportTypeEnable;
            }
        }
        public bool FormatComboBoxEnabled
        {
            set
            {
                _formatComboBoxEnabled = value;
                OnPropertyChanged("FormatComboBoxEnabled");
            }
            get
            {
                return _formatComboBoxEnabled;
            }
        }

        public bool HardwareComboBoxEnable
        {
            set
            {
                _hardwareComboBoxEnable = value;
                OnPropertyChanged("HardwareComboBoxEnable");
            }
            get
            {
                return _hardwareComboBoxEnable;
            }
        }

        public bool ShowProgress
        {
            set
            {
                _showProgress = value;
                OnPropertyChanged("ShowProgress");
            }
            get
            {
                return _showProgress;
            }
        }
        public bool ShowProfile
        {
            set
            {
                _showProfile = value;
                OnPropertyChanged("ShowProfile");
            }
            get
            {
                return _showProfile;
            }
        }
        public bool ShowAISRHeader
        {
            set
            {
                _showAISRHeader = value;
                OnPropertyChanged("ShowAISRHeader");
            }
            get
            {
                return _showAISRHeader;
            }
        }

        public bool ShowNoHardware
        {
            set
            {
                _showNoHardware = value;
                OnPropertyChanged("ShowNoHardware");
            }
            get
            {
                return _showNoHardware;
            }
        }

        public bool ShowVSRLink
        {
            set
            {
                _showVSRLink = value;
                OnPropertyChanged("ShowVSRLink");
            }
            get
            {
                return _showVSRLink;
            }
        }

        public string ExportToFileDes
        {
            set
            {
                _exportToFileDes = value;
                OnPropertyChanged("ExportToFileDes");
            }
            get
            {
                return _exportToFileDes;
            }
        }

        /// <summary>
        /// Persists the visibility into the export configuration as well as raising the
        /// notification.
        /// </summary>
        public bool ShowHardwareComboBox
        {
            set
            {
                _showHardwareComboBox = value;
                AppSolution.Configuration.Export.IsExportHardwareShowed = value;

                OnPropertyChanged("ShowHardwareComboBox");
            }
            get
            {
                return _showHardwareComboBox;
            }
        }

        public bool ShowHardwareCheckBtn
        {
            set
            {
                _showHardwareCheckBtn = value;
                OnPropertyChanged("ShowHardwareCheckBtn");
            }
            get
            {
                return _showHardwareCheckBtn;
            }
        }

        public bool ShowAIUpscaling
        {
            set
            {
                _showAIUpscaling = value;
                OnPropertyChanged("ShowAIUpscaling");
            }
            get
            {
                return _showAIUpscaling;
            }
        }
        public bool ShowConfigure
        {
            set
            {
                _showConfigure = value;
                OnPropertyChanged("ShowConfigure");
            }
            get
            {
                return _showConfigure;
            }
        }
        public bool ProfileComboBoxEnabled
        {
            set
            {
                _profileComboBoxEnabled = value;
                OnPropertyChanged("ProfileComboBoxEnabled");
            }
            get
            {
                return _profileComboBoxEnabled;
            }
        }
        public bool UpscaleComboBoxEnabled
        {
            set
            {
                _upscaleComboBoxEnabled = value;
                OnPropertyChanged("UpscaleComboBoxEnabled");
            }
            get
            {
                return _upscaleComboBoxEnabled;
            }
        }
        public double Progress
        {
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
            get
            {
                return _progress;
            }
        }

        /// <summary>
        /// Acts only when the index actually changes. A negative index is stored but not forwarded
        /// to the engine. The saved format name updates only when the index is inside the list, but
        /// the select command is sent for any index of 0 or more. Example: with a list of three
        /// formats, setting 1 saves FormatList[1] and sends AMC_CMD_SELECT_FORMAT with 1.
        /// </summary>
        public int SelectFormatIndex
        {
            set
            {
                if (_selectFormatIndex != value)
                {
                    _selectFormatIndex = value;
                    OnPropertyChanged("SelectFormatIndex");
                    if (_selectFormatIndex >= 0)
                    {
                        if (_selectFormatIndex < _formatList.Count)
                        {
                            AppSolution.Configuration.Export.ExportFormatName = _formatList[_selectFormatIndex];
                        }

                        AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_SELECT_FORMAT, new IntPtr(_selectFormatIndex), IntPtr.Zero);
                    }
                }
            }
            get
            {
                return _selectFormatIndex;
            }
        }

        public int SelectExportTypeIndex
        {
            set
            {
                _selectExportTypeIndex = value;
                OnPropertyChanged("SelectExportTypeIndex");
            }
            get
            {
                return _selectExportTypeIndex;
            }
        }
        /// <summary>
        /// There is no equality check here, so every assignment, including OnLoaded's fixed value
        /// of 5, sends AMC_CMD_TRANS_PRIORITY_CHANGED to the engine.
        /// </summary>
        public int SelectPriorityIndex
        {
            set
            {
                _selectPriorityIndex = value;
                OnPropertyChanged("SelectPriorityIndex");
                AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_TRANS_PRIORITY_CHANGED, new IntPtr(_selectPriorityIndex), IntPtr.Zero);
            }
            get
            {
                return _selectPriorityIndex;
            }
        }

        /// <summary>
        /// Persists the finish action index so OnLoaded can restore it.
        /// </summary>
        public int SelectFinishIndex
        {
            set
            {
                _selectFinishIndex = value;
                AppSolution.Configuration.Export.ExportShutdownPCIndex = value;
                OnPropertyChanged("SelectFinishIndex");
            }
            get
            {
                return _selectFinishIndex;
            }
        }
        /// <summary>
        /// When the engine rejects the new profile, the setter assigns the previous index again
        /// through the property, which notifies the view and asks the engine to select that
        /// previous profile. Example: the selection is 1 and the user picks 2; if the engine
        /// rejects 2, the property returns to 1 and sends a select for 1. If the previous value was
        /// -1, the revert sends nothing.
        /// </summary>
        public int SelectProfileIndex
        {
            set
            {
                if (_selectProfileIndex != value)
                {
                    int oldValue = _selectProfileIndex;
                    _selectProfileIndex = value;
                    OnPropertyChanged("SelectProfileIndex");
                    if (_selectProfileIndex >= 0)
                    {
                        if (!AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_SELECT_PROFILE, new IntPtr(_selectProfileIndex), IntPtr.Zero))
                        {
                            if (oldValue != _selectProfileIndex)
                            {
                                SelectProfileIndex = oldValue;
                            }
                        }
                    }
                }
            }
            get
            {
                return _selectProfileIndex;
            }
        }
        /// <summary>
        /// Only a real change is stored, persisted to configuration and announced.
        /// </summary>
        public int SelectHardWareIndex
        {
            set
            {
                if (_selectHardWareIndex != value)
                {
                    _selectHardWareIndex = value;
                    AppSolution.Configuration.Export.ExportHardwareIndex = value;
                    OnPropertyChanged("SelectHardWareIndex");
                }
            }
            get
            {
                return _selectHardWareIndex;
            }
        }

        /// <summary>
        /// Persists the chosen upscale quality on every assignment, including OnLoaded's assignment
        /// of the saved value.
        /// </summary>
        public int SelectUpscaleQuality
        {
            set
            {
                _selectUpscaleQuality = value;
                AppSolution.Configuration.Export.ExportAISRIndex = value;
                OnPropertyChanged("SelectUpscaleQuality");
            }
            get
            {
                return _selectUpscaleQuality;
            }
        }
        public ObservableCollection<string> FormatList
        {
            get
            {
                if (_formatList == null)
                {
                    _formatList = new ObservableCollection<string>();
                }

                return _formatList;
            }
        }

        public ObservableCollection<string> ProfileList
        {
            get
            {
                if (_profileList == null)
                {
                    _profileList = new ObservableCollection<string>();
                }

                return _profileList;
            }
        }

        public ObservableCollection<string> HardwareList
        {
            get
            {
                if (_hardwareList == null)
                {
                    _hardwareList = new ObservableCollection<string>();
                }

                return _hardwareList;
            }
        }

        public ObservableCollection<string> UpScaleQualityList
        {
            get
            {
                if (_upScaleQualityList == null)
                {
                    _upScaleQualityList = new ObservableCollection<string>();
                }

                return _upScaleQualityList;
            }
        }
        /// <summary>
        /// The first read builds the list through InitExportTypeList, which also resets the
        /// selected type to 0.
        /// </summary>
        public ObservableCollection<ExportTypeItem> ExportTypeList
        {
            get
            {
                if (_exportTypeList == null)
                {
                    InitExportTypeList();
                }
                return _exportTypeList;
            }
        }

        public bool IsHardwareEnabled
        {
            set
            {
                _isHardwareEnabled = value;
                OnPropertyChanged("IsHardwareEnabled");
            }
            get
            {
                return _isHardwareEnabled;
            }
        }
        /// <summary>
        /// Checking the hardware box also enables or disables the hardware combo box and persists
        /// the choice. WM_EXPORT_INIT_HARDWARE clears it when no hardware is reported.
        /// </summary>
        public bool IsHardwareChecked
        {
            set
            {
                _isHardwareChecked = value;
                HardwareComboBoxEnable = value;
                AppSolution.Configuration.Export.IsExportHardwareChecked = value;
                OnPropertyChanged("IsHardwareChecked");
            }
            get
            {
                return _isHardwareChecked;
            }
        }

        public string ExportFileName
        {
            set
            {
                _exportFileName = value;
                OnPropertyChanged("ExportFileName");
            }
            get
            {
                return _exportFileName;
            }
        }

        public string OutputDetail
        {
            set
            {
                _outputDetail = value;
                OnPropertyChanged("OutputDetail");
            }
            get
            {
                return _outputDetail;
            }
        }

        public string TotalLength
        {
            set
            {
                _totalLength = value;
                OnPropertyChanged("TotalLength");
            }
            get
            {
                return _totalLength;
            }
        }
        public string CurrentPos
        {
            set
            {
                _currentPos = value;
                OnPropertyChanged("CurrentPos");
            }
            get
            {
                return _currentPos;
            }
        }
        public string ETA
        {
            set
            {
                _ETA = value;
                OnPropertyChanged("ETA");
            }
            get
            {
                return _ETA;
            }
        }
        /// <summary>
        /// Checking or unchecking also enables or disables the upscale quality combo box and
        /// persists the choice.
        /// </summary>
        public bool IsAIUpscaleChecked
        {
            set
            {
                _isAIUpscaleChecked = value;
                UpscaleComboBoxEnabled = value;
                AppSolution.Configuration.Export.IsExportAISREnabled = value;
                OnPropertyChanged("IsAIUpscaleChecked");
            }
            get
            {
                return _isAIUpscaleChecked;
            }
        }

        public bool IsAddtoLibrary
        {
            set
            {
                _isAddtoLibrary = value;
                OnPropertyChanged("IsAddtoLibrary");
            }
            get
            {
                return _isAddtoLibrary;
            }
        }

        public bool ShowExportSubtitle
        {
            set
            {
                _showExportSubtitle = value;
                OnPropertyChanged("ShowExportSubtitle");
            }
            get
            {
                return _showExportSubtitle;
            }
        }

        /// <summary>
        /// Persists the choice, but OnLoaded restores it only when the current title actually has
        /// subtitles.
        /// </summary>
        public bool IsExportSubtitleToFile
        {
            set
            {
                _isExportSubtitleToFile = value;
                AppSolution.Configuration.Export.IsExportSubtitleEnabled = value;
                OnPropertyChanged("IsExportSubtitleToFile");
            }
            get
            {
                return _isExportSubtitleToFile;
            }
        }

        /// <summary>
        /// This is a computed property with no field of its own. Each setter or method that changes
        /// one of its three inputs raises its name by hand. Example: with the file name enabled and
        /// no export running, preparing a subtitle job sets _exportSubtitleForCurrentJob, which
        /// makes this false.
        /// </summary>
        public bool IsExportSubtitleOptionEnabled
        {
            get
            {
                return _isFileNameEnable && !_isRunning && !_exportSubtitleForCurrentJob;
            }
        }

        /// <summary>
        /// Stages the subtitle export for the coming job. It clears any leftover state first, then
        /// checks the request, the output name and the current movie, picks the .srt path, saves
        /// the current title into a new TitleLoadInfo and hands that to the engine. It returns true
        /// when no subtitle is wanted or none applies. It returns false, after showing a warning,
        /// whenever a step fails.
        /// </summary>
        public bool PrepareSubtitleExport(TitleLoadInfo currentInfo, bool isMultipleExport)
        {
            CancelPreparedSubtitleExport();
            // This is still non-null only when the restore just attempted in
            // CancelPreparedSubtitleExport threw, so the saved title info could not be put back.
            if (_titleInfoBeforeSubtitleExport != null)
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }
            if (!ShowExportSubtitle || !IsExportSubtitleToFile)
            {
                return true;
            }
            // Subtitles are not exported for multiple exports or when the engine's title is not
            // the one being edited. The option is hidden and the export goes ahead without a
            // subtitle file.
            if (isMultipleExport
                || currentInfo == null
                || EditingSolution.Manager.CurrentTitle == null
                || EditingSolution.Manager.CurrentTitleId != currentInfo.TitleId)
            {
                ShowExportSubtitle = false;
                return true;
            }

            string subtitleFilePath;
            if (string.IsNullOrEmpty(ExportFileName))
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }

            if (EditingSolution.Manager.CurrentItem == null || EditingSolution.Manager.CurrentItem.Movie == null)
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }

            try
            {
                // The path is based on the output file name. Both the directory lookup and the
                // existence check run inside the try, so any path error ends in the warning
                // instead of an exception.
                subtitleFilePath = GetNonCollidingSubtitlePath(ExportFileName);
                string subtitleDirectory = Path.GetDirectoryName(subtitleFilePath);
                if (string.IsNullOrEmpty(subtitleFilePath)
                    || string.IsNullOrEmpty(subtitleDirectory)
                    || !Directory.Exists(subtitleDirectory))
                {
                    ShowSubtitleExportFailedMessage();
                    return false;
                }
            }
            catch (System.Exception)
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }

            var exportTitleInfo = new TitleLoadInfo();
            try
            {
                // The current title is saved into a fresh TitleLoadInfo, which then stands in for
                // the engine's title info for this export. An empty NEEStream afterwards is
                // treated as a failed save.
                EditingSolution.Manager.Saver.SaveTitle(EditingSolution.Manager.CurrentTitleId,
                                                       ref exportTitleInfo,
                                                       false);
            }
            catch (System.Exception)
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }

            if (string.IsNullOrEmpty(exportTitleInfo.NEEStream))
            {
                ShowSubtitleExportFailedMessage();
                return false;
            }

            // The saved info keeps the Type of the info it replaces.
            exportTitleInfo.Type = currentInfo.Type;
            // The previous info and the job flags are recorded before SetTitleInfo runs, so the
            // catch below has something to restore if the call throws.
            _titleInfoBeforeSubtitleExport = currentInfo;
            _exportSubtitleForCurrentJob = true;
            _subtitleFilePathForCurrentJob = subtitleFilePath;
            OnPropertyChanged("IsExportSubtitleOptionEnabled");

            try
            {
                AMCMethods.ExpressFunc.SetTitleInfo(exportTitleInfo, false);
                return true;
            }
            catch (System.Exception)
            {
                RestoreTitleInfoAfterSubtitleExport();
                ShowSubtitleExportFailedMessage();
                return false;
            }
        }

        /// <summary>
        /// Restores the title info if a subtitle job was staged. When nothing is staged it only
        /// clears the job flags and raises the notification, so failure paths can call it
        /// unconditionally.
        /// </summary>
        public void CancelPreparedSubtitleExport()
        {
            RestoreTitleInfoAfterSubtitleExport();
        }

        /// <summary>
        /// Returns true at once when no subtitle job is staged. Otherwise it asks the engine to
        /// commit the current subtitle edit, and if that is refused it undoes the staging and warns
        /// the user.
        /// </summary>
        public bool CommitPreparedSubtitleExport()
        {
            if (!_exportSubtitleForCurrentJob)
            {
                return true;
            }

            if (AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_COMMIT_CURRENT_SUBTITLE_EDIT,
                                         IntPtr.Zero,
                                         IntPtr.Zero))
            {
                return true;
            }

            CancelPreparedSubtitleExport();
            ShowSubtitleExportFailedMessage();
            return false;
        }

        /// <summary>
        /// Runs when the export finishes. The job flag and path are copied into locals because
        /// RestoreTitleInfoAfterSubtitleExport clears the fields. On a successful .srt write, the
        /// path is reported to the engine and an analytics event is logged. The title info is
        /// restored whether or not the write succeeded.
        /// </summary>
        private void FinishSubtitleExport()
        {
            bool exportSubtitle = _exportSubtitleForCurrentJob;
            string subtitleFilePath = _subtitleFilePathForCurrentJob;

            if (exportSubtitle)
            {
                if (string.IsNullOrEmpty(subtitleFilePath)
                    || !EditingViewSolution.ExportCurrentSubtitleToSrtFile(subtitleFilePath))
                {
                    ShowSubtitleExportFailedMessage();
                }
                else
                {
                    // The path goes to the engine as an unmanaged UTF-16 copy. The finally block
                    // frees it once CommandHandler returns, even if the call throws.
                    IntPtr ptr = Marshal.StringToHGlobalUni(subtitleFilePath);
                    try
                    {
                        AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_ADD_EXPORTED_SUBTITLE_API_INFO,
                                                 ptr,
                                                 IntPtr.Zero);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }

                    GAnalyticsHelper.Instance.TrackEvent("Level 2",
                                                         "Successfully export a subtitle file with export media",
                                                         "Export subtitle with file",
                                                         "Export");
                }
            }

            RestoreTitleInfoAfterSubtitleExport();
        }

        /// <summary>
        /// The job flags are cleared before SetTitleInfo runs, so a throwing restore still leaves
        /// no active job. The saved info is dropped only after a successful restore, which lets the
        /// next PrepareSubtitleExport detect the failure.
        /// </summary>
        private void RestoreTitleInfoAfterSubtitleExport()
        {
            var oldInfo = _titleInfoBeforeSubtitleExport;
            _exportSubtitleForCurrentJob = false;
            _subtitleFilePathForCurrentJob = string.Empty;
            if (oldInfo != null)
            {
                try
                {
                    AMCMethods.ExpressFunc.SetTitleInfo(oldInfo, true);
                    _titleInfoBeforeSubtitleExport = null;
                }
                catch (System.Exception)
                {
                }
            }
            OnPropertyChanged("IsExportSubtitleOptionEnabled");
        }

        /// <summary>
        /// Reports true only when the engine's title info matches the title open in the editor and
        /// that title has subtitles. Any exception reads as false, which hides the subtitle option.
        /// </summary>
        private static bool HasSubtitlesInCurrentExportTitle()
        {
            try
            {
                var info = AMCMethods.ExpressFunc.GetTitleInfo();
                return info != null
                    && EditingSolution.Manager.CurrentTitle != null
                    && EditingSolution.Manager.CurrentTitleId == info.TitleId
                    && EditingViewSolution.HasCurrentSubtitles();
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shows the single localized warning used by every subtitle export failure path, with an
        /// empty caption.
        /// </summary>
        private static void ShowSubtitleExportFailedMessage()
        {
            System.Windows.MessageBox.Show(Strings.GetString("EditingUI.SubtitleExportFailed"),
                            string.Empty,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
        }

        /// <summary>
        /// By default the media extension is replaced with .srt. The alternative name is used only
        /// when that .srt already exists and another file in the folder shares the base name with
        /// an extension other than the media's and other than .srt. Example: for C:\out\clip.mp4,
        /// with clip.srt and clip.mov present, the result is C:\out\clip.mp4.srt. With only
        /// clip.mp4 and clip.srt present, the result stays clip.srt.
        /// </summary>
        private static string GetNonCollidingSubtitlePath(string mediaFilePath)
        {
            string subtitleFile = Path.ChangeExtension(mediaFilePath, ".srt");
            try
            {
                if (File.Exists(subtitleFile))
                {
                    string directory = Path.GetDirectoryName(mediaFilePath);
                    string title = Path.GetFileNameWithoutExtension(mediaFilePath);
                    string mediaExtension = Path.GetExtension(mediaFilePath);
                    if (!string.IsNullOrEmpty(directory)
                        && Directory.Exists(directory)
                        && Directory.EnumerateFiles(directory)
                                    .Any(f => string.Equals(Path.GetFileNameWithoutExtension(f),
                                                             title,
                                                             StringComparison.OrdinalIgnoreCase)
                                              && !string.Equals(Path.GetExtension(f),
                                                                mediaExtension,
                                                                StringComparison.OrdinalIgnoreCase)
                                              && !string.Equals(Path.GetExtension(f),
                                                                ".srt",
                                                                StringComparison.OrdinalIgnoreCase)))
                    {
                        subtitleFile = Path.Combine(directory, title + mediaExtension + ".srt");
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return subtitleFile;
        }
        #endregion

        /// <summary>
        /// Rebuilds the export type list from the current flags and sets the selection back to the
        /// first entry. The index is written to the field directly, so only ExportTypeList is
        /// announced, and the view re-reads the list.
        /// </summary>
        private void InitExportTypeList()
        {
            if (_exportTypeList != null)
            {
                _exportTypeList.Clear();
                _exportTypeList = null;
            }

            // The vertical case is checked first, so a vertical multiple export still gets the
            // single portrait entry.
            if (_isVerticalVideo)
            {
                _exportTypeList = new ObservableCollection<ExportTypeItem>()
                {
                    new ExportTypeItem()
                    {
                        Type = ExportType.Type_ExportPortraitToFile,
                        Title = Strings.GetString("idsExportVerticalTitle"),
                        Description = Strings.GetString("idsExportVerticalDes"),
                        ImagePath = @"pack://application:,,,/NVResources;component/Image/ExportVideo.png"
                    }
                };
            }
            else if (_isMultipleExport)
            {
                _exportTypeList = new ObservableCollection<ExportTypeItem>()
                {
                    new ExportTypeItem()
                    {
                        Type = ExportType.Type_ExportToFile,
                        Title = Strings.GetString("idsExportMultiFilesTitle"),
                        Description = Strings.GetString("idsExportMultiFilesDes"),
                        ImagePath = @"pack://application:,,,/NVResources;component/Image/ExportVideo.png"
                    }
                };
            }
            else
            {
                // The position of each entry here is the index that ExportTypeChanged uses to look
                // up the type.
                _exportTypeList = new ObservableCollection<ExportTypeItem>()
                {
                    new ExportTypeItem()
                    {
                        Type = ExportType.Type_ExportToFile,
                        Title = Strings.GetString("idsExportFileTitle"),
                        Description = Strings.GetString("idsExportFileDes"),
                        ImagePath = @"pack://application:,,,/NVResources;component/Image/ExportVideo.png"
                    },
                    new ExportTypeItem()
                    {
                        Type = ExportType.Type_ExportAudio,
                        Title = Strings.GetString("idsExportAudioTitle"),
                        Description = Strings.GetString("idsExportAudioDes"),
                        ImagePath = @"pack://application:,,,/NVResources;component/Image/ExportAudio.png"
                    },
                    new ExportTypeItem()
                    {
                        Type = ExportType.Type_ExportAndEMail,
                        Title = Strings.GetString("idsExportEmailTitle"),
                        Description = Strings.GetString("idsExportEmailTitle"),
                        ImagePath = @"pack://application:,,,/NVResources;component/Image/ExportEmail.png"
                    }
                };
            }

            _selectExportTypeIndex = 0;
            OnPropertyChanged("ExportTypeList");
        }

        /// <summary>
        /// Indexes the list directly, so it requires a valid selection. ConfigureProfile uses it to
        /// pass the format name to the profile dialogs.
        /// </summary>
        public string SelectFormatName
        {
            get
            {
                return _formatList[_selectFormatIndex];
            }
        }

        /// <summary>
        /// Like SelectFormatName, this needs _selectProfileIndex to point inside the profile list.
        /// </summary>
        public string SelectProfileName
        {
            get
            {
                return _profileList[_selectProfileIndex];
            }
        }

        #region To AMC

        /// <summary>
        /// Resets progress and preview state, sends the default priority of 5 to the engine, and
        /// restores saved choices from the export configuration. The selections are restored
        /// through their setters, so each one is written back to configuration and announced.
        /// </summary>
        public void OnLoaded()
        {
            Progress = 0;
            SelectPriorityIndex = 5;
            SelectExportTypeIndex = 0;
            IsRunning = false;
            ShowPreviewImage = false;
            TotalLength = string.Empty;
            CurrentPos = string.Empty;
            ETA = string.Empty;
            ShowProgress = false;
            PreviewImage = null;
            ShowAISRHeader = false;
            SelectUpscaleQuality = AppSolution.Configuration.Export.ExportAISRIndex;
            SelectHardWareIndex = AppSolution.Configuration.Export.ExportHardwareIndex;
            SelectFinishIndex = AppSolution.Configuration.Export.ExportShutdownPCIndex;

            IsAIUpscaleChecked = AppSolution.Configuration.Export.IsExportAISREnabled;
            IsHardwareChecked = AppSolution.Configuration.Export.IsExportHardwareChecked;
            IsShutdownPC = AppSolution.Configuration.Export.IsShutdownPCEnabled;
            // The subtitle option is shown only for a title that has subtitles, and checked only
            // if it is both shown and was saved as enabled.
            ShowExportSubtitle = HasSubtitlesInCurrentExportTitle();
            IsExportSubtitleToFile = ShowExportSubtitle && AppSolution.Configuration.Export.IsExportSubtitleEnabled;
            _pixelsBuffer = null;
            _flippedPixelsBuffer = null;
            _wb = null;
        }
        /// <summary>
        /// Undoes any staged subtitle export, then resets the page. Most fields are written
        /// directly, which raises no change notifications. The vertical and multiple flags are
        /// cleared, so the next WM_EXPORT_IS_VERTICAL sets the mode again.
        /// </summary>
        public void OnUnloaded()
        {
            CancelPreparedSubtitleExport();
            Progress = 0;
            IsRunning = false;
            OutputDetail = string.Empty;
            TotalLength = string.Empty;
            _currentPos = string.Empty;
            _ETA = string.Empty;
            _showProgress = false;
            _previewImage = null;
            _showAISRHeader = false;
            _isVerticalVideo = false;
            _isMultipleExport = false;
            _selectExportTypeIndex = 0;
            _showPreviewImage = false;
            _pixelsBuffer = null;
            _flippedPixelsBuffer = null;
            _wb = null;
        }
        /// <summary>
        /// Dispatches one engine message. The meaning of wParam and lParam depends on msg. Messages
        /// that are not recognized are ignored.
        /// </summary>
        public void HandleMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                // wParam points to a CRLF-separated UTF-16 list of format names, and lParam holds
                // the index to select. An empty or null string leaves the previous list in place.
                // The combo box is enabled only when there is more than one choice. Example:
                // "MP4\r\nAVI" gives two entries and an enabled combo box.
                case WM_EXPORT_INIT_FORMAT:
                    {
                        string[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            _formatList.Clear();
                            foreach (var str in entries)
                            {
                                _formatList.Add(str);
                            }
                        }
                        if (FormatList.Count > 0)
                        {
                            // SelectFormatIndex forwards the index only when it differs from the
                            // current one, so repeating the same index does not echo a command
                            // back.
                            SelectFormatIndex = (int)lParam;
                        }
                        OnPropertyChanged("FormatList");
                        FormatComboBoxEnabled = FormatList.Count > 1;
                    }
                    break;
                // Same layout as the format message. Here the engine can reject the selected
                // index, in which case SelectProfileIndex falls back to the previous index.
                case WM_EXPORT_INIT_PROFILE:
                    {
                        string[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        if (entries != null && entries.Length > 0)
                        {
                            _profileList.Clear();
                            foreach (var str in entries)
                            {
                                _profileList.Add(str);
                            }
                        }
                        if (ProfileList.Count > 0)
                        {
                            SelectProfileIndex = (int)lParam;
                        }
                        OnPropertyChanged("ProfileList");
                        ProfileComboBoxEnabled = ProfileList.Count > 1;
                    }
                    break;
                case WM_EXPORT_INIT_HARDWARE:
                    {
                        string[] entries = ParseArrayString(Marshal.PtrToStringUni(wParam));
                        // Unlike the format and profile lists, the hardware list is cleared even
                        // when the payload is empty, so an empty payload means no hardware is
                        // available.
                        HardwareList.Clear();

                        if (entries != null && entries.Length > 0)
                        {
                            foreach (var str in entries)
                            {
                                HardwareList.Add(str);
                            }
                        }
                        ShowHardwareCheckBtn = true;
                        if (HardwareList.Count > 0)
                        {
                            SelectHardWareIndex = (int)lParam;
                            ShowNoHardware = false;
                            IsHardwareEnabled = true;
                            ShowHardwareComboBox = true;
                        }
                        else
                        {
                            ShowNoHardware = true;
                            IsHardwareEnabled = false;
                            // With no hardware reported, the hardware option is unchecked, which
                            // also disables its combo box and saves false to configuration.
                            IsHardwareChecked = false;
                            ShowHardwareComboBox = false;
                        }
                    }
                    break;
                case WM_EXPORT_ENABLE_CONTROL:
                    {
                        // wParam is an ExportPageControl value and lParam is a flag where any
                        // non-zero value means enabled. Only the configure button responds.
                        ExportPageControl ctrl = (ExportPageControl)(int)wParam;
                        bool enabled = ((int)lParam == 0 ? false : true);
                        if (ctrl == ExportPageControl.ConfigureBtn)
                        {
                            IsConfigureEnabled = enabled;
                        }
                    }
                    break;
                case WM_EXPORT_SHOW_CONTROL:
                    {
                        // wParam selects the control and any non-zero lParam means visible.
                        // Controls not listed are ignored.
                        ExportPageControl ctrl = (ExportPageControl)(int)wParam;
                        bool visible = ((int)lParam == 0 ? false : true);
                        switch (ctrl)
                        {
                            case ExportPageControl.AllProgressControl:
                                ShowProgress = visible;
                                break;
                            case ExportPageControl.AISRHeader:
                                ShowAISRHeader = visible;
                                break;
                            case ExportPageControl.HardwareComboBox:
                                ShowHardwareComboBox = visible;
                                break;
                            case ExportPageControl.HardwareCheckBtn:
                                ShowHardwareCheckBtn = visible;
                                break;
                            case ExportPageControl.NoHardwareImage:
                                ShowNoHardware = visible;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case WM_EXPORT_SETSTRING_CONTROL:
                    {
                        // Here the text is in lParam and the control id in wParam, the opposite of
                        // WM_EXPORT_OUTPUT_FILE, where wParam holds the string.
                        string str = Marshal.PtrToStringUni(lParam);
                        switch ((ExportPageControl)(int)wParam)
                        {
                            case ExportPageControl.OutputDetailText:
                                OutputDetail = str;
                                break;
                            case ExportPageControl.TotalLengthText:
                                TotalLength = str;
                                break;
                            case ExportPageControl.CurrentPosText:
                                CurrentPos = str;
                                break;
                            case ExportPageControl.ETAText:
                                ETA = str;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case WM_EXPORT_OUTPUT_FILE:
                    {
                        // wParam holds the output path. Nothing happens if the path is unchanged.
                        // If it changed and a subtitle job is staged, the pending .srt path
                        // follows the new output name.
                        string strFile = Marshal.PtrToStringUni(wParam);
                        if (strFile != ExportFileName)
                        {
                            ExportFileName = strFile;
                            if (_exportSubtitleForCurrentJob)
                            {
                                try
                                {
                                    _subtitleFilePathForCurrentJob = GetNonCollidingSubtitlePath(strFile);
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            string directory = Path.GetDirectoryName(ExportFileName);
                            if (!string.IsNullOrEmpty(directory))
                            {
                                // The shared-folder check is given the directory with a trailing
                                // separator. Example: C:\Videos becomes C:\Videos\.
                                if (directory[directory.Length - 1] != Path.DirectorySeparatorChar &&
                                    directory[directory.Length - 1] != Path.AltDirectorySeparatorChar)
                                {
                                    directory += Path.DirectorySeparatorChar;
                                }
                                // In a shared folder, add-to-library is forced on and locked.
                                // Anywhere else it is unlocked and unchecked.
                                if (GMDSProvider.Instance.CheckSharedFolder(directory))
                                {
                                    IsAddtoLibrary = true;
                                    IsAddtoLibraryEnabled = false;
                                }
                                else
                                {
                                    IsAddtoLibraryEnabled = true;
                                    IsAddtoLibrary = false;
                                }
                            }
                        }
                    }
                    break;
                case WM_EXPORT_PROGRESS:
                    // wParam carries the percentage as an integer.
                    Progress = (int)wParam;
                    break;
                case WM_EXPORT_SAMPLE_RECEIVED:
                    try
                    {
                        // wParam is the source row stride in bytes. lParam points to the frame, 4
                        // bytes per pixel in B, G, R, A order, with rows stored bottom-up. Width
                        // and height come from the last TransTargetSetting, not from the message.
                        int rowSize = (int)wParam;
                        int bitmapWidth = _targetSetting.bitmapWidth;
                        int bitmapHeight = _targetSetting.bitmapHeight;

                        unsafe
                        {
                            byte* srcPixels = (byte*)lParam.ToPointer();

                            // Recreate WriteableBitmap
                            if (_wb == null || _wb.PixelWidth != bitmapWidth || _wb.PixelHeight != bitmapHeight)
                            {
                                _wb = new WriteableBitmap(
                               bitmapWidth,
                               bitmapHeight,
                               96, 96,
                               PixelFormats.Pbgra32,
                               null);

                                this.Dispatcher.Invoke(() =>
                                {
                                    PreviewImage = _wb;
                                    if (!ShowPreviewImage)
                                    {
                                        ShowPreviewImage = true;
                                    }
                                });
                            }

                            // Pixels are written straight into the back buffer between Lock and
                            // Unlock. AddDirtyRect marks the whole frame so the view redraws it.
                            _wb.Lock();
                            byte* dstPixels = (byte*)_wb.BackBuffer.ToPointer();

                            for (int y = 0; y < bitmapHeight; y++)
                            {
                                // The rows are flipped vertically. Example: with a height of 720,
                                // output row 0 reads source row 719.
                                byte* src = srcPixels + (bitmapHeight - 1 - y) * rowSize;
                                byte* dst = dstPixels + y * _wb.BackBufferStride;

                                for (int x = 0; x < bitmapWidth; x++)
                                {
                                    byte b = src[x * 4];
                                    byte g = src[x * 4 + 1];
                                    byte r = src[x * 4 + 2];
                                    byte a = src[x * 4 + 3];

                                    // A zero alpha is turned into 255, so such pixels show fully
                                    // opaque instead of vanishing in the premultiplied Pbgra32
                                    // bitmap.
                                    if (a == 0)
                                        a = 255;

                                    dst[x * 4] = b;
                                    dst[x * 4 + 1] = g;
                                    dst[x * 4 + 2] = r;
                                    dst[x * 4 + 3] = a;
                                }
                            }

                            _wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, bitmapWidth, bitmapHeight));
                            _wb.Unlock();
                        }
                    }
                    catch (System.Exception)
                    {
                        // Ignore exception
                    }
                    break;
                case WM_EXPORT_IS_VERTICAL:
                    // Only the value 1 turns either flag on. wParam marks a vertical video and
                    // lParam marks a multiple export.
                    _isVerticalVideo = ((int)wParam == 1 ? true : false);
                    _isMultipleExport = ((int)lParam == 1 ? true : false);
                    // Subtitle export is never offered for multiple exports.
                    ShowExportSubtitle = !_isMultipleExport && HasSubtitlesInCurrentExportTitle();
                    if (_isMultipleExport)
                    {
                        ExportToFileDes = Strings.GetString("idsExportMultiFilesTitle");
                    }
                    else
                    {
                        ExportToFileDes = Strings.GetString("idsExportToFile");
                    }
                    ShowConfigure = !_isVerticalVideo;
                    ShowProfile = !_isVerticalVideo;

                    if (_isVerticalVideo)
                    {
                        FormatDes = Strings.GetString("idsProfile");
                        // The resource text contains a literal backslash followed by n, which is
                        // turned into a real line break for the tooltip.
                        FormatToolTip = Strings.GetString("idsToolTipProfile").Replace(@"\n", "\r\n");
                    }
                    else
                    {
                        FormatDes = Strings.GetString("EditingUI.AssetFormat");
                        FormatToolTip = Strings.GetString("idsToolTipFormat").Replace(@"\n", "\r\n");
                    }
                    // Run last, so the export type list reflects both new flags.
                    InitExportTypeList();
                    break;
                case WM_EXPORT_ENABLE_CHILDREN:
                    {
                        // Any non-zero wParam enables the page's editing controls, and zero
                        // disables them.
                        bool enable = ((int)wParam == 0 ? false : true);
                        EnableChild(enable);
                    }
                    break;
                case WM_EXPORT_CONFIGURE_PROFILE:
                    {
                        // wParam carries the Format. The dialog is queued with BeginInvoke, so
                        // HandleMessage returns to the engine before the modal dialog runs.
                        Format exportFormat = (Format)(int)wParam;
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                                        new Action(() => { ConfigureProfile(exportFormat); }));
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the profile dialog that matches the format, seeded with the current format and
        /// profile names. Formats that are not listed open nothing and send no result. Otherwise
        /// the engine receives 1 when the dialog returns true, and 0 when it returns false or null.
        /// </summary>
        private void ConfigureProfile(Format exportFormat)
        {
            BaseProfileDlg dlg = null;
            switch (exportFormat)
            {
                case Format.Format_AVI:
                    dlg = new ExportAVIDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_DVAVI:
                    dlg = new ExportDVDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_MPEG1:
                case Format.Format_MPEG2:
                case Format.Format_AVC:
                    dlg = new ExportMPEGDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_ND:
                case Format.Format_NDAVC:
                case Format.Format_NDAVCCUDA:
                case Format.Format_NDAVCATISTREAM:
                case Format.Format_NDAVCINTEL:
                case Format.Format_NDAVCULTRAHD:
                case Format.Format_NDHEVC:
                    dlg = new ExportNDDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_FLV:
                    dlg = new ExportFLVDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_WMV:
                    dlg = new ExportWMVDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_WAV:
                    dlg = new ExportWAVDlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_WMA:
                    dlg = new ExportWMADlg(SelectFormatName, SelectProfileName);
                    break;
                case Format.Format_OGG:
                    dlg = new ExportOGGDlg(SelectFormatName, SelectProfileName);
                    break;
                default:
                    break;
            }

            if (dlg != null)
            {
                bool? dlgRes = dlg.ShowDialog();
                int param = 0;
                if (dlgRes.HasValue && dlgRes.Value == true)
                {
                    param = 1;
                }
                AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_CONFIGURE_PROFILE_RES, new IntPtr(param), IntPtr.Zero);
            }
        }

        /// <summary>
        /// dwData holds the command id. Only TransTargetSetting reads lpData. Each failure, abort,
        /// server-quit or exception command stops the running state and undoes any staged subtitle
        /// export.
        /// </summary>
        public void OnCopyData(IntPtr hWnd, NativeMethods.COPYDATASTRUCT data)
        {
            switch ((TransCommandId)(int)data.dwData)
            {
                case TransCommandId.TransStartExport:
                    IsRunning = true;
                    break;
                case TransCommandId.TransExportFailed:
                    IsRunning = false;
                    CancelPreparedSubtitleExport();
                    break;
                case TransCommandId.TransExportFinished:
                    {
                        // Visible message-box dialogs are closed first, through the application
                        // dispatcher, because windows can only be closed from the UI thread.
                        Application.Current.Dispatcher.Invoke(new Action(()=>
                        {
                            CloseAllSpecialDialogs();
                        }));

                        Progress = 100;
                        IsRunning = false;
                        // FinishSubtitleExport runs after IsRunning is cleared, so the restored
                        // subtitle option refreshes with the page out of the running state.
                        FinishSubtitleExport();
                        // Registration applies only when the box is both enabled and checked.
                        // Output into an already shared folder disables the box, so this covers
                        // folders the user chose to add.
                        if (IsAddtoLibraryEnabled && IsAddtoLibrary)
                        {
                            string directory = Path.GetDirectoryName(ExportFileName);
                            if (!string.IsNullOrEmpty(directory))
                            {
                                if (directory[directory.Length - 1] != Path.DirectorySeparatorChar &&
                                    directory[directory.Length - 1] != Path.AltDirectorySeparatorChar)
                                {
                                    directory += Path.DirectorySeparatorChar;
                                }
                                TagManager.CheckSharedFolder(directory, true);
                            }
                        }
                    }
                    break;
                case TransCommandId.TransTargetSetting:
                    {
                        // Copies the unmanaged structure pointed to by lpData into the
                        // _targetSetting field.
                        object targetSetting = Marshal.PtrToStructure(data.lpData, _targetSetting.GetType());
                        _targetSetting = (TargetSetting)targetSetting;
                    }
                    break;
                case TransCommandId.TransExportAbort:
                    IsRunning = false;
                    CancelPreparedSubtitleExport();
                    break;
                case TransCommandId.TransServerQuit:
                    IsRunning = false;
                    CancelPreparedSubtitleExport();
                    break;
                case TransCommandId.TransUnhandledException:
                    IsRunning = false;
                    CancelPreparedSubtitleExport();
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Splits on CRLF and drops empty entries. A null or empty input returns null, which the
        /// callers treat as no list. Example: "A\r\n\r\nB\r\n" gives ["A", "B"].
        /// </summary>
        private string[] ParseArrayString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                string[] strSep = new string[] { "\r\n" };
                return str.Split(strSep, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }

        /// <summary>
        /// Builds the help address from the current UI culture. A culture name equal to de-DE,
        /// compared without regard to case, gets the German page. Every other culture gets the
        /// default page. Process.Start hands the address to the shell's default handler.
        /// </summary>
        private void OnAIUpscalingHelp(object sender)
        {
            string url = "https://knowhow.example/";
            string str = url.ToString();
            var culture = CultureInfo.CurrentUICulture;
            string language = culture.Name;
            if (String.Compare(language, "de-DE", true) == 0)
            {
                str = url + "?p=28328" + "&lang=de";
            }
            else
            {
                str = url + "?p=28326";
            }
            Process.Start(string.Format(CultureInfo.InvariantCulture, str));
        }

        private void OnPromptVSR(object sender)
        {
            AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_OPEN_PROMPT_VSR, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Applies the selected export type. Nothing happens with no selection. The license
        /// limitation is read before the work is queued, and the VSR link is allowed only when that
        /// limitation returns 1.
        /// </summary>
        public void ExportTypeChanged()
        {
            if (_selectExportTypeIndex < 0)
            {
                return;
            }

            bool showLink = true;
            if (LicenseHelper.GetLimitation(LicenseLimitationId.VSR_PROMOTION_SE, false) != 1)
            {
                showLink = false;
            }

            // The queued action reads _selectExportTypeIndex when it runs, not when it was queued.
            // It sets the AI upscaling and link visibility for that type, then sends the type to
            // the engine as an integer.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                           new Action(() =>
                                                           {
                                                               ExportType exportType = _exportTypeList[_selectExportTypeIndex].Type;
                                                               switch (exportType)
                                                               {
                                                                   case ExportType.Type_ExportToFile:
                                                                       ShowAIUpscaling = true;
                                                                       ShowVSRLink = showLink;
                                                                       break;
                                                                   case ExportType.Type_ExportAndEMail:
                                                                       ShowAIUpscaling = true;
                                                                       ShowVSRLink = showLink;
                                                                       break;
                                                                   case ExportType.Type_ExportAudio:
                                                                       ShowAIUpscaling = false;
                                                                       ShowVSRLink = false;
                                                                       break;
                                                                   case ExportType.Type_ExportPortraitToFile:
                                                                       ShowAIUpscaling = false;
                                                                       ShowVSRLink = false;
                                                                       break;
                                                                   default:
                                                                       break;
                                                               }

                                                               AMCMethods.CommandHandler(AMCCommandId.AMC_CMD_CHANGE_EXPORT_TYPE,
                                                                                        new IntPtr((int)exportType),
                                                                                        IntPtr.Zero);
                                                           }));
        }

        /// <summary>
        /// Turns the page's editing controls on or off, for example while an export runs. The
        /// upscale combo box is enabled only if its box is checked. The format and profile combo
        /// boxes keep the same rule as at initialization and need more than one entry.
        /// </summary>
        private void EnableChild(bool enable)
        {
            ExportTypeEnabled = enable;
            IsFileNameEnable = enable;
            IsBrowseEnable = enable;
            IsUpscaleCheckBtnEnabled = enable;
            OnPropertyChanged("IsExportSubtitleOptionEnabled");

            if (IsAIUpscaleChecked)
            {
                UpscaleComboBoxEnabled = enable;
            }
            else
            {
                UpscaleComboBoxEnabled = false;
            }

            IsConfigureEnabled = enable;
            FormatComboBoxEnabled = (enable && _formatList.Count > 1);
            ProfileComboBoxEnabled = (enable && _profileList.Count > 1);
        }

        /// <summary>
        /// Closes every visible MessageBoxDlg owned by the application. It touches window objects,
        /// so it has to run on the UI thread.
        /// </summary>
        public static void CloseAllSpecialDialogs()
        {
            foreach (Window w in Application.Current.Windows)
            {
                var dialog = w as MessageBoxDlg;
                if (dialog != null && dialog.IsVisible == true)
                {
                    dialog.Close();
                }
            }
        }
    }
}
