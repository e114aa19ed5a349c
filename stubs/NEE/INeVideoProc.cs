// Stand-in for NEE.INeVideoProc of the maker's editing engine (COM interop): the engine's colour-convert filter (returns an HRESULT).
namespace NEE
{
    public interface INeVideoProc
    {
        int SetConfig(ref INeVideoProc_Config config);
    }
}
