// Stand-in for NEE._MemCtlMode of the maker's editing engine (COM interop): which memory limit of the file source is set.
namespace NEE
{
    public enum _MemCtlMode
    {
        NeMemoryCtrl_FileRemainSizeLimit,
    }
}
