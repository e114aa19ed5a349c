// Stand-in for MFEditing.VosTrackerError of the maker's editing engine (COM interop): the error a segment tracker reports to its IVosTrackerEvent.
namespace MFEditing
{
    public enum VosTrackerError
    {
        OK,
        OutOfMemory,
    }
}
