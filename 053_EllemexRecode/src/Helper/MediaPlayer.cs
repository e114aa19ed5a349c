using System;
using System.Windows;
using System.Windows.Threading;
using NMPlaybackComponentLib;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Wraps the playback component: all calls run on the thread that created the player, a new
    /// source is set up through its UriWithSetupCallback, and OnSetup tells when the player is
    /// set up for a source.
    /// </summary>
    public sealed class MediaPlayer : IDisposable
    {
        private readonly NMPlaybackComponent _component = new NMPlaybackComponent();
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public MediaPlayer(RenderingTargetType renderingType)
        {
            RenderingType = renderingType;
            _component.StateChanged += (s, e) =>
            {
                var handler = StateChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
        }

        public event EventHandler<MediaPlayerSetupEventArgs> OnSetup;

        public event EventHandler StateChanged;

        public RenderingTargetType RenderingType { get; private set; }

        public NMPC_PlaybackState State
        {
            get { return _component.State; }
        }

        public TimeSpan Duration
        {
            get { return _component.Duration; }
        }

        public TimeSpan Position
        {
            get { return _component.Position; }
            set { CallThreadSafe(t => t.Position = value); }
        }

        public int Rotation
        {
            get { return _component.Rotation; }
            set { CallThreadSafe(t => t.Rotation = value); }
        }

        /// <summary>
        /// Opens the source, sets the player up for it and starts it (paused when asked).
        /// </summary>
        public void Play(UriWithSetupCallback source, string sourceType, TimeSpan position, bool startPaused, int rotate,
                         bool frameAccurate, bool notifySetup)
        {
            CallThreadSafe(t =>
            {
                t.Close();
                if (source.BeforeOpen != null)
                    source.BeforeOpen(this);
                t.Open(source.Uri.LocalPath, sourceType);
                t.Rotation = rotate;
                t.Position = position;
                if (source.AfterOpen != null)
                    source.AfterOpen(this);
                if (notifySetup)
                {
                    var handler = OnSetup;
                    if (handler != null)
                        handler(this, new MediaPlayerSetupEventArgs
                        {
                            Source = source.Uri,
                            SourceType = sourceType,
                            StartPosition = position,
                            IsPaused = startPaused,
                            TargetType = RenderingType,
                            VideoRotation = rotate
                        });
                }
                if (startPaused)
                    t.Pause();
                else
                    t.Play();
            });
        }

        /// <summary>
        /// Resumes the open source.
        /// </summary>
        public void Play()
        {
            CallThreadSafe(t => t.Play());
        }

        public void Pause()
        {
            CallThreadSafe(t => t.Pause());
        }

        public void Stop()
        {
            CallThreadSafe(t => t.Stop());
        }

        public bool TrySelectVideoLanguage(int index)
        {
            return _component.TrySelectVideoLanguage(index);
        }

        /// <summary>
        /// Hands the player's setup interface of the given kind to the action; nothing is called when
        /// the player has no such interface.
        /// </summary>
        public void RunSetupInterface<T>(Action<T> action) where T : class
        {
            T setup = _component as T;
            if (setup != null)
                action(setup);
        }

        public void CallThreadSafe(Action<NMPlaybackComponent> action)
        {
            if (_dispatcher.CheckAccess())
                action(_component);
            else
                _dispatcher.Invoke(action, _component);
        }

        public void Dispose()
        {
            CallThreadSafe(t => t.Close());
        }
    }
}
