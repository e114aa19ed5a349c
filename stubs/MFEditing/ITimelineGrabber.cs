// Stand-in for MFEditing.ITimelineGrabber of the maker's editing engine (COM interop): the frame grabber that reads pictures from a media file.
namespace MFEditing
{
    public interface ITimelineGrabber
    {
    }
}
