/*
 * Wraps a CaptureScreenLib AudioRecorder built from AudioOptions, passing start, stop, option
 * changes and single-setting dynamic changes straight through to it. The constructor subscribes to
 * three recorder events, but only input-device frames are re-raised, through
 * OnInputAudioFrameRecorded with this wrapper as sender. Dispose unsubscribes, disposes and nulls
 * the recorder. After that the two dynamic setters return quietly, while Start, Stop and SetOption
 * throw NullReferenceException.
 */
using CaptureScreenLib;
using System;
using System.Management;

namespace DorleRex
{
    public class AudioScreenRecorder
    {
        private AudioRecorder audioRecorder;

        public event EventHandler<AudioFrameEventArgs> OnInputAudioFrameRecorded;

        public AudioScreenRecorder(AudioOptions options)
        {
            audioRecorder = AudioRecorder.CreateAudioRecorder(options);
            // Dispose detaches these same three handlers before disposing the recorder, so the
            // recorder keeps no reference back to this wrapper.
            audioRecorder.OnAudioFrameRecorded += AudioRecorder_OnAudioFrameRecorded;
            audioRecorder.OnInputAudioFrameRecorded += AudioRecorder_OnInputAudioFrameRecorded;
            audioRecorder.OnOutputAudioFrameRecorded += AudioRecorder_OnOutputAudioFrameRecorded;
        }

        public void SetOption(AudioOptions options)
        {
            audioRecorder.SetOptions(options);
        }

        public void Start()
        {
            audioRecorder.Record();
        }

        public void Stop()
        {
            audioRecorder.Stop();
        }

        public void Dispose()
        {
            audioRecorder.OnAudioFrameRecorded -= AudioRecorder_OnAudioFrameRecorded;
            audioRecorder.OnInputAudioFrameRecorded -= AudioRecorder_OnInputAudioFrameRecorded;
            audioRecorder.OnOutputAudioFrameRecorded -= AudioRecorder_OnOutputAudioFrameRecorded;
            audioRecorder.Dispose();
            audioRecorder = null;
        }

        public void SetInputDeviceEnabled(bool isEnabled)
        {
            if (audioRecorder != null)
            {
                // Each call sends a new DynamicAudioOptions with only IsInputDeviceEnabled
                // assigned, and SetInputVolume does the same with InputVolume alone.
                DynamicAudioOptions dynamicAudioOptions = new DynamicAudioOptions();
                if (dynamicAudioOptions != null)
                {
                    dynamicAudioOptions.IsInputDeviceEnabled = isEnabled;
                }
                audioRecorder.SetDynamicAudioOptions(dynamicAudioOptions);
            }
        }

        public void SetInputVolume(float volume)
        {
            if (audioRecorder != null)
            {
                DynamicAudioOptions dynamicAudioOptions = new DynamicAudioOptions();
                if (dynamicAudioOptions != null)
                {
                    dynamicAudioOptions.InputVolume = volume;
                }
                audioRecorder.SetDynamicAudioOptions(dynamicAudioOptions);
            }
        }

        private void AudioRecorder_OnOutputAudioFrameRecorded(object sender, AudioFrameEventArgs e)
        {
        }

        private void AudioRecorder_OnInputAudioFrameRecorded(object sender, AudioFrameEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (OnInputAudioFrameRecorded != null)
            {
                OnInputAudioFrameRecorded(this, e);
            }
        }


        private void AudioRecorder_OnAudioFrameRecorded(object sender, AudioFrameEventArgs e)
        {
        }
    }
}
