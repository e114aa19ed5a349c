// Stand-in for the native playback component (NMPlaybackComponentLib). Nothing is decoded or
// rendered: a source opens when its file or folder exists; the position runs with the clock while
// playing and stops at the duration, which is unknown (zero) without a decoder, so a playback with
// no duration runs until it is paused or stopped. Audio and subtitle selection is kept.
using System;
using System.Diagnostics;
using System.IO;

namespace NMPlaybackComponentLib
{
    public enum NMPC_PlaybackState
    {
        Stopped = 0,
        Playing = 1,
        Paused = 2
    }

    public class NMPlaybackComponent : INMPCBDItemSelector
    {
        private readonly Stopwatch _clock = new Stopwatch();
        private TimeSpan _startPosition;

        public event EventHandler StateChanged;

        public string SourcePath { get; private set; }

        public string SourceType { get; private set; }

        public NMPC_PlaybackState State { get; private set; }

        public TimeSpan Duration { get; private set; }

        public int Rotation { get; set; }

        public int VideoLanguage { get; private set; }

        public int Subtitle { get; private set; }

        public int SelectTitle { get; set; }

        public int SelectAngle { get; set; }

        public int SelectAudioStream { get; set; }

        public TimeSpan Position
        {
            get
            {
                TimeSpan position = _startPosition + _clock.Elapsed;
                return Duration > TimeSpan.Zero && position > Duration ? Duration : position;
            }
            set
            {
                _startPosition = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                if (_clock.IsRunning)
                    _clock.Restart();
                else
                    _clock.Reset();
            }
        }

        /// <summary>
        /// Opens the source; a path that names no file or folder fails with FileNotFoundException.
        /// </summary>
        public void Open(string path, string sourceType)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                throw new FileNotFoundException("The source can't be opened.", path);
            SourcePath = path;
            SourceType = sourceType;
            Duration = TimeSpan.Zero;
            Position = TimeSpan.Zero;
        }

        public void Play()
        {
            if (SourcePath == null)
                throw new InvalidOperationException("No source is open.");
            _clock.Start();
            SetState(NMPC_PlaybackState.Playing);
        }

        public void Pause()
        {
            if (SourcePath == null)
                return;
            _startPosition = Position;
            _clock.Reset();
            SetState(NMPC_PlaybackState.Paused);
        }

        public void Stop()
        {
            _clock.Reset();
            _startPosition = TimeSpan.Zero;
            SetState(NMPC_PlaybackState.Stopped);
        }

        public void Close()
        {
            Stop();
            SourcePath = null;
        }

        public void BeginSelectVideoLanguage(int index)
        {
            VideoLanguage = index;
        }

        public bool TrySelectVideoLanguage(int index)
        {
            if (index < 0)
                return false;
            VideoLanguage = index;
            return true;
        }

        public void SelectSubtitle(int index)
        {
            Subtitle = index;
        }

        private void SetState(NMPC_PlaybackState state)
        {
            if (State == state)
                return;
            State = state;
            var handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
