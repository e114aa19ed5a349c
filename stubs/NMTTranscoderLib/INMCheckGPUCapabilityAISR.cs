// Stand-in for the NMT transcoder COM library: which graphics cards can run AI upscaling.
namespace NMTTranscoderLib
{
    public interface INMCheckGPUCapabilityAISR
    {
        /// <summary>Looks for DirectML devices; Count and get_NameByIndex give them.</summary>
        void CheckCapability();
        int Count { get; }
        string get_NameByIndex(int index);
        NvidiaProperty CheckCapabilityNvidia();
    }
}
