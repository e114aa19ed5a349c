// Stand-in for NEE.INeVideoFileSrcMemoryCtrl of the maker's editing engine (COM interop): the file source's memory limits.
namespace NEE
{
    public interface INeVideoFileSrcMemoryCtrl
    {
        void PutMemoryCtrlParam(_MemCtlMode mode, int value);
    }
}
