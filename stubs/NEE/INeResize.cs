// Stand-in for NEE.INeResize of the maker's editing engine (COM interop): the engine's resize filter (returns an HRESULT).
namespace NEE
{
    public interface INeResize
    {
        int SetTarget(int width, int height, int aspectX, int aspectY, NeResizeMethod method, NeFramePlacement placement);
    }
}
