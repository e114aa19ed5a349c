// Stand-in for the NMT transcoder COM library: the hardware-acceleration types of the machine.
namespace NMTTranscoderLib
{
    public interface NMGeneralHWAEnumerator
    {
        int Count { get; }
        string get_TypeByIndex(int index);
        bool get_IsSupported(string hwaType);
        bool get_IsSupportUltraHD(string hwaType);
        bool get_IsInterlaced(string hwaType);
        /// <summary>Whether the vendor's hardware encodes the codec (0 = no).</summary>
        int get_CodecSupportHWA(string codec, int vendor);
    }
}
