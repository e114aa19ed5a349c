using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;

namespace SelleVan.Common
{
    /// <summary>
    /// Front end for the preview player; every playback and background-render call is forwarded to
    /// one GrabberPlayer created in the constructor.
    /// </summary>
    [DebuggerStepThrough]
    public class SmartPlayer : FrameworkElement, IPlaybackControl, IBackgroundRender
    {
        private IPlaybackControl _player;

        public SmartPlayer()
        {
            // The inner player is fixed at construction and never replaced, so the subscription
            // below lasts for the life of this control.
            _player = new GrabberPlayer();
            _player.EventHappened += _player_EventHappened;
        }

        private void _player_EventHappened(object sender, PlaybackEventArgs e)
        {
            // Copying the delegate first keeps a handler removed on another thread from leaving a
            // null to invoke; the inner player stays the sender, not this control.
            var handler = EventHappened;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #region IPlaybackControl Members
        /// <summary>
        /// This event is raised when when media is opened, media failed, media ended, or
        /// there is a break point reached by playback control. Typically, parent of this control
        /// should handle and process this event.
        /// </summary>
        public event EventHandler<PlaybackEventArgs> EventHappened;

        /// <summary>
        /// Read-only pass-throughs; values and units are whatever the inner player reports.
        /// </summary>
        public long Position
        {
            get { return _player.Position; }
        }

        public PlaybackState State
        {
            get { return _player.State; }
        }

        public double SpeedRatio
        {
            get { return _player.SpeedRatio; }
            set { _player.SpeedRatio = value; }
        }

        public double Volume
        {
            get { return _player.Volume; }
            set { _player.Volume = value; }
        }

        public bool IsLoop
        {
            get { return _player.IsLoop; }
            set { _player.IsLoop = value; }
        }

        public bool IsAutoPlay
        {
            get { return _player.IsAutoPlay; }
            set { _player.IsAutoPlay = value; }
        }

        public bool IsLoaded
        {
            get { return _player.IsLoaded; }
        }

        public Size Resolution
        {
            get { return _player.Resolution; }
        }

        public long Duration
        {
            get { return _player.Duration; }
        }

        /// <summary>
        /// Loading is done by the inner player; this control adds no checks of its own on the
        /// source.
        /// </summary>
        public void OpenSource(PlayBackSource source)
        {
            _player.OpenSource(source);
        }

        /// <summary>
        /// Play.
        /// </summary>
        public void Play()
        {
            _player.Play();
        }

        /// <summary>
        /// Pause.
        /// </summary>
        public void Pause()
        {
            _player.Pause();
        }

        /// <summary>
        /// Stop.
        /// </summary>
        public void Stop()
        {
            _player.Stop();
        }

	    /// <summary>
	    /// Refresh is forwarded as is, with no state check here.
	    /// </summary>
	    public void StartTracking(long pos, MFEditing.TrackerType trackerType)
	    {
	        _player.StartTracking(pos, trackerType);
	    }

	    public void StopMotionTracking()
	    {
	        _player.StopMotionTracking();
	    }

	    public void Refresh()
	    {
	        _player.Refresh();
	    }

        /// <remarks>This method requires control has already entered IsLoaded state.</remarks>
        public void Seek(long position, bool async)
        {
            _player.Seek(position,async);
        }

        /// <summary>
        /// Close media control.
        /// </summary>
        public void Close()
        {
            _player.Close();
        }
        #endregion

        /// <summary>
        /// Start timer for background render
        /// </summary>
        public void StartBR()
        {
            (_player as IBackgroundRender).StartBR();
        }

        /// <summary>
        /// Stop timer for background render
        /// </summary>
        public void StopBR()
        {
            (_player as IBackgroundRender).StopBR();
        }

        /// <summary>
        /// Enable timer for background render
        /// </summary>
        public void EnableBR(bool isEnable)
        {
            (_player as IBackgroundRender).EnableBR(isEnable);
        }

        /// <summary>
        /// Update start and duration of BR region from player
        /// </summary>
        public void UpdateBRRegion(long start, long duration)
        {
            (_player as IBackgroundRender).UpdateBRRegion(start, duration);
        }
    }
}
