// Stand-in for NEE.NeFramePlacement of the maker's editing engine (COM interop): how the resize filter places the frame.
namespace NEE
{
    public enum NeFramePlacement
    {
        NeFramePlacement_Letterbox,
    }
}
