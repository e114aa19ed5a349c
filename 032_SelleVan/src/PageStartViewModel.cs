/*
 * Backs the start page: it builds the menu collections the page binds to, exposes one lazily
 * created command per menu action, and routes each action to AMCMethods.CommandHandler with a
 * command id and up to two IntPtr arguments, usually after a guide selection and analytics events.
 * SetMenuState records which start page is shown, rebuilds that page's continue and start-new
 * menus, then calls UpdateMenuStatus. UpdateMenuStatus copies enable states from
 * AMCMethods.ExpressFunc into private can-flags, which the commands' CanExecute delegates read.
 * Device-dependent submenu entries are added at once, and their commands or children are filled in
 * later through the dispatcher. Opening a template unpacks the archive on a BackgroundWorker while
 * a modal progress dialog blocks the caller, then imports the extracted project file.
 */
using Ellemex.License;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EditingUI;
using SelleVan.NVResources;
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace SelleVan
{
    /// <summary>
    /// Menus and commands are built on the thread that constructs the instance, and device lookups
    /// are posted back to the same Dispatcher. Every command object is cached in a field, so
    /// rebuilt menus keep sharing the same command instances.
    /// </summary>
    public class PageStartViewModel : TreeViewItemViewModel
    {
        #region Member Variables

        /// <summary>
        /// Records which start page the menus were last built for. Only SetMenuState sets it, and
        /// until then it holds the enum's zero value. It is passed as an int to
        /// UpdateExpressButtonStatus, and the analytics branches use it to report which screen led
        /// to an action.
        /// </summary>
        private StartPageType                   _startPageType;
        /// <summary>
        /// ProjectName is stored in the dependency property system with a null default, so bindings
        /// see changes through SetValue rather than through OnPropertyChanged.
        /// </summary>
        public  static readonly DependencyProperty  ProjectNameProperty          = DependencyProperty.Register("ProjectName", typeof(string), typeof(PageStartViewModel), new UIPropertyMetadata(null));
        /// <summary>
        /// Defaults to true, so the recent-projects area counts as visible until something sets it
        /// to false.
        /// </summary>
        public static readonly DependencyProperty   IsRecentProjectsVisibleProperty = DependencyProperty.Register("IsRecentProjectsVisible", typeof(bool), typeof(PageStartViewModel), new UIPropertyMetadata(true));
        /// <summary>
        /// CreateNormalMenu replaces the three normal-page collections with new ones rather than
        /// clearing them, so bindings have to read CaptureImportMenu, EditMenu and CreateExportMenu
        /// again. The empty-name change raised by UpdateMenuStatus prompts that re-read.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _captureImportMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _editMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _createExportMenu;
        /// <summary>
        /// Each non-normal page type has a continue collection and a start-new collection.
        /// SetMenuState points ContinueMenu and StartNewMenu at the pair that matches the page.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _captureToHardDiskContinueMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _captureToHardDiskStartNewMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _editContinueMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _editStartNewMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _burnContinueMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _burnStartNewMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _recordToDiscContinueMenu;
        private System.Collections.ObjectModel.ObservableCollection<MenuItemSource> _recordToDiscStartNewMenu;

        private IDragDropHandler                _dropZoneDragDropHandler;
        /// <summary>
        /// Holds a dialog only while the modal progress dialog of a template import is open.
        /// CloseProgressDialog sets it back to null, so the next import creates a fresh dialog.
        /// </summary>
        private ProgressDlg                     _progressDialog;

        /// <summary>
        /// Each command field stays null until its I...Command getter first runs. The getter then
        /// creates one CompositeCommand and keeps returning that same object, so every menu built
        /// later shares the instance.
        /// </summary>
        private CompositeCommand                _makeMovieOrSlideShowCommand;
        private CompositeCommand                _makeExpressMovieCommand;
        private CompositeCommand                _makePortraitVideoCommand;
        private CompositeCommand                _makeAdvancedMovieCommand;
        private CompositeCommand                _startNewProjectCommand;
        private CompositeCommand                _openEllemexVideoProjectCommand;
        private CompositeCommand                _openEllemexVideoTemplateCommand;
        private CompositeCommand                _openWindowsLiveMovieMakerProjectCommand;

        private CompositeCommand                _saveProjectCommand;
        /// <summary>
        /// UpdateMenuStatus writes the can-flags and the CanExecute delegates read them. Flags
        /// without an initializer start false, so for example Save stays non-executable until a
        /// status update enables it.
        /// </summary>
        private Boolean                         _canSaveProject;

        private CompositeCommand                _saveAsProjectCommand;
        /// <summary>
        /// Starts true, so Save As is executable before the first status update.
        /// </summary>
        private Boolean                         _canSaveAsProject = true;

        private CompositeCommand                _captureToHardDiskCommand;
        /// <summary>
        /// Capture starts enabled; UpdateMenuStatus then overwrites it with the Enable value
        /// reported for the Capture menu ID.
        /// </summary>
        private Boolean                         _canCaptureToHardDisk   = true;

        private CompositeCommand                _prepareExportCommand;
        private Boolean                         _canPrepareExport;
        
        private CompositeCommand                _writeToDvdCommand;
        private CompositeCommand                _writeToEditableDVDCommand;
        private Boolean                         _canWriteToEditableDVD;
        private CompositeCommand                _writeToMiniDVDCommand;
        private CompositeCommand                _writeToBlueRayDiscCommand;
        private Boolean                         _canWriteToBlueRayDisc;
        private CompositeCommand                _writeToSuperVcdCommand;
        private CompositeCommand                _writeToVcdCommand;
        private CompositeCommand                _writeToHardDriveFolderCommand;
        private CompositeCommand                _writeToMemoryStickCommand;
        private CompositeCommand                _writeToSDCardCommand;
        private CompositeCommand                _writeToDiscCommand;
        private CompositeCommand                _writeToUSBStickCommand;
        
        private CompositeCommand                _recordDirectlyToDiscCommand;
        /// <summary>
        /// UpdateMenuStatus writes this from the CaptureToHardDisk status entry, because that is
        /// the ID the record-directly-to-disc menu entries carry.
        /// </summary>
        private Boolean                         _canRecordDirectlyToDisc;

        private CompositeCommand                _importFromTemplateCommand;

        private CompositeCommand                _importFromAVCHDCameraCommand;
        private CompositeCommand                _importFromAVCHDDiscCommand;
        private CompositeCommand                _importFromAVCHDHardDriveCommand;
        private CompositeCommand                _importFileCommand;
        private CompositeCommand                _burnAgainCommand;
        /// <summary>
        /// Burn Again and Modify Authoring Project both start enabled and change only when a status
        /// update reports otherwise.
        /// </summary>
        private Boolean                         _canBurnAgain = true;
        private CompositeCommand                _modifyAuthoringProjectCommand;
        private Boolean                         _canModifyAuthoringProject = true;
        private CompositeCommand                _editCurrentDiscCommand;
        private CompositeCommand                _captureToDiscAgainCommand;

        #endregion

        #region Properties

        public string ProjectName
        {
            get { return (string)GetValue(ProjectNameProperty); }
            set { SetValue(ProjectNameProperty, value); }
        }

        public bool IsRecentProjectsVisible
        {
            get { return (bool)GetValue(IsRecentProjectsVisibleProperty); }
            set { SetValue(IsRecentProjectsVisibleProperty, value); }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<MenuItemSource> CaptureImportMenu
        {
            get { return _captureImportMenu; }
        }

        public System.Collections.ObjectModel.ObservableCollection<MenuItemSource> EditMenu
        {
            get { return _editMenu; }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<MenuItemSource> CreateExportMenu
        {
            get { return _createExportMenu; }
        }
        
        /// <summary>
        /// Null until SetMenuState is called with a non-normal page type. SetMenuState swaps in the
        /// collection for that page through the internal setter, which raises no change of its own;
        /// the empty-name change in UpdateMenuStatus covers it.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MenuItemSource> ContinueMenu
        {
            get;
            internal set;
        }
        
        /// <summary>
        /// Paired with ContinueMenu and always assigned in the same SetMenuState branch, so both
        /// are null together or both point to the same page's pair.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MenuItemSource> StartNewMenu
        {
            get;
            internal set;
        }

        /// <summary>
        /// Returns the process-wide SingletonObject instance, so every page view model reads and
        /// changes the same recent-project list.
        /// </summary>
        public RecentProjectsManager RecentProjectsManager
        {
            get { return SingletonObject<RecentProjectsManager>.Instance; }
        }

        /// <summary>
        /// True only when the IAM limitation read from LicenseHelper is exactly 1; any other value
        /// yields false.
        /// </summary>
        public bool CheckEllemexIAMAllowedLicenseLimitation
        {
            get { return LicenseHelper.GetLimitation(LicenseLimitationId.LI_NER_VISION_ENABLE_FOR_IAM, false,false) == 1; }
        }

        /// <summary>
        /// The setter raises a change notification for DropZoneDragDrop. The constructor installs a
        /// DropZoneDragDrop instance, and PageActived casts the handler back to that type.
        /// </summary>
        public IDragDropHandler DropZoneDragDrop
        {
            get { return _dropZoneDragDropHandler; }
            set
            {
                _dropZoneDragDropHandler = value;
                OnPropertyChanged("DropZoneDragDrop");
            }
        }

        /// <summary>
        /// Set once, by DetermineDropLabel during construction.
        /// </summary>
        public bool UseDropLabelImage { get; private set; }

        /// <summary>
        /// Set once, by CheckContentIntalled during construction; it is true whenever the IAM
        /// limitation is not 1.
        /// </summary>
        public bool IsContentInstalled { get; private set; }

        #endregion

        #region Commands

        /// <summary>
        /// Each command getter follows the same shape. On first access it creates the
        /// CompositeCommand and registers a DelegateCommand keyed by this instance's GetHashCode;
        /// after that it returns the cached object. This command has no CanExecute delegate and
        /// ignores its parameter.
        /// </summary>
        public ICommand IMakeMovieOrSlideShowCommand
        {
            get
            {
                if (_makeMovieOrSlideShowCommand == null)
                {
                    _makeMovieOrSlideShowCommand = new CompositeCommand();
                    _makeMovieOrSlideShowCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        MakeMovieOrSlideShow();
                    }));
                }

                return _makeMovieOrSlideShowCommand;
            }
        }
        
        /// <summary>
        /// Issues the edit-project command directly. Unlike MakeExpressMovie and MakeAdvancedMovie,
        /// it leaves LastProjectMode, the guide selection and analytics untouched.
        /// </summary>
        private void MakeMovieOrSlideShow()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero);
        }

        public ICommand IMakeExpressMovieCommand
        {
            get
            {
                if (_makeExpressMovieCommand == null)
                {
                    _makeExpressMovieCommand = new CompositeCommand();
                    // The parameter is the menu entry's label. AppendMakeMovieMenu gives the
                    // slide-show and express-movie entries their own label as parameter, so one
                    // command serves both and this comparison decides which guide selection and
                    // analytics text are used.
                    _makeExpressMovieCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // A null parameter casts to a null string, for which Equals returns false,
                        // so it takes the express-movie branch. A parameter that is not a string
                        // throws InvalidCastException at the cast.
                        if (Strings.StartPageMakeSlideShow.Equals((string)param))
                        {
                            EllemexGuideHelper.Instance.Select(2, 6, 0, 0, 0, 0, "", "");
                            // When the page was reached after a capture, both entries report the
                            // same capture-then-editing event instead of their own event name.
                            if (_startPageType == StartPageType.CaptureToHardDiscContinueMenu)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Capture from Camera/TV > next > editing", "Editing", "Home screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
                            }
                            else
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Make Slide Show", "Editing", "Home screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
                            }
                        }
                        else
                        {
                            EllemexGuideHelper.Instance.Select(2, 2, 0, 0, 2, 0, "", "");
                            if (_startPageType == StartPageType.CaptureToHardDiscContinueMenu)
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Capture from Camera/TV > next > editing", "Editing", "Home screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
                            }
                            else
                            {
                                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Make Express Movie", "Editing", "Home screen");
                                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
                            }
                        }
                        // Both branches end here, so slide show and express movie open the same
                        // ExpressMovie mode; only the guide selection and analytics differ.
                        MakeExpressMovie();
                    }));
                }
                return _makeExpressMovieCommand;
            }
        }

        public ICommand IMakePortraitVideoCommand
        {
            get
            {
                if (_makePortraitVideoCommand == null)
                {
                    _makePortraitVideoCommand = new CompositeCommand();
                    _makePortraitVideoCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // The guide selection is made before the license check, so it changes even
                        // when the limitation blocks the action.
                        EllemexGuideHelper.Instance.Select(2, 1, 0, 0, 1, 0, "", "");
                        // The limitation message is offered first. The action continues only if
                        // the limitation value read with argument 2 is exactly 1; otherwise the
                        // command does nothing further.
                        LicenseHelper.ShowLimitationMessage(LicenseLimitationId.LI_NER_VISION_VERTICAL_VIDEO, AppSolution.MainWindowHandle);
                        if (LicenseHelper.GetLimitation(LicenseLimitationId.LI_NER_VISION_VERTICAL_VIDEO, 2) == 1)
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Edit Vertical Video", "Editing", "Home screen");
                            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
                            // Set before MakeExpressMovie so the flag is already in place when the
                            // edit-project command is issued.
                            TimelineSettingHelper.IsFromEditPortraitVideoButton = true;
                            MakeExpressMovie();
                        }
                    }));
                }
                return _makePortraitVideoCommand;
            }
        }
        
        /// <summary>
        /// Shared by the express, slide-show and portrait entries. It logs whether background
        /// rendering is on, records ExpressMovie as the last project mode, and then issues the
        /// edit-project command.
        /// </summary>
        private void MakeExpressMovie()
        {
            if (EditingSolution.Configuration.BGRendering.IsEnabled == true)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project started with BR on", "Background Rendering", "Editing screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Used", "Background Rendering", "Editing screen");
            }
            else
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project started with BR off", "Background Rendering", "Editing screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Not Used", "Background Rendering", "Editing screen");
            }

            // Written before the command is issued, so the configuration already names the mode by
            // the time CmdId_EditProject runs.
            AppSolution.Configuration.Timeline.LastProjectMode = ProjectMode.ExpressMovie;
            AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero);
        }

        public ICommand IMakeAdvancedMovieCommand
        {
            get
            {
                if (_makeAdvancedMovieCommand == null)
                {
                    _makeAdvancedMovieCommand = new CompositeCommand();
                    _makeAdvancedMovieCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        MakeAdvancedMovie();
                    }));
                }
                return _makeAdvancedMovieCommand;
            }
        }
        
        /// <summary>
        /// Follows the same sequence as MakeExpressMovie, adding a guide selection, the page-origin
        /// analytics and a memory limitation query, and it records AdvancedMovie as the mode
        /// instead.
        /// </summary>
        private void MakeAdvancedMovie()
        {
            EllemexGuideHelper.Instance.Select(2, 3, 0, 0, 3, 0, "", "");
            if (_startPageType == StartPageType.CaptureToHardDiscContinueMenu)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Capture from Camera/TV > next > editing", "Editing", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
            }
            else
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Make Advanced Movie", "Editing", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
            }

            if (EditingSolution.Configuration.BGRendering.IsEnabled == true)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project started with BR on", "Background Rendering", "Editing screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Used", "Background Rendering", "Editing screen");
            }
            else
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing project started with BR off", "Background Rendering", "Editing screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Background Rendering Not Used", "Background Rendering", "Editing screen");
            }

            LicenseHelper.GetLimitationValue(LicenseLimitationId.LI_NER_VISION_MEMORY_LEFT, false, true);
            AppSolution.Configuration.Timeline.LastProjectMode = ProjectMode.AdvancedMovie;
            AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero);
        }

        public ICommand IStartNewProjectCommand
        {
            get
            {
                if (_startNewProjectCommand == null)
                {
                    _startNewProjectCommand = new CompositeCommand();
                    _startNewProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartNewProject();
                    }));
                }
                return _startNewProjectCommand;
            }
        }
        
        /// <summary>
        /// Hands the new-project request to the command handler alone; there is no guide selection
        /// and no analytics event.
        /// </summary>
        private void StartNewProject()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_StartNewProject, IntPtr.Zero, IntPtr.Zero);
        }

        public ICommand IOpenEllemexVideoProjectCommand
        {
            get
            {
                if (_openEllemexVideoProjectCommand == null)
                {
                    _openEllemexVideoProjectCommand = new CompositeCommand();
                    _openEllemexVideoProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        OpenEllemexVideoProject();
                    }));
                }
                return _openEllemexVideoProjectCommand;
            }
        }
        
        /// <summary>
        /// All six guide levels are saved before the selection changes, so the earlier selection
        /// comes back if the import command returns false. Example: the guide is at 6,1,0,0,0,0,
        /// the selection moves to 2,4,0,0,0,0, the import returns false, and 6,1,0,0,0,0 is
        /// selected again.
        /// </summary>
        private void OpenEllemexVideoProject()
        {
            int EllemexGuideIndexLevel1 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level1);
            int EllemexGuideIndexLevel2 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level2);
            int EllemexGuideIndexLevel3 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level3);
            int EllemexGuideIndexLevel4 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level4);
            int EllemexGuideIndexLevel5 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level5);
            int EllemexGuideIndexLevel6 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level6);

            EllemexGuideHelper.Instance.Select(2, 4, 0, 0, 0, 0, "", "");
            // Both timeline flags are set before the import runs, and they are not reset when the
            // import returns false.
            TimelineSetting.IsFirstTimelineSetting = true;
            TimelineSetting.IsProject = true;
            GAnalyticsHelper.Instance.TrackEvent("Level 3", "Open Ellemex Video project", "General", "Home screen");
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_ImportProject, IntPtr.Zero, IntPtr.Zero))
            {
                EllemexGuideHelper.Instance.Select(EllemexGuideIndexLevel1, EllemexGuideIndexLevel2, EllemexGuideIndexLevel3, EllemexGuideIndexLevel4, EllemexGuideIndexLevel5, EllemexGuideIndexLevel6, "", "");
            }
        }

        public ICommand IOpenEllemexVideoTemplateCommand
        {
            get
            {
                if (_openEllemexVideoTemplateCommand == null)
                {
                    _openEllemexVideoTemplateCommand = new CompositeCommand();
                    _openEllemexVideoTemplateCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        OpenEllemexVideoTemplate();
                    }));
                }
                return _openEllemexVideoTemplateCommand;
            }
        }

        /// <summary>
        /// chosenFile can name an .nvt archive directly; the empty default opens a file dialog
        /// instead. The archive is unpacked into a new folder beside it, the extracted .nvc file is
        /// imported, and any step that sets the failure flag ends in a one-entry error dialog. A
        /// cancelled dialog returns early, after the guide and timeline flags have already changed.
        /// </summary>
        public void OpenEllemexVideoTemplate(string chosenFile = "")
        {
            // Saved so that a failed import can restore the guide selection, in the same way as
            // OpenEllemexVideoProject.
            int EllemexGuideIndexLevel1 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level1);
            int EllemexGuideIndexLevel2 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level2);
            int EllemexGuideIndexLevel3 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level3);
            int EllemexGuideIndexLevel4 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level4);
            int EllemexGuideIndexLevel5 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level5);
            int EllemexGuideIndexLevel6 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level6);

            EllemexGuideHelper.Instance.Select(2, 4, 0, 0, 0, 0, "", "");
            TimelineSetting.IsFirstTimelineSetting = true;
            TimelineSetting.IsProject = true;
            GAnalyticsHelper.Instance.TrackEvent("Level 3", "Open Ellemex Video Template", "General", "Home screen");

            string filename = chosenFile;
            // Only the empty string selects the dialog path; a null chosenFile throws
            // NullReferenceException at Length.
            if (0 == chosenFile.Length)
            {
                var openFileDialog = new System.Windows.Forms.OpenFileDialog();

                // The filter is the localized label, a bar, then *.nvt, so the dialog lists
                // template archives only.
                openFileDialog.Filter = Strings.GetString("EditingUI.EllemexVideoTemplate") + @"|*.nvt";

                // An empty or missing configured directory falls back to the Personal folder. Any
                // exception while reading or checking it, such as a null value failing at Length,
                // falls back to the same folder.
                try
                {
                    string initialDirectory = EditingSolution.Configuration.Editing.SaveTemplateInitialDirectory;
                    if (initialDirectory.Length > 0 && Directory.Exists(initialDirectory))
                    {
                        openFileDialog.InitialDirectory = initialDirectory;
                    }
                    else
                    {
                        openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                catch (System.Exception)
                {
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();

                // Only Cancel ends the method; any other dialog result goes on with FileName.
                if (System.Windows.Forms.DialogResult.Cancel == result)
                {
                    return;
                }

                filename = openFileDialog.FileName;
            }

            bool bCantCreateNewFolder = false;

            // Precondition: filename contains at least one backslash and ends in a four-character
            // extension. Without a backslash, index is -1 and Substring throws. Example:
            // C:\Work\Trip.nvt gives folder C:\Work, which is also stored as the dialog's next
            // starting folder.
            int index = filename.LastIndexOf('\\');
            string folder = filename.Substring(0, index);
            EditingSolution.Configuration.Editing.SaveTemplateInitialDirectory = folder;

            string nameShort = filename.Substring(index + 1);
            // Cuts the last four characters, dot included, so Trip.nvt becomes Trip.
            nameShort = nameShort.Substring(0, nameShort.Length - 4);

            string fromZipFilePath = filename;
            string destFolderPath = folder + "\\" + nameShort;
            int newFolderIndex = 1;
            // When the plain folder already exists, numbered names are tried, zero-padded to three
            // digits: Trip001, Trip002 and so on. Because newFolderIndex stops the loop at 999,
            // the last name tried is at most Trip998.
            if (Directory.Exists(destFolderPath))
            {
                while ((newFolderIndex < 999) && Directory.Exists(destFolderPath))
                {
                    destFolderPath = folder + "\\" + nameShort +
                                                String.Format("{0:D3}", newFolderIndex);
                    newFolderIndex++;
                }
                bCantCreateNewFolder = (newFolderIndex >= 1000);
            }
            // A trailing backslash is appended because decompress_DoWork builds each file path by
            // plain concatenation of the folder and the entry name.
            if (bCantCreateNewFolder == false)
            {
                destFolderPath += "\\";
                if (!Directory.Exists(destFolderPath))
                {
                    Directory.CreateDirectory(destFolderPath);
                }

                // Cleared before the worker starts, so a path left by an earlier import cannot be
                // read as this one's result. DoWork sets it only when it extracts an .nvc entry.
                _newTempaltePath = "";
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(decompress_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(decompress_RunWorkerCompleted);
                // The two arguments travel as an array: the archive path first and the destination
                // folder second, which is the order decompress_DoWork reads them.
                worker.RunWorkerAsync(new string[]{ fromZipFilePath , destFolderPath });
                
                // ShowDialog blocks here in a nested message loop. BackgroundWorker delivers
                // RunWorkerCompleted to the thread that started it, that handler closes the
                // dialog, and only then does this method go on to read the extraction result.
                ShowProgressDialog();

                try
                {
                    string newTempaltePath = _newTempaltePath;
                    // An empty path means no .nvc entry was extracted, because the archive held
                    // none or extraction threw. That case is reported through the error dialog
                    // below.
                    if (_newTempaltePath.Length <= 0)
                    {
                        bCantCreateNewFolder = true;
                    }
                    else if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_ImportProject,
                                                        System.Runtime.InteropServices.Marshal.StringToHGlobalUni(newTempaltePath),
                                                        IntPtr.Zero))
                    {
                        // The import command returned false, so the guide selection saved at the
                        // start of the method is restored.
                        EllemexGuideHelper.Instance.Select(EllemexGuideIndexLevel1, EllemexGuideIndexLevel2, EllemexGuideIndexLevel3,
                                                        EllemexGuideIndexLevel4, EllemexGuideIndexLevel5, EllemexGuideIndexLevel6, "", "");
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from the import step is logged and reported through the same
                    // error dialog as an empty result.
                    bCantCreateNewFolder = true;
                    NVTrace.ExceptionOutput(ex);
                }
            }

            if (bCantCreateNewFolder)
            {
                // The dialog always lists one entry: the archive path with the CanNotCreateFolder
                // code, whichever step set the flag.
                var arrayErrInfo = new System.Collections.Generic.List<ErrorInfo>();
                arrayErrInfo.Add(new ErrorInfo(fromZipFilePath, "", SelleVan.Assets.Interface.AssetAddErrCode.AssetAddErrCode_CanNotCreateFolder));

                var msgDialog = new FailedMessagesDlg()
                {
                    TitleName = App.ApplicationName,
                    SubTitle = Strings.GetString("idsErrorImportFile"),
                    ListErrorInfo = arrayErrInfo,
                    Owner = Application.Current.MainWindow
                };
                msgDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs on the thread that started the worker once DoWork returns. Closing the dialog lets
        /// ShowDialog in OpenEllemexVideoTemplate return. Unsubscribing removes the worker's
        /// references to this view model's handlers; each import creates its own worker.
        /// </summary>
        private void decompress_RunWorkerCompleted(object sender,
                                      System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            CloseProgressDialog();

            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            if (worker != null)
            {
                worker.DoWork -= new System.ComponentModel.DoWorkEventHandler(decompress_DoWork);
                worker.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(decompress_RunWorkerCompleted);
            }
        }

        // Decompress the File.
        void decompress_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Every exception is caught and logged, and Result is set to true in all cases.
            // Callers can therefore tell success only from _newTempaltePath being non-empty.
            try
            {
                // arguments[0] is the archive path and arguments[1] the destination folder, which
                // must already end in a backslash.
                string[] arguments = e.Argument as string[];
                string to_directory_path = arguments[1];

                using (FileStream fs = new FileStream(arguments[0], FileMode.Open))
                {
                    using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        // Every file is written directly into the destination folder, because
                        // entry.Name is only the last path segment. Folders inside the archive are
                        // flattened, and later files with the same name replace earlier ones
                        // through FileMode.Create.
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            Console.WriteLine("FullName of the Zip Archive Entry: {0}", entry.FullName);
                            using (Stream zipEntryStream = entry.Open())
                            {
                                string selectedFilePath = to_directory_path + entry.Name;
                                // The test is case-sensitive: an entry named X.NVC is still
                                // copied, but it is not recorded as the project file.
                                if (entry.Name.EndsWith(".nvc"))
                                {
                                    int index = 0;
                                    string name = entry.Name.Substring(0, entry.Name.Length - 4);
                                    // An existing .nvc file is never replaced. proj.nvc becomes
                                    // proj(1).nvc, then proj(2).nvc, and so on until a free name
                                    // is found.
                                    while (File.Exists(selectedFilePath))
                                    {
                                        index++;
                                        selectedFilePath = to_directory_path + name + "(" + index.ToString() + ").nvc";
                                    }
                                    // Written on the worker thread; the UI thread reads it only
                                    // after the modal dialog has closed. If the archive holds
                                    // several .nvc entries, the last one extracted wins.
                                    _newTempaltePath = selectedFilePath;
                                }

                                Stream to_stream = new FileStream(selectedFilePath, FileMode.Create);

                                // Read all the uncompressed data from the zip stream.
                                // Copy this all to the output file stream.
                                // This is for the entire archive

                                // Size of buffer to read bytes
                                int count = -1;
                                // Each entry's data is copied in 8192-byte chunks until Read
                                // returns 0.
                                byte[] buffer = new byte[8192];

                                while ((count = zipEntryStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    to_stream.Write(buffer, 0, count);
                                }
                                to_stream.Close();
                            }
                        }
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                NVTrace.ErrorOutput(ex.ToString());
            }
            e.Result = true;
        }

        /// <summary>
        /// Creates and shows the dialog only when none is open, and ShowDialog blocks the caller
        /// until CloseProgressDialog closes it. The dialog's view model is indeterminate with
        /// cancel disabled, so the user cannot stop the extraction and the 0 to 100 range is never
        /// advanced.
        /// </summary>
        private void ShowProgressDialog()
        {
            if (_progressDialog == null)
            {
                _progressDialog = new ProgressDlg(AppSolution.MainWindow)
                {
                    DataContext = new ProgressEventViewModel<int>(0, 100)
                    {
                        IsCancelEnabled = false,
                        IsIndeterminate = true
                    }
                };
                _progressDialog.IsFinished = false;
                _progressDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing when no dialog is open. Otherwise it sets IsFinished before calling Close
        /// and then drops the reference, so a repeated call has no effect.
        /// </summary>
        private void CloseProgressDialog()
        {
            if (_progressDialog != null)
            {
                _progressDialog.IsFinished = true;
                _progressDialog.Close();
                _progressDialog = null;
            }
        }

        public ICommand IOpenWindowsLiveMovieMakerProjectCommand
        {
            get
            {
                if (_openWindowsLiveMovieMakerProjectCommand == null)
                {
                    _openWindowsLiveMovieMakerProjectCommand = new CompositeCommand();
                    _openWindowsLiveMovieMakerProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        OpenWindowsLiveMovieMakerProject();
                    }));

                }
                return _openWindowsLiveMovieMakerProjectCommand;
            }
        }

        /// <summary>
        /// Uses the same save, select and restore pattern as OpenEllemexVideoProject, with guide
        /// selection 2,5 and the CmdId_ImportWindowsLiveMovieMakerProject command.
        /// </summary>
        private void OpenWindowsLiveMovieMakerProject()
        {
            int EllemexGuideIndexLevel1 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level1);
            int EllemexGuideIndexLevel2 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level2);
            int EllemexGuideIndexLevel3 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level3);
            int EllemexGuideIndexLevel4 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level4);
            int EllemexGuideIndexLevel5 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level5);
            int EllemexGuideIndexLevel6 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.level6);

            EllemexGuideHelper.Instance.Select(2, 5, 0, 0, 0, 0, "", "");
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Open Windows Live Movie Maker Project", "Editing", "Home screen");
            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_ImportWindowsLiveMovieMakerProject, IntPtr.Zero, IntPtr.Zero))
            {
                EllemexGuideHelper.Instance.Select(EllemexGuideIndexLevel1, EllemexGuideIndexLevel2, EllemexGuideIndexLevel3, EllemexGuideIndexLevel4, EllemexGuideIndexLevel5, EllemexGuideIndexLevel6, "", "");
            }
        }

        public ICommand ISaveProjectCommand
        {
            get
            {
                if (_saveProjectCommand == null)
                {
                    _saveProjectCommand = new CompositeCommand();
                    // Unlike the plain commands, this DelegateCommand has a CanExecute delegate
                    // that reads _canSaveProject. SetMenuStatus calls RaiseCanExecuteChanged so
                    // bound controls query it again after a status update.
                    _saveProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        SaveProject();
                    }, delegate(object param)
                    {
                        return CanSaveProject();
                    }));
                }

                return _saveProjectCommand;
            }
        }

        private void SaveProject()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_SaveProject, IntPtr.Zero, IntPtr.Zero);
        }

        private Boolean CanSaveProject()
        {
            return _canSaveProject;
        }

        public ICommand ISaveAsProjectCommand
        {
            get
            {
                if (_saveAsProjectCommand == null)
                {
                    _saveAsProjectCommand = new CompositeCommand();
                    _saveAsProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        SaveAsProject();
                    }, delegate(object param)
                    {
                        return CanSaveAsProject();
                    }));
                }

                return _saveAsProjectCommand;
            }
        }

        private void SaveAsProject()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_SaveAsProject, IntPtr.Zero, IntPtr.Zero);
        }

        private Boolean CanSaveAsProject()
        {
            return _canSaveAsProject;
        }

        public ICommand ICaptureToHardDiskCommand
        {
            get
            {
                if (_captureToHardDiskCommand == null)
                {
                    _captureToHardDiskCommand = new CompositeCommand();
                    _captureToHardDiskCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        CaptureToHardDisk();
                    }, delegate(object param)
                    {
                        return CanCaptureToHardDisk();
                    }));
                }
                return _captureToHardDiskCommand;
            }
        }

        /// <summary>
        /// The guide selection and the handler call happen on every page type; only the analytics
        /// event is limited to EditContinueMenu.
        /// </summary>
        private void CaptureToHardDisk()
        {
            EllemexGuideHelper.Instance.Select(6, 3, 0, 0, 1, 0, "", "");
            if (_startPageType == StartPageType.EditContinueMenu)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 3", "Click capture in editing", "General", "Editing screen");
            }

            AMCMethods.CommandHandler(AMCCommandId.CmdId_CaptureToHardDisk, IntPtr.Zero, IntPtr.Zero);
        }

        private Boolean CanCaptureToHardDisk()
        {
            return _canCaptureToHardDisk;
        }

        public ICommand IPrepareExportCommand
        {
            get
            {
                if (_prepareExportCommand == null)
                {
                    _prepareExportCommand = new CompositeCommand();
                    _prepareExportCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        PrepareExport();
                    }, delegate(object param)
                    {
                        return CanPrepareExport();
                    }));
                }

                return _prepareExportCommand;
            }
        }
        
        private void PrepareExport()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_Export, IntPtr.Zero, IntPtr.Zero);
        }

        private Boolean CanPrepareExport()
        {
            return _canPrepareExport;
        }

        public ICommand IWriteToDVDCommand
        {
            get
            {
                if (_writeToDvdCommand == null)
                {
                    _writeToDvdCommand = new CompositeCommand();
                    _writeToDvdCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_DVD, AVCHDMedium_Mode.OnDVD);
                    }));
                }
                return _writeToDvdCommand;
            }
        }

        public ICommand IWriteToEditableDVDCommand
        {
            get
            {
                if (_writeToEditableDVDCommand == null)
                {
                    _writeToEditableDVDCommand = new CompositeCommand();
                    _writeToEditableDVDCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // The parameter becomes a char and then an IntPtr, so the handler receives
                        // the character code: a parameter of E passes 69. Convert.ToChar turns a
                        // null parameter into the null character, which passes zero.
                        WriteToEditableDVD((IntPtr)Convert.ToChar(param));
                    }, delegate(object param)
                    {
                        return CanWriteToEditableDVD();
                    }));
                }
                return _writeToEditableDVDCommand;
            }
        }

        private void WriteToEditableDVD(IntPtr driveLetter)
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_WriteToEditableDVD, driveLetter, IntPtr.Zero);
        }

        private Boolean CanWriteToEditableDVD()
        {
            return _canWriteToEditableDVD;
        }

        public ICommand IWriteToMiniDVDCommand
        {
            get
            {
                if (_writeToMiniDVDCommand == null)
                {
                    _writeToMiniDVDCommand = new CompositeCommand();
                    _writeToMiniDVDCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_MINIDVD, AVCHDMedium_Mode.OnDVD);
                    }));
                }
                return _writeToMiniDVDCommand;
            }
        }

        public ICommand IWriteToBlueRayDiscCommand
        {
            get
            {
                if (_writeToBlueRayDiscCommand == null)
                {
                    _writeToBlueRayDiscCommand = new CompositeCommand();
                    _writeToBlueRayDiscCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // Blu-ray goes through the same StartProject path with ProjectType_BDMV.
                        // Every non-AVCHD type passes OnDVD as its medium mode.
                        StartProject(ProjectType.ProjectType_BDMV, AVCHDMedium_Mode.OnDVD);
                    }, delegate(object param)
                    {
                        return CanWrtiteToBlueRayDisc();
                    }));
                }
                return _writeToBlueRayDiscCommand;
            }
        }

        private Boolean CanWrtiteToBlueRayDisc()
        {
            return _canWriteToBlueRayDisc;
        }

        public ICommand IWriteToSuperVCDCommand
        {
            get
            {
                if (_writeToSuperVcdCommand == null)
                {
                    _writeToSuperVcdCommand = new CompositeCommand();
                    _writeToSuperVcdCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // The Super VCD command passes ProjectType_VCD, while the plain VCD
                        // command below passes ProjectType_ONEPROCESS_VCD.
                        StartProject(ProjectType.ProjectType_VCD, AVCHDMedium_Mode.OnDVD);
                    }));
                }
                return _writeToSuperVcdCommand;
            }
        }

        public ICommand IWriteToVCDCommand
        {
            get
            {
                if (_writeToVcdCommand == null)
                {
                    _writeToVcdCommand = new CompositeCommand();
                    _writeToVcdCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_ONEPROCESS_VCD, AVCHDMedium_Mode.OnDVD);
                    }));
                }
                return _writeToVcdCommand;
            }
        }
        
        public ICommand IWriteToHardDriveFolderCommand
        {
            get
            {
                if (_writeToHardDriveFolderCommand == null)
                {
                    _writeToHardDriveFolderCommand = new CompositeCommand();
                    _writeToHardDriveFolderCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // The five AVCHD commands all pass ProjectType_AVCHD and differ only in
                        // the medium mode, which StartProject also uses to choose the Level 3
                        // event.
                        StartProject(ProjectType.ProjectType_AVCHD, AVCHDMedium_Mode.OnHardDrive);
                    }));
                }
                return _writeToHardDriveFolderCommand;
            }
        }

        public ICommand IWriteToMemoryStickCommand
        {
            get
            {
                if (_writeToMemoryStickCommand == null)
                {
                    _writeToMemoryStickCommand = new CompositeCommand();
                    _writeToMemoryStickCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_AVCHD, AVCHDMedium_Mode.OnMemoryStick);
                    }));
                }
                return _writeToMemoryStickCommand;
            }
        }

        public ICommand IWriteToSDCardCommand
        {
            get
            {
                if (_writeToSDCardCommand == null)
                {
                    _writeToSDCardCommand = new CompositeCommand();
                    _writeToSDCardCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_AVCHD, AVCHDMedium_Mode.OnSDCard);
                    }));
                }
                return _writeToSDCardCommand;
            }
        }
        
        public ICommand IWriteToDiscCommand
        {
            get
            {
                if (_writeToDiscCommand == null)
                {
                    _writeToDiscCommand = new CompositeCommand();
                    _writeToDiscCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_AVCHD, AVCHDMedium_Mode.OnDiscDrive);
                    }));
                }
                return _writeToDiscCommand;
            }
        }

        public ICommand IWriteToUSBStickCommand
        {
            get
            {
                if (_writeToUSBStickCommand == null)
                {
                    _writeToUSBStickCommand = new CompositeCommand();
                    _writeToUSBStickCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        StartProject(ProjectType.ProjectType_AVCHD, AVCHDMedium_Mode.OnUSBStick);
                    }));
                }
                return _writeToUSBStickCommand;
            }
        }

        /// <summary>
        /// Logs a page-origin event, then a format event, then starts the project with both enums
        /// sent as int values in the two IntPtr arguments. Example: the SD-card entry sends
        /// ProjectType_AVCHD with OnSDCard and logs Burn AVCHD - SD Card plus the Level 2 and Level
        /// 1 disc events. BurnContinueMenu and RecordToDiscContinueMenu log no origin event, and
        /// the VCD types log no format event.
        /// </summary>
        private void StartProject(ProjectType projectType, AVCHDMedium_Mode avchdMode)
        {
            if (_startPageType == StartPageType.CaptureToHardDiscContinueMenu)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Capture from Camera/TV > next > authoring", "Authoring", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Authoring", "General", "Home screen");
            }
            else if (_startPageType == StartPageType.EditContinueMenu)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Editing screen > next > authoring", "Authoring", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Authoring", "General", "Home screen");
            }
            else if (_startPageType == StartPageType.NormalMenu)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Start screen (not use dropzone) > authoring", "Authoring", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Authoring", "General", "Home screen");
            }

            // Only AVCHD looks at the medium mode for analytics. A mode not listed in the switch
            // logs nothing at Level 3 but still logs the Level 2 and Level 1 events.
            if (ProjectType.ProjectType_AVCHD == projectType)
            {
                switch (avchdMode)
                {
                    case AVCHDMedium_Mode.OnDiscDrive:
                        GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - DVD", "Burn AVCHD", "Home screen");
                        break;
                    case AVCHDMedium_Mode.OnHardDrive:
                        GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - Hard Drive folder", "Burn AVCHD", "Home screen");
                        break;
                    case AVCHDMedium_Mode.OnMemoryStick:
                        GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - Memory Stick", "Burn AVCHD", "Home screen");
                        break;
                    case AVCHDMedium_Mode.OnSDCard:
                        GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - SD Card", "Burn AVCHD", "Home screen");
                        break;
                    case AVCHDMedium_Mode.OnUSBStick:
                        GAnalyticsHelper.Instance.TrackEvent("Level 3", "Burn AVCHD - USB Stick", "Burn AVCHD", "Home screen");
                        break;
                    default:
                        break;
                }
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn AVCHD", "Burn Video Disc", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
            }
            else if (ProjectType.ProjectType_BDMV == projectType)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn Blu-ray", "Burn Video Disc", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
            }
            else if (ProjectType.ProjectType_DVD == projectType)
            {
                GAnalyticsHelper.Instance.TrackEvent("Level 2", "Burn DVD-Video", "Burn Video Disc", "Home screen");
                GAnalyticsHelper.Instance.TrackEvent("Level 1", "Burn Video Disc", "General", "Home screen");
            }
            // Each enum is first cast to int because IntPtr has no direct conversion from an enum
            // type.
            AMCMethods.CommandHandler(AMCCommandId.CmdId_StartProject, (IntPtr)(int)projectType, (IntPtr)(int)avchdMode);
        }

        public ICommand IRecordDirectlyToDiscCommand
        {
            get
            {
                if (_recordDirectlyToDiscCommand == null)
                {
                    _recordDirectlyToDiscCommand = new CompositeCommand();
                    // This CanExecute always returns true, so the command stays executable
                    // whatever status is reported. SetMenuStatus still updates the menu entry's
                    // IsEnabled.
                    _recordDirectlyToDiscCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        // The drive parameter is handled as in IWriteToEditableDVDCommand: the
                        // handler receives the character code of the entry's drive letter.
                        RecordDirectlyToDisc((IntPtr)Convert.ToChar(param));
                    }, delegate(object param)
                    {
                        return true;
                    }));
                }
                return _recordDirectlyToDiscCommand;
            }
        }
        private void RecordDirectlyToDisc(IntPtr driveLetter)
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_RecordDirectlyToDisc, driveLetter, IntPtr.Zero);
        }

        private bool CanRecordDirectlyToDisc()
        {
            return _canRecordDirectlyToDisc;
        }

        public ICommand IImportFromTemplateCommand
        {
            get
            {
                if (_importFromTemplateCommand == null)
                {
                    _importFromTemplateCommand = new CompositeCommand();
                    _importFromTemplateCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ImportFromAVCHDCamera();
                    }));
                }
                return _importFromTemplateCommand;
            }
        }

        public ICommand IImportFromAVCHDCameraCommand
        {
            get
            {
                if (_importFromAVCHDCameraCommand == null)
                {
                    _importFromAVCHDCameraCommand = new CompositeCommand();
                    _importFromAVCHDCameraCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ImportFromAVCHDCamera();
                    }));
                }
                return _importFromAVCHDCameraCommand;
            }
        }

        /// <summary>
        /// The AVCHD import type is set before the edit command and reset to None if the command
        /// returns false, so a failed start does not leave camera mode set for a later edit. The
        /// second argument is 0 because no disc index applies.
        /// </summary>
        private void ImportFromAVCHDCamera()
        {
            EllemexGuideHelper.Instance.Select(6, 1, 0, 0, 0, 0, "", "");
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Import AVCHD from capture/Import", "Editing", "Home screen");
            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");

            EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.Camera, 0);
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero))
            {
                EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.None, 0);
            }
        }

        public ICommand IImportFromAVCHDDiscCommand
        {
            get
            {
                if (_importFromAVCHDDiscCommand == null)
                {
                    _importFromAVCHDDiscCommand = new CompositeCommand();
                    _importFromAVCHDDiscCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ImportFromAVCHDDisc(Convert.ToInt32(param));
                    }));
                }
                return _importFromAVCHDDiscCommand;
            }
        }

        /// <summary>
        /// diskId is the drive's position in the reader list built by
        /// AppendImportFromAVCHDDiscSubMenu. Convert.ToInt32 turns a null parameter into 0, the
        /// first drive. The mode is reset to None, index 0, if the edit command returns false.
        /// </summary>
        private void ImportFromAVCHDDisc(int diskId)
        {
            EllemexGuideHelper.Instance.Select(6, 1, 0, 0, 0, 0, "", "");
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Import AVCHD from capture/Import", "Editing", "Home screen");
            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");

            EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.Disc, diskId);
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero))
            {
                EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.None, 0);
            }
        }

        public ICommand IImportFromAVCHDHardDriveCommand
        {
            get
            {
                if (_importFromAVCHDHardDriveCommand == null)
                {
                    _importFromAVCHDHardDriveCommand = new CompositeCommand();
                    _importFromAVCHDHardDriveCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ImportFromAVCHDHardDrive();
                    }));
                }
                return _importFromAVCHDHardDriveCommand;
            }
        }

        /// <summary>
        /// Same set-then-reset pattern as ImportFromAVCHDCamera, using HardDrive as the import
        /// type.
        /// </summary>
        private void ImportFromAVCHDHardDrive()
        {
            EllemexGuideHelper.Instance.Select(6, 1, 0, 0, 0, 0, "", "");
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Import AVCHD from capture/Import", "Editing", "Home screen");
            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");

            EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.HardDrive, 0);
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero))
            {
                EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.None, 0);
            }
        }

        public ICommand IImportFileCommand
        {
            get
            {
                if (_importFileCommand == null)
                {
                    _importFileCommand = new CompositeCommand();
                    _importFileCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ImportFile();
                    }));
                }
                return _importFileCommand;
            }
        }

        /// <summary>
        /// Same set-then-reset pattern, using File as the import type, so the edit screen starts
        /// from a file import only when the command succeeds.
        /// </summary>
        private void ImportFile()
        {
            EllemexGuideHelper.Instance.Select(6, 2, 0, 0, 0, 0, "", "");
            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Import File from capture/Import", "Editing", "Home screen");
            GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Home screen");

            SelleVan.EditingUI.EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.File, 0);
            if (!AMCMethods.CommandHandler(AMCCommandId.CmdId_EditProject, IntPtr.Zero, IntPtr.Zero))
            {
                SelleVan.EditingUI.EditingViewSolution.Manager.SetAVCHDType((int)AVCHDMode.None, 0);
            }
        }

        public ICommand IBurnAgainCommand
        {
            get
            {
                if (_burnAgainCommand == null)
                {
                    _burnAgainCommand = new CompositeCommand();
                    _burnAgainCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        BurnAgain();
                    }, delegate(object param)
                    {
                        return CanBurnAgain();
                    }));
                }
                return _burnAgainCommand;
            }
        }

        private void BurnAgain()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_BurnAgain, IntPtr.Zero, IntPtr.Zero);
        }

        private bool CanBurnAgain()
        {
            return _canBurnAgain;
        }

        public ICommand IModifyAuthoringProjectCommand
        {
            get
            {
                if (_modifyAuthoringProjectCommand == null)
                {
                    _modifyAuthoringProjectCommand = new CompositeCommand();
                    _modifyAuthoringProjectCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        ModifyAuthoringProject();
                    }, delegate(object param)
                    {
                        return CanModifyAuthoringProject();
                    }));
                }
                return _modifyAuthoringProjectCommand;
            }
        }

        private void ModifyAuthoringProject()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_ModifyAuthoringProject, IntPtr.Zero, IntPtr.Zero);
        }

        private bool CanModifyAuthoringProject()
        {
            return _canModifyAuthoringProject;
        }

        public ICommand IEditCurrentDiscCommand
        {
            get
            {
                if (_editCurrentDiscCommand == null)
                {
                    _editCurrentDiscCommand = new CompositeCommand();
                    _editCurrentDiscCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        EditCurrentDisc();
                    }));
                }
                return _editCurrentDiscCommand;
            }
        }

        private void EditCurrentDisc()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_EditCurrentDisc, IntPtr.Zero, IntPtr.Zero);
        }

        public ICommand ICaptureToDiscAgainCommand
        {
            get
            {
                if (_captureToDiscAgainCommand == null)
                {
                    _captureToDiscAgainCommand = new CompositeCommand();
                    _captureToDiscAgainCommand.RegisterCommand(this.GetHashCode(), new DelegateCommand<object>(delegate(object param)
                    {
                        CaptureToDiscAgain();
                    }));
                }
                return _captureToDiscAgainCommand;
            }
        }

        private void CaptureToDiscAgain()
        {
            AMCMethods.CommandHandler(AMCCommandId.CmdId_CaptureToDiscAgain, IntPtr.Zero, IntPtr.Zero);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Rebuilds every menu collection from the current devices and licenses, then applies
        /// enable states again. Device submenus are filled later through the dispatcher, as on the
        /// first build.
        /// </summary>
        public void UpdateDeviceRelativeMenus()
        {
            CreateNormalMenu();
            CreateBurnContinueMenu();

            CreateCaptureToHardDiskContinueMenu();
            CreateEditContinueMenu();
            CreateRecordToDiscContinueMenu();

            UpdateMenuStatus();
        }

        /// <summary>
        /// Only the normal menus are built here; the continue and start-new pairs wait for
        /// SetMenuState. The drop label choice and the content check are each made once here.
        /// </summary>
        public PageStartViewModel()
            : base(null)
        {
            CreateNormalMenu();
            this.DropZoneDragDrop = new DropZoneDragDrop();
            DetermineDropLabel();
            CheckContentIntalled();
        }
        #endregion

        #region UpdateMenuStatus
        /// <summary>
        /// Path of the .nvc file extracted by decompress_DoWork; an empty value means none has been
        /// extracted since the last import started.
        /// </summary>
        private string _newTempaltePath = "";
        /// <summary>
        /// Asks ExpressFunc for the status of every menu item on the current page type and copies
        /// the Enable value of known IDs into the can-flags that CanExecute reads. It then updates
        /// matching menu entries and finally raises a change with an empty name, which WPF binding
        /// treats as every property changed.
        /// </summary>
        public void UpdateMenuStatus()
        {
            var menuStatusList = AMCMethods.ExpressFunc.UpdateExpressButtonStatus((int)_startPageType);

            foreach (var menuStatus in menuStatusList)
            {
                switch (menuStatus.ID)
                {
                    // The CaptureToHardDisk ID belongs to the record-directly-to-disc entries, so
                    // it sets _canRecordDirectlyToDisc. The capture command's flag comes from the
                    // Capture ID instead.
                    case MenuItemID.CaptureToHardDisk:
                        _canRecordDirectlyToDisc = menuStatus.Enable;
                        break;
                    case MenuItemID.Capture:
                        _canCaptureToHardDisk = menuStatus.Enable;
                        break;
                    case MenuItemID.Export:
                        _canPrepareExport = menuStatus.Enable;
                        break;
                    case MenuItemID.Save:
                        _canSaveProject = menuStatus.Enable;
                        break;
                    case MenuItemID.SaveAs:
                        _canSaveAsProject = menuStatus.Enable;
                        break;
                    case MenuItemID.EditAuthoringProject:
                        _canModifyAuthoringProject = menuStatus.Enable;
                        break;
                    case MenuItemID.BurnAgain:
                        _canBurnAgain = menuStatus.Enable;
                        break;
                    case MenuItemID.BlueRay:
                        _canWriteToBlueRayDisc = menuStatus.Enable;
                        break;
                    case MenuItemID.EditableDVD:
                        _canWriteToEditableDVD = menuStatus.Enable;
                        break;
                    // IDs without a can-flag still reach SetMenuStatus below, so their menu
                    // entries are enabled or disabled all the same.
                    default:
                        break;
                }

                SetMenuStatus(menuStatus.ID, menuStatus.Show, menuStatus.Enable);
            }
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Applies one status to every collection this page exposes. ContinueMenu and StartNewMenu
        /// are null before SetMenuState, and the list overload skips them.
        /// </summary>
        public void SetMenuStatus(MenuItemID id, bool show, bool enable)
        {
            SetMenuStatus(_captureImportMenu, id, show, enable);
            SetMenuStatus(_editMenu, id, show, enable);
            SetMenuStatus(_createExportMenu, id, show, enable);
            SetMenuStatus(ContinueMenu, id, show, enable);
            SetMenuStatus(StartNewMenu, id, show, enable);
        }

        /// <summary>
        /// Matches only the top-level entries of the list; children held in an entry's Items, such
        /// as device submenus, are not visited. A null or empty list is skipped.
        /// </summary>
        public void SetMenuStatus(System.Collections.Generic.ICollection<MenuItemSource> list, MenuItemID id, bool show, bool enable)
        {
            if (list != null && list.Count > 0)
            {
                foreach (MenuItemSource menuItem in list)
                {
                    var temp = id;
                    if (temp == menuItem.ID)
                    {
                        // After IsEnabled changes, RaiseCanExecuteChanged makes bound controls
                        // query the command's CanExecute delegate again. That delegate reads the
                        // can-flag UpdateMenuStatus has just set.
                        menuItem.IsEnabled = enable;
                        var command = menuItem.Command as CompositeCommand;
                        if (command != null)
                        {
                            command.RaiseCanExecuteChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the drop zone each time the page is activated. It expects DropZoneDragDrop to
        /// hold a DropZoneDragDrop: any other handler type throws InvalidCastException, and a null
        /// handler throws NullReferenceException.
        /// </summary>
        public void PageActived()
        {
            ((DropZoneDragDrop)DropZoneDragDrop).Reset();
        }
        #endregion

        #region Menu Action
        /// <summary>
        /// Adds the Editable DVD entry at once, tagged EditableDVD and without a command; a
        /// dispatcher callback later asks for the recorder drives. With one drive the entry itself
        /// gets the command, with several it gets one child per drive passing that drive's letter,
        /// and with none it keeps no command and no children.
        /// </summary>
        private void AppendEditableDvdSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsDVDVREnabled())
            {
                var EditableDVDMenu = new MenuItemSource(Strings.StartPageEditableDVD, null, MenuItemID.EditableDVD, false);
                root.Add(EditableDVDMenu);
                // BeginInvoke defers the device query until the dispatcher runs it at Normal
                // priority, after the current menu build has returned. The caller therefore sees
                // the entry before its command or children exist.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var deviceNameArray = AMCMethods.ExpressFunc.GetDeviceNameList((int)ExEllemexDeviceType.Device_Recorder, "DISC");
                    if (deviceNameArray.Count == 1)
                    {
                        EditableDVDMenu.Command = IWriteToEditableDVDCommand;
                    }
                    else if (deviceNameArray.Count > 1)
                    {
                        foreach (DeviceInfo deviceInfo in deviceNameArray)
                        {
                            EditableDVDMenu.Items.Add(new MenuItemSource(deviceInfo.DeviceName
                                                                         , IWriteToEditableDVDCommand
                                                                         , deviceInfo.DriveLetter
                                                                         , MenuItemID.EditableDVD));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Works like the Editable DVD entry, except that zero or one recorder both give the entry
        /// the command directly. Its entries carry the CaptureToHardDisk ID, which UpdateMenuStatus
        /// maps to the record-to-disc flag.
        /// </summary>
        private void AppendRecordDirectlyToDiscSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            var RecordDirectlyToDiscMenu = new MenuItemSource(Strings.StartPageRecordDirectlyToDisc, null, MenuItemID.CaptureToHardDisk, false);
            root.Add(RecordDirectlyToDiscMenu);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var deviceNameArray = AMCMethods.ExpressFunc.GetDeviceNameList((int)ExEllemexDeviceType.Device_Recorder, "DISC");
                if (deviceNameArray.Count <= 1)
                {
                    RecordDirectlyToDiscMenu.Command = IRecordDirectlyToDiscCommand;
                }
                else if (deviceNameArray.Count > 1)
                {
                    foreach (DeviceInfo deviceInfo in deviceNameArray)
                    {
                        RecordDirectlyToDiscMenu.Items.Add(new MenuItemSource(deviceInfo.DeviceName
                                                                              , IRecordDirectlyToDiscCommand
                                                                              , deviceInfo.DriveLetter
                                                                              , MenuItemID.CaptureToHardDisk));
                    }
                }
            }));

        }
        
        /// <summary>
        /// Lists reader drives rather than recorders. Each child passes the drive's index in the
        /// list, not its letter, to match ImportFromAVCHDDisc's int parameter; three readers give
        /// children with parameters 0, 1 and 2.
        /// </summary>
        private void AppendImportFromAVCHDDiscSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root, bool showUpgradIcon)
        {
            var importFromAVCHDDiscMenu = new MenuItemSource(Strings.StartPageDisc, 
                                                             null, 
                                                             showUpgradIcon);

            root.Add(importFromAVCHDDiscMenu);

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var deviceNameArray = AMCMethods.ExpressFunc.GetDeviceNameList((int)ExEllemexDeviceType.Device_CD_DVD_Reader, "DISC");
                if (deviceNameArray.Count == 1)
                {
                    importFromAVCHDDiscMenu.Command = IImportFromAVCHDDiscCommand;
                }
                else if (deviceNameArray.Count > 1)
                {
                    foreach (DeviceInfo deviceInfo in deviceNameArray)
                    {
                        importFromAVCHDDiscMenu.Items.Add(new MenuItemSource(deviceInfo.DeviceName, 
                                                                             IImportFromAVCHDDiscCommand, 
                                                                             deviceNameArray.IndexOf(deviceInfo),
                                                                             showUpgradIcon));
                    }
                }
            }));
        }

        /// <summary>
        /// The upgrade-icon flag is read once and applied to all five AVCHD targets. The parent has
        /// no command and only opens the submenu.
        /// </summary>
        private void AppendWriteToAVCHDSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsAVCHDEnabled())
            {
                bool showUpgradeIcon = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.LI_NER_NEROKERNEL_AVCHD);
                var writeToAVCHDMenu = new MenuItemSource(Strings.StartPageAVCHD, null, false);
                writeToAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageDVD, 
                                                              IWriteToDiscCommand, 
                                                              showUpgradeIcon));

                writeToAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageUSBStick, 
                                                              IWriteToUSBStickCommand, 
                                                              showUpgradeIcon));

                writeToAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageHardDriveFolder,
                                                              IWriteToHardDriveFolderCommand,
                                                              showUpgradeIcon));

                writeToAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageMemoryStick,
                                                              IWriteToMemoryStickCommand,
                                                              showUpgradeIcon));

                writeToAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageSDCard,
                                                              IWriteToSDCardCommand,
                                                              showUpgradeIcon));
                root.Add(writeToAVCHDMenu);
            }
        }

        /// <summary>
        /// The Disc entry sits between Camera and Hard Drive, and its device children arrive later
        /// through the dispatcher.
        /// </summary>
        private void AppendImportFromAVCHDSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsImportAVCHDEnabled())
            {
                var importFromAVCHDMenu = new MenuItemSource(Strings.StartPageImportFromAVCHD, null, false);
            
                importFromAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageCamera,                                                            
                                                              IImportFromAVCHDCameraCommand, 
                                                              false));

                AppendImportFromAVCHDDiscSubMenu(importFromAVCHDMenu.Items, false);

                importFromAVCHDMenu.Items.Add(new MenuItemSource(Strings.StartPageHardDrive, 
                                                              IImportFromAVCHDHardDriveCommand, 
                                                              false));
                root.Add(importFromAVCHDMenu);
            }
        }

        /// <summary>
        /// Gated by the same IsImportAVCHDEnabled check as the AVCHD import submenu, and adds a
        /// single Hard Drive child.
        /// </summary>
        private void AppendImportFromTemplateSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsImportAVCHDEnabled())
            {
                var importFromTemplateMenu = new MenuItemSource(Strings.StartPageImportFromTemplate, null, false);
                importFromTemplateMenu.Items.Add(new MenuItemSource(Strings.StartPageHardDrive,
                                                              IImportFromAVCHDHardDriveCommand,
                                                              false));
                root.Add(importFromTemplateMenu);
            }
        }

        private void AppendWriteToDVDMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsDVDVideoEnabled())
            {
                bool showUpgradeIcon = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.LI_NER_NEROKERNEL_DVD);
                root.Add(new MenuItemSource(Strings.StartPageDVDVideo, IWriteToDVDCommand, showUpgradeIcon));
            }
        }

        private void AppendWriteToMiniDVDMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsMiniDVDEnabled())
            {
                bool showUpgradeIcon = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.LI_NER_NEROKERNEL_DVD);
                root.Add(new MenuItemSource(Strings.StartPageminiDVD, IWriteToMiniDVDCommand, showUpgradeIcon));
            }
        }

        /// <summary>
        /// The count is tested right after the three appends. The Editable DVD entry is added
        /// synchronously, so it counts even though its command arrives later. If no DVD format is
        /// permitted, no DVD parent is added.
        /// </summary>
        private void AppendWriteToDVDSubMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            var writeToDVDMenu = new MenuItemSource(Strings.StartPageDVD, null, false);

            AppendWriteToDVDMenu(writeToDVDMenu.Items);
            AppendEditableDvdSubMenu(writeToDVDMenu.Items);                       
            AppendWriteToMiniDVDMenu(writeToDVDMenu.Items);

            if (writeToDVDMenu.Items.Count > 0)
            {
                root.Add(writeToDVDMenu);
            }
        }

        /// <summary>
        /// The BlueRay ID ties this entry to the BlueRay status that UpdateMenuStatus copies into
        /// _canWriteToBlueRayDisc.
        /// </summary>
        private void AppendWriteToBluRayMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (DocTypePermission.IsBluRayEnabled())
            {
                bool showUpgradeIcon = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.LI_NER_NEROKERNEL_BRDV);
                root.Add(new MenuItemSource(Strings.StartPageBlurayDisc, IWriteToBlueRayDiscCommand, MenuItemID.BlueRay, showUpgradeIcon));
            }
        }

        private void AppendWriteToVCDMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            // Offered as the disc format dialog offers them: Super VCD only where VCD is licensed too.
            if (LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.EItag_FeatureBurnVCD, false) != 0)
            {
                root.Add(new MenuItemSource(Strings.StartPageVCD, IWriteToVCDCommand, false));
                if (LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.EItag_AddSVCDFormat, false) != 0)
                {
                    root.Add(new MenuItemSource(Strings.StartPageSuperVCD, IWriteToSuperVCDCommand, false));
                }
            }
        }

        /// <summary>
        /// Adds entries only when movies are enabled at all. NormalMakeMovie adds portrait, slide
        /// show, express and advanced entries, and the first three pass their own label as
        /// parameter, which lets IMakeExpressMovieCommand tell slide show from express movie.
        /// </summary>
        private void AppendMakeMovieMenu(System.Collections.Generic.ICollection<MenuItemSource> root, MakeMovieType mode)
        {
            if (DocTypePermission.IsMovieEnabled())
            {
                switch (mode)
                {
                    case MakeMovieType.NewMakeMovie:
                        root.Add(new MenuItemSource(Strings.StartPageStartNewEllemexVideoProject, IStartNewProjectCommand));
                        break;
                    case MakeMovieType.NormalMakeMovie:
                        {
                            bool showUpgradeIcon = LicenseHelper.IsShowUpgradeIcon(LicenseLimitationId.LI_NER_VISION_VERTICAL_VIDEO);
                            root.Add(new MenuItemSource(Strings.StartPageMakePortraitVideo, IMakePortraitVideoCommand, Strings.StartPageMakePortraitVideo, showUpgradeIcon));
                            root.Add(new MenuItemSource(Strings.StartPageMakeSlideShow, IMakeExpressMovieCommand, Strings.StartPageMakeSlideShow));
                            root.Add(new MenuItemSource(Strings.StartPageMakeExpressMovie, IMakeExpressMovieCommand, Strings.StartPageMakeExpressMovie));
                            root.Add(new MenuItemSource(Strings.StartPageMakeAdvancedMovie, IMakeAdvancedMovieCommand));
                        }
                        break;
                    case MakeMovieType.EditMakeMovie:
                        root.Add(new MenuItemSource(Strings.StartPageEditMovieOrSlideShow, IMakeMovieOrSlideShowCommand));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Added only when the global capture limitation is exactly 1. The Capture ID links the
        /// entry to _canCaptureToHardDisk.
        /// </summary>
        private void AppendCaptureToHardDiskMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.LI_NER_NEROKERNEL_CAPTURE_ONLY) == 1)
            {
                root.Add(new MenuItemSource(Strings.StartPageCaptureFromCameraOrTV, ICaptureToHardDiskCommand, MenuItemID.Capture));
            }
        }

        /// <summary>
        /// Added only when the global export limitation is exactly 1. The Export ID links the entry
        /// to _canPrepareExport.
        /// </summary>
        private void AppendExportMenu(System.Collections.Generic.ICollection<MenuItemSource> root)
        {
            if (LicenseHelper.GetLimitationGlobalValue(LicenseLimitationId.LI_NER_NEROKERNEL_EXPORT_ONLY) == 1)
            {
                root.Add(new MenuItemSource(Strings.StartPageExport, IPrepareExportCommand, MenuItemID.Export));
            }
        }
        #endregion

        #region Create Menu
        /// <summary>
        /// Replaces all three normal collections with new ones, so entries from an earlier build
        /// are not carried over.
        /// </summary>
        private void CreateNormalMenu()
        {
            _captureImportMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendImportFromAVCHDSubMenu(_captureImportMenu);

            _captureImportMenu.Add(new MenuItemSource(Strings.StartPageImportFile, IImportFileCommand));
            // Import From Template runs the .nvt flow through IOpenEllemexVideoTemplateCommand,
            // which always passes an empty file name and so always opens the file dialog.
            _captureImportMenu.Add(new MenuItemSource(Strings.StartPageImportFromTemplate, IOpenEllemexVideoTemplateCommand));


            AppendCaptureToHardDiskMenu(_captureImportMenu);

            AppendRecordDirectlyToDiscSubMenu(_captureImportMenu);
            

            _editMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendMakeMovieMenu(_editMenu, MakeMovieType.NormalMakeMovie);

            _editMenu.Add(new MenuItemSource(Strings.StartPageOpenEllemexVideoProject, IOpenEllemexVideoProjectCommand));
            _editMenu.Add(new MenuItemSource(Strings.StartPageOpenWindowsLiveMovieMakerProject, IOpenWindowsLiveMovieMakerProjectCommand));
            
            _createExportMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendWriteToAVCHDSubMenu(_createExportMenu);

            AppendWriteToBluRayMenu(_createExportMenu);

            AppendWriteToDVDSubMenu(_createExportMenu);

            AppendWriteToVCDMenu(_createExportMenu);
        }

        /// <summary>
        /// After a capture, Continue offers editing, a Create a Disc parent holding all burn
        /// formats, and another capture. Start New offers a new project, opening projects and
        /// recording to disc. The Create a Disc parent is added even when no format is permitted
        /// and it has no children.
        /// </summary>
        private void CreateCaptureToHardDiskContinueMenu()
        {
            _captureToHardDiskContinueMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendMakeMovieMenu(_captureToHardDiskContinueMenu, MakeMovieType.NormalMakeMovie);

            var createADiscMenu = new MenuItemSource(Strings.StartPageCreateADisc, null);
            AppendWriteToAVCHDSubMenu(createADiscMenu.Items);

            AppendWriteToBluRayMenu(createADiscMenu.Items);

            AppendWriteToDVDSubMenu(createADiscMenu.Items);

            AppendWriteToVCDMenu(createADiscMenu.Items);


            _captureToHardDiskContinueMenu.Add(createADiscMenu);//Create a Disc

            AppendCaptureToHardDiskMenu(_captureToHardDiskContinueMenu);
            

            _captureToHardDiskStartNewMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendMakeMovieMenu(_captureToHardDiskStartNewMenu, MakeMovieType.NewMakeMovie);

            _captureToHardDiskStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenEllemexVideoProject, IOpenEllemexVideoProjectCommand));
            _captureToHardDiskStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenWindowsLiveMovieMakerProject, IOpenWindowsLiveMovieMakerProjectCommand));

            AppendRecordDirectlyToDiscSubMenu(_captureToHardDiskStartNewMenu);
        }

        /// <summary>
        /// For a portrait project, the Create a Disc and capture entries are left out of Continue.
        /// The disc submenu is still built, then not used.
        /// </summary>
        private void CreateEditContinueMenu()
        {
            _editContinueMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            var createADiscMenu = new MenuItemSource(Strings.StartPageCreateADisc, null);

            AppendWriteToAVCHDSubMenu(createADiscMenu.Items);

            AppendWriteToBluRayMenu(createADiscMenu.Items);

            AppendWriteToDVDSubMenu(createADiscMenu.Items);

            AppendWriteToVCDMenu(createADiscMenu.Items);

            if (!TimelineSettingHelper.IsPortraitVideoProject)
            {
                _editContinueMenu.Add(createADiscMenu);
            }

            AppendExportMenu(_editContinueMenu);

            AppendMakeMovieMenu(_editContinueMenu, MakeMovieType.EditMakeMovie);

            if (!TimelineSettingHelper.IsPortraitVideoProject)
            {
                AppendCaptureToHardDiskMenu(_editContinueMenu);
            }

            // Save and Save As carry IDs, so their enable state follows the Save and SaveAs
            // statuses.
            _editContinueMenu.Add(new MenuItemSource(Strings.StartPageSave, ISaveProjectCommand, MenuItemID.Save));
            _editContinueMenu.Add(new MenuItemSource(Strings.StartPageSaveAs, ISaveAsProjectCommand, MenuItemID.SaveAs));

            
            _editStartNewMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            AppendMakeMovieMenu(_editStartNewMenu, MakeMovieType.NewMakeMovie);

            _editStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenEllemexVideoProject, IOpenEllemexVideoProjectCommand));
            _editStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenWindowsLiveMovieMakerProject, IOpenWindowsLiveMovieMakerProjectCommand));

            AppendRecordDirectlyToDiscSubMenu(_editStartNewMenu);
            
        }

        /// <summary>
        /// Burn Again is always offered. Edit, Save and Save As are added only when the handler's
        /// query returns true at build time, so a later change in that answer needs a rebuild.
        /// </summary>
        private void CreateBurnContinueMenu()
        {
            _burnContinueMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();

            _burnContinueMenu.Add(new MenuItemSource(Strings.StartPageBurnAgain, IBurnAgainCommand, MenuItemID.BurnAgain));
            if (AMCMethods.CommandHandler(AMCCommandId.CmdId_QueryModifyAuthoringProject, IntPtr.Zero, IntPtr.Zero))
            {
                _burnContinueMenu.Add(new MenuItemSource(Strings.StartPageEditCreatedProject, IModifyAuthoringProjectCommand, MenuItemID.EditAuthoringProject));
                _burnContinueMenu.Add(new MenuItemSource(Strings.StartPageSave, ISaveProjectCommand, MenuItemID.Save));
                _burnContinueMenu.Add(new MenuItemSource(Strings.StartPageSaveAs, ISaveAsProjectCommand, MenuItemID.SaveAs));
            }


            _burnStartNewMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();
            AppendMakeMovieMenu(_burnStartNewMenu, MakeMovieType.NewMakeMovie);
            _burnStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenEllemexVideoProject, IOpenEllemexVideoProjectCommand));
            _burnStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenWindowsLiveMovieMakerProject, IOpenWindowsLiveMovieMakerProjectCommand));

            AppendCaptureToHardDiskMenu(_burnStartNewMenu);

            AppendRecordDirectlyToDiscSubMenu(_burnStartNewMenu);
        }

        /// <summary>
        /// Continue offers editing the current disc or capturing to disc again; Start New follows
        /// the same pattern as the other page types.
        /// </summary>
        private void CreateRecordToDiscContinueMenu()
        {
            _recordToDiscContinueMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();
            _recordToDiscContinueMenu.Add(new MenuItemSource(Strings.StartPageEditCurrentDisc, IEditCurrentDiscCommand));
            _recordToDiscContinueMenu.Add(new MenuItemSource(Strings.StartPageCaptureToDiscAgain, ICaptureToDiscAgainCommand));


            _recordToDiscStartNewMenu = new System.Collections.ObjectModel.ObservableCollection<MenuItemSource>();
            AppendMakeMovieMenu(_recordToDiscStartNewMenu, MakeMovieType.NewMakeMovie);
            _recordToDiscStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenEllemexVideoProject, IOpenEllemexVideoProjectCommand));
            _recordToDiscStartNewMenu.Add(new MenuItemSource(Strings.StartPageOpenWindowsLiveMovieMakerProject, IOpenWindowsLiveMovieMakerProjectCommand));

            AppendCaptureToHardDiskMenu(_recordToDiscStartNewMenu);

            AppendRecordDirectlyToDiscSubMenu(_recordToDiscStartNewMenu);
        }

        /// <summary>
        /// Records the page type, rebuilds only the menus for it, points ContinueMenu and
        /// StartNewMenu at them and applies statuses. NormalMenu and unlisted values rebuild the
        /// normal menus and leave ContinueMenu and StartNewMenu as they were.
        /// </summary>
        internal void SetMenuState(StartPageType type)
        {
            _startPageType = type;

            switch (type)
            {
                case StartPageType.NormalMenu:                //0
                default:
                    CreateNormalMenu();
                    break;
                case StartPageType.CaptureToHardDiscContinueMenu:
                    CreateCaptureToHardDiskContinueMenu();
                    ContinueMenu = _captureToHardDiskContinueMenu;
                    StartNewMenu = _captureToHardDiskStartNewMenu;
                    break;
                case StartPageType.EditContinueMenu:
                    CreateEditContinueMenu();
                    ContinueMenu = _editContinueMenu;
                    StartNewMenu = _editStartNewMenu;
                    break;
                case StartPageType.BurnContinueMenu:
                    CreateBurnContinueMenu();
                    ContinueMenu = _burnContinueMenu;
                    StartNewMenu = _burnStartNewMenu;
                    break;
                case StartPageType.RecordToDiscContinueMenu:
                    CreateRecordToDiscContinueMenu();
                    ContinueMenu = _recordToDiscContinueMenu;
                    StartNewMenu = _recordToDiscStartNewMenu;
                    break;
            }
            // Runs after the collections are assigned, so SetMenuStatus reaches the new
            // ContinueMenu and StartNewMenu.
            UpdateMenuStatus();
        }
        #endregion

        /// <summary>
        /// Only UI cultures whose two-letter language is en use the image label: en-GB gives true,
        /// de-DE gives false, and a null culture leaves it false.
        /// </summary>
        private void DetermineDropLabel()
        {
            UseDropLabelImage = false;
            CultureInfo culture = App.Current.UICulture;
            if (culture != null)
            {
                if (culture.TwoLetterISOLanguageName.ToLower() == "en")
                {
                    UseDropLabelImage = true;
                }
            }
        }

        /// <summary>
        /// Asks the handler whether content is installed only when the IAM limitation is exactly 1;
        /// otherwise content counts as installed.
        /// </summary>
        private void CheckContentIntalled()
        {
            if (LicenseHelper.GetLimitation(LicenseLimitationId.LI_NER_VISION_ENABLE_FOR_IAM, false, false) == 1)
            {
                IsContentInstalled = AMCMethods.CommandHandler(AMCCommandId.CmdId_GetIAMSolution, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                IsContentInstalled = true;
            }
        }
    }

}
