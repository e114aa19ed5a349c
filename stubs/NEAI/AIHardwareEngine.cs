// Stand-in for the NEAI AI upscaling engine: the engine that runs the upscaling model.
namespace NEAI
{
    public enum AIHardwareEngine
    {
        nvdsr_null = 0,
        nvdsr_CUDA = 1,
        nvdsr_DMLiM = 2
    }
}
