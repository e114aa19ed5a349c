// Stand-in for MFEditing.MaskInfo of the maker's editing engine (COM interop): which tracked object's mask, on which frame, is asked for.
namespace MFEditing
{
    public struct MaskInfo
    {
        public uint frame_idx;
        public uint obj_id;
        public uint background_color;
    }
}
