// Stand-in for NeMF.NeMFSourceClass, the maker's Media Foundation source (a COM class), which can't be
// had. There are no decoders here: an existing file opens, but none of its streams can be decoded, so
// it reports no video or audio stream and a length of 0; a missing file can't be opened.
using System;
using System.IO;

namespace NeMF
{
    public class NeMFSourceClass : INeMFSource
    {
        private string url;

        public void OpenURL(string url)
        {
            if (!File.Exists(url))
                throw new FileNotFoundException("The media file can't be opened.", url);
            this.url = url;
        }

        public object GetFileInfo(NeMFMediaInfoKey key)
        {
            CheckOpened();
            return 0;
        }

        public object GetVideoStreamInfo(uint streamIndex, NeMFMediaInfoKey key)
        {
            CheckOpened();
            throw new ArgumentOutOfRangeException("streamIndex");
        }

        public object GetAudioStreamInfo(uint streamIndex, NeMFMediaInfoKey key)
        {
            CheckOpened();
            throw new ArgumentOutOfRangeException("streamIndex");
        }

        // An empty file holds no stream; any other has streams that no decoder here reads.
        public NeMFErrorCode VideoDecodeCheck(string url)
        {
            if (!File.Exists(url))
                return NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unknown;
            return new FileInfo(url).Length == 0
                ? NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_VideoStreamCount_Empty
                : NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unsupported_VideoCodecID;
        }

        // 1 when the opened file holds data that no audio decoder here can read.
        public int HasAudioStreamNotSupported()
        {
            CheckOpened();
            return new FileInfo(url).Length > 0 ? 1 : 0;
        }

        // No decoder reads a frame here: the request ends at once with an error to the callback's
        // engine events (a missing file as unknown, any other as an unsupported video codec).
        public void GetThumbnailAsync(string url, object callback, uint maxSize, uint timeMs)
        {
            var events = callback as INeMFEvent;
            if (events != null)
                events.OnErrorOccured(unchecked((int)0x80004005), VideoDecodeCheck(url), "No frame can be decoded: " + url);
        }

        public void StopGetThumbnail()
        {
        }

        // Closes the opened file: information can't be read again until another is opened.
        public void Shutdown()
        {
            url = null;
        }

        private void CheckOpened()
        {
            if (url == null)
                throw new InvalidOperationException("No media file is open.");
        }
    }
}
