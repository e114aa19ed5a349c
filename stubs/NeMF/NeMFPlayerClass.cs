// Stand-in for NeMF.NeMFPlayerClass, the maker's Media Foundation player (a COM class), which can't be
// had. As the source stand-in (NeMFSourceClass), there are no decoders here: opening a file fails with an
// engine error to the event object (a missing file as unknown, any other as an unsupported video codec),
// so nothing plays. No graphics hardware decodes (HWASupportCheck 0); the normal rate is supported.
using System.IO;

namespace NeMF
{
    public class NeMFPlayerClass : INeMFPlayer
    {
        private const int E_FAIL = unchecked((int)0x80004005);

        private PlayerState state = PlayerState.PS_NA;
        private object eventObject;
        private string url;
        private ulong position;

        public void OpenURL(string url)
        {
            this.url = url;
            this.position = 0;
            this.state = PlayerState.PS_Opening;
        }

        public void SetEventObject(object eventObject)
        {
            this.eventObject = eventObject;
        }

        public void SetHDRMetaData(ref HDRMetaData metaData)
        {
        }

        // Binding the window completes the open: with no decoder the file can't be rendered, so the
        // open fails (the player is left with nothing open) and the engine error is reported.
        public void BindWindow(int window, DecodingMode mode)
        {
            if (this.state != PlayerState.PS_Opening)
                return;

            this.state = PlayerState.PS_NA;
            this.ReportNoDecoder();
        }

        public void Resize(uint width, uint height)
        {
        }

        // Nothing opened can be rendered: the request ends in the same engine error.
        public void Play()
        {
            if (this.state != PlayerState.PS_NA)
                this.ReportNoDecoder();
        }

        public void Pause()
        {
            if (this.state == PlayerState.PS_Playing)
                this.state = PlayerState.PS_Paused;
        }

        public void Stop()
        {
            if (this.state != PlayerState.PS_NA)
                this.state = PlayerState.PS_Stopped;
            this.position = 0;
        }

        public void Seek(ulong position)
        {
            this.position = position;
        }

        public ulong GetCurrentPosition()
        {
            return this.position;
        }

        public PlayerState GetState()
        {
            return this.state;
        }

        public void SetRate(float rate)
        {
        }

        public int IsRateSupported(float rate)
        {
            return rate == 1.0f ? 1 : 0;
        }

        public void SetVolume(float volume)
        {
        }

        public void SelectAudioStream(uint index)
        {
        }

        public int HWASupportCheck(uint width, uint height, uint frameRateNumerator, uint frameRateDenominator)
        {
            return 0;
        }

        private void ReportNoDecoder()
        {
            var events = this.eventObject as INeMFEvent;
            if (events != null)
            {
                var code = this.url != null && File.Exists(this.url) && new FileInfo(this.url).Length > 0
                    ? NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unsupported_VideoCodecID
                    : NeMFErrorCode.NeMF_ErrorCode_AE_ErrorCode_Unknown;
                events.OnErrorOccured(E_FAIL, code, "No decoder can render: " + this.url);
            }
        }

        public void Shutdown()
        {
            this.url = null;
            this.eventObject = null;
            this.state = PlayerState.PS_NA;
        }
    }
}
