/*
 * Serializable record of one mouse event, holding two timestamps, a position, a numeric event type
 * and a deleted flag.
 */
using System;
using System.Windows;

namespace DorleRex.Helper
{
    [Serializable]
    public class MouseEventInfo
    {
        public long OriginalTimeStamp { get; set; }

        public long TimeStamp { get; set; }

        public Point Position { get; set; }

        public ulong EventType { get; set; }

        public bool IsDeleted { get; set; }
    }
}
