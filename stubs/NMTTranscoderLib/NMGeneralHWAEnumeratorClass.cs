// Stand-in for the NMT transcoder COM library: coclass of NMGeneralHWAEnumerator. There is no
// encoding hardware here: it reports no acceleration type and no codec support.
namespace NMTTranscoderLib
{
    public class NMGeneralHWAEnumeratorClass : NMGeneralHWAEnumerator
    {
        public int Count { get { return 0; } }

        public string get_TypeByIndex(int index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }

        public bool get_IsSupported(string hwaType) { return false; }

        public bool get_IsSupportUltraHD(string hwaType) { return false; }

        public bool get_IsInterlaced(string hwaType) { return false; }

        public int get_CodecSupportHWA(string codec, int vendor) { return 0; }
    }
}
