// Stand-in for MFEditing.VOSTrackerAreaActionType of the maker's editing engine (COM interop): whether a point given to the segment tracker adds its area to the object or removes it.
namespace MFEditing
{
    public enum VOSTrackerAreaActionType
    {
        Add,
        Remove,
    }
}
