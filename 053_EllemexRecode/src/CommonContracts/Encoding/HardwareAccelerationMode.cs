
namespace Ellemex.Recode.CommonContracts.Encoding
{
    public enum HardwareAccelerationMode
    {
        SubStreamDT,
        Disable,
        DXVA,
        eHardwareAccelerationModeNVidiaCuda,
        eHardwareAccelerationModeAtiStream,
        eHardwareAccelerationModeIntelMSDK,
        Off,
        Auto,
        On,
        QuickSync,
        None,
        NVIDIA,
        Intel,
        AMD
    }
}
