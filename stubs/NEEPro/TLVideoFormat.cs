// Stand-in for NEEPro.TLVideoFormat of the maker's NEEPro editing engine (COM interop): the video format of an engine timeline.
namespace NEEPro
{
    public struct TLVideoFormat
    {
        public uint width;
        public uint height;
        public uint frameRateNumerator;
        public uint frameRateDenominator;
        public uint displayAspectNumerator;
        public uint displayAspectDenominator;
        public uint frameDuration;
    }
}
