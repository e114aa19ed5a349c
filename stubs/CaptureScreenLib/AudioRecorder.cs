// Stand-in for CaptureScreenLib.AudioRecorder, the audio-only capture used for the level meters.
// There is no audio device here: nothing is recorded, options are kept, and no frame (level) is
// raised.
using System;

namespace CaptureScreenLib
{
    public class AudioRecorder : IDisposable
    {
        private AudioOptions options;

        public event EventHandler<AudioFrameEventArgs> OnAudioFrameRecorded;
        public event EventHandler<AudioFrameEventArgs> OnInputAudioFrameRecorded;
        public event EventHandler<AudioFrameEventArgs> OnOutputAudioFrameRecorded;

        private AudioRecorder(AudioOptions options)
        {
            this.options = options ?? new AudioOptions();
        }

        public static AudioRecorder CreateAudioRecorder(AudioOptions options)
        {
            return new AudioRecorder(options);
        }

        public void SetOptions(AudioOptions options) { this.options = options ?? new AudioOptions(); }

        public void SetDynamicAudioOptions(DynamicAudioOptions dynamicOptions)
        {
            ApplyTo(options, dynamicOptions);
        }

        internal static void ApplyTo(AudioOptions target, DynamicAudioOptions dynamicOptions)
        {
            if (dynamicOptions.IsInputDeviceEnabled.HasValue) target.IsInputDeviceEnabled = dynamicOptions.IsInputDeviceEnabled.Value;
            if (dynamicOptions.IsOutputDeviceEnabled.HasValue) target.IsOutputDeviceEnabled = dynamicOptions.IsOutputDeviceEnabled.Value;
            if (dynamicOptions.InputVolume.HasValue) target.InputVolume = dynamicOptions.InputVolume.Value;
            if (dynamicOptions.OutputVolume.HasValue) target.OutputVolume = dynamicOptions.OutputVolume.Value;
        }

        public void Record() { }

        public void Stop() { }

        public void Dispose() { }
    }
}
