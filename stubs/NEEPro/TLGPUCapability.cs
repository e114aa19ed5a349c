// Stand-in for NEEPro.TLGPUCapability of the maker's NEEPro editing engine (COM interop): what one graphics adapter offers the VOS engine.
namespace NEEPro
{
    public struct TLGPUCapability
    {
        public ulong luid;
        public string gpuName;
        public ulong budgetMemory;
        public int supportDML;
    }
}
