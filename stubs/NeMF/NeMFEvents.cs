// Stand-in for the NeMF engine's callback interfaces (COM interop): the thumbnail-finished event of a
// media source and the playback/error events of the engine.
namespace NeMF
{
    public enum PlayerState
    {
        PS_NA,
        PS_Opening,
        PS_Ready,
        PS_Playing,
        PS_Paused,
        PS_Stopped,
        PS_Finished
    }

    public interface INeMFSourceGetThumbnailEvent
    {
        void OnGetThumbnailFinished(int hr, uint width, uint height, ref object pThumb);
    }

    public interface NeMFSourceGetThumbnailEvent : INeMFSourceGetThumbnailEvent
    {
    }

    public interface INeMFEvent
    {
        void OnPlaybackStateChanged(PlayerState newState);

        void OnErrorOccured(int hr, NeMFErrorCode errorCode, string msg);
    }

    public interface NeMFEvent : INeMFEvent
    {
    }
}
