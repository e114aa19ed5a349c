using System;
using System.Windows;

namespace SelleVan.Common
{
    /// <summary>
    /// A player that opens a source, plays it and reports what happens through <see cref="EventHappened"/>.
    /// </summary>
    public interface IPlaybackControl
    {
        event EventHandler<PlaybackEventArgs> EventHappened;

        long Position { get; }

        PlaybackState State { get; }

        double SpeedRatio { get; set; }

        double Volume { get; set; }

        bool IsLoop { get; set; }

        bool IsAutoPlay { get; set; }

        bool IsLoaded { get; }

        Size Resolution { get; }

        long Duration { get; }

        void OpenSource(PlayBackSource source);

        void Play();

        void Pause();

        void Stop();

        void Refresh();

        /// <summary>
        /// Starts motion tracking from the position (players with a tracker only).
        /// </summary>
        void StartTracking(long pos, MFEditing.TrackerType trackerType);

        void StopMotionTracking();

        void Seek(long position, bool async);

        void Close();
    }
}
