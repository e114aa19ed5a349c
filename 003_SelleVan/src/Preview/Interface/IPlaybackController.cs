using SelleVan.Utilities;
using SelleVan.Editing;

namespace SelleVan.Preview.Interface
{
    public interface IPlaybackController
    {
        void OpenFile(string file);

        /// <summary>
        /// isNeedRebuild defaults to false; pass true to request a rebuild.
        /// </summary>
        void UpdateCurrentTimeline(bool playbackStateChanged, bool isNeedRebuild = false);

        void Play();
        void Pause();
        void Stop();
        void Refresh();
        /// <summary>
        /// When slider is in playback, if seek async, it needs to stop trigger
        /// </summary>
        void Seek(long position, bool async);

        void Close();

        /// <summary>
        /// Takes a flag, so the same call also disables.
        /// </summary>
        void Enable(bool enabled);

        long Position { get; }
        SelleVan.Common.PlaybackState State { get; }
    }
}
