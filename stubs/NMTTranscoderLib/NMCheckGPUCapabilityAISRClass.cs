// Stand-in for the NMT transcoder COM library: coclass of INMCheckGPUCapabilityAISR. There is no
// graphics card for AI upscaling here: no device, no NVIDIA support.
namespace NMTTranscoderLib
{
    public class NMCheckGPUCapabilityAISRClass : INMCheckGPUCapabilityAISR
    {
        public void CheckCapability()
        {
        }

        public int Count { get { return 0; } }

        public string get_NameByIndex(int index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }

        public NvidiaProperty CheckCapabilityNvidia()
        {
            return new NvidiaProperty();
        }
    }
}
