/*
 * Backs the timeline's audio panel. It holds the system, microphone and added-track volumes,
 * clamps each to 0–100 and passes it to the shared playback controller unless IsInit is set. While
 * playback runs it drives a left/right level meter from that controller, and it mirrors the
 * track's audio items as a list of distinct file names. The constructor reads the main window's
 * TimelineViewModel, so it needs that window to exist first. Volume setters keep the value from
 * before the first change in the Old* properties until AddHistory clears them, and Undo and Redo
 * replay recorded values by property name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Newtonsoft.Json;
using DorleRex.Helper;
using DorleRex.ViewModels;

namespace DorleRex.Timeline.ViewModels
{
    public class AudioViewModel : ViewModeBase, IUndoRedo
    {
        #region Private Fields
        /// <summary>
        /// Recorded property changes. Entries after index can be redone and are dropped when
        /// AddHistory records a new change.
        /// </summary>
        private List<UndoProperty> undoPropertys = new List<UndoProperty>();

        private FilePlaybackController playbackController;
        private TimelineViewModel timelineViewModel;
        private string latestUsedPath;

        /// <summary>
        /// Position of the last applied entry in undoPropertys; -1 means there is nothing to undo.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// -1 means no value is pending. The volume setters fill these with the value before the
        /// first change, and AddHistory, Undo and Redo set them back to -1.
        /// </summary>
        private int oldSystemVolume = -1;
        private int oldMicrophoneVolume = -1;
        private int oldAudioTrackVolume = -1;

        /// <summary>
        /// True only while Undo or Redo is applying a value, so AddHistory returns early during
        /// replay.
        /// </summary>
        private bool isUndoRedo = false;

        private readonly DispatcherTimer meterTimer;
        /// <summary>
        /// Decaying peaks shown by the meter, in the units ReadAudioLevel returns. They are turned
        /// into 0–100 channel volumes.
        /// </summary>
        private double meterDispL = 0.0;
        private double meterDispR = 0.0;

        private int leftChannelVolume;

        private int rightChannelVolume;

        private ObservableCollection<string> audioTrackFileNames = new ObservableCollection<string>();

        private bool isAudioTrackAdded;

        private bool isSystemVolumeEnabled;

        private int systemVolume = 100;

        private bool isMicrophoneVolumeEnabled;

        private int microphoneVolume = 100;

        private int audioTrackVolume = 100;
        #endregion

        #region Public Properties
        public AudioTrack AudioTrack { get; set; }
        #endregion

        #region Constructor
        public AudioViewModel(AudioTrack audioTrack)
        {
            AudioTrack = audioTrack;
            // Requires the application's main window to be a MainWindow; otherwise mainWindow is
            // null and the next line throws.
            var mainWindow = Application.Current.MainWindow as MainWindow;
            timelineViewModel = mainWindow.TimelineViewModel;
            playbackController = timelineViewModel.PlaybackController;

            AudioTrack.Items.CollectionChanged += OnAudioTrackItemsChanged;

            // Render priority with a 33 ms interval gives about 30 meter updates per second.
            meterTimer = new DispatcherTimer(DispatcherPriority.Render)
            {
                Interval = TimeSpan.FromMilliseconds(33),
            };
            meterTimer.Tick += MeterTimer_Tick;

            // This is a static event raised for any controller, so the handler checks this
            // instance's own controller before acting.
            DorleRex.Helper.PlaybackController.IsPlayingChanged += OnPlayingChanged;
        }

        private void OnPlayingChanged(object sender, EventArgs e)
        {
            // The meter runs only while this controller is playing. Pausing or stopping halts the
            // timer and zeroes the display.
            if (playbackController != null && playbackController.IsPlaying)
            {
                if (!meterTimer.IsEnabled) meterTimer.Start();
            }
            else
            {
                if (meterTimer.IsEnabled) meterTimer.Stop();
                ResetMeter();
            }
        }

        private void MeterTimer_Tick(object sender, EventArgs e)
        {
            if (playbackController == null) return;

            playbackController.ReadAudioLevel(out float sL, out float sR);

            // Peak hold with decay: the shown value drops to 85% each tick unless the new sample
            // is higher. For example, 0.8 followed by silence shows 0.68, then 0.578, so the meter
            // falls smoothly.
            meterDispL = Math.Max(sL, meterDispL * 0.85);
            meterDispR = Math.Max(sR, meterDispR * 0.85);

            LeftChannelVolume = LevelToVolume(meterDispL);
            RightChannelVolume = LevelToVolume(meterDispR);
        }

        private void ResetMeter()
        {
            meterDispL = 0;
            meterDispR = 0;
            LeftChannelVolume = 0;
            RightChannelVolume = 0;
        }

        /// <summary>
        /// Scales a level to a 0–100 integer with rounding. For example, 0.456 gives 46, 1.2 is
        /// capped at 100 and negative input gives 0.
        /// </summary>
        private static int LevelToVolume(double level)
        {
            int v = (int)Math.Round(level * 100.0);
            if (v < 0) v = 0;
            if (v > 100) v = 100;
            return v;
        }
        #endregion

        #region Private Methods
        private void OnAudioTrackItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncAudioTrackFileNames();
        }

        /// <summary>
        /// Rebuilds the whole list on every collection change. Items that are not AudioItem or have
        /// an empty path are skipped. Duplicates are checked on the full path, so two files with
        /// the same name in different folders both appear.
        /// </summary>
        private void SyncAudioTrackFileNames()
        {
            var fileNames = new List<string>();
            foreach (var item in AudioTrack.Items)
            {
                if (item is AudioItem audioItem && !string.IsNullOrEmpty(audioItem.FilePath) && !fileNames.Contains(audioItem.FilePath))
                {
                    fileNames.Add(audioItem.FilePath);
                }
            }

            AudioTrackFileNames.Clear();
            foreach (var fileName in fileNames)
            {
                AudioTrackFileNames.Add(Path.GetFileName(fileName));
            }

            IsAudioTrackAdded = AudioTrackFileNames.Count > 0;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// While true, the volume setters store the value and notify but skip the playback
        /// controller, and AddHistory records nothing.
        /// </summary>
        public bool IsInit { get; set; }

        public int OldSystemVolume
        {
            get { return oldSystemVolume; }
        }

        public int OldMicrophoneVolume
        {
            get { return oldMicrophoneVolume; }
        }

        public int OldAudioTrackVolume
        {
            get { return oldAudioTrackVolume; }
        }

        public int LeftChannelVolume
        {
            get { return leftChannelVolume; }
            set { if (leftChannelVolume != value) { leftChannelVolume = value; this.OnPropertyChanged("LeftChannelVolume"); } }
        }

        public int RightChannelVolume
        {
            get { return rightChannelVolume; }
            set { if (rightChannelVolume != value) { rightChannelVolume = value; this.OnPropertyChanged("RightChannelVolume"); } }
        }

        public bool IsAudioTrackAdded
        {
            get { return isAudioTrackAdded; }
            set { if (isAudioTrackAdded != value) { isAudioTrackAdded = value; this.OnPropertyChanged("IsAudioTrackAdded"); } }
        }

        public ObservableCollection<string> AudioTrackFileNames
        {
            get { return audioTrackFileNames; }
        }

        public bool IsSystemVolumeEnabled
        {
            get { return isSystemVolumeEnabled; }
            set { if (isSystemVolumeEnabled != value) { isSystemVolumeEnabled = value; this.OnPropertyChanged("IsSystemVolumeEnabled"); } }
        }

        public int SystemVolume
        {
            get { return systemVolume; }
            set
            {
                // The check uses the value before clamping. If the volume is already 100, setting
                // 150 still passes, clamps to 100 and raises PropertyChanged with the same value.
                if (systemVolume != value)
                {
                    // Only the first change after a reset to -1 is captured. A slider moved 100 →
                    // 90 → 80 keeps OldSystemVolume at 100.
                    if (oldSystemVolume == -1)
                        oldSystemVolume = systemVolume;
                    if (value < 0)
                        value = 0;
                    if (value > 100)
                        value = 100;
                    systemVolume = value;
                    this.OnPropertyChanged("SystemVolume");

                    if (!IsInit && playbackController != null)
                        playbackController.SetSystemVolume(systemVolume);
                }
            }
        }

        public bool IsMicrophoneVolumeEnabled
        {
            get { return isMicrophoneVolumeEnabled; }
            set { if (isMicrophoneVolumeEnabled != value) { isMicrophoneVolumeEnabled = value; this.OnPropertyChanged("IsMicrophoneVolumeEnabled"); } }
        }

        public int MicrophoneVolume
        {
            get { return microphoneVolume; }
            set
            {
                if (microphoneVolume != value)
                {
                    if (oldMicrophoneVolume == -1)
                        oldMicrophoneVolume = microphoneVolume;
                    if (value < 0)
                        value = 0;
                    if (value > 100)
                        value = 100;
                    microphoneVolume = value;
                    this.OnPropertyChanged("MicrophoneVolume");

                    if (!IsInit && playbackController != null)
                        playbackController.SetMicrophoneVolume(microphoneVolume);
                }
            }
        }

        public int AudioTrackVolume
        {
            get { return audioTrackVolume; }
            set
            {
                if (audioTrackVolume != value)
                {
                    if (oldAudioTrackVolume == -1)
                        oldAudioTrackVolume = audioTrackVolume;
                    if (value < 0)
                        value = 0;
                    if (value > 100)
                        value = 100;
                    audioTrackVolume = value;
                    this.OnPropertyChanged("AudioTrackVolume");

                    if (!IsInit && playbackController != null)
                        playbackController.SetExtensionAudioTrackVolume(audioTrackVolume);

                    // Unlike the controller call, this also runs while IsInit is set. The value
                    // goes into AudioItem's static Volume, not into any one item.
                    AudioItem.Volume = value;
                }
            }
        }

        public ICommand AddAudioTrackCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = o => 
                    { 
                        // The track accepts another file when it is empty, or when the last item
                        // in the collection ends before the timeline's duration.
                        return AudioTrack.Items.Count <= 0 || AudioTrack.Items.Last().EndTime < timelineViewModel.Duration;
                    },
                    ExecuteCallback = delegate (object o)
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        string fileName;
                        DirectoryInfo directoryInfo;

                        // Reuses the last chosen folder if it still exists. Before any file has
                        // been picked, the dialog starts in the user's Music folder.
                        if (!String.IsNullOrEmpty(latestUsedPath))
                        {
                            directoryInfo = new DirectoryInfo(latestUsedPath);
                            if (directoryInfo.Exists)
                                dialog.InitialDirectory = directoryInfo.FullName;
                        }
                        else
                            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        dialog.Filter = "(*.AAC,*.WMA,*.WAV,*.AC3)|*.AAC;*.WMA;*.WAV;*.AC3";
                        if (dialog.ShowDialog() == true)
                        {
                            fileName = dialog.FileName;
                            latestUsedPath = Path.GetDirectoryName(fileName);

                            // The new file gets the current track volume.
                            AudioTrack.AddAudioFile(fileName, audioTrackVolume);
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Sets which source volumes are enabled. Right after a recording it follows the recorder's
        /// mix setting, and when a project is opened it follows the mix value stored in the
        /// project. In any other case it uses the media's stream count: one stream enables system
        /// volume, and two or more also enable the microphone. It does nothing without a
        /// controller, and a mix value that matches no case leaves both flags as they were.
        /// </summary>
        public void Initialize(bool isRecordFile, bool isOpenProject)
        {
            if (playbackController != null)
            {
                if (isRecordFile)
                {
                    MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {
                        _NSR_AUDIO_MIXINFO audioMixInfo = mainWindow.ScreenRecorderViewModel.AudioMixInfo;
                        if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_INPUT_ENABLED)
                        {
                            IsSystemVolumeEnabled = false;
                            IsMicrophoneVolumeEnabled = true;
                        }
                        else if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_OUTPUT_ENABLED)
                        {
                            IsSystemVolumeEnabled = true;
                            IsMicrophoneVolumeEnabled = false;
                        }
                        else if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_UNMIXED) // UnMixed
                        {
                            IsSystemVolumeEnabled = true;
                            IsMicrophoneVolumeEnabled = true;
                        }
                    }
                }
                else if (isOpenProject)
                {
                    int mixInfo = ProjectManager.Instance.NSRProject.AudioMixInfo;
                    // A stored int that matches no enum member is ignored, so the flags stay
                    // unchanged.
                    if (Enum.IsDefined(typeof(_NSR_AUDIO_MIXINFO), mixInfo))
                    {
                        _NSR_AUDIO_MIXINFO audioMixInfo = (_NSR_AUDIO_MIXINFO)mixInfo;
                        if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_INPUT_ENABLED)
                        {
                            IsSystemVolumeEnabled = false;
                            IsMicrophoneVolumeEnabled = true;
                        }
                        else if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_OUTPUT_ENABLED)
                        {
                            IsSystemVolumeEnabled = true;
                            IsMicrophoneVolumeEnabled = false;
                        }
                        else if (audioMixInfo == _NSR_AUDIO_MIXINFO.NSR_AUDIO_UNMIXED)
                        {
                            IsSystemVolumeEnabled = true;
                            IsMicrophoneVolumeEnabled = true;
                        }
                    }
                }
                else
                {
                    IsSystemVolumeEnabled = playbackController.MediaPlayer.AudioStreamNum > 0;
                    IsMicrophoneVolumeEnabled = playbackController.MediaPlayer.AudioStreamNum > 1;
                }
            }
        }

        public void Reset()
        {
            // Setting IsInit first keeps the volume resets below from reaching the playback
            // controller. It stays true until the end of the method.
            IsInit = true;

            if (meterTimer != null && meterTimer.IsEnabled) meterTimer.Stop();
            ResetMeter();

            AudioTrackFileNames.Clear();
            IsAudioTrackAdded = false;

            IsSystemVolumeEnabled = false;
            IsMicrophoneVolumeEnabled = false;

            SystemVolume = 100;
            MicrophoneVolume = 100;
            // Also sets the static AudioItem.Volume back to 100.
            AudioTrackVolume = 100;

            undoPropertys.Clear();
            index = -1;

            IsInit = false;
        }
        #endregion


        #region IUndoRedo
        /// <summary>
        /// Drops any redo entries past index, appends the change, moves index to the end and
        /// registers one operation in VideoEditHistory. For example, with 3 entries and index 0
        /// after two undos, a new change removes entries 1 and 2, appends, and leaves count 2 and
        /// index 1.
        /// </summary>
        public void AddHistory(string propertyName, object oldValue, object newValue)
        {
            if (isUndoRedo || IsInit) return;

            if (index < undoPropertys.Count - 1)
                undoPropertys.RemoveRange(index + 1, undoPropertys.Count - index - 1);

            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, propertyName, oldValue, newValue));
            index = undoPropertys.Count - 1;

            VideoEditHistory.AddHistory(new PropertyUndoRedoOperation(this));

            // Clearing the captured start values makes the next change capture a fresh one.
            oldSystemVolume = -1;
            oldMicrophoneVolume = -1;
            oldAudioTrackVolume = -1;
        }

        /// <summary>
        /// Applies the OldValue of the entry at index, then steps index back one.
        /// </summary>
        public void Undo()
        {
            if (index < 0) return;

            isUndoRedo = true;

            UndoProperty undoProperty = undoPropertys[index--];

            UndoType type = undoProperty.Type;
            string propertyName = undoProperty.PropertyName;
            object oldValue = undoProperty.OldValue;

            // The property is found by name, so PropertyName must name a public settable property
            // whose type fits the stored value. Otherwise GetProperty returns null or SetValue
            // throws. The setter runs normally, so a volume value also reaches the playback
            // controller.
            this.GetType().GetProperty(propertyName).SetValue(this, oldValue); ;

            oldSystemVolume = -1;
            oldMicrophoneVolume = -1;
            oldAudioTrackVolume = -1;

            isUndoRedo = false;
        }

        /// <summary>
        /// Steps index forward and applies that entry's NewValue. It returns when no entry lies
        /// beyond index.
        /// </summary>
        public void Redo()
        {
            if (index >= undoPropertys.Count - 1) return;

            isUndoRedo = true;

            UndoProperty undoProperty = undoPropertys[++index];

            string propertyName = undoProperty.PropertyName;
            object newValue = undoProperty.NewValue;

            this.GetType().GetProperty(propertyName).SetValue(this, newValue);

            oldSystemVolume = -1;
            oldMicrophoneVolume = -1;
            oldAudioTrackVolume = -1;

            isUndoRedo = false;
        }

        /// <summary>
        /// Appends only. Trimming redo entries and moving index are done by AddHistory.
        /// </summary>
        public void AddUndoProperty(UndoProperty undoProperty)
        {
            undoPropertys.Add(undoProperty);
        }

        public void ClearUndoProperty()
        {
            undoPropertys.Clear();
            index = -1;
        }

        /// <summary>
        /// Has no effect here. Each change stands as its own history entry.
        /// </summary>
        public void StartAction(UndoType type)
        {
            return;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool EndAction(bool isSingle = true)
        {
            return false;
        }
        #endregion
    }
}
