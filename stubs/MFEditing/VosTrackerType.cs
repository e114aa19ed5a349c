// Stand-in for MFEditing.VosTrackerType of the maker's editing engine (COM interop): the direction a segment tracker runs in.
namespace MFEditing
{
    public enum VosTrackerType
    {
        Forward,
        Backward,
        Bidirectional,
    }
}
