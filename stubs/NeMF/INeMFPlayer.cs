// Stand-in for NeMF.INeMFPlayer of the maker's NeMF engine (COM interop): the media player bound to a
// window. Positions are in 100-ns ticks; GetState gives a PlayerState.
namespace NeMF
{
    public interface INeMFPlayer
    {
        void OpenURL(string url);

        void SetEventObject(object eventObject);

        void SetHDRMetaData(ref HDRMetaData metaData);

        void BindWindow(int window, DecodingMode mode);

        void Resize(uint width, uint height);

        void Play();

        void Pause();

        void Stop();

        void Seek(ulong position);

        ulong GetCurrentPosition();

        PlayerState GetState();

        void SetRate(float rate);

        int IsRateSupported(float rate);

        void SetVolume(float volume);

        void SelectAudioStream(uint index);

        int HWASupportCheck(uint width, uint height, uint frameRateNumerator, uint frameRateDenominator);

        void Shutdown();
    }
}
