/*
 * Manages the single open project: it loads a project file into the playback controller, and it
 * saves the current timeline, audio settings and serialized video data to disk. OpenProject is the
 * guarded entry point. It first stops a subtitle job, recording or export after asking, then
 * offers to save unsaved changes, then calls LoadProject. LoadProject picks a file, relinks a
 * missing source video through a browse dialog and hands the timeline bytes to the controller.
 * SaveProject and SaveAsProject obtain a path and both end in SaveProject(string), which snapshots
 * state into a new Project, checks free disk space and writes it. AutoSaveProject does the same
 * into a separate object. Every method reaches the UI through Application.Current.MainWindow, so
 * calls belong on the WPF dispatcher thread.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using DorleRex.Dialog;
using DorleRex.Resources;
using System;
using System.IO;
using System.Windows;

namespace DorleRex.Helper
{
    public class ProjectManager
    {
        /// <summary>
        /// Extra free space, in bytes, demanded when the project goes to the same drive as the
        /// system folder: 500 × 1024 × 1024 = 524,288,000, added on top of the estimated project
        /// size.
        /// </summary>
        private const long systemPartitionWarningSpace = 500L * 1024L * 1024L;
        /// <summary>
        /// Directory of the last project opened or saved. It seeds the initial folder of the open
        /// and save dialogs, and it is only replaced when a path yields a non-empty directory name.
        /// </summary>
        private string latestUsedPath;
        /// <summary>
        /// Created on the first read of Instance; with the constructor private, that getter is the
        /// only way to obtain an object.
        /// </summary>
        static ProjectManager instance;
        /// <summary>
        /// Drives the save prompt in OpenProject; LoadProject sets it after a successful load, to
        /// true only when the source video had to be relinked.
        /// </summary>
        private bool isProjectModified;
        /// <summary>
        /// The project last loaded or saved. LoadProject and SaveProject(string) each replace it
        /// with a fresh object; AutoSaveProject builds its own and leaves this one alone.
        /// </summary>
        private Project nsrProject;

        private ProjectManager()
        {
        }

        public static ProjectManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProjectManager();
                }

                return instance;
            }
        }

        public string CurrentProjectName
        {
            get;
            set;
        }

        public bool IsProjectModified
        {
            get
            {
                return isProjectModified;
            }

            set
            {
                if (isProjectModified != value)
                {
                    isProjectModified = value;
                }
            }
        }

        public Project NSRProject
        {
            get
            {
                return nsrProject;
            }

            set
            {
                if (nsrProject != value)
                {
                    nsrProject = value;
                }
            }
        }

        /// <summary>
        /// projectName is passed straight to LoadProject, so null or empty makes it show the open
        /// dialog. Three busy states are checked in order: subtitle job, then recording or
        /// countdown, then export. For each, answering No abandons the whole open, while Yes
        /// cancels that job before going on. Jobs cancelled here stay cancelled even if the later
        /// save prompt is answered Cancel.
        /// </summary>
        public void OpenProject(string projectName = null)
        {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

                if (mainWindow.SubtitleViewModel.IsSubtitleInprogress)
                {
                    if (UXMessageBox.Show(mainWindow.VideoPlaybackViewModel.PlaybackWindow, Strings.IDS_QUIT_SUBTITLE_MESSAGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }

                    mainWindow.SubtitleViewModel.CancelAutoSubtitleCommand.Execute(null);
                }

                if (mainWindow.ScreenRecorderViewModel.IsRecordInProgress || mainWindow.ScreenRecorderViewModel.IsInCountdown)
                {
                    if (UXMessageBox.Show(Application.Current.MainWindow, Strings.IDS_HANDOVER_PROJECT_MESSAGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo, true) == MessageBoxResult.No)
                    {
                        return;
                    }

                    mainWindow.ScreenRecorderViewModel.StopCommand.Execute(false);
                }

                if (mainWindow.VideoPlaybackViewModel.IsExportInProgress)
                {
                    if (UXMessageBox.Show(mainWindow.VideoPlaybackViewModel.PlaybackWindow, Strings.IDS_HANDOVER_PROJECT_MESSAGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return;
                    }

                    mainWindow.VideoPlaybackViewModel.CancleExport();
                }

                if (ProjectManager.Instance.IsProjectModified)
                {
                    MessageBoxResult messageBoxResult = UXMessageBox.Show(mainWindow.VideoPlaybackViewModel.PlaybackWindow, Strings.IDS_SAVE_PROJECT_WARNING, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.YesNoCancel);
                    // Yes saves first and loads only if the save returned true, which rules out a
                    // dismissed save dialog. No, or any result other than Cancel, loads without
                    // saving. Cancel does nothing.
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        if (SaveProject())
                        {
                            LoadProject(projectName);
                        }
                    }
                    else if (messageBoxResult != MessageBoxResult.Cancel)
                    {
                        LoadProject(projectName);

                    }
                }
                else
                {
                    LoadProject(projectName);
                }
           
        }

        /// <summary>
        /// Opens the named project file, or asks for one when projectName is null or empty. It
        /// returns without changing CurrentProjectName in several cases: the dialog is dismissed,
        /// the file cannot be read, the stored video path is empty, the relink dialog is cancelled,
        /// or any exception is thrown.
        /// </summary>
        public void LoadProject(string projectName)
        {
            if (projectName.IsNullOrEmpty())
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // Initial folder rules: the last used directory is used when it still exists.
                // Nothing is set when that directory was recorded but has since vanished. The
                // saved-files folder from the common settings is used only when no directory was
                // used yet.
                if (!string.IsNullOrEmpty(latestUsedPath))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(latestUsedPath);
                    if (directoryInfo.Exists)
                      dlg.InitialDirectory = directoryInfo.FullName;
                }
                else
                    dlg.InitialDirectory = CommonSettings.Instance.SavedFolder;
                dlg.Filter = Strings.IDS_PROJECT_FILTER;
                bool? val = dlg.ShowDialog();
                // ShowDialog returns null or false when the dialog is closed without choosing a
                // file.
                if (!(val == true))
                    return;
                projectName = dlg.FileName;
            }

            var mainWindow = Application.Current.MainWindow as MainWindow;
            // The playback window is created and the main window minimized before the file is
            // read, so both happen even if loading then fails.
            mainWindow.VideoPlaybackViewModel.CreatePlaybackWindow();
            mainWindow.WindowState = WindowState.Minimized;

            string newVideoPath = "";
            // The file's folder becomes the last used directory straight away, whether or not the
            // load succeeds; a bare file name gives an empty directory and leaves it unchanged.
            string dir = Path.GetDirectoryName(projectName);
            if (!string.IsNullOrEmpty(dir))
            {
                latestUsedPath = dir;
            }

            try
            {
                // A null result is treated as a damaged file. The field is overwritten before the
                // check, so after a failed load it no longer holds the previous project.
                this.nsrProject = ProjectBinaryStorage.Load(projectName);
                if (this.nsrProject == null)
                {
                    UXMessageBox.Show(Strings.IDS_PROJECT_FILE_BROKEN, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                    return;
                }

                MainWindow mainWindowObject = Application.Current.MainWindow as MainWindow;
                // The controller reads the source video path out of the serialized timeline bytes.
                string oldVideoPath = mainWindowObject.VideoPlaybackViewModel.CurrentPlaybackController.GetUsedVideoPath(this.nsrProject.Timeline);
                if (!string.IsNullOrEmpty(oldVideoPath))
                {
                    // If the recorded video no longer exists, the user picks its new location. The
                    // chosen path becomes both the file to import and newVideoPath, which tells
                    // the controller and the modified flag that a relink happened. Cancelling
                    // abandons the load.
                    if (!File.Exists(oldVideoPath))
                    {
                        //show browser
                        Dialog.BrowseDialog browseDialog = new Dialog.BrowseDialog(oldVideoPath, latestUsedPath);
                        bool? result = browseDialog.ShowDialog();
                        if (result.HasValue && result == true)
                            newVideoPath = oldVideoPath = browseDialog.NewVideoPath;
                        else
                            return;
                    }
                }
                else
                {
                    // An empty path means the timeline carries no video reference, which is
                    // reported as a broken project.
                    MHStackTrace.Instance.TraceMessage("Cannot get the video path in the project file");
                    UXMessageBox.Show(Strings.IDS_PROJECT_FILE_BROKEN, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                    return;
                }

                System.Threading.EventWaitHandle exportHandle = mainWindowObject.VideoPlaybackViewModel.CurrentPlaybackController.Stop();
                if (exportHandle != null)
                {
                    //to wait editor to stop so it can write input source in right status
                    exportHandle.WaitOne();
                }

                // newVideoPath is empty when the original video was found. The video is imported
                // only when the controller accepts the timeline; if it refuses, the method still
                // falls through and records the project name below.
                if (mainWindowObject.VideoPlaybackViewModel.CurrentPlaybackController.LoadProject(this.nsrProject.Timeline, newVideoPath))
                {
                    mainWindowObject.VideoPlaybackViewModel.ImportFile(oldVideoPath, true, false);
                }
            }
            catch(Exception ex)
            {
                // Any exception from reading, relinking or handing over the timeline is traced and
                // shown as a broken file, and CurrentProjectName keeps its old value.
                MHStackTrace.Instance.TraceMessage("Failed to load prject: {0}", projectName);
                MHStackTrace.Instance.TraceMessage(ex.Message);
                UXMessageBox.Show(Strings.IDS_PROJECT_FILE_BROKEN, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                return;
            }

            this.CurrentProjectName = projectName;

            // A relinked project counts as modified, so the next OpenProject asks to save it; one
            // whose video was found where expected starts unmodified.
            this.IsProjectModified = !string.IsNullOrEmpty(newVideoPath);

            MHStackTrace.Instance.TraceMessage("open prject: {0}", projectName);
        }

        /// <summary>
        /// Saves to the current project path without asking when there is one; otherwise it behaves
        /// like Save As with an untitled default name. Returns false when the dialog is cancelled
        /// or SaveProject(string) fails.
        /// </summary>
        public bool SaveProject()
        {
            if (!string.IsNullOrEmpty(this.CurrentProjectName))
            {
                return this.SaveProject(this.CurrentProjectName);
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            string filter = Strings.IDS_PROJECT_FILTER;
            dlg.Filter = filter;

            // With no directory used yet, the saved-files folder from the common settings is
            // adopted and remembered in latestUsedPath for later dialogs.
            if (latestUsedPath.IsNullOrEmpty())
                latestUsedPath = CommonSettings.Instance.SavedFolder;
            if (!string.IsNullOrEmpty(latestUsedPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(latestUsedPath);
                if (directoryInfo.Exists)
                  dlg.InitialDirectory = directoryInfo.FullName;
            }

            // Default file name is the localized untitled label plus the project extension.
            dlg.FileName = Strings.IDS_UNTITLED_PROJECT + ".nsrproj";

            bool? val = dlg.ShowDialog();
            if (val != true)
                return false;


            string projectPath = dlg.FileName;
            string ext = Path.GetExtension(projectPath);
            // The extension check ignores case, so demo.NSRPROJ is kept as is. A name with no
            // extension, such as demo, becomes demo.nsrproj, and demo.mp4 becomes
            // demo.mp4.nsrproj.
            if (string.IsNullOrEmpty(ext) || string.Compare(ext, ".nsrproj", StringComparison.OrdinalIgnoreCase) != 0)
            {
                projectPath += ".nsrproj";
            }

            return this.SaveProject(projectPath);
        }

        /// <summary>
        /// Always shows the save dialog, even when the project already has a path, then saves
        /// through SaveProject(string) under the chosen name.
        /// </summary>
        public bool SaveAsProject()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            string filter = Strings.IDS_PROJECT_FILTER;
            dlg.Filter = filter;

            if (latestUsedPath.IsNullOrEmpty())
                latestUsedPath = CommonSettings.Instance.SavedFolder;
            if (!string.IsNullOrEmpty(latestUsedPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(latestUsedPath);
                if (directoryInfo.Exists)
                  dlg.InitialDirectory = directoryInfo.FullName;
            }

            if (!string.IsNullOrEmpty(this.CurrentProjectName))
            {
                // Only the file name of the current project is prefilled; the folder comes from
                // the initial directory set above.
                dlg.FileName = Path.GetFileName(this.CurrentProjectName);
            }
            else
            {
                dlg.FileName = Strings.IDS_UNTITLED_PROJECT + ".nsrproj";
            }

            bool? val = dlg.ShowDialog();
            if (val != true)
                return false;

            string projectPath = dlg.FileName;
            string ext = Path.GetExtension(projectPath);
            if (string.IsNullOrEmpty(ext) || string.Compare(ext, ".nsrproj", StringComparison.OrdinalIgnoreCase) != 0)
            {
                projectPath += ".nsrproj";
            }

            return this.SaveProject(projectPath);
        }

        /// <summary>
        /// Snapshots the current timeline, video data and audio settings into a new Project and
        /// writes it to projectName, which becomes the current project path. Returns false for an
        /// empty name, empty serialized video data or too little free space. Exceptions from the
        /// final write are not caught here and reach the caller.
        /// </summary>
        public bool SaveProject(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                return false;
            }

            // The old path is remembered so the low-disk-space branch can restore it after the
            // name has already been switched.
            string oldProjectPath = this.CurrentProjectName;
            this.CurrentProjectName = projectName;

            string dir = Path.GetDirectoryName(this.CurrentProjectName);
            if (!string.IsNullOrEmpty(dir))
            {
                latestUsedPath = dir;
            }

            this.nsrProject = new Project();
            if (this.nsrProject == null)
            {
                return false;
            }

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

            // The timeline view model fills its part of the project first; the playback controller
            // then serializes the video timeline, and an empty result aborts the save.
            mainWindow.TimelineViewModel.SaveTimeline(this.nsrProject);
            byte[] videosData = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.SaveTimeline();
            if (videosData == null || videosData.Length == 0)
            {
                return false;
            }

            this.nsrProject.ProjectName = this.CurrentProjectName;
            this.nsrProject.Timeline = videosData;
            this.nsrProject.IsTranslationStyleSameWithSubtitle = mainWindow.TimelineViewModel.SubtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle;

            // Both microphone and system audio enabled gives MicSystem, microphone alone gives
            // Microphone, and every other case, including neither enabled, gives System.
            if (mainWindow.AudioViewModel.IsSystemVolumeEnabled && mainWindow.AudioViewModel.IsMicrophoneVolumeEnabled)
            {
                this.nsrProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.MicSystem;
            }
            else if(mainWindow.AudioViewModel.IsMicrophoneVolumeEnabled)
            {
                this.nsrProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.Microphone;
            }
            else
            {
                this.nsrProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.System;
            }
            this.nsrProject.HasExtensionAudio = mainWindow.AudioViewModel.IsAudioTrackAdded;

            string targetRoot = Path.GetPathRoot(this.CurrentProjectName);
            // When DriveInfo rejects the root with ArgumentException, for example the empty root
            // of a relative path, free space is taken as long.MaxValue so the space check always
            // passes.
            DriveInfo di = null;
            try
            {
                di = new DriveInfo(targetRoot);
            }
            catch (ArgumentException)
            {
            }
            long availableFreeSpace = di != null ? di.AvailableFreeSpace : long.MaxValue;

            string systemRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
            // Roots are compared without regard to case, so c:\ and C:\ both count as the system
            // drive.
            bool isSameDisk = string.Equals(targetRoot, systemRoot, StringComparison.OrdinalIgnoreCase);
            long estimatedProjectSize = ProjectBinaryStorage.EstimateObjectSize(this.nsrProject);
            // Example: with an estimated size of 2,000,000 bytes, a target on the system drive
            // needs 524,288,000 + 2,000,000 = 526,288,000 bytes free, while any other drive needs
            // only 2,000,000.
            long requiredSpace = isSameDisk ? systemPartitionWarningSpace + estimatedProjectSize : estimatedProjectSize;

            if (availableFreeSpace < requiredSpace)
            {
                // Too little space shows the disk-space message and puts the previous project path
                // back, while nsrProject keeps the new snapshot.
                UXMessageBox.Show(Strings.IDS_RECORD_ERROR_SPACE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                this.CurrentProjectName = oldProjectPath;
                return false;
            }

            ProjectBinaryStorage.Save(this.CurrentProjectName, this.nsrProject);
            MHStackTrace.Instance.TraceMessage("Save prject: {0}", this.CurrentProjectName);

            return true;

        }

        /// <summary>
        /// Writes the same snapshot as SaveProject(string) to projectName, but into a separate
        /// Project object. It leaves CurrentProjectName, latestUsedPath, nsrProject and the
        /// modified flag unchanged and shows no message. An empty name, empty video data or too
        /// little disk space simply return false.
        /// </summary>
        public bool AutoSaveProject(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                return false;
            }

            Project autoSaveProject = new Project();
            if (autoSaveProject == null)
            {
                return false;
            }

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

            mainWindow.TimelineViewModel.SaveTimeline(autoSaveProject);
            byte[] videosData = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController.SaveTimeline();
            if (videosData == null || videosData.Length == 0)
            {
                return false;
            }

            autoSaveProject.ProjectName = projectName;
            autoSaveProject.Timeline = videosData;
            autoSaveProject.IsTranslationStyleSameWithSubtitle = mainWindow.TimelineViewModel.SubtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle;

            if (mainWindow.AudioViewModel.IsSystemVolumeEnabled && mainWindow.AudioViewModel.IsMicrophoneVolumeEnabled)
            {
                autoSaveProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.MicSystem;
            }
            else if (mainWindow.AudioViewModel.IsMicrophoneVolumeEnabled)
            {
                autoSaveProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.Microphone;
            }
            else
            {
                autoSaveProject.AudioMixInfo = (int)ExportSettings.AudioTrackMixEnum.System;
            }
            autoSaveProject.HasExtensionAudio = mainWindow.AudioViewModel.IsAudioTrackAdded;


            string targetRoot = Path.GetPathRoot(projectName);
            DriveInfo di = null;
            try
            {
                di = new DriveInfo(targetRoot);
            }
            catch (ArgumentException)
            {
            }
            long availableFreeSpace = di != null ? di.AvailableFreeSpace : long.MaxValue;

            string systemRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
            bool isSameDisk = string.Equals(targetRoot, systemRoot, StringComparison.OrdinalIgnoreCase);
            long estimatedProjectSize = ProjectBinaryStorage.EstimateObjectSize(autoSaveProject);
            // Same free-space rule as a normal save: the 500 MiB reserve applies only on the
            // system drive, and a root that DriveInfo rejects counts as unlimited space.
            long requiredSpace = isSameDisk ? systemPartitionWarningSpace + estimatedProjectSize : estimatedProjectSize;

            if (availableFreeSpace < requiredSpace)
            {
                return false;
            }

            ProjectBinaryStorage.Save(projectName, autoSaveProject);
            return true;

        }
    }
}
