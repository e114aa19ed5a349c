// Stand-in for the event arguments that CaptureScreenLib's recorders raise.
using System;

namespace CaptureScreenLib
{
    public enum RecorderStatus
    {
        Idle,
        Recording,
        Paused,
        Finishing,
    }

    public class RecordingStatusEventArgs : EventArgs
    {
        public RecordingStatusEventArgs(RecorderStatus status) { Status = status; }
        public RecorderStatus Status { get; private set; }
    }

    public class RecordingFailedEventArgs : EventArgs
    {
        public RecordingFailedEventArgs(string error, string filePath) { Error = error; FilePath = filePath; }
        public string Error { get; private set; }
        public string FilePath { get; private set; }
    }

    public class RecordingCompleteEventArgs : EventArgs
    {
        public RecordingCompleteEventArgs(string filePath) { FilePath = filePath; }
        public string FilePath { get; private set; }
    }

    public class FrameRecordedEventArgs : EventArgs
    {
    }

    public class SnapshotSavedEventArgs : EventArgs
    {
    }

    /// <summary>Peak level (0..1) of one captured audio frame.</summary>
    public class AudioFrameEventArgs : EventArgs
    {
        public AudioFrameEventArgs(float level) { Level = level; }
        public float Level { get; private set; }
    }
}
