/*
 * Hosts a toolbar whose buttons act on whatever page the main window is showing. Each click is
 * passed as a ToolBarButtonId to that page's IToolBarHelper. Pages and window messages send back
 * visibility and enabled state through UpdateButton, ResetButtons and HandleMessage.
 * AdjustToolBarButtonSize recomputes the widths of the export, save, undo and redo buttons when
 * their visibility or the available width changes. On the editing page, Save As can archive the
 * project: PackageToFolder picks a folder and checks free space, then a BackgroundWorker copies
 * the package files into it while a modal progress dialog is shown. The completion handler saves
 * the title, reports the result and clears the job fields that the three steps share.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using SelleVan.Common;
using SelleVan.NVResources;
using SelleVan.Editing;
using SelleVan.EditingUI;
using SelleVan.Assets.Interface;
using System.Runtime.InteropServices;
using SelleVan;
using System.Diagnostics.CodeAnalysis;
using EllemexMessageBox = SelleVan.EditingUI.MessageBox;


namespace SelleVan
{
    /// <summary>
    ///  Interaction logic for PageToolBar.xaml
    /// </summary>  
    public partial class PageToolBar : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Destination folder of the archive job in progress. PackageToFolder sets it just before
        /// the copy starts, the success prompt opens it, and the completion handler empties it
        /// again.
        /// </summary>
        private string mCopyFolderPath = "";
        /// <summary>
        /// Path of the .nvc file inside the archive folder. It is passed to GetPackageFiles and
        /// later, as an unmanaged string, to the project-complete command.
        /// </summary>
        private string mProjectFilePath = "";
        /// <summary>
        /// Failed copies from the current archive run. The worker thread appends to it, the
        /// completion handler reads it, and PackageToFolder clears it before each new run.
        /// </summary>
        private List<CopyErrorMessage> mListCopyErrors = new List<CopyErrorMessage>();

        #region constructor
        /// <summary>
        /// Command registration waits for Loaded rather than running in the constructor. Each
        /// command is keyed by this control's hash code.
        /// </summary>
        public PageToolBar()
        {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(this.PageToolBar_Loaded);
        }

        void PageToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Each command calls the matching click handler with null sender and args, so those
            // handlers must not use their parameters. CanExecute always returns true; whether the
            // button is actually enabled is managed separately through UpdateButton.
            PageToolBarCommands.SaveCommand.RegisterOnlyCommand(this.GetHashCode(), new SelleVan.Common.DelegateCommand<object>(
                (param) =>
                {
                    this.SaveButton_Click(null, null);
                }, (param) =>
                {
                    return true;
                }));
            PageToolBarCommands.SaveAsCommand.RegisterOnlyCommand(this.GetHashCode(), new SelleVan.Common.DelegateCommand<object>(
                (param) =>
                {
                    this.SaveAsButton_Click(null, null);
                }, (param) =>
                {
                    return true;
                }));
            PageToolBarCommands.UndoCommand.RegisterOnlyCommand(this.GetHashCode(), new SelleVan.Common.DelegateCommand<object>(
                (param) =>
                {
                    this.UndoButton_Click(null, null);
                }, (param) =>
                {
                    return true;
                }));
            PageToolBarCommands.RedoCommand.RegisterOnlyCommand(this.GetHashCode(), new SelleVan.Common.DelegateCommand<object>(
                (param) =>
                {
                    this.RedoButton_Click(null, null);
                }, (param) =>
                {
                    return true;
                }));

        }

        #endregion


        #region private properties
        /// <summary>
        /// Resolved again on every read, so each handler acts on the page shown at the moment of
        /// the click and not at load time. Pages that don't implement IToolBarHelper make every
        /// forwarding handler do nothing.
        /// </summary>
        private System.Windows.UIElement CurrentPage
        {
            get
            {
                return MainWindow.GetPage(MainWindow.GetCurrPage());
            }
        }
        #endregion
               
        #region Event handlers
        /// <summary>
        /// The Export, Save, Undo, Redo and other simple handlers below follow the same pattern.
        /// They cast the current page to IToolBarHelper and pass one button id to it.
        /// </summary>
        private void ExportSelectionButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.MultiExport);
            }
        }

        private void ExportButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Export);
            }
        }

        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Save);
            }
        }

        /// <summary>
        /// Only the editing page gets the three-way choice of Save As, Archive or Template. Every
        /// other page has Save As forwarded directly.
        /// </summary>
        private void SaveAsButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CurrentPageId == PageId.EditingPage)
            {
                TimelineViewModel curTimeline = null;
                // The dialog is created before the try so that it is still shown if reading the
                // timeline throws. In that case the template button keeps whatever state the
                // dialog starts with.
                var selectType = new SelectSaveTypeDlg();
                try
                {
                    curTimeline = EditingViewSolution.EditViewModel.CurrentTimeline;
                    bool enableTemplate = false;
                    // With no current timeline, enableTemplate stays false and the template option
                    // is offered disabled.
                    if(curTimeline != null)
                        enableTemplate = curTimeline.CanShowTemplateDialog();
                    selectType.ShowTemplateButton(enableTemplate);
                }
                catch (Exception ex)
                {
                    NVLogger.Trace("enable template failed " + ex.ToString());
                }
                // The choice is read from SaveAsOptionTypeResult after the modal dialog returns. A
                // result that matches none of the three branches leaves the project untouched.
                selectType.ShowDialog();
                if(selectType.SaveAsOptionTypeResult == SaveAsOptionType.SaveAs)
                {
                    IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
                    if (toolBarHelper != null)
                    {
                        toolBarHelper.DoButtonClick(ToolBarButtonId.SaveAs);
                    }
                }
                else if(selectType.SaveAsOptionTypeResult == SaveAsOptionType.Archive)
                {
                    // Archive first forwards a normal Save to the page and only then starts
                    // packaging. PackageToFolder runs even when the page is not an IToolBarHelper.
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Archive assets", "Editing", "Editing screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Editing screen");
                    IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
                    if (toolBarHelper != null)
                    {
                        toolBarHelper.DoButtonClick(ToolBarButtonId.Save);
                    }
                    PackageToFolder();
                }
                else if (selectType.SaveAsOptionTypeResult == SaveAsOptionType.Template)
                {
                    GAnalyticsHelper.Instance.TrackEvent("Level 2", "Archive assets", "Editing", "Editing screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 1", "Editing", "General", "Editing screen");
                    // The timeline is read again here instead of reusing the earlier value, which
                    // is still null if that lookup threw.
                    curTimeline = EditingViewSolution.EditViewModel.CurrentTimeline;
                    if (curTimeline != null)
                        curTimeline.SaveTemplate();
                }

            }
            else
            {
                IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
                if (toolBarHelper != null)
                {
                    toolBarHelper.DoButtonClick(ToolBarButtonId.SaveAs);
                }
            }
        }

        #region Archive - Copy Files
        /// <summary>
        /// Builds a folder name that does not exist yet: the project name, an underscore, and a
        /// timestamp in yyyyMMdd-HHmmss form. If that folder exists, a counter suffix is added and
        /// increased until a free name is found. The folder is not created here.
        /// </summary>
        private string GetCopyFolderPath(string parent, string projectName)
        {
            string str_dir = projectName + "_" + System.DateTime.Now.ToString("yyyyMMdd-HHmmss");
            string new_dir = System.IO.Path.Combine(parent, str_dir);
            int nCount = 0;
            while (Directory.Exists(new_dir))
            {
                nCount++;
                // The counter is zero-padded to three digits: 7 becomes "_007" and 42 becomes
                // "_042". From 100 upward it is written as is, so 150 becomes "_150". Each try
                // replaces the previous suffix instead of adding to it.
                new_dir = System.IO.Path.Combine(parent, str_dir + "_" + ((nCount < 10) ? ("00" + nCount) : ((nCount < 100) ? ("0" + nCount) : nCount + "")));
            }

            return new_dir;
        }

		/// <summary>
		/// Set from outside. It decides whether Save As shows the option dialog and whether Next
		/// checks the media type.
		/// </summary>
		public PageId CurrentPageId { get; set; }

        // Default is ""
        public string ProjectTitle { get; set; } = string.Empty;

        /// <summary>
        /// Removes the last ".nvc", matched without regard to case, and everything after it. For
        /// example, "Holiday.NVC" gives "Holiday" and "a.nvc.nvc" gives "a.nvc".
        /// </summary>
        public string ProjectName
        {
            get
            {
                if (string.IsNullOrEmpty(ProjectTitle))
                {
                    return string.Empty;
                }

                int idx = ProjectTitle.ToLower().LastIndexOf(".nvc");
                // The check is idx > 0, not idx >= 0, so a title that is only ".nvc", or one
                // without the extension, yields an empty name. The archive folder and file names
                // then start with "_" and ".nvc".
                if (idx > 0)
                {
                    return ProjectTitle.Substring(0, idx);
                }
                else
                {
                    return string.Empty;
                }
            }
        }




        /// <summary>
        /// Runs the archive flow on the UI thread. It loops only so the user can choose another
        /// folder after a low-space warning; every other path leaves the loop through return or
        /// break.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031: Do not catch general exception types", Justification = "Must catch")]
        private void PackageToFolder()
        {
            while (true)
            {
                // dir stays empty unless the dialog returns OK or Yes, so cancelling the folder
                // browser ends the archive at the next check.
                string dir = "";
                var folderDlg = new System.Windows.Forms.FolderBrowserDialog();
				folderDlg.Description = folderDlg.Description = SelleVan.NVResources.Strings.GetString("idsSelectPackageProjectFolder");
                var ret = folderDlg.ShowDialog();
                if ((ret == System.Windows.Forms.DialogResult.OK) || (ret == System.Windows.Forms.DialogResult.Yes))
                {
                    dir = folderDlg.SelectedPath;
                }

                if (string.IsNullOrEmpty(dir))
                {
                    return;
                }

                var projectName = ProjectName;
                // The chosen folder becomes the parent of a new timestamped subfolder, so existing
                // content in the chosen folder is never the copy target.
                dir = GetCopyFolderPath(dir, projectName);
                bool isSuccess = false;
                // Creation errors are swallowed on purpose. Success is judged only by whether the
                // folder exists afterwards, so any failure leads to the same message box and
                // return.
                try
                {
                    Directory.CreateDirectory(dir);
                    isSuccess = Directory.Exists(dir);
                }
                catch
                {

                }
                if (!isSuccess)//Could not create new dir
                {
                    string strInfo = SelleVan.NVResources.Strings.GetString("idsErrorSelectFolder");
                    EllemexMessageBox.Show(new TextBlock() { Text = strInfo, TextWrapping = System.Windows.TextWrapping.Wrap }, null, MessageBoxButtons.OK, System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                // Each movie of the current title that exists is turned into XML in its package
                // form. A title with neither movie passes two nulls to GetPackageFiles.
                var title = EditingSolution.Manager.CurrentTitle;
                string sEasyProject = null, sAdvProject = null;
                if (title != null)
                {
                    if (title.EasyMovie != null)
                        sEasyProject = (title.EasyMovie.Movie as Timeline).ToNeeXMLString(SyncType.ForPackage);
                    if (title.AdvMovie != null)
                        sAdvProject = (title.AdvMovie.Movie as Timeline).ToNeeXMLString(SyncType.ForPackage);
                }


                mProjectFilePath = System.IO.Path.Combine(dir, projectName + ".nvc");
                // Returns the source and target path pairs to copy. The worker and the completion
                // handler read this same field, so it must be set before the worker starts.
                mNeedCopyFiles = AMCMethods.ExpressFunc.GetPackageFiles(sEasyProject, sAdvProject, mProjectFilePath);

                // Free space is looked up for the root of the target, for example "D:\" for
                // "D:\Projects\x".
                string drv = System.IO.Path.GetPathRoot(dir);
                long spaceValue = GetHardDiskFreeSpace(drv);
                // The requirement starts at MIN_SPACE_SIZE, 209715200 bytes (200 MiB), and adds
                // the size of each source file that exists. Three existing files of 100 MB each
                // need about 509.7 MB in all.
                long spaceNeeded = MIN_SPACE_SIZE;
                foreach (var fi in mNeedCopyFiles)
                {
                    // A missing source file adds nothing here. The copy step records it as a
                    // failed copy.
                    var objfile = new FileInfo(fi.OriFilePath);
                    if (objfile.Exists)
                        spaceNeeded += objfile.Length;
                }
                // spaceValue is -1 when no drive matched the root or the lookup threw. Then the
                // size check is skipped and the copy goes ahead.
                if ((spaceNeeded >= spaceValue) && (spaceValue >= 0))
                {
                    //not enough space, pop up warning info
                    String warningInfo = SelleVan.NVResources.Strings.GetString("idsErrorNotEnoughSpace").Replace("[DRIVE_NAME]", drv);
                    // Cancel or close on the warning ends the archive. OK removes the empty
                    // timestamped folder and loops back to the folder browser.
                    if (EllemexMessageBox.Show(new TextBlock() { Text = warningInfo, TextWrapping = System.Windows.TextWrapping.Wrap }, null, MessageBoxButtons.OKCancel, System.Windows.MessageBoxImage.Warning) != System.Windows.MessageBoxResult.OK)
                    {
                        break;
                    }
                    else
                    {
                        // The folder already exists from the earlier step. Directory.Delete
                        // without the recursive flag removes it only while it is still empty, and
                        // an error there is ignored.
                        Directory.CreateDirectory(dir);
                        if (Directory.Exists(dir))
                        {
                            try
                            {
                                Directory.Delete(dir);
                            }
                            catch
                            {

                            }
                        }
                        continue;
                    }
                }


                // The job fields are set before RunWorkerAsync because the worker and the
                // completion handler read them rather than taking arguments.
                mCopyFolderPath = dir;
                mListCopyErrors.Clear();
                // The worker is created once and reused. Its handlers are attached only here, so
                // repeated archives don't raise the completed event more than once.
                if (mCopyFilesWorker == null)
                {
                    mCopyFilesWorker = new BackgroundWorker();
                    mCopyFilesWorker.RunWorkerCompleted += CopyFile_RunWorkerCompleted;

                    mCopyFilesWorker.DoWork += CopyFile_DoWork;
                    mCopyFilesWorker.WorkerSupportsCancellation = true;
                }

                // Start the background task
                mCopyFilesWorker.RunWorkerAsync();

                // The progress dialog is queued on the dispatcher rather than shown inline.
                // PackageToFolder therefore returns first, and the modal ShowDialog runs from the
                // dispatcher queue while the copy proceeds.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    ShowProgressDialog();
                }));
                break;
            }

        }



        /// <summary>
        /// Finds the drive whose Name equals the given root, ignoring case, and returns its
        /// TotalFreeSpace in bytes. It returns -1 when no drive matches, for example for a UNC
        /// root, or when enumerating the drives throws.
        /// </summary>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long freespace = -1;
            try
            {
                DriveInfo[] strHardDiskName = DriveInfo.GetDrives();

                foreach (DriveInfo drive in strHardDiskName)
                {
                    if (drive.Name.Equals(str_HardDiskName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        freespace = drive.TotalFreeSpace;
                        break;
                    }
                }
            }
            catch
            {
            }
            return freespace;
        }



        /// <summary>
        /// Reused across archive runs. It raises RunWorkerCompleted on the UI thread because it is
        /// started from there.
        /// </summary>
        BackgroundWorker mCopyFilesWorker;
        /// <summary>
        /// List of package files for the current job; null when no job is pending. CopyFile_DoWork
        /// and CopyFile_RunWorkerCompleted both skip their work while it is null.
        /// </summary>
        System.Collections.ObjectModel.Collection<UsingFilesInfo> mNeedCopyFiles;
        ProgressDlg mProgressDialog;
        ProgressEventViewModel<int> mProgressViewModel;
        private const long MIN_SPACE_SIZE = 209715200;

        /// <summary>
        /// The view model and dialog are created lazily and reused until CloseProgressDialog drops
        /// them. The bar runs indeterminate from 0 to 100 with cancel disabled, matching a worker
        /// that reports no progress.
        /// </summary>
        void ShowProgressDialog()
        {
            if (mProgressViewModel == null)
            {
                mProgressViewModel = new ProgressEventViewModel<int>(0, 100)
                {
                    IsCancelEnabled = false,
                    IsIndeterminate = true,
                };
            }
            mProgressViewModel.Value = 0;

            if (mProgressDialog == null)
            {
                mProgressDialog = new ProgressDlg(null)
                {
                    DataContext = mProgressViewModel,
                };
            }

            // IsFinished is reset before the modal show. CloseProgressDialog sets it to true
            // before closing.
            mProgressDialog.IsFinished = false;
            mProgressDialog.ShowDialog();
        }

        /// <summary>
        /// Nulling both fields makes the next ShowProgressDialog build a fresh dialog and view
        /// model, since a closed WPF window cannot be shown again.
        /// </summary>
        void CloseProgressDialog()
        {
            if (mProgressDialog != null)
            {
                mProgressDialog.IsFinished = true;
                mProgressDialog.Close();
            }
            mProgressDialog = null;
            mProgressViewModel = null;
        }

        /// <summary>
        /// Runs on the UI thread after the copy loop ends. It first saves the title while the
        /// package manager holds the file list and IsPackaging is true. It then queues the result
        /// dialogs and the reset of the job fields.
        /// </summary>
        private void CopyFile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (mNeedCopyFiles != null)
            {
                // IsPackaging is true only around SaveTitle, and the manager is cleared once the
                // project-complete command has been sent, so packaging state does not carry into
                // later saves.
                SingletonObject<PackageManager>.Instance.Init(mNeedCopyFiles);
                SingletonObject<PackageManager>.Instance.IsPackaging = true;
                TitleLoadInfo titleInfo = new TitleLoadInfo();
                // SetTitleInfo runs only when SaveTitle reports success. The project-complete
                // command is sent either way.
                if (EditingSolution.Manager.Saver.SaveTitle(EditingSolution.Manager.CurrentTitleId, ref titleInfo, false))
                {
                    AMCMethods.ExpressFunc.SetTitleInfo(titleInfo, true);
                }
                SingletonObject<PackageManager>.Instance.IsPackaging = false;
                AMCMethods.CommandHandler(AMCCommandId.NTV_WM_Create_Project_Complete, Marshal.StringToHGlobalUni(mProjectFilePath), System.IntPtr.Zero);
                SingletonObject<PackageManager>.Instance.Clear();
            }

            // Closing and reporting are queued on the dispatcher behind the earlier show request,
            // so the progress dialog is closed before either result dialog opens.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CloseProgressDialog();

                // Any failed copy switches to the failure list. Each entry shows only the source
                // path and the open-failed code; the target path and exception text kept in
                // CopyErrorMessage are not displayed.
                if (mListCopyErrors.Count > 0)
                {
                    string strCopyPath = NVResources.Strings.GetString("idsErrorCopyFiles");
                    var failedMsgDlg = new FailedMessagesDlg()
                                   {
                                       TitleName = App.ApplicationName,
                                       SubTitle = strCopyPath
                                   };
                    List<ErrorInfo> list_objs = new List<ErrorInfo>();
                    foreach (var error_msg in mListCopyErrors)
                    {
                        list_objs.Add(new ErrorInfo(error_msg.SrcPath, "", AssetAddErrCode.AddAssetOpenFailed));
                    }
                    failedMsgDlg.ListErrorInfo = list_objs;
                    failedMsgDlg.Owner = Application.Current.MainWindow;
                    failedMsgDlg.ShowDialog();
                }
                else
                {
                    string strCopyPath = NVResources.Strings.GetString("idsSuccessCopyFiles");
                    // Only OK opens the archive folder in the shell; Cancel just dismisses the
                    // message.
                    if (EllemexMessageBox.Show(new TextBlock() { Text = strCopyPath, TextWrapping = System.Windows.TextWrapping.Wrap }, null, MessageBoxButtons.OKCancel, System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.OK)
                    {
                        Process.Start(mCopyFolderPath);
                    }
                }
                // Resetting here, after the result dialogs close, keeps mCopyFolderPath valid for
                // the success prompt.
                mNeedCopyFiles = null;
                mCopyFolderPath = "";
            }));
        }

        /// <summary>
        /// Runs on the worker thread. Each file is copied in list order and overwrites any file
        /// already at the target. A failed copy is recorded and the loop goes on, so one bad file
        /// never stops the rest.
        /// </summary>
        private void CopyFile_DoWork(object sender, DoWorkEventArgs e)
        {
            if (mNeedCopyFiles != null)
            {
                foreach (var needCopyFile in mNeedCopyFiles)
                {
                    bool fCopyFail = true;
                    string strSrcPath = needCopyFile.OriFilePath;
                    string strTarPath = needCopyFile.NewFilePath;
                    string strErrMsg = "";

                    try
                    {
                        // A missing source, a locked file or a bad target path all end up in the
                        // catch, and the exception message is kept in ErrorMsg.
                        File.Copy(strSrcPath, strTarPath, true);
                        fCopyFail = false;
                    }
                    catch (Exception ex)
                    {
                        strErrMsg = ex.Message;
                    }

                    if (fCopyFail)
                    {
                        mListCopyErrors.Add(new CopyErrorMessage()
                        {
                            SrcPath = strSrcPath,
                            TargetPath = strTarPath,
                            ErrorMsg = strErrMsg,
                        });
                    }
                }
            }
            
            
        }
        #endregion

        private void UndoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Undo);
            }
        }

        private void RedoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Redo);
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Back);
            }
        }

        /// <summary>
        /// Forwards Next to the page. On the content page it first asks for confirmation when the
        /// media type is one of two specific codes.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                if (CurrentPageId == PageId.ContentPage)
                {
                    // The two compared codes are taken from AMCMethods as raw integers. Any other
                    // media type, or any page other than the content page, goes straight to Next.
                    int media_type = AMCMethods.GetMediaTypeInContentPage();
                    if ((media_type == 262144) || (media_type == 524288))
                    {
                        string warningInfo = NVResources.Strings.GetString("idsBDXLWarning");
                        if (EllemexMessageBox.Show(new TextBlock() { Text = warningInfo, TextWrapping = System.Windows.TextWrapping.Wrap }, null, MessageBoxButtons.OKCancel, System.Windows.MessageBoxImage.Exclamation) != System.Windows.MessageBoxResult.OK)
                        {
                            return;
                        }
                    }

                }

                toolBarHelper.DoButtonClick(ToolBarButtonId.Next);
            }
        }

        private void BurnButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Burn);
            }
        }

        private void WriteButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Write);
            }
        }

        private void AbortButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.Abort);
            }
        }

        private void StartExportButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.StartExport);
            }
        }

        private void DiscFormatButton_Click(object sender, RoutedEventArgs e)
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                toolBarHelper.DoButtonClick(ToolBarButtonId.DiscFormat);
            }
        }

        #endregion

        /// <summary>
        /// Shows or collapses one button and sets whether it is enabled. Only the six buttons that
        /// AdjustToolBarButtonSize measures record a change in visibility, and only such a change
        /// triggers a relayout at the current width.
        /// </summary>
        internal void UpdateButton(ToolBarButtonId buttonId, bool isShow, bool isEnable)
        {
            bool isVisibilityChanged = false;
            Visibility originVisibility = Visibility.Visible;

            switch (buttonId)
            {
                case ToolBarButtonId.Export:
                    {
                        originVisibility = ExportButton.Visibility;
                        ExportButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        ExportButton.IsEnabled = isEnable;
                        // Comparing with the previous visibility avoids a relayout when a page
                        // repeats the state the button already has.
                        if (ExportButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                case ToolBarButtonId.MultiExport:
                    {
                        originVisibility = MultiExportButton.Visibility;
                        this.MultiExportButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.MultiExportButton.IsEnabled = isEnable;
                        if (MultiExportButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                case ToolBarButtonId.Save:
                    {
                        originVisibility = SaveButton.Visibility;
                        this.SaveButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.SaveButton.IsEnabled = isEnable;
                        if (SaveButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                case ToolBarButtonId.SaveAs:
                    {
                        originVisibility = SaveAsButton.Visibility;
                        this.SaveAsButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.SaveAsButton.IsEnabled = isEnable;
                        if (SaveAsButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                case ToolBarButtonId.Undo:
                    {
                        originVisibility = UndoButton.Visibility;
                        this.UndoButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.UndoButton.IsEnabled = isEnable;
                        if (UndoButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                case ToolBarButtonId.Redo:
                    {
                        originVisibility = RedoButton.Visibility;
                        this.RedoButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.RedoButton.IsEnabled = isEnable;
                        if (RedoButton.Visibility != originVisibility)
                        {
                            isVisibilityChanged = true;
                        }
                        break;
                    }
                // The navigation, burn, write, abort, start-export and disc-format buttons are not
                // part of the width calculation, so changing them never triggers a relayout.
                case ToolBarButtonId.Next:
                    {
                        this.NextButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.NextButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.Back:
                    {
                        this.BackButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.BackButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.Burn:
                    {
                        this.BurnButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.BurnButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.Write:
                    {
                        this.WriteButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.WriteButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.Abort:
                    {
                        this.AbortButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.AbortButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.StartExport:
                    {
                        this.StartExportButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.StartExportButton.IsEnabled = isEnable;
                        break;
                    }
                case ToolBarButtonId.DiscFormat:
                    {
                        this.DiscFormatButton.Visibility = isShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        this.DiscFormatButton.IsEnabled = isEnable;
                        break;
                    }
            }

            if (isVisibilityChanged)
            {
                AdjustToolBarButtonSize(this.ActualWidth);
            }
        }

        /// <summary>
        /// Applies the current page's default show and enabled state to all twelve buttons. If the
        /// page is not an IToolBarHelper, the whole toolbar is collapsed instead. In both cases the
        /// widths are then recomputed.
        /// </summary>
        internal void ResetButtons()
        {
            IToolBarHelper toolBarHelper = this.CurrentPage as IToolBarHelper;
            if (toolBarHelper != null)
            {
                this.Visibility = Visibility.Visible;
                bool buttonShow = false;
                bool buttonEnable = false;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Export, out buttonShow, out buttonEnable);
                this.ExportButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.ExportButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.MultiExport, out buttonShow, out buttonEnable);
                this.MultiExportButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.MultiExportButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Save, out buttonShow, out buttonEnable);

                this.SaveButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.SaveButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.SaveAs, out buttonShow, out buttonEnable);
                this.SaveAsButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.SaveAsButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Undo, out buttonShow, out buttonEnable);
                this.UndoButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.UndoButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Redo, out buttonShow, out buttonEnable);
                this.RedoButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.RedoButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Back, out buttonShow, out buttonEnable);
                this.BackButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.BackButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Next, out buttonShow, out buttonEnable);
                this.NextButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.NextButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Burn, out buttonShow, out buttonEnable);
                this.BurnButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.BurnButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Write, out buttonShow, out buttonEnable);
                this.WriteButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.WriteButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.Abort, out buttonShow, out buttonEnable);
                this.AbortButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.AbortButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.StartExport, out buttonShow, out buttonEnable);
                this.StartExportButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                this.StartExportButton.IsEnabled = buttonEnable;
                toolBarHelper.GetButtonDefaultStatus(ToolBarButtonId.DiscFormat, out buttonShow, out buttonEnable);
                this.DiscFormatButton.Visibility = buttonShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                this.DiscFormatButton.IsEnabled = buttonEnable;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
            // This runs even when the toolbar has just been collapsed; AdjustToolBarButtonSize
            // then measures the buttons' own visibility, not the toolbar's.
            AdjustToolBarButtonSize(this.ActualWidth);
        }


        #region Handle window message
        /// <summary>
        /// The twelve message ids form the contiguous range 3224 to 3235. HandleMessage relies on
        /// that range, so a new id outside it would be ignored without a change there.
        /// </summary>
        private const int WM_TOOLBAR_BUTTON_UNDO = 3224;
        private const int WM_TOOLBAR_BUTTON_REDO = 3225;
        private const int WM_TOOLBAR_BUTTON_SAVE = 3226;
        private const int WM_TOOLBAR_BUTTON_SAVEAS = 3227;
        private const int WM_TOOLBAR_BUTTON_NEXT = 3228;
        private const int WM_TOOLBAR_BUTTON_BACK = 3229;
        private const int WM_TOOLBAR_BUTTON_EXPORT = 3230;
        private const int WM_TOOLBAR_BUTTON_ABORT = 3231;
        private const int WM_TOOLBAR_BUTTON_BURN = 3232;
        private const int WM_TOOLBAR_BUTTON_WRITE = 3233;
        private const int WM_TOOLBAR_BUTTON_START_EXPORT = 3234;
        private const int WM_TOOLBAR_BUTTON_SWITCHDISCFORMAT = 3235;
        
        /// <summary>
        /// Turns an external message into UpdateButton. A nonzero wParam shows the button and a
        /// nonzero lParam enables it; messages outside the range are ignored.
        /// </summary>
        public void HandleMessage(int msg, System.IntPtr wParam, System.IntPtr lParam)
        {
            if ((msg >= WM_TOOLBAR_BUTTON_UNDO) && (msg <= WM_TOOLBAR_BUTTON_SWITCHDISCFORMAT))
            {
                ToolBarButtonId buttonId = FromWindowMessage(msg);
                int buttonShow = (wParam != IntPtr.Zero) ? 1 : 0;
                int buttonEnable = (lParam != IntPtr.Zero) ? 1 : 0;
                UpdateButton(buttonId, buttonShow != 0, buttonEnable != 0);
            }
        }

        /// <summary>
        /// Static entry point that reaches the toolbar instance held by the main window. It does
        /// nothing when the application's main window is not a MainWindow.
        /// </summary>
        internal static void UpdateToolBarButton(ToolBarButtonId buttonId, bool isShow, bool isEnable)
        {
            MainWindow mainWin = Application.Current.MainWindow as MainWindow;
            if (mainWin != null)
            {
                mainWin.ToolBarButtons.UpdateButton(buttonId, isShow, isEnable);
            }

        }


        /// <summary>
        /// Maps each of the twelve ids to its button. Any other value falls back to Undo;
        /// HandleMessage never reaches that fallback because its range check admits only the twelve
        /// ids.
        /// </summary>
        public ToolBarButtonId FromWindowMessage(int msg)
        {
            switch (msg)
            {
                case WM_TOOLBAR_BUTTON_UNDO: return ToolBarButtonId.Undo;
                case WM_TOOLBAR_BUTTON_REDO: return ToolBarButtonId.Redo;
                case WM_TOOLBAR_BUTTON_SAVE: return ToolBarButtonId.Save;
                case WM_TOOLBAR_BUTTON_SAVEAS: return ToolBarButtonId.SaveAs;
                case WM_TOOLBAR_BUTTON_EXPORT: return ToolBarButtonId.Export;
                case WM_TOOLBAR_BUTTON_BACK: return ToolBarButtonId.Back;
                case WM_TOOLBAR_BUTTON_NEXT: return ToolBarButtonId.Next;
                case WM_TOOLBAR_BUTTON_BURN: return ToolBarButtonId.Burn;
                case WM_TOOLBAR_BUTTON_WRITE: return ToolBarButtonId.Write;
                case WM_TOOLBAR_BUTTON_START_EXPORT: return ToolBarButtonId.StartExport;
                case WM_TOOLBAR_BUTTON_ABORT: return ToolBarButtonId.Abort;
                case WM_TOOLBAR_BUTTON_SWITCHDISCFORMAT: return ToolBarButtonId.DiscFormat;
            }
            return ToolBarButtonId.Undo;

        }
        #endregion

        /// <summary>
        /// Check if text width is max width
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="typeface"></param>
        /// <param name="maxDesiredSize"></param>
        /// <param name="btnCount"></param>
        void CheckButtonDesiredSize(ImageButton btn, Typeface typeface, ref double maxDesiredSize, ref int btnCount)
        {
            // Collapsed or hidden buttons are skipped, so they neither widen the result nor count
            // toward btnCount. The width is measured from the button's content text with the
            // shared typeface, current culture, flow direction and font size.
            if (btn.Visibility == System.Windows.Visibility.Visible)
            {
                maxDesiredSize = System.Math.Max(new FormattedText(btn.Content as string, System.Threading.Thread.CurrentThread.CurrentCulture, btn.FlowDirection, typeface, btn.FontSize, btn.Foreground).Width, maxDesiredSize);
                btnCount++;
            }
        }

        /// <summary>
        /// Uses the new width from the event because ActualWidth may not reflect it yet during the
        /// size change.
        /// </summary>
        void ToolBarSizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustToolBarButtonSize(e.NewSize.Width);
        }

        /// <summary>
        /// Gives every visible measured button one shared width. That width is the widest label
        /// plus 65 padding, capped at 160. It shrinks to fit the window, and drops to 58 to show
        /// the icon only when less than 100 remains.
        /// </summary>
        void AdjustToolBarButtonSize(double winWidth)
        {
            // All labels are measured with the export button's font, on the assumption that the
            // six buttons share one style.
            Typeface typeface = new Typeface(ExportButton.FontFamily, ExportButton.FontStyle, ExportButton.FontWeight, ExportButton.FontStretch);

            double maxDesiredSize = 0;
            int btnCount = 0;
            CheckButtonDesiredSize(MultiExportButton, typeface, ref maxDesiredSize, ref btnCount);
            CheckButtonDesiredSize(ExportButton, typeface, ref maxDesiredSize, ref btnCount);
            CheckButtonDesiredSize(SaveButton, typeface, ref maxDesiredSize, ref btnCount);
            CheckButtonDesiredSize(SaveAsButton, typeface, ref maxDesiredSize, ref btnCount);
            CheckButtonDesiredSize(UndoButton, typeface, ref maxDesiredSize, ref btnCount);
            CheckButtonDesiredSize(RedoButton, typeface, ref maxDesiredSize, ref btnCount);

            // With none of the six buttons visible the existing widths are left as they are.
            if (btnCount == 0)
            {
                return;
            }
            // For example, a widest label of 50 becomes 115, while a label of 120 would become 185
            // and is capped at 160.
            maxDesiredSize += 65;
            if (maxDesiredSize > 160)
                maxDesiredSize = 160;   // max button width

            // calc spacing
            double avlRatio = 2;
            // Space the buttons need: count times width, minus the spacing ratio for each gap.
            // Three buttons of 115 need 345 - 4 = 341.
            double reservedSpacing = (btnCount * maxDesiredSize) - ((btnCount - 1) * avlRatio);

            // Space held back for the right-hand area is twice its current width, so a 200-wide
            // right area holds back 400.
            double btnWidth = this.ToolbarRightArea.ActualWidth * avlRatio;
            if (reservedSpacing + btnWidth > winWidth)
            {
                // With the figures above and a window 700 wide, 341 + 400 overflows and the width
                // becomes (700 - 400 + 4) / 3 = 101.3, which stays. At 650 wide it becomes 84.7,
                // which is below 100, so it is set to 58.
                maxDesiredSize = (winWidth - btnWidth + ((btnCount - 1) * avlRatio)) / btnCount;

                // The width is not shrunk below 58 even when that overflows the available space.
                if (maxDesiredSize < 100)
                    maxDesiredSize = 58;  // Show icon only
            }

            // The multi-export button gets 10 more than the others. This holds in icon-only mode
            // too, where it is 68.
            if (MultiExportButton.Visibility == System.Windows.Visibility.Visible)
            {
                // Reserve a extra dropdown button space
                MultiExportButton.Width = maxDesiredSize + 10;
            }

            if (ExportButton.Visibility == System.Windows.Visibility.Visible)
            {
                ExportButton.Width = maxDesiredSize;
            }

            if (SaveButton.Visibility == System.Windows.Visibility.Visible)
            {
                SaveButton.Width = maxDesiredSize;
            }

            if (SaveAsButton.Visibility == System.Windows.Visibility.Visible)
            {
                SaveAsButton.Width = maxDesiredSize;
            }

            if (UndoButton.Visibility == System.Windows.Visibility.Visible)
            {
                UndoButton.Width = maxDesiredSize;
            }

            if (RedoButton.Visibility == System.Windows.Visibility.Visible)
            {
                RedoButton.Width = maxDesiredSize;
            }
        }

        /// <summary>
        /// A change in the right area alters the space held back by the width calculation. So the
        /// toolbar's own current width is passed on again.
        /// </summary>
        private void ToolbarRightArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustToolBarButtonSize(this.ActualWidth);
        }
    }
}
