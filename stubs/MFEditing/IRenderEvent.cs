// Stand-in for MFEditing.IRenderEvent of the maker's editing engine (COM interop): the program's receiver of presented frames.
namespace MFEditing
{
    public interface IRenderEvent
    {
        void OnPresent(ulong pts);
    }
}
