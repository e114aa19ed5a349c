// Stand-in for NEEPro.TLFaceTrackingParams of the maker's editing engine (COM interop): the settings of the face detector.
namespace NEEPro
{
    public struct TLFaceTrackingParams
    {
        public uint min_box_size;
    }
}
