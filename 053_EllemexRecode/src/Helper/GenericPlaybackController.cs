using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Ellemex.Recode.CommonContracts;
using NMPlaybackComponentLib;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Drives one media player for a playback view: the item and title to play, the audio track and
    /// subtitle, play/pause/stop, position and rotation. The derived controllers start the player for
    /// their kind of source. Volume and mute are shared by all controllers.
    /// </summary>
    public abstract class GenericPlaybackController : NotifyPropertyBase, IDisposable
    {
        public static double _volume;
        public static bool _isMuted;

        protected IMediaSource currentSource;
        protected int _currentAudioIndex;

        private IAudioStream _currentAudioTrack;
        private ISubtitleStream _currentSubtitle;
        private IMediaItem _currentlyPlayingTitle;
        private bool _canSkipToNextTitle;
        private bool _canSkipToPreviousTitle;
        private int _rotation;
        private Panel _renderingSurface;

        protected GenericPlaybackController(RenderingTargetType renderingType)
        {
            RenderingType = renderingType;
            MediaPlayer = new MediaPlayer(renderingType);
            MediaPlayer.OnSetup += (s, e) =>
            {
                CurrentItem = currentSource;
                ReportPropertyChanged("CurrentItem");
                ReportPropertyChanged("Duration");
            };
            MediaPlayer.StateChanged += (s, e) =>
            {
                ReportPropertyChanged("IsPlaying");
                ReportPropertyChanged("IsPaused");
                ReportPropertyChanged("IsStopped");
            };
        }

        public RenderingTargetType RenderingType { get; private set; }

        public MediaPlayer MediaPlayer { get; private set; }

        /// <summary>
        /// The item the player has open.
        /// </summary>
        public IMediaSource CurrentItem { get; set; }

        /// <summary>
        /// Whether the next playback starts paused at its first frame.
        /// </summary>
        public bool StartPaused { get; set; }

        /// <summary>
        /// The playback speeds that fast forward and rewind step through.
        /// </summary>
        protected virtual IEnumerable<double> SpeedCycle
        {
            get { return new double[] { 1 }; }
        }

        public virtual bool AllowSkipButtons
        {
            get { return true; }
        }

        public bool IsPlaying
        {
            get { return MediaPlayer.State == NMPC_PlaybackState.Playing; }
        }

        public bool IsPaused
        {
            get { return MediaPlayer.State == NMPC_PlaybackState.Paused; }
        }

        public bool IsStopped
        {
            get { return MediaPlayer.State == NMPC_PlaybackState.Stopped; }
        }

        public TimeSpan Duration
        {
            get { return MediaPlayer.Duration; }
        }

        public TimeSpan Position
        {
            get { return MediaPlayer.Position; }
            set
            {
                MediaPlayer.Position = value;
                ReportPropertyChanged("Position");
            }
        }

        public IAudioStream CurrentAudioTrack
        {
            get { return _currentAudioTrack; }
            set
            {
                if (_currentAudioTrack == value)
                    return;
                _currentAudioTrack = value;
                ChangeAudioTrack();
                ReportPropertyChanged("CurrentAudioTrack");
            }
        }

        public ISubtitleStream CurrentSubtitle
        {
            get { return _currentSubtitle; }
            set
            {
                if (_currentSubtitle == value)
                    return;
                _currentSubtitle = value;
                ChangeSubtitle();
                ReportPropertyChanged("CurrentSubtitle");
            }
        }

        public IMediaItem CurrentlyPlayingTitle
        {
            get { return _currentlyPlayingTitle; }
            set { UpdateNotifyableProperty(ref _currentlyPlayingTitle, value, "CurrentlyPlayingTitle"); }
        }

        public bool CanSkipToNextTitle
        {
            get { return _canSkipToNextTitle; }
            set { UpdateNotifyableProperty(ref _canSkipToNextTitle, value, "CanSkipToNextTitle"); }
        }

        public bool CanSkipToPreviousTitle
        {
            get { return _canSkipToPreviousTitle; }
            set { UpdateNotifyableProperty(ref _canSkipToPreviousTitle, value, "CanSkipToPreviousTitle"); }
        }

        /// <summary>
        /// Starts the playback of the item, turned by the given angle (in degrees).
        /// </summary>
        public abstract void Play(IMediaSource item, int rotate);

        /// <summary>
        /// Plays the current item again (or resumes it when it is paused).
        /// </summary>
        public void Play()
        {
            Play(currentSource, _rotation);
        }

        public void Pause()
        {
            MediaPlayer.Pause();
        }

        public void Stop()
        {
            MediaPlayer.Stop();
            ReportPropertyChanged("Position");
        }

        public void RotateVideo(int rotate)
        {
            _rotation = rotate;
            MediaPlayer.Rotation = rotate;
        }

        /// <summary>
        /// Shows the video in the given panel.
        /// </summary>
        public void MoveRenderingSurfaceTo(Panel panel)
        {
            _renderingSurface = panel;
        }

        /// <summary>
        /// Takes the item to play; false when there is none.
        /// </summary>
        protected bool SetItem(IMediaSource item)
        {
            if (item == null)
                return false;
            currentSource = item;
            return true;
        }

        protected virtual void ChangeAudioTrack()
        {
        }

        protected virtual void ChangeSubtitle()
        {
        }

        protected virtual void ShiftTitle(bool shiftToNext)
        {
        }

        public void Dispose()
        {
            MediaPlayer.Dispose();
            _renderingSurface = null;
        }
    }
}
