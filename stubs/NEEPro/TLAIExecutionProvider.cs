// Stand-in for NEEPro.TLAIExecutionProvider of the maker's NEEPro editing engine (COM interop): where the VOS segmentation model runs (CPU or DirectML GPU).
namespace NEEPro
{
    public enum TLAIExecutionProvider
    {
        TL_PROVIDER_CPU,
        TL_PROVIDER_DML,
    }
}
