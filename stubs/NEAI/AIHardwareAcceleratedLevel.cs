// Stand-in for the NEAI AI upscaling engine: whether the upscaling runs on the graphics card.
namespace NEAI
{
    public enum AIHardwareAcceleratedLevel
    {
        nvdsr_off = 0,
        nvdsr_on = 1
    }
}
