// Stand-in for the NMT transcoder COM library: the names of the hardware-acceleration types.
namespace NMTTranscoderLib
{
    public static class EncoderOptions
    {
        public const string NMT_HARDWAREACCELERATION_NVIDIACUDA_TYPE2 = "NVIDIA_CUDA";
        public const string NMT_HARDWAREACCELERATION_ATISTREAM_TYPE2 = "ATI_STREAM";
        public const string NMT_HARDWAREACCELERATION_INTELMSDK_TYPE2 = "INTEL_MSDK";
    }
}
