// Stand-in for MFEditing.PlayerMode of the maker's editing engine (COM interop): what the timeline player shows.
namespace MFEditing
{
    public enum PlayerMode
    {
        PM_PREVIEW,
        PM_EDIT,
        Effects,
        Segement,
    }
}
