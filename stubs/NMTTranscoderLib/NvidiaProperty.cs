// Stand-in for the NMT transcoder COM library: the AI upscaling support of an NVIDIA card (flags 0/1).
namespace NMTTranscoderLib
{
    public struct NvidiaProperty
    {
        public int canSupportAISR;
        public int driverNeedUpdate;
        public int engineNeedBuild;
        public int runtimeNeedInstall;
        public string name;
    }
}
