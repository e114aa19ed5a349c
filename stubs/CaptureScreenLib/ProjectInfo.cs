// Stand-in for CaptureScreenLib.ProjectInfo of the native screen recorder: the project data a recording
// leaves (Recorder.GetRecordProjectInfo), read back into its mouse events. The data is a run of 24-byte
// records: time stamp (Int64), x and y (Int32 each), Win32 message (UInt64), little-endian. A short
// tail that doesn't make a whole record is ignored.
using System;
using System.Collections.Generic;

namespace CaptureScreenLib
{
    public class ProjectInfo
    {
        private const int RecordSize = 24;
        private readonly byte[] data;

        public ProjectInfo(byte[] data)
        {
            this.data = data ?? new byte[0];
        }

        public List<MouseEventRecordInfo> GetMouseEventRecordInfo()
        {
            var events = new List<MouseEventRecordInfo>();
            for (int offset = 0; offset + RecordSize <= data.Length; offset += RecordSize)
            {
                int x = BitConverter.ToInt32(data, offset + 8);
                int y = BitConverter.ToInt32(data, offset + 12);
                events.Add(new MouseEventRecordInfo
                {
                    LastTimeStamp = BitConverter.ToInt64(data, offset),
                    Position = new ScreenRect(x, y, x, y),
                    eventType = BitConverter.ToUInt64(data, offset + 16),
                });
            }
            return events;
        }
    }
}
