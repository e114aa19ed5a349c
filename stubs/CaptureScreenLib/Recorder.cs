// Stand-in for CaptureScreenLib.Recorder, the native screen recorder. There is no capture engine
// here: no frame is captured and no file or snapshot is written. A recording to a file fails at once
// (OnRecordingFailed); a preview (export off or an empty path) moves through Recording, Paused and
// Finishing as it is driven, and completes nothing.
using System;

namespace CaptureScreenLib
{
    public class Recorder : IDisposable
    {
        private RecorderOptions options;
        private int exportEnabled = 1;

        public event EventHandler<RecordingCompleteEventArgs> OnRecordingComplete;
        public event EventHandler<RecordingFailedEventArgs> OnRecordingFailed;
        public event EventHandler<RecordingStatusEventArgs> OnStatusChanged;
        public event EventHandler<SnapshotSavedEventArgs> OnSnapshotSaved;
        public event EventHandler<FrameRecordedEventArgs> OnFrameRecorded;
        public event EventHandler<AudioFrameEventArgs> OnInputAudioFrameRecorded;

        private Recorder(RecorderOptions options)
        {
            this.options = options;
        }

        public static Recorder CreateRecorder(RecorderOptions options, bool isMouseRecord)
        {
            return new Recorder(options);
        }

        public RecorderStatus Status { get; private set; }

        public DynamicOptionsBuilder GetDynamicOptionsBuilder()
        {
            return new DynamicOptionsBuilder(this);
        }

        public void SetOptions(RecorderOptions options)
        {
            this.options = options;
        }

        internal RecorderOptions Options => options;

        public void EnableExport(int enable)
        {
            exportEnabled = enable;
        }

        public void Record(string path)
        {
            if (exportEnabled != 0 && !string.IsNullOrEmpty(path))
            {
                OnRecordingFailed?.Invoke(this, new RecordingFailedEventArgs("There is no screen capture engine here: nothing can be recorded.", path));
                return;
            }
            SetStatus(RecorderStatus.Recording);
        }

        public void Pause()
        {
            if (Status != RecorderStatus.Recording)
                return;
            SetStatus(RecorderStatus.Paused);
        }

        public void Resume()
        {
            if (Status != RecorderStatus.Paused)
                return;
            SetStatus(RecorderStatus.Recording);
        }

        public void Stop()
        {
            if (Status == RecorderStatus.Idle)
                return;
            SetStatus(RecorderStatus.Finishing);
            SetStatus(RecorderStatus.Idle);
        }

        /// <summary>The recording's project data: none is kept, as no frame was captured.</summary>
        public byte[] GetRecordProjectInfo()
        {
            return new byte[0];
        }

        /// <summary>The mouse events recorded: none, as no input was captured.</summary>
        public byte[] GetMouseRecordInfo()
        {
            return new byte[0];
        }

        public void ResizePreviewWindow(int width, int height)
        {
        }

        public void ResizeOverlayWindow(string overlayID, int width, int height)
        {
        }

        /// <summary>No frame is captured, so no snapshot is saved.</summary>
        public void TakeSnapShot(string fileName)
        {
        }

        public static void SetExcludeFromCapture(IntPtr hwnd, bool isExcluded)
        {
        }

        public void Dispose()
        {
            Status = RecorderStatus.Idle;
        }

        private void SetStatus(RecorderStatus status)
        {
            Status = status;
            OnStatusChanged?.Invoke(this, new RecordingStatusEventArgs(status));
        }
    }
}
