// Stand-in for WpfAnimatedGif.ImageAnimationController (WpfAnimatedGif library, not served by a registry):
// plays, pauses and seeks the GIF animation of one Image.
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfAnimatedGif
{
    /// <summary>
    /// Drives the frame animation ImageBehavior built for an image: Play, Pause, GotoFrame, and the
    /// current frame with a notice each time it changes.
    /// </summary>
    public class ImageAnimationController : IDisposable
    {
        private readonly Image _image;
        private readonly ObjectAnimationUsingKeyFrames _animation;
        private readonly AnimationClock _clock;
        private int _currentFrame = -1;

        internal ImageAnimationController(Image image, ObjectAnimationUsingKeyFrames animation, bool autoStart)
        {
            _image = image;
            _animation = animation;
            _clock = animation.CreateClock();
            _clock.CurrentTimeInvalidated += OnCurrentTimeInvalidated;
            _image.ApplyAnimationClock(Image.SourceProperty, _clock);
            if (!autoStart)
                _clock.Controller.Pause();
        }

        public event EventHandler CurrentFrameChanged;

        public int FrameCount
        {
            get { return _animation.KeyFrames.Count; }
        }

        /// <summary>
        /// The index of the frame shown now.
        /// </summary>
        public int CurrentFrame
        {
            get { return FrameAt(_clock.CurrentTime ?? TimeSpan.Zero); }
        }

        public void Play()
        {
            if (_clock.IsPaused)
                _clock.Controller.Resume();
            else
                _clock.Controller.Begin();
        }

        public void Pause()
        {
            _clock.Controller.Pause();
        }

        /// <summary>
        /// Shows the given frame (the animation keeps its paused or running state).
        /// </summary>
        public void GotoFrame(int index)
        {
            if (index < 0 || index >= FrameCount)
                throw new ArgumentOutOfRangeException("index");
            _clock.Controller.Seek(_animation.KeyFrames[index].KeyTime.TimeSpan, TimeSeekOrigin.BeginTime);
        }

        public void Dispose()
        {
            _clock.CurrentTimeInvalidated -= OnCurrentTimeInvalidated;
            _image.ApplyAnimationClock(Image.SourceProperty, null);
        }

        private int FrameAt(TimeSpan time)
        {
            int frame = 0;
            for (int i = 0; i < _animation.KeyFrames.Count; i++)
            {
                if (_animation.KeyFrames[i].KeyTime.TimeSpan <= time)
                    frame = i;
            }
            return frame;
        }

        private void OnCurrentTimeInvalidated(object sender, EventArgs e)
        {
            int frame = CurrentFrame;
            if (frame != _currentFrame)
            {
                _currentFrame = frame;
                EventHandler handler = CurrentFrameChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
