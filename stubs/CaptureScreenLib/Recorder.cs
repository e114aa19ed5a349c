// Stand-in for CaptureScreenLib.Recorder, the native screen recorder. No frame is captured: Record
// creates the output file (an empty path only previews), the recorder moves through Recording,
// Paused and Finishing as it is driven, and Stop completes with the file and the recorded time
// (pauses excluded). A failure to create the file is reported through OnRecordingFailed.
using System;
using System.Diagnostics;
using System.IO;

namespace CaptureScreenLib
{
    public class Recorder : IDisposable
    {
        private RecorderOptions options;
        private readonly Stopwatch recorded = new Stopwatch();
        private string outputPath;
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
            outputPath = exportEnabled != 0 ? path : null;
            if (!string.IsNullOrEmpty(outputPath))
            {
                try
                {
                    File.WriteAllBytes(outputPath, new byte[0]);
                }
                catch (Exception ex)
                {
                    OnRecordingFailed?.Invoke(this, new RecordingFailedEventArgs(ex.Message, outputPath));
                    return;
                }
            }
            recorded.Restart();
            SetStatus(RecorderStatus.Recording);
        }

        public void Pause()
        {
            if (Status != RecorderStatus.Recording)
                return;
            recorded.Stop();
            SetStatus(RecorderStatus.Paused);
        }

        public void Resume()
        {
            if (Status != RecorderStatus.Paused)
                return;
            recorded.Start();
            SetStatus(RecorderStatus.Recording);
        }

        public void Stop()
        {
            if (Status == RecorderStatus.Idle)
                return;
            recorded.Stop();
            SetStatus(RecorderStatus.Finishing);
            SetStatus(RecorderStatus.Idle);
            if (!string.IsNullOrEmpty(outputPath))
            {
                OnRecordingComplete?.Invoke(this, new RecordingCompleteEventArgs(outputPath, recorded.Elapsed));
            }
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

        public void TakeSnapShot(string fileName)
        {
            OnSnapshotSaved?.Invoke(this, new SnapshotSavedEventArgs(fileName));
        }

        public static void SetExcludeFromCapture(IntPtr hwnd, bool isExcluded)
        {
        }

        public void Dispose()
        {
            recorded.Stop();
            Status = RecorderStatus.Idle;
        }

        private void SetStatus(RecorderStatus status)
        {
            Status = status;
            OnStatusChanged?.Invoke(this, new RecordingStatusEventArgs(status));
        }
    }
}
