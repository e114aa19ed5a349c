// Stand-in for NeMF.INeMFSource of the maker's NeMF engine: a media file opened for its information.
namespace NeMF
{
    public interface INeMFSource
    {
        void OpenURL(string url);

        object GetFileInfo(NeMFMediaInfoKey key);

        object GetVideoStreamInfo(uint streamIndex, NeMFMediaInfoKey key);

        object GetAudioStreamInfo(uint streamIndex, NeMFMediaInfoKey key);

        NeMFErrorCode VideoDecodeCheck(string url);

        int HasAudioStreamNotSupported();

        void GetThumbnailAsync(string url, object callback, uint maxSize, uint timeMs);

        void StopGetThumbnail();

        void Shutdown();
    }
}
