// Stand-in for MFEditing.TimelineGrabberClass, the maker's frame grabber (COM). Nothing is decoded here: a source opens only when its
// file exists (else E_FAIL, as a COMException), and no frame can be read from it, so a grab returns no picture (a null buffer).
using System;
using System.IO;
using System.Runtime.InteropServices;
using NEEPro;

namespace MFEditing
{
    public class TimelineGrabberClass : ITimelineGrabber
    {
        private const int E_FAIL = unchecked((int)0x80004005);

        public string Source { get; private set; }

        public void OpenSource(string fileName, bool audioOnly, uint width, uint height)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new COMException("The source can't be opened.", E_FAIL);
            }
            Source = fileName;
        }

        public void CloseSource()
        {
            Source = null;
        }

        public IntPtr GetThumbnail(long position, TLRect2 rectangle)
        {
            if (Source == null)
            {
                throw new COMException("No source is open.", E_FAIL);
            }
            return IntPtr.Zero;
        }

        public IntPtr GetVideoThumbnail(string fileName, TLRect2 rectangle)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                throw new COMException("The source can't be opened.", E_FAIL);
            }
            return IntPtr.Zero;
        }
    }
}
