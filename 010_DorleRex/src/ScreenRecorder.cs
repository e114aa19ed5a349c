/*
 * Wraps a CaptureScreenLib Recorder for screen capture, handling recording to a path, preview,
 * pause and resume, snapshots, project and mouse data, and live changes to audio, keyboard and
 * overlay settings. The constructor creates the recorder, takes its dynamic options builder once
 * and subscribes six events. Of these, failure, completion and input-audio frames are re-raised
 * with this wrapper as sender. Each dynamic setter stages one change on the builder and calls
 * Apply immediately. Dispose unsubscribes, drops the builder and disposes the recorder. After
 * that, builder-based setters return quietly, while calls that use the recorder directly throw
 * NullReferenceException.
 */
using CaptureScreenLib;
using System;
using System.Windows;

namespace DorleRex
{
    public class ScreenRecorder
    {
        private Recorder recorder;
        private DynamicOptionsBuilder dynamicOptionsBuilder;
        public event EventHandler<RecordingFailedEventArgs> OnRecordingFailed;
        public event EventHandler<AudioFrameEventArgs> OnAudioFrameRecorded;
        public event EventHandler<RecordingCompleteEventArgs> OnRecordingCompleted;

        public ScreenRecorder(RecorderOptions options)
        {
            recorder = Recorder.CreateRecorder(options, true);
            // The builder is fetched once and reused by every dynamic setter, and their null check
            // on it is what turns them into no-ops after Dispose.
            dynamicOptionsBuilder = recorder.GetDynamicOptionsBuilder();
            recorder.OnRecordingComplete += Recorder_OnRecordingComplete;
            recorder.OnRecordingFailed += Recorder_OnRecordingFailed;
            recorder.OnStatusChanged += Recorder_OnStatusChanged;
            recorder.OnSnapshotSaved += Recorder_OnSnapshotSaved;
            recorder.OnFrameRecorded += Recorder_OnFrameRecorded;
            // The recorder's input-audio event feeds this class's OnAudioFrameRecorded, so
            // subscribers get only input-device frames through it.
            recorder.OnInputAudioFrameRecorded += Recorder_OnAudioFrameRecorded;
        }

        public void SetOption(RecorderOptions options)
        {
            recorder.SetOptions(options);
        }

        public void Start(String path)
        {
            // The output path goes straight to the recorder; StartPreview uses the same Record
            // call.
            recorder.Record(path);
        }

        public void Stop()
        {
            recorder.Stop();
        }

        public void Pause()
        {
            recorder.Pause();
        }

        public void Resume()
        {
            recorder.Resume();
        }

        public byte[] GetRecordProjectInfo()
        {
            return recorder.GetRecordProjectInfo();
        }

        public byte[] GetMouseRecordInfo()
        {
            return recorder.GetMouseRecordInfo();
        }

        public void ResizePreviewWindow(int nWidth, int nHeight)
        {
            recorder.ResizePreviewWindow(nWidth, nHeight);
        }

        public void StartPreview()
        {
            // This differs from Start only in the EnableExport(0) call made before Record and in
            // passing no output path.
            recorder.EnableExport(0);
            string fileName = "";
            recorder.Record(fileName);
        }

        public void TakeSnapShot(string fileName)
        {
            recorder.TakeSnapShot(fileName);
        }

        public RecorderStatus GetStatus()
        {
            return recorder.Status;
        }

        public void SetExcludeFromCapture(IntPtr hwnd, bool isExcluded)
        {
            // SetExcludeFromCapture is static on Recorder, so it acts on the window handle
            // independently of this instance, even after Dispose.
            Recorder.SetExcludeFromCapture(hwnd, isExcluded);
        }

        public void Dispose()
        {
            recorder.OnRecordingComplete -= Recorder_OnRecordingComplete;
            recorder.OnRecordingFailed -= Recorder_OnRecordingFailed;
            recorder.OnStatusChanged -= Recorder_OnStatusChanged;
            recorder.OnSnapshotSaved -= Recorder_OnSnapshotSaved;
            recorder.OnFrameRecorded -= Recorder_OnFrameRecorded;
            recorder.OnInputAudioFrameRecorded -= Recorder_OnAudioFrameRecorded;
            // Nulling the builder before disposing the recorder makes every builder-based setter a
            // no-op from here on.
            dynamicOptionsBuilder = null;
            recorder.Dispose();
            recorder = null;
        }

        public void SetInputVolume(float volume)
        {
            if (dynamicOptionsBuilder != null)
            {
                // A fresh DynamicAudioOptions carries only InputVolume. Apply is called right
                // after staging, so each audio setter sends its change on its own instead of
                // batching it with others.
                DynamicAudioOptions dynamicAudioOptions = new DynamicAudioOptions();
                if (dynamicAudioOptions != null)
                {
                    dynamicAudioOptions.InputVolume = volume;
                }
                dynamicOptionsBuilder.SetDynamicAudioOptions(dynamicAudioOptions);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetInputDeviceEnabled(bool isEnabled)
        {
            if (dynamicOptionsBuilder != null)
            {
                DynamicAudioOptions dynamicAudioOptions = new DynamicAudioOptions();
                if (dynamicAudioOptions != null)
                {
                    dynamicAudioOptions.IsInputDeviceEnabled = isEnabled;
                }
                dynamicOptionsBuilder.SetDynamicAudioOptions(dynamicAudioOptions);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetOutputVolume(float volume)
        {
            if (dynamicOptionsBuilder != null)
            {
                DynamicAudioOptions dynamicAudioOptions = new DynamicAudioOptions();
                if (dynamicAudioOptions != null)
                {
                    dynamicAudioOptions.OutputVolume = volume;
                }
                dynamicOptionsBuilder.SetDynamicAudioOptions(dynamicAudioOptions);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetShowKeyboard(bool isShowKeyboard)
        {
            if (dynamicOptionsBuilder != null)
            {
                // The parameter is mapped to IsKeyboardTappingDetected.
                DynamicKeyboardOptions dynamicKeyboardOptions = new DynamicKeyboardOptions()
                {
                    IsKeyboardTappingDetected = isShowKeyboard
                };
                dynamicOptionsBuilder.SetDynamicKeyboardOptions(dynamicKeyboardOptions);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetSizeForOverlay(String overlayID, ScreenSize size)
        {
            if (dynamicOptionsBuilder != null)
            {
                // Overlay setters address an overlay by its string ID and apply at once;
                // ResizeOverlayWindow below calls the recorder directly and has no null guard.
                dynamicOptionsBuilder.SetSizeForOverlay(overlayID, size);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetOffsetForOverlay(String overlayID, ScreenSize offset)
        {
            if (dynamicOptionsBuilder != null)
            {
                dynamicOptionsBuilder.SetOffsetForOverlay(overlayID, offset);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetAnchorForOverlay(String overlayID, Anchor anchor)
        {
            if (dynamicOptionsBuilder != null)
            {
                dynamicOptionsBuilder.SetAnchorForOverlay(overlayID, anchor);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetEnableDrawTextureForOverlay(String overlayID, bool bEnable)
        {
            if (dynamicOptionsBuilder != null)
            {
                dynamicOptionsBuilder.SetEnableDrawTextureForOverlay(overlayID, bEnable);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void SetShapeEffectForOverlay(String overlayID, CaptureScreenLib.ShapeEffect OverlayEffect)
        {
            if (dynamicOptionsBuilder != null)
            {
                dynamicOptionsBuilder.SetShapeEffectForOverlay(overlayID, OverlayEffect);
                dynamicOptionsBuilder.Apply();
            }
        }

        public void ResizeOverlayWindow(string nOverlayID, int nWidth, int nHeight)
        {
            recorder.ResizeOverlayWindow(nOverlayID, nWidth, nHeight);
        }

        private void Recorder_OnFrameRecorded(object sender, FrameRecordedEventArgs e)
        {
        }

        private void Recorder_OnSnapshotSaved(object sender, SnapshotSavedEventArgs e)
        {
        }

        private void Recorder_OnStatusChanged(object sender, RecordingStatusEventArgs e)
        {
        }

        private void Recorder_OnRecordingFailed(object sender, RecordingFailedEventArgs e)
        {
            // The error text is logged through TraceMessage, where it serves as the format string,
            // before subscribers are told of the failure.
            MHStackTrace.Instance.TraceMessage(e.Error);
            if (OnRecordingFailed != null)
            {
                OnRecordingFailed(this, e);
            }
        }

        private void Recorder_OnRecordingComplete(object sender, RecordingCompleteEventArgs e)
        {
            // Completion is only forwarded; nothing is logged.
            if (OnRecordingCompleted != null)
            {
                OnRecordingCompleted(this, e);
            }
        }

        private void Recorder_OnAudioFrameRecorded(object sender, AudioFrameEventArgs e)
        {
            if (OnAudioFrameRecorded != null)
            {
                OnAudioFrameRecorded(this, e);
            }
        }
    }
}
