// Stand-in for NEE.INeDeinterlace of the maker's editing engine (COM interop): the engine's deinterlace filter (returns HRESULTs).
namespace NEE
{
    public interface INeDeinterlace
    {
        int SetEnabled(bool enabled);

        int SetMethod(NeDeinterlaceMethod method);
    }
}
