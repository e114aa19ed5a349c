// Stand-in for NEEPro.TLMotionTrackingParams of the maker's editing engine (COM interop): the settings of a motion tracker (flags are -1 for true).
namespace NEEPro
{
    public struct TLMotionTrackingParams
    {
        public uint confidence;
        public uint continue_frames;
        public uint draw_box;
        public short use_scale;
        public short is_static;
    }
}
