// Stand-in for CaptureScreenLib.MouseEventRecordInfo of the native screen recorder: one mouse event of a
// recording (its Win32 message, the time in the recording and where the pointer was, in screen pixels).
namespace CaptureScreenLib
{
    public class MouseEventRecordInfo
    {
        public long LastTimeStamp { get; set; }

        public ScreenRect Position { get; set; }

        public ulong eventType { get; set; }
    }
}
