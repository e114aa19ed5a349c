using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorleRex.Dialog;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Resources;
using DorleRex.View;

namespace DorleRex.ViewModels
{
    /// <summary>
    /// The editing side of the program: the player of the opened recording or project
    /// (CurrentPlaybackController), its editing window, the edit mode that decides which timeline track
    /// is shown, and the export of the edited video (file name, folder, bitrate presets) through the
    /// editing engine.
    /// </summary>
    public class VideoPlaybackViewModel : ViewModeBase, IPlaybackViewModel
    {
        private readonly FilePlaybackController playbackController;
        private IUIMediaItem currentItem;
        private EditModes currentEditMode;
        private bool isOpenProject;
        private bool isRecordFile;
        private bool isExportInProgress;
        private bool isLoading;
        private ExportDialog exportDialog;
        private string exportPath;
        private int videoBitrate;
        private int minVideoBitrate;
        private int maxVideoBitrate;
        private int mediumBitrate;
        private int originalBitrate;
        private string videoBitrateValue;

        public VideoPlaybackViewModel()
        {
            playbackController = new FilePlaybackController();
            playbackController.SetupFinished += PlaybackController_SetupFinished;
            playbackController.TranscodeFinished += PlaybackController_TranscodeFinished;
            playbackController.PlaybackFailed += PlaybackController_PlaybackFailed;

            exportPath = string.IsNullOrEmpty(CommonSettings.Instance.ExportFolder)
                ? Environment.GetFolderPath(Environment.SpecialFolder.MyVideos)
                : CommonSettings.Instance.ExportFolder;
            VideoBitrateView = Enum.GetValues(typeof(VideoBitrateType)).CreateView();
            VideoBitrateView.MoveCurrentTo(VideoBitrateType.Original);
            IsAACAudioEncoder = true;

            ExportCommand = new GenericCommand(o => ShowExportDialog());
            EditModeCommand = new GenericCommand(o => CurrentEditMode = (EditModes)o);
            SaveProjectCommand = new GenericCommand(o => { if (currentItem != null) ProjectManager.Instance.SaveProject(); });
        }

        #region Player

        public FilePlaybackController CurrentPlaybackController
        {
            get { return playbackController; }
        }

        public PlaybackController Controller
        {
            get { return playbackController; }
        }

        public bool IsGlobalDurationSliderVisible
        {
            get { return currentItem != null; }
        }

        public IUIMediaItem CurrentItem
        {
            get { return currentItem; }
            private set
            {
                currentItem = value;
                OnPropertyChanged("CurrentItem");
                OnPropertyChanged("IsGlobalDurationSliderVisible");
            }
        }

        public PlaybackWindow PlaybackWindow { get; private set; }

        /// <summary>
        /// While the player loads the opened file (until it is set up, or fails), the editing window
        /// shows the loading indicator.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            private set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public void SetRenderingSurfaceContainer(Panel panel)
        {
            playbackController.MoveRenderingSurfaceTo(panel);
        }

        public void Play(ICollectionView items)
        {
            if (items != null && items.CurrentItem is IUIMediaItem item)
            {
                CurrentItem = item;
                playbackController.Play(item);
            }
        }

        /// <summary>
        /// The editing window is made once and shown; the main window stays the owner of the program.
        /// </summary>
        public void CreatePlaybackWindow()
        {
            if (PlaybackWindow == null)
            {
                PlaybackWindow = new PlaybackWindow();
                PlaybackWindow.Closed += (sender, e) => PlaybackWindow = null;
            }
            PlaybackWindow.Show();
            PlaybackWindow.Activate();
        }

        /// <summary>
        /// Opens a recording, a video, or the video of a project whose timeline was just loaded, in the
        /// editing window. It starts paused; the timeline and the panels are filled when the player is
        /// set up.
        /// </summary>
        public void ImportFile(string path, bool isOpenProject, bool isRecordFile)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                UXMessageBox.Show(Strings.IDS_FILE_NOT_FOUND, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                return;
            }

            this.isOpenProject = isOpenProject;
            this.isRecordFile = isRecordFile;
            CreatePlaybackWindow();
            ExportFileName = Path.GetFileNameWithoutExtension(path);
            CurrentItem = new GenericMediaItem(new Uri(path));
            playbackController.IsStartAsPause = true;
            IsLoading = true;
            playbackController.Play(CurrentItem);
        }

        /// <summary>
        /// Once the player holds the file: the timeline is built from what the engine loaded, the
        /// audio, cursor and zoom panels take the recording's data, and the bitrates follow the source.
        /// </summary>
        private void PlaybackController_SetupFinished(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsLoading = false;
                if (!playbackController.IsSetupFinished)
                {
                    return;
                }

                var mainWindow = Application.Current.MainWindow as MainWindow;
                mainWindow.TimelineViewModel.Reset();
                mainWindow.AudioViewModel.Reset();
                mainWindow.AppearanceViewModel.Reset();
                mainWindow.ZoomViewModel.Reset();
                mainWindow.TimelineViewModel.InitTimelineTracks(playbackController.MediaPlayer.LoadTimeline());
                mainWindow.AudioViewModel.Initialize(isRecordFile, isOpenProject);
                mainWindow.AppearanceViewModel.Initialize(isRecordFile, isOpenProject);
                if (isRecordFile)
                {
                    mainWindow.ZoomViewModel.LoadRecordingProjectInfo();
                }
                else if (isOpenProject)
                {
                    mainWindow.ZoomViewModel.LoadProject();
                }
                mainWindow.TimelineViewModel.UpdateTrackVisible(CurrentEditMode);
                UpdateVideoBitrate(true);
            }));
        }

        /// <summary>
        /// A file the player can't play is reported in the warning dialog: a missing codec extension
        /// with its store page, any other failure as a damaged file.
        /// </summary>
        private void PlaybackController_PlaybackFailed(object sender, PlaybackFailedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsLoading = false;
                new WarningDialog(e.PlaybackError) { Owner = PlaybackWindow }.ShowDialog();
            }));
        }

        /// <summary>
        /// The mode decides which track the timeline shows and edits.
        /// </summary>
        public EditModes CurrentEditMode
        {
            get { return currentEditMode; }
            set
            {
                currentEditMode = value;
                OnPropertyChanged("CurrentEditMode");
                var mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null && mainWindow.TimelineViewModel != null)
                {
                    mainWindow.TimelineViewModel.UpdateTrackVisible(value);
                }
            }
        }

        public ICommand EditModeCommand { get; private set; }

        public ICommand SaveProjectCommand { get; private set; }

        /// <summary>
        /// The upgrade mark, as the main window shows it (while the program runs unlicensed).
        /// </summary>
        public bool IsShowProIcon
        {
            get
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                return mainWindow == null || mainWindow.IsShowProIcon;
            }
        }

        #endregion

        #region Export

        public ICommand ExportCommand { get; private set; }

        public bool IsExportAudioOnly { get; set; }

        public bool IsAACAudioEncoder { get; set; }

        public string ExportFileName { get; set; }

        public string ExportPath
        {
            get { return exportPath; }
            set
            {
                exportPath = value;
                OnPropertyChanged("ExportPath");
            }
        }

        public bool IsExportInProgress
        {
            get { return isExportInProgress; }
            private set
            {
                isExportInProgress = value;
                OnPropertyChanged("IsExportInProgress");
            }
        }

        private void ShowExportDialog()
        {
            if (currentItem == null || IsExportInProgress)
            {
                return;
            }
            new SaveAsDialog { Owner = PlaybackWindow }.ShowDialog();
        }

        /// <summary>
        /// Exports the edited timeline to ExportPath\ExportFileName with the chosen bitrate, showing the
        /// engine's progress until it reports the end.
        /// </summary>
        public void ExportFile()
        {
            string extension = IsExportAudioOnly ? (IsAACAudioEncoder ? ".m4a" : ".wav") : ".mp4";
            string file = Path.Combine(ExportPath, ExportFileName + extension);
            ExportSetting setting = new ExportSetting
            {
                ExportType = IsExportAudioOnly ? ExportType.AudioOnly : ExportType.Both,
                VideoEncoder = "H264",
                VideoResolution = ExportVideoResolution.Auto,
                VideoBitrate = (uint)Math.Max(0, VideoBitrate),
                AudioEncoder = IsAACAudioEncoder ? "aac" : "pcm",
                AudioBitrate = (uint)(playbackController.AudioBitRate > 0 ? playbackController.AudioBitRate : 0),
            };

            IsExportInProgress = true;
            playbackController.Export(file, setting);
            exportDialog = new ExportDialog(file, playbackController, IsExportAudioOnly) { Owner = PlaybackWindow };
            exportDialog.ShowDialog();
            exportDialog = null;
        }

        private void PlaybackController_TranscodeFinished(object sender, ExportEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => IsExportInProgress = false));
        }

        public void CancleExport()
        {
            if (exportDialog != null)
            {
                exportDialog.CancleExport();
            }
            else
            {
                playbackController.CancelExpot();
            }
            IsExportInProgress = false;
        }

        #endregion

        #region Bitrate

        public ICollectionView VideoBitrateView { get; private set; }

        /// <summary>
        /// The preset's name as shown; a bitrate typed or slid by hand is "custom".
        /// </summary>
        public string VideoBitrateValue
        {
            get { return videoBitrateValue; }
            set
            {
                videoBitrateValue = value;
                OnPropertyChanged("VideoBitrateValue");
            }
        }

        public bool IsInitBitrate { get; set; }

        public int VideoBitrate
        {
            get { return videoBitrate; }
            set
            {
                videoBitrate = value;
                OnPropertyChanged("VideoBitrate");
            }
        }

        public int MinVideoBitrate
        {
            get { return minVideoBitrate; }
            private set { minVideoBitrate = value; OnPropertyChanged("MinVideoBitrate"); }
        }

        public int MaxVideoBitrate
        {
            get { return maxVideoBitrate; }
            private set { maxVideoBitrate = value; OnPropertyChanged("MaxVideoBitrate"); }
        }

        public int MediumBitrate
        {
            get { return mediumBitrate; }
            private set { mediumBitrate = value; OnPropertyChanged("MediumBitrate"); }
        }

        public int OriginalBitrate
        {
            get { return originalBitrate; }
            private set { originalBitrate = value; OnPropertyChanged("OriginalBitrate"); }
        }

        /// <summary>
        /// The presets come from the AVC level table for the source's size and frame rate: the level's
        /// suggested rate is the low end, its default rate the medium, its maximum the high end. The
        /// original is the source's own bitrate, kept inside that range. With isReset the bitrate is
        /// set to the chosen preset again.
        /// </summary>
        public void UpdateVideoBitrate(bool isReset)
        {
            double frameRate = playbackController.FrameRate > 0 ? playbackController.FrameRate : 30;
            RefTime.GetDefaultProfileBitrate(playbackController.Width, playbackController.Height, (int)Math.Round(frameRate * 1000), 1000,
                out long bitrateDefault, out long bitrateMax, out long suggestBitrate);
            if (bitrateMax == 0)
            {
                // Larger than every level of the table: only the source's own bitrate is offered.
                bitrateDefault = bitrateMax = suggestBitrate = (long)playbackController.VideoBitRate;
            }
            MinVideoBitrate = (int)suggestBitrate;
            MaxVideoBitrate = (int)bitrateMax;
            MediumBitrate = (int)bitrateDefault;
            OriginalBitrate = (int)Math.Min(Math.Max(playbackController.VideoBitRate, suggestBitrate), bitrateMax);

            if (isReset)
            {
                VideoBitrateType type = VideoBitrateView.CurrentItem is VideoBitrateType current ? current : VideoBitrateType.Original;
                IsInitBitrate = true;
                switch (type)
                {
                    case VideoBitrateType.High: VideoBitrate = MaxVideoBitrate; break;
                    case VideoBitrateType.Low: VideoBitrate = MinVideoBitrate; break;
                    case VideoBitrateType.Medium: VideoBitrate = MediumBitrate; break;
                    default: VideoBitrate = OriginalBitrate; break;
                }
                IsInitBitrate = false;
            }
        }

        #endregion
    }
}
