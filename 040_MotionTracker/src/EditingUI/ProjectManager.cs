/*
 * Keeps the current project path, video name and modified flag, and publishes
 * ProjectStateChangedEvent when any of them actually changes. It also runs the new, save, save-as
 * and load flows. SaveProject() and SaveAsProject() block on their async versions through
 * WaitOnUiThread: they may show a segment-mode confirmation, ask DialogHostClient for a path,
 * force the .nmt extension, then hand off to SaveProject(string), which writes the engine timeline
 * and resets the flags. LoadProjectAsync offers to save first and shows an open dialog tracked by
 * DialogHostSync. LoadProject(string) then picks the page for the file's tracking method, resolves
 * a missing video and opens the project through the preview view model. Undo/redo events recompute
 * the modified flag from the timeline.
 */
using SelleVan.Assets.Interface;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Common;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using MotionTracker.MTResources;
using MotionTracker.EditingView;
using System.Runtime.InteropServices;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Single shared instance reached through Instance, which creates it on first access.
    /// </summary>
    public class ProjectManager
    {
        private static ProjectManager _instance;
        private string _curProjectName;
        private string _curVideoName;
        /// <summary>
        /// Starts true, so a fresh manager reports unsaved changes until a save, a load or an
        /// undo/redo event sets it.
        /// </summary>
        private bool _isProjectModified = true;
        /// <summary>
        /// Cleared by a successful SaveProject(string); LoadProject reads it to decide whether a
        /// just-loaded project counts as modified.
        /// </summary>
        private bool _isMaterialFilesChanged = false;
        /// <summary>
        /// Set to true at the start of LoadProjectAsync, even when the load is later refused or
        /// cancelled.
        /// </summary>
        private bool _isLoadingSegmentProject = false;
        /// <summary>
        /// Holds the project path when LoadProject defers loading until the start page has been
        /// shown.
        /// </summary>
        private string _loadingProjectName = string.Empty;

        private ProjectManager()
        {
            // In the designer no undo/redo subscription is made, so the modified flag is not tied
            // to the timeline there.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return; // Avoid causing a crash in the visual studio designer
            // Links the modified flag to undo/redo activity through OnUndoRedoChanged.
            EditingSolution.GetEvent<UndoRedoChangedEvent>().Subscribe(OnUndoRedoChanged);
        }

        public static ProjectManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProjectManager();
                }
                return _instance;
            }
        }

        public bool IsProjectModified
        {
            get
            {
                return _isProjectModified;
            }
            set
            {
                // Compared before assigning so that setting the same value again publishes
                // nothing.
                bool raiseEvent = (_isProjectModified != value);
                _isProjectModified = value;
                if (raiseEvent)
                {
                    EditingSolution.GetEvent<ProjectStateChangedEvent>().Publish(new ProjectStateChangedEventArgs());
                }
            }
        }

        public bool IsMaterialFilesChanged
        {
            get
            {
                return _isMaterialFilesChanged;
            }
            set
            {
                _isMaterialFilesChanged = value;
            }
        }

        public bool IsLoadingSegmentProject
        {
            get
            {
                return _isLoadingSegmentProject;
            }
            set
            {
                _isLoadingSegmentProject = value;
            }
        }

        public string CurVideoName
        {
            get
            {
                return _curVideoName;
            }
            set
            {
                // Strings compare by value, but null and "" differ, so changing null to "" still
                // publishes the event.
                bool raiseEvent = (_curVideoName != value);
                _curVideoName = value;
                if (raiseEvent)
                {
                    EditingSolution.GetEvent<ProjectStateChangedEvent>().Publish(new ProjectStateChangedEventArgs());
                }
            }
        }

        public string ImportingVideoName { get; set; }   //For record current video before video imported

        public string LoadingProjectName //For record current project which being loaded
        {
            get
            {
                return _loadingProjectName;
            }
            set
            {
                _loadingProjectName = value;
            }
        }

        public string CurProjectName
        {
            get
            {
                return _curProjectName;
            }
            set
            {
                bool raiseEvent = (_curProjectName != value);
                _curProjectName = value;
                if (raiseEvent)
                {
                    EditingSolution.GetEvent<ProjectStateChangedEvent>().Publish(new ProjectStateChangedEventArgs());
                }
            }
        }

        /// <summary>Waits for the task; on the UI thread the WPF dispatcher is pumped meanwhile,
        /// so work the task depends on can still run there.
        /// </summary>
        private static bool WaitOnUiThread(System.Threading.Tasks.Task<bool> task)
        {
            // With no current WPF Application, there is no dispatcher and the call simply blocks
            // on the task.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // The frame is pumped only on the dispatcher's own thread and only while the task is
            // still running; an already finished task returns at once.
            if (dispatcher != null && dispatcher.CheckAccess() && !task.IsCompleted)
            {
                var frame = new System.Windows.Threading.DispatcherFrame();
                // The continuation runs synchronously on the completing thread, so Continue is
                // cleared as soon as the task ends and PushFrame returns.
                task.ContinueWith(_ => frame.Continue = false, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
                System.Windows.Threading.Dispatcher.PushFrame(frame);
            }
            // GetResult rethrows the task's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        public bool SaveProject(bool showSegmentConfirm = true)
        {
            return WaitOnUiThread(SaveProjectAsync(showSegmentConfirm));
        }

        public async System.Threading.Tasks.Task<bool> SaveProjectAsync(bool showSegmentConfirm = true)
        {
            // A project that already has a path is saved in place, without the segment prompt or a
            // file dialog.
            if (!string.IsNullOrEmpty(_curProjectName))
            {
                return SaveProject(_curProjectName);
            }

            // Show confirmation message box
            if (EditingSolution.TrackingMethod == TrackingMethod.SegmentMotion && showSegmentConfirm && !EditingSolution.Configuration.Comfirm.SaveSegmentProject)
            {
                var msgBoxOneBtn = new MessageDialog(MotionTracker.MTResources.Strings.GetString("idsSaveProjectConfirm"), MessageDialogType.YesNoType, MotionTracker.MTResources.Strings.GetString("idsSaveProject"), true);
                bool? isyes = msgBoxOneBtn.ShowDialog();
                if (isyes == true)
                {
                    // Stores the checkbox state, so a Yes with the box unticked keeps the prompt
                    // for next time.
                    EditingSolution.Configuration.Comfirm.SaveSegmentProject = msgBoxOneBtn.GetNeverShowAgainState();
                }
                else
                {
                    return false;
                }
            }

            string sInitialDirectory = EditingSolution.Configuration.Editing.OpenProjectInitialDirectory;

            var req = new DialogHostClient.DialogRequest
            {
                Mode = DialogHostClient.DialogMode.FileSave,
                Filter = MotionTracker.MTResources.Strings.GetString("EditingUI.ProjectFilter"),
                InitialDirectory = sInitialDirectory,
                FileName = MotionTracker.MTResources.Strings.GetString("EditingUI.UntitledProject") + ".nmt",
                DefaultExt = "nmt"
            };
            // When reached through SaveProject(), this await resumes while WaitOnUiThread pumps
            // the dispatcher.
            var result = await DialogHostClient.TryShowAsync(req);
            if (!result.Ok)
            {
                return false;
            }
            // Only the first selected path is used; a missing or empty selection counts as a
            // cancel.
            string sFileName = result.SelectedPaths != null && result.SelectedPaths.Length != 0 ? result.SelectedPaths[0] : null;
            if (string.IsNullOrEmpty(sFileName))
            {
                return false;
            }

            string ext = System.IO.Path.GetExtension(sFileName);
            // Example: "clip.NMT" is kept as is, "clip" becomes "clip.nmt" and "clip.txt" becomes
            // "clip.txt.nmt".
            if (string.IsNullOrEmpty(ext) || string.Compare(ext, ".nmt", StringComparison.OrdinalIgnoreCase) != 0)
            {
                sFileName += ".nmt";
            }
            return SaveProject(sFileName);
        }

        public bool SaveProject(string projectName)
        {
            // Returns false without writing anything when no editing view is current.
            if (Instance != null && EditingViewSolution.Current != null)
            {
                try
                {
                    // Set before the write, so it stays set even if the write throws.
                    EditingSolution.ManualySaveProjectBeforeExit = true;
                    (EditingViewSolution.Current.Movie as Timeline).SaveEngineTimeline(projectName);
                    string dirName = Path.GetDirectoryName(projectName);
                    if (!string.IsNullOrEmpty(dirName))
                    {
                        // Remembers the folder so the next open or save dialog starts there.
                        EditingSolution.Configuration.Editing.OpenProjectInitialDirectory = dirName;
                    }
                }
                catch (Exception ex)
                {
                    NVTrace.ErrorOutput("Failed to save prject: {0}", projectName);
                    NVTrace.ExceptionOutput(ex);
                    return false;
                }
                // The state is updated only after a successful write; each setter publishes
                // ProjectStateChangedEvent if its value changed.
                ProjectManager.Instance.CurProjectName = projectName;
                ProjectManager.Instance.IsProjectModified = false;
                ProjectManager.Instance.IsMaterialFilesChanged = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes to the given path but leaves CurProjectName, the modified flags and the
        /// remembered folder untouched, so an auto-save copy never becomes the current project.
        /// </summary>
        public bool AutoSaveProject(string projectName)
        {
            // With no video loaded there is nothing to auto-save.
            if (string.IsNullOrEmpty(Instance.CurVideoName))
            {
                return false;
            }

            if (Instance != null && EditingViewSolution.Current != null)
            {
                try
                {
                    (EditingViewSolution.Current.Movie as Timeline).SaveEngineTimeline(projectName);
                    NVTrace.TraceOutput("Auto Save project successfully: {0}", projectName);
                }
                catch (Exception ex)
                {
                    NVTrace.ErrorOutput("Auto Save ----- Failed to save prject: {0}", projectName);
                    NVTrace.ExceptionOutput(ex);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saving needs both a loaded video and unsaved changes.
        /// </summary>
        public bool CanSaveProject()
        {
            if (string.IsNullOrEmpty(CurVideoName))
            {
                return false;
            }

            return IsProjectModified;
        }

        public bool CanSaveAsProject()
        {
            if (string.IsNullOrEmpty(CurVideoName))
            {
                return false;
            }

            return true;
        }

        public bool CanNewProject()
        {
            if (string.IsNullOrEmpty(CurVideoName))
            {
                return false;
            }

            return true;
        }

        public bool ConfirmSaveProject()
        {
            bool bAreExistItems = false;
            // Checks whether the current timeline holds any items on its tracks.
            if (EditingSolution.Manager.CurrentItem != null)
            {
                Timeline timeline = EditingSolution.Manager.CurrentItem.Movie as Timeline;
                if (timeline != null && timeline.IsExistItemsOnTrack)
                {
                    bAreExistItems = true;
                }
            }

            // The prompt appears only when the project is modified and the timeline has items;
            // otherwise the caller may proceed.
            if (IsProjectModified && bAreExistItems)
            {
                // A name or a video must also be present; when neither is, the method returns true
                // without asking.
                if (!string.IsNullOrEmpty(CurProjectName) || !string.IsNullOrEmpty(CurVideoName))
                {
                    var confirmDialog = new ConfirmDialog();
                    confirmDialog.Message = MotionTracker.MTResources.Strings.GetString("EditingUI.SaveConfirm");
                    var result = confirmDialog.ShowDialog();
                    // Yes saves and returns the save's result, so a cancelled file dialog gives
                    // false. No discards the changes and returns true. Closing the dialog returns
                    // false, which tells the caller to stop.
                    if (result == true)
                    {
                        if (confirmDialog.ConfirmYes)
                        {
                            // Uses the default showSegmentConfirm; when called from
                            // LoadProjectAsync this is a nested blocking wait inside that async
                            // flow.
                            return SaveProject();
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clearing the names publishes ProjectStateChangedEvent for each one that changed;
        /// FileClearedEvent and one more ProjectStateChangedEvent are then published regardless.
        /// </summary>
        public void NewProject()
        {
            if (ConfirmSaveProject())
            {
                CurProjectName = null;
                CurVideoName = null;
                var previewViewModel = EditingViewSolution.PreivewView as PreviewViewModel;
                previewViewModel.ClosePlayer();
                EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs());
                EditingSolution.GetEvent<ProjectStateChangedEvent>().Publish(new ProjectStateChangedEventArgs());
            }
        }

        /// <summary>
        /// When the flag was false, ProjectStateChangedEvent goes out twice, once from the setter
        /// and once here; when it was already true, only once.
        /// </summary>
        public void ProjectModified()
        {
            IsProjectModified = true;
            EditingSolution.GetEvent<ProjectStateChangedEvent>().Publish(new ProjectStateChangedEventArgs());
        }

        /// <summary>
        /// Resets the names with no save prompt; only the setters' events are raised.
        /// </summary>
        public void Clear()
        {
            CurProjectName = null;
            CurVideoName = null;
        }

        public bool SaveAsProject()
        {
            return WaitOnUiThread(SaveAsProjectAsync());
        }

        public async System.Threading.Tasks.Task<bool> SaveAsProjectAsync()
        {
            // Unlike SaveProjectAsync, there is no parameter to skip the segment prompt, and the
            // file dialog appears even when a project path exists.
            if (EditingSolution.TrackingMethod == TrackingMethod.SegmentMotion && !EditingSolution.Configuration.Comfirm.SaveSegmentProject)
            {
                var msgBoxOneBtn = new MessageDialog(MotionTracker.MTResources.Strings.GetString("idsSaveProjectConfirm"), MessageDialogType.YesNoType, MotionTracker.MTResources.Strings.GetString("idsSaveProject"), true);
                bool? isyes = msgBoxOneBtn.ShowDialog();
                if (isyes == true)
                {
                    EditingSolution.Configuration.Comfirm.SaveSegmentProject = msgBoxOneBtn.GetNeverShowAgainState();
                }
                else
                {
                    return false;
                }
            }

            string sInitialDirectory = EditingSolution.Configuration.Editing.OpenProjectInitialDirectory;
            // Example: a current project "C:\p\demo.nmt" suggests "demo.nmt"; with no project, the
            // untitled name plus ".nmt" is suggested.
            string defaultFileName = !string.IsNullOrEmpty(CurProjectName)
                ? Path.GetFileName(CurProjectName)
                : MotionTracker.MTResources.Strings.GetString("EditingUI.UntitledProject") + ".nmt";

            var req = new DialogHostClient.DialogRequest
            {
                Mode = DialogHostClient.DialogMode.FileSave,
                Filter = MotionTracker.MTResources.Strings.GetString("EditingUI.ProjectFilter"),
                InitialDirectory = sInitialDirectory,
                FileName = defaultFileName,
                DefaultExt = "nmt"
            };
            var result = await DialogHostClient.TryShowAsync(req);
            if (!result.Ok)
            {
                return false;
            }
            string sFileName = result.SelectedPaths != null && result.SelectedPaths.Length != 0 ? result.SelectedPaths[0] : null;
            if (string.IsNullOrEmpty(sFileName))
            {
                return false;
            }

            string ext = System.IO.Path.GetExtension(sFileName);
            if (string.IsNullOrEmpty(ext) || string.Compare(ext, ".nmt", StringComparison.OrdinalIgnoreCase) != 0)
            {
                sFileName += ".nmt";
            }
            return SaveProject(sFileName);
        }

        public bool LoadProject()
        {
            return WaitOnUiThread(LoadProjectAsync());
        }

        public async System.Threading.Tasks.Task<bool> LoadProjectAsync()
        {
            // Loading is refused while motion tracking runs on the current timeline.
            if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
            {
                NVTrace.TraceOutput("It is tracking, cannot load project");
                return false;
            }
            IsLoadingSegmentProject = true;
            // A cancelled save prompt ends the load before any dialog opens.
            if (ConfirmSaveProject())
            {
                string ini = EditingSolution.Configuration.Editing.OpenProjectInitialDirectory;
                if (string.IsNullOrEmpty(ini))
                {
                    // With no remembered folder, the dialog starts in the user's Documents folder.
                    ini = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }

                // Marked pending before the request starts and registered once the task exists;
                // the finally block clears it whether the dialog succeeds, is cancelled or throws.
                DialogHostSync.MarkPending();
                var req = new DialogHostClient.DialogRequest
                {
                    Mode = DialogHostClient.DialogMode.FileOpen,
                    Filter = MotionTracker.MTResources.Strings.GetString("EditingUI.ProjectFilter"),
                    InitialDirectory = ini,
                    MultiSelect = false
                };
                var reqOpenTask = DialogHostClient.TryShowAsync(req);
                DialogHostSync.Register(reqOpenTask);
                try
                {
                    DialogHostClient.DialogHostResult result = await reqOpenTask;
                    if (!result.Ok)
                    {
                        return false;
                    }
                    string sFileName = result.SelectedPaths != null && result.SelectedPaths.Length != 0 ? result.SelectedPaths[0] : null;
                    if (string.IsNullOrEmpty(sFileName))
                    {
                        return false;
                    }

                    string sDirectory = System.IO.Path.GetDirectoryName(sFileName);
                    if (!string.IsNullOrEmpty(sDirectory))
                    {
                        // The folder is remembered before loading, so even a failed load updates
                        // it.
                        EditingSolution.Configuration.Editing.OpenProjectInitialDirectory = sDirectory;
                    }
                    // Runs inside the try, so DialogHostSync is cleared only after the synchronous
                    // load has finished.
                    return LoadProject(sFileName);
                }
                finally
                {
                    DialogHostSync.Clear(reqOpenTask);
                }
            }
            else
            {
                return false;
            }
        }

        public bool LoadProject(string projectName)
        {
            if (Instance != null && EditingViewSolution.Current != null)
            {
                try
                {
                    bool bNeedUpgrade = false;
                    // TrackingMethod.None signals an unreadable project; bNeedUpgrade then chooses
                    // between the generic failure text and the version error text.
                    TrackingMethod tMethod = EngineTimeline.GetTrackingMethod(projectName, ref bNeedUpgrade);
                    if (tMethod == TrackingMethod.None)
                    {
                        string msg = string.Empty;
                        if (!bNeedUpgrade)
                        {
                            msg = MotionTracker.MTResources.Strings.GetString("EditingUI.FailedLoadMsg").Replace("[PROJECT_NAME]", projectName);
                        }
                        else
                        {
                            msg = MotionTracker.MTResources.Strings.GetString("idsProjectVersionErrorBody") + "\r\n" + MotionTracker.MTResources.Strings.GetString("idsProjectVersionErrorHint");
                        }
                        var msgBoxOneBtn = new MessageDialog(msg, MessageDialogType.OKType);
                        msgBoxOneBtn.ShowDialog();
                        NVTrace.ErrorOutput("Failed to get tracking type from the project");
                        return false;
                    }

                    // True when the file's tracking method matches the current one.
                    bool bIsSameMethod = !(EditingSolution.TrackingMethod != tMethod);

                    MainWindow win = Application.Current.MainWindow as MainWindow;
                    // When the main window needs the home page first, loading is deferred. The
                    // path is kept in LoadingProjectName, any open video is cleared, the start
                    // page is shown, and true is returned although nothing has been loaded yet.
                    if (win != null && win.NeedToSwitchHomePage(tMethod))
                    {
                        LoadingProjectName = projectName;
                        if (!string.IsNullOrEmpty(Instance.CurVideoName))
                        {
                            EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs());
                            Instance.CurVideoName = null;
                        }
                        MainWindow.SwitchPage(PageId.StartPage);
                        return true;
                    }

                    // Segment, zone and face methods each switch to their own page; any other
                    // method keeps the current page.
                    EditingSolution.TrackingMethod = tMethod;
                    switch (EditingSolution.TrackingMethod)
                    {
                        case TrackingMethod.SegmentMotion:
                            MainWindow.SwitchPage(PageId.SegmentPage);
                            break;
                        case TrackingMethod.ZoneTracking:
                            MainWindow.SwitchPage(PageId.ZonePage);
                            break;
                        case TrackingMethod.FaceMotion:
                            MainWindow.SwitchPage(PageId.FacePage);
                            break;
                        default:
                            break;
                    }

                    var previewViewModel = EditingViewSolution.PreivewView as PreviewViewModel;
                    // Set false before the checks; the browse-cancel path and the exception
                    // handler set it back to true.
                    previewViewModel.ImportFinished = false;

                    // Cleared so that a replacement path from an earlier load does not carry over.
                    EditingSolution.MTReplacedVideoPath = "";
                    string videoPath = EditingSolution.EngineManager.GetUsedVideoPath(projectName);
                    if (!string.IsNullOrEmpty(videoPath))
                    {
                        // A recorded video that no longer exists must be relocated through
                        // BrowseDialog; cancelling aborts the load.
                        if (!File.Exists(videoPath))
                        {
                            // Video file doesn't exist, need run replace logic
                            var brDlg = new BrowseDialog(videoPath);
                            var result = brDlg.ShowDialog();
                            if (result == true)
                            {
                                EditingSolution.MTReplacedVideoPath = brDlg.NewVideoPath;
                            }
                            else
                            {
                                previewViewModel.ImportFinished = true;
                                return false;
                            }
                        }
                    }
                    else
                    {
                        NVTrace.ErrorOutput("Cannot get the video path in the .nmt project file");
                        return false;
                    }

                    string projectPathForAdd = projectName;
                    // CurProjectName is set to the path and then to "", each change publishing an
                    // event; it is set back to the path after OpenProject returns.
                    EditingSolution.MTProjectPath = projectPathForAdd;
                    CurProjectName = projectPathForAdd;
                    Instance.CurProjectName = "";

                    // A change of tracking method also resets the video name, which publishes an
                    // event if it changed.
                    if (!bIsSameMethod)
                    {
                        Instance.CurVideoName = "";
                    }

                    // The actual loading happens here; any exception it throws is handled by the
                    // catch below.
                    previewViewModel.OpenProject();
                }
                catch (Exception ex)
                {
                    // On failure the preview is released, the error is logged, and the user sees
                    // the failure message.
                    var previewViewModel = EditingViewSolution.PreivewView as PreviewViewModel;
                    previewViewModel.ImportFinished = true;
                    NVTrace.ErrorOutput("Failed to load prject: {0}", projectName);
                    NVTrace.ExceptionOutput(ex);
                    var msgBoxOneBtn = new MessageDialog(MotionTracker.MTResources.Strings.GetString("EditingUI.FailedLoadMsg").Replace("[PROJECT_NAME]", projectName), MessageDialogType.OKType);
                    msgBoxOneBtn.ShowDialog();
                    return false;
                }
                CurProjectName = projectName;
                // The project counts as modified only when a replacement video was chosen or the
                // material files changed. Example: MTReplacedVideoPath "D:\new.mp4" gives true; an
                // empty path with IsMaterialFilesChanged false gives false.
                IsProjectModified = (String.IsNullOrEmpty(EditingSolution.MTReplacedVideoPath) && !IsMaterialFilesChanged) == false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Triggered by each UndoRedoChangedEvent through the constructor's subscription.
        /// </summary>
        public void OnUndoRedoChanged(EventArgs args)
        {
            Timeline curTimeline = EditingViewSolution.Current.Movie as Timeline;
            if (curTimeline != null)
            {
                // The timeline's own change state decides the flag, so undoing back to the saved
                // state can clear it; the setter publishes only on an actual change.
                IsProjectModified = curTimeline.IsChanged();
            }
        }
    }
}
