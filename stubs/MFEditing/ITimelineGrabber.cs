// Stand-in for MFEditing.ITimelineGrabber of the maker's editing engine (COM interop): the frame grabber that reads pictures from a media file.
using System;
using NEEPro;

namespace MFEditing
{
    public interface ITimelineGrabber
    {
        void OpenSource(string fileName, bool audioOnly, uint width, uint height);

        void CloseSource();

        IntPtr GetThumbnail(long position, TLRect2 rectangle);

        IntPtr GetVideoThumbnail(string fileName, TLRect2 rectangle);
    }
}
