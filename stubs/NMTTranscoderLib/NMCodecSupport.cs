// Stand-in for the NMT transcoder COM library: the hardware vendors of a codec-support query.
namespace NMTTranscoderLib
{
    public enum NMCodecSupport
    {
        eIntelHWA = 1,
        eNvidiaHWA = 2,
        eAtiHWA = 3
    }
}
