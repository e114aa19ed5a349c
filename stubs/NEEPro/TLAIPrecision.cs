// Stand-in for NEEPro.TLAIPrecision of the maker's NEEPro editing engine (COM interop): the number format the VOS segmentation model runs in.
namespace NEEPro
{
    public enum TLAIPrecision
    {
        TL_QUANTIZE_TYPE_FP32,
        TL_QUANTIZE_TYPE_FP16,
    }
}
