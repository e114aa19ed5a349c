using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CaptureScreenLib;
using DorleRex.Dialog;
using DorleRex.Helper;
using SelleVan.Common.Interop;

namespace DorleRex.ViewModels
{
    /// <summary>
    /// The recording side of the program: what is recorded (a display, a window or a free-form area,
    /// with a camera picture placed on it), the recorder's options from the settings, the countdown,
    /// the control bar while recording, and the hand-over of the finished file to the editor. It also
    /// runs the performance test that a 60 fps choice asks for.
    /// </summary>
    public class ScreenRecorderViewModel : ViewModeBase
    {
        private const string CameraOverlayId = "camera";

        /// <summary>The DirectShow category of video input devices (CLSID_VideoInputDeviceCategory).</summary>
        private static readonly Guid VideoInputDeviceCategory = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");

        /// <summary>How long the performance test records, and how often it reports.</summary>
        private static readonly TimeSpan PerformanceTestDuration = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan PerformanceTestInterval = TimeSpan.FromMilliseconds(250);

        private RecordingType recordingType;
        private RecordingDisplay selectedDisplay;
        private RecordingWindow selectedWindow;
        private RecordingCamera selectedCamera;
        private Rect freeFormRect;
        private Rect cameraRect;
        private bool isRecordInProgress;
        private bool isPaused;
        private bool isInCountdown;
        private bool openAfterStop;
        private string outputPath;
        private ScreenRecorder screenRecorder;
        private ControlBar controlBar;
        private CountdownDialog countdownDialog;
        private CameraPreviewWindow cameraPreviewWindow;
        private Color frameColor = Colors.Red;
        private int frameWidth;

        private Recorder testRecorder;
        private DispatcherTimer testTimer;
        private Stopwatch testClock;
        private int testFrames;
        private PerformanceTestProgressDlg testDialog;
        private bool testStopped;

        public ScreenRecorderViewModel()
        {
            VideoFrameRateView = Enum.GetValues(typeof(VideoFrameRate)).CreateView();
            VideoFrameRateView.MoveCurrentTo(CommonSettings.Instance.RecordingVideoFrameRate);
            VideoCaptureItems = new ObservableCollection<RecordingCamera>();
            frameWidth = CommonSettings.Instance.FrameWidth;

            StartFullScreenCommand = new GenericCommand(o => PrepareRecording(RecordingType.FullScreen, o));
            StartWindowRecordingCommand = new GenericCommand(o => PrepareRecording(RecordingType.Window, o));
            StartFreeFormCommand = new GenericCommand(o => PrepareRecording(RecordingType.FreeForm, o));
            SelectCameraCommand = new GenericCommand(SelectCamera);
            StartCommand = new GenericCommand(o => StartRecording());
            StopCommand = new GenericCommand(o => StopRecording(!(o is bool open) || open));
            PauseCommand = new GenericCommand(o => { if (screenRecorder != null && IsRecordInProgress) { screenRecorder.Pause(); IsPaused = true; } });
            ResumeCommand = new GenericCommand(o => { if (screenRecorder != null && IsPaused) { screenRecorder.Resume(); IsPaused = false; } });
        }

        #region State

        public RecordingType RecordingType
        {
            get { return recordingType; }
            private set { recordingType = value; OnPropertyChanged("RecordingType"); }
        }

        public bool IsRecordInProgress
        {
            get { return isRecordInProgress; }
            private set { isRecordInProgress = value; OnPropertyChanged("IsRecordInProgress"); }
        }

        public bool IsPaused
        {
            get { return isPaused; }
            private set { isPaused = value; OnPropertyChanged("IsPaused"); }
        }

        public bool IsInCountdown
        {
            get { return isInCountdown; }
            private set { isInCountdown = value; OnPropertyChanged("IsInCountdown"); }
        }

        /// <summary>
        /// Where a recording started from the command line goes; it replaces the settings' folder for
        /// that one recording.
        /// </summary>
        public string CommandLineSavePath { get; set; }

        /// <summary>
        /// Which of system sound and microphone the last recording holds, and whether apart.
        /// </summary>
        public _NSR_AUDIO_MIXINFO AudioMixInfo { get; private set; }

        /// <summary>The recorder's mouse events of the last recording (for the cursor effect).</summary>
        public byte[] MouseRecordInfo { get; private set; }

        /// <summary>The recorder's project data of the last recording (for automatic zoom).</summary>
        public ProjectInfo ProjectData { get; private set; }

        public ICollectionView VideoFrameRateView { get; private set; }

        public ICommand StartFullScreenCommand { get; private set; }

        public ICommand StartWindowRecordingCommand { get; private set; }

        public ICommand StartFreeFormCommand { get; private set; }

        public ICommand SelectCameraCommand { get; private set; }

        public ICommand StartCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand PauseCommand { get; private set; }

        public ICommand ResumeCommand { get; private set; }

        #endregion

        #region Sources

        public RecordingDisplay SelectedDisplay
        {
            get { return selectedDisplay; }
            private set { selectedDisplay = value; OnPropertyChanged("SelectedDisplay"); }
        }

        public RecordingWindow SelectedWindow
        {
            get { return selectedWindow; }
            private set { selectedWindow = value; OnPropertyChanged("SelectedWindow"); }
        }

        /// <summary>The displays of this machine, primary first.</summary>
        public List<RecordingDisplay> Displays
        {
            get
            {
                return System.Windows.Forms.Screen.AllScreens
                    .OrderByDescending(screen => screen.Primary)
                    .Select(screen => new RecordingDisplay(new RecordableDisplay(screen.DeviceName, screen.DeviceName)))
                    .ToList();
            }
        }

        public int DisplayCount
        {
            get { return System.Windows.Forms.Screen.AllScreens.Length; }
        }

        /// <summary>The shown top-level windows of other programs that have a title.</summary>
        public List<RecordingWindow> Windows
        {
            get
            {
                int self = Process.GetCurrentProcess().Id;
                var windows = new List<RecordingWindow>();
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        if (process.Id != self && process.MainWindowHandle != IntPtr.Zero && !string.IsNullOrEmpty(process.MainWindowTitle))
                        {
                            windows.Add(new RecordingWindow(new RecordableWindow(process.MainWindowTitle, process.MainWindowHandle)));
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // The process ended while it was read.
                    }
                }
                return windows;
            }
        }

        /// <summary>
        /// The display with the given id: empty means the primary display; a number is the display's
        /// place (1 is the primary); else the device name.
        /// </summary>
        public RecordingDisplay FindDisplay(string displayId)
        {
            List<RecordingDisplay> displays = Displays;
            if (string.IsNullOrEmpty(displayId))
            {
                return displays.FirstOrDefault();
            }
            if (int.TryParse(displayId, out int number))
            {
                return number >= 1 && number <= displays.Count ? displays[number - 1] : null;
            }
            return displays.FirstOrDefault(display => string.Equals(display.DeviceName, displayId, StringComparison.OrdinalIgnoreCase));
        }

        public RecordingWindow FindWindow(IntPtr handle)
        {
            return Windows.FirstOrDefault(window => window.Handle == handle);
        }

        /// <summary>
        /// The first window whose title holds the text (case ignored), leaving out the console that asked.
        /// </summary>
        public RecordingWindow FindWindow(string title, IntPtr excludedWindow)
        {
            if (string.IsNullOrEmpty(title))
            {
                return null;
            }
            return Windows.FirstOrDefault(window => window.Handle != excludedWindow && window.Title.IndexOf(title, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The displays and windows are read again (the lists shown change with them).</summary>
        public void RefreshSources()
        {
            OnPropertyChanged("Displays");
            OnPropertyChanged("Windows");
        }

        public void SelectDisplay(RecordingDisplay display)
        {
            SelectedDisplay = display;
        }

        public void SelectWindow(RecordingWindow window)
        {
            SelectedWindow = window;
        }

        /// <summary>
        /// Chooses what to record. A display or window given as the parameter (a menu item) is selected
        /// first; a window that is gone, or a free-form area that is not drawn, leaves the choice as it
        /// was. The control bar is shown, ready to start.
        /// </summary>
        private void PrepareRecording(RecordingType type, object source)
        {
            if (IsRecordInProgress || IsInCountdown)
            {
                return;
            }

            switch (type)
            {
                case RecordingType.FullScreen:
                    if (source is RecordingDisplay display)
                    {
                        SelectDisplay(display);
                    }
                    if (SelectedDisplay == null)
                    {
                        SelectDisplay(FindDisplay(null));
                    }
                    break;
                case RecordingType.Window:
                    if (source is RecordingWindow window)
                    {
                        SelectWindow(window);
                    }
                    if (SelectedWindow == null || FindWindow(SelectedWindow.Handle) == null)
                    {
                        return;
                    }
                    break;
                case RecordingType.FreeForm:
                    Rect rect = freeFormRect;
                    if (ScreenshotHelper.SelectScreen(ref rect) != true || rect.Width <= 0 || rect.Height <= 0)
                    {
                        return;
                    }
                    freeFormRect = rect;
                    break;
            }

            RecordingType = type;
            if (type == RecordingType.FreeForm)
            {
                // The control bar sits on a display or a window being recorded; an area starts
                // recording once it is accepted, and is stopped from the main window.
                StartRecording();
                return;
            }
            ShowControlBar();
        }

        private void ShowControlBar()
        {
            if (controlBar == null)
            {
                controlBar = new ControlBar();
                controlBar.Closed += (sender, e) => controlBar = null;
            }
            controlBar.Show();
        }

        #endregion

        #region Camera

        public ObservableCollection<RecordingCamera> VideoCaptureItems { get; private set; }

        /// <summary>Set when the camera list may have changed and the menu must be read again.</summary>
        public bool IsCameraSettingUpdated { get; set; } = true;

        /// <summary>The smallest camera picture, in pixels: the smallest frame size cameras deliver (QQVGA).</summary>
        public Size CameraSmallestSize
        {
            get { return new Size(160, 120); }
        }

        /// <summary>
        /// Lists the video input devices through DirectShow's system device enumerator. Where
        /// DirectShow is not there (or no camera is plugged in), the list is empty.
        /// </summary>
        public void RefreshVideoCaptureItems()
        {
            VideoCaptureItems.Clear();
            try
            {
                var enumerator = (ICreateDevEnum)new CreateDevEnum();
                Guid category = VideoInputDeviceCategory;
                if (enumerator.CreateClassEnumerator(ref category, out IEnumMoniker monikers, 0) == 0 && monikers != null)
                {
                    var moniker = new IMoniker[1];
                    while (monikers.Next(1, moniker, IntPtr.Zero) == 0)
                    {
                        Guid bagId = typeof(IPropertyBag).GUID;
                        moniker[0].BindToStorage(null, null, ref bagId, out object bagObject);
                        var bag = (IPropertyBag)bagObject;
                        string friendlyName = bag.Read("FriendlyName", out object name, IntPtr.Zero) == 0 ? name as string : null;
                        string devicePath = bag.Read("DevicePath", out object path, IntPtr.Zero) == 0 ? path as string : null;
                        if (!string.IsNullOrEmpty(friendlyName))
                        {
                            VideoCaptureItems.Add(new RecordingCamera(new RecordableCamera(friendlyName, devicePath ?? friendlyName, string.Empty)));
                        }
                        Marshal.ReleaseComObject(moniker[0]);
                    }
                }
            }
            catch (Exception ex) when (ex is COMException || ex is PlatformNotSupportedException || ex is NotSupportedException || ex is TypeLoadException || ex is InvalidCastException || ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                MHStackTrace.Instance.TraceMessage("No video input device can be listed: " + ex.Message);
            }
            IsCameraSettingUpdated = false;
        }

        /// <summary>
        /// Picks a camera (or drops it when it is picked again) and lets the user place its picture on
        /// the screen being recorded.
        /// </summary>
        private void SelectCamera(object item)
        {
            var camera = item as RecordingCamera;
            if (camera == null || camera == selectedCamera)
            {
                if (selectedCamera != null)
                {
                    selectedCamera.IsChecked = false;
                }
                selectedCamera = null;
                cameraRect = Rect.Empty;
                cameraPreviewWindow?.Close();
                return;
            }

            if (selectedCamera != null)
            {
                selectedCamera.IsChecked = false;
            }
            selectedCamera = camera;
            camera.IsChecked = true;

            System.Windows.Forms.Screen screen = CurrentScreen();
            var bounds = new ScreenRect(
                NativeMethods.ConvertPixelToDIU(screen.Bounds.Left, screen), NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen),
                NativeMethods.ConvertPixelToDIU(screen.Bounds.Right, screen), NativeMethods.ConvertPixelToDIU(screen.Bounds.Bottom, screen));
            double ratio = CameraSmallestSize.Width / CameraSmallestSize.Height;
            cameraPreviewWindow = new CameraPreviewWindow(bounds, ratio);
            cameraPreviewWindow.Closed += (sender, e) =>
            {
                cameraRect = cameraPreviewWindow.CameraRect;
                cameraPreviewWindow = null;
            };
            cameraPreviewWindow.SetSize(bounds.Left, bounds.Top, CameraSmallestSize.Width * 2, CameraSmallestSize.Height * 2);
            cameraPreviewWindow.Show();
        }

        /// <summary>The camera's place on the screen (device independent units); empty with no camera.</summary>
        public Rect GetCameraRect()
        {
            if (selectedCamera == null)
            {
                return new Rect();
            }
            if (cameraPreviewWindow != null)
            {
                return new Rect(cameraPreviewWindow.Left + cameraPreviewWindow.strokeThickness, cameraPreviewWindow.Top + cameraPreviewWindow.strokeThickness,
                    cameraPreviewWindow.previewctr.ActualWidth, cameraPreviewWindow.previewctr.ActualHeight);
            }
            return cameraRect.IsEmpty ? new Rect() : cameraRect;
        }

        public void SetFrameColorForOverlay(Color color)
        {
            frameColor = color;
            if (cameraPreviewWindow != null)
            {
                cameraPreviewWindow.frame.BorderBrush = new SolidColorBrush(color);
            }
        }

        public void SetFrameWidthForOverlay(int width)
        {
            frameWidth = width;
            if (cameraPreviewWindow != null)
            {
                cameraPreviewWindow.previewctr.Margin = new Thickness(width);
            }
        }

        /// <summary>The camera picture takes the shape chosen in the settings.</summary>
        public void SetShapeEffectForOverlay()
        {
            if (screenRecorder != null && selectedCamera != null)
            {
                screenRecorder.SetShapeEffectForOverlay(CameraOverlayId, ToShapeEffect(CommonSettings.Instance.CameraShape));
            }
        }

        private static ShapeEffect ToShapeEffect(CameraShape shape)
        {
            switch (shape)
            {
                case CameraShape.Oval: return ShapeEffect.Circle;
                case CameraShape.Square: return ShapeEffect.Rectangle;
                default: return ShapeEffect.None;
            }
        }

        #endregion

        #region Recording

        private System.Windows.Forms.Screen CurrentScreen()
        {
            if (RecordingType == RecordingType.Window && SelectedWindow != null)
            {
                return System.Windows.Forms.Screen.FromHandle(SelectedWindow.Handle);
            }
            if (SelectedDisplay != null)
            {
                return System.Windows.Forms.Screen.AllScreens.FirstOrDefault(screen => screen.DeviceName == SelectedDisplay.DeviceName) ?? System.Windows.Forms.Screen.PrimaryScreen;
            }
            return System.Windows.Forms.Screen.PrimaryScreen;
        }

        /// <summary>The recorder's options from the settings and the chosen source.</summary>
        private RecorderOptions CreateOptions()
        {
            CommonSettings settings = CommonSettings.Instance;
            var options = new RecorderOptions
            {
                Framerate = settings.RecordingVideoFrameRate == VideoFrameRate._60 ? 60 : 30,
            };
            options.AudioOptions.IsOutputDeviceEnabled = !settings.IsMuteOutputAudioDevice;
            options.AudioOptions.IsInputDeviceEnabled = !settings.IsMuteInputAudioDevice;
            options.AudioOptions.IsAudioEnabled = options.AudioOptions.IsOutputDeviceEnabled || options.AudioOptions.IsInputDeviceEnabled;
            options.AudioOptions.AudioOutputDevice = settings.OutputAudioDevice;
            options.AudioOptions.AudioInputDevice = settings.InputAudioDevice;
            options.AudioOptions.OutputVolume = settings.OutputVolume / 100f;
            options.AudioOptions.InputVolume = settings.InputVolume / 100f;

            switch (RecordingType)
            {
                case RecordingType.Window:
                    options.SourceOptions = SelectedWindow;
                    break;
                case RecordingType.FreeForm:
                    options.SourceOptions = new ScreenRect(freeFormRect.Left, freeFormRect.Top, freeFormRect.Right, freeFormRect.Bottom);
                    break;
                default:
                    options.SourceOptions = SelectedDisplay;
                    break;
            }
            return options;
        }

        private static _NSR_AUDIO_MIXINFO MixInfoOf(AudioOptions audio)
        {
            if (audio.IsOutputDeviceEnabled && audio.IsInputDeviceEnabled)
            {
                return CommonSettings.Instance.IsRecordSystemMicAudioSeparately
                    ? _NSR_AUDIO_MIXINFO.NSR_AUDIO_UNMIXED
                    : _NSR_AUDIO_MIXINFO.NSR_AUDIO_OUTPUT_ENABLED | _NSR_AUDIO_MIXINFO.NSR_AUDIO_INPUT_ENABLED;
            }
            if (audio.IsInputDeviceEnabled)
            {
                return _NSR_AUDIO_MIXINFO.NSR_AUDIO_INPUT_ENABLED;
            }
            return audio.IsOutputDeviceEnabled ? _NSR_AUDIO_MIXINFO.NSR_AUDIO_OUTPUT_ENABLED : 0;
        }

        private string NewOutputPath()
        {
            if (!string.IsNullOrEmpty(CommandLineSavePath))
            {
                return CommandLineSavePath;
            }
            string folder = CommonSettings.Instance.SavedFolder;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, (CommonSettings.Instance.VideoPrefix ?? string.Empty) + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".mp4");
        }

        /// <summary>
        /// Counts down (as the settings ask), then records the chosen source into a new file.
        /// </summary>
        private void StartRecording()
        {
            if (IsRecordInProgress || IsInCountdown || RecordingType == RecordingType.undefine)
            {
                return;
            }

            if (CommonSettings.Instance.CountdownTimes > 0)
            {
                IsInCountdown = true;
                countdownDialog = new CountdownDialog();
                countdownDialog.ShowDialog();
                bool canceled = countdownDialog.IsCanceled;
                countdownDialog = null;
                IsInCountdown = false;
                if (canceled)
                {
                    return;
                }
            }

            RecorderOptions options = CreateOptions();
            AudioMixInfo = MixInfoOf(options.AudioOptions);
            outputPath = NewOutputPath();
            CommandLineSavePath = null;
            openAfterStop = true;

            screenRecorder = new ScreenRecorder(options);
            screenRecorder.OnRecordingCompleted += ScreenRecorder_OnRecordingCompleted;
            screenRecorder.OnRecordingFailed += ScreenRecorder_OnRecordingFailed;
            if (selectedCamera != null && !GetCameraRect().IsEmpty)
            {
                Rect camera = GetCameraRect();
                screenRecorder.SetOffsetForOverlay(CameraOverlayId, new ScreenSize(camera.Left, camera.Top));
                screenRecorder.SetSizeForOverlay(CameraOverlayId, new ScreenSize(camera.Width, camera.Height));
                screenRecorder.SetShapeEffectForOverlay(CameraOverlayId, ToShapeEffect(CommonSettings.Instance.CameraShape));
            }
            screenRecorder.SetShowKeyboard(CommonSettings.Instance.IsShowKeyboard);

            IsPaused = false;
            IsRecordInProgress = true;
            screenRecorder.Start(outputPath);
            if (screenRecorder != null && screenRecorder.GetStatus() != RecorderStatus.Recording)
            {
                IsRecordInProgress = false;
            }
            else if (RecordingType == RecordingType.FullScreen && controlBar != null)
            {
                // Over a recorded display the bar slides out of the way until the mouse comes to it.
                controlBar.StartHide();
            }
        }

        /// <summary>
        /// Stops the countdown or the recording. With open, the finished file is opened in the editor.
        /// </summary>
        private void StopRecording(bool open)
        {
            if (IsInCountdown)
            {
                countdownDialog?.Cancel();
                return;
            }
            if (screenRecorder == null)
            {
                return;
            }
            openAfterStop = open;
            MouseRecordInfo = screenRecorder.GetMouseRecordInfo();
            byte[] projectInfo = screenRecorder.GetRecordProjectInfo();
            ProjectData = projectInfo != null && projectInfo.Length > 0 ? new ProjectInfo(projectInfo) : null;
            screenRecorder.Stop();
        }

        private void ScreenRecorder_OnRecordingCompleted(object sender, RecordingCompleteEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EndRecording();
                if (openAfterStop)
                {
                    var mainWindow = Application.Current.MainWindow as MainWindow;
                    mainWindow.VideoPlaybackViewModel.ImportFile(e.FilePath, false, true);
                }
            }));
        }

        private void ScreenRecorder_OnRecordingFailed(object sender, RecordingFailedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EndRecording();
                UXMessageBox.Show(string.Format(Resources.Strings.IDS_SAVE_FILE_ERROR, e.FilePath), Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
            }));
        }

        private void EndRecording()
        {
            if (screenRecorder != null)
            {
                screenRecorder.Dispose();
                screenRecorder = null;
            }
            IsRecordInProgress = false;
            IsPaused = false;
            controlBar?.Close();
        }

        #endregion

        #region Frame rate and performance test

        /// <summary>
        /// The frame rate picked on the control bar is kept. The first time 60 fps is picked, the
        /// performance test checks that this machine records at that rate.
        /// </summary>
        public void VideoFrameRateChanged()
        {
            if (!(VideoFrameRateView.CurrentItem is VideoFrameRate rate))
            {
                return;
            }
            CommonSettings.Instance.RecordingVideoFrameRate = rate;
            CommonSettings.Instance.Save();
            if (rate == VideoFrameRate._60 && !CommonSettings.Instance.IsPerformaceTestDone && !IsRecordInProgress)
            {
                RunPerformanceTest();
            }
        }

        /// <summary>
        /// Records the selected display without a file for a few seconds, counting the frames the
        /// recorder delivers against the real time it ran. Reaching 60 fps passes; otherwise the user
        /// keeps 60 fps anyway or goes back to 30.
        /// </summary>
        private void RunPerformanceTest()
        {
            if (SelectedDisplay == null)
            {
                SelectDisplay(FindDisplay(null));
            }
            RecordingType previousType = RecordingType;
            RecordingType = RecordingType.FullScreen;
            RecorderOptions options = CreateOptions();
            RecordingType = previousType;
            options.Framerate = 60;

            testStopped = false;
            testFrames = 0;
            testRecorder = Recorder.CreateRecorder(options, false);
            testRecorder.OnFrameRecorded += (sender, e) => System.Threading.Interlocked.Increment(ref testFrames);
            testClock = Stopwatch.StartNew();
            // An empty path with export off records without a file, as the preview does.
            testRecorder.EnableExport(0);
            testRecorder.Record(string.Empty);

            testDialog = new PerformanceTestProgressDlg();
            testTimer = new DispatcherTimer(PerformanceTestInterval, DispatcherPriority.Normal, (sender, e) =>
            {
                double done = Math.Min(1.0, testClock.Elapsed.TotalMilliseconds / PerformanceTestDuration.TotalMilliseconds);
                testDialog.SetProgress(done);
                if (done >= 1.0)
                {
                    FinishPerformanceTest();
                }
            }, testDialog.Dispatcher);
            testTimer.Start();
            testDialog.ShowDialog();
        }

        /// <summary>Ends the test early (the dialog's cancel or close): nothing is decided.</summary>
        public void StopPerformanceTest()
        {
            testStopped = true;
            EndPerformanceTest();
        }

        private void EndPerformanceTest()
        {
            testTimer?.Stop();
            testTimer = null;
            testClock?.Stop();
            if (testRecorder != null)
            {
                testRecorder.Stop();
                testRecorder.Dispose();
                testRecorder = null;
            }
        }

        private void FinishPerformanceTest()
        {
            EndPerformanceTest();
            double seconds = testClock.Elapsed.TotalSeconds;
            double measuredRate = seconds > 0 ? testFrames / seconds : 0;
            testDialog.Close();
            testDialog = null;
            if (testStopped)
            {
                return;
            }

            CommonSettings.Instance.IsPerformaceTestDone = true;
            if (measuredRate < 60)
            {
                var failed = new PerformanceTestFailedDlg();
                if (failed.ShowDialog() != true)
                {
                    VideoFrameRateView.MoveCurrentTo(VideoFrameRate._30);
                    CommonSettings.Instance.RecordingVideoFrameRate = VideoFrameRate._30;
                }
            }
            CommonSettings.Instance.Save();
        }

        #endregion
    }
}
