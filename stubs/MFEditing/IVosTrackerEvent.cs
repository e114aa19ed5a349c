// Stand-in for MFEditing.IVosTrackerEvent of the maker's editing engine (COM interop): the program's receiver of segment-tracker events.
namespace MFEditing
{
    public interface IVosTrackerEvent
    {
        void OnError(VosTrackerError error);
    }
}
