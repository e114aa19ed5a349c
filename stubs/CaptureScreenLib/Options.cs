// Stand-in for CaptureScreenLib's recorder, audio and live ("dynamic") options.
namespace CaptureScreenLib
{
    public class AudioOptions
    {
        public bool IsAudioEnabled { get; set; }
        public bool IsInputDeviceEnabled { get; set; }
        public bool IsOutputDeviceEnabled { get; set; }
        public string AudioInputDevice { get; set; }
        public string AudioOutputDevice { get; set; }
        public float InputVolume { get; set; } = 1f;
        public float OutputVolume { get; set; } = 1f;
    }

    public class RecorderOptions
    {
        public AudioOptions AudioOptions { get; set; } = new AudioOptions();
        public object SourceOptions { get; set; }
        public int Framerate { get; set; } = 30;
        public int Bitrate { get; set; }
    }

    public class DynamicAudioOptions
    {
        public bool? IsInputDeviceEnabled { get; set; }
        public bool? IsOutputDeviceEnabled { get; set; }
        public float? InputVolume { get; set; }
        public float? OutputVolume { get; set; }
    }

    public class DynamicKeyboardOptions
    {
        public bool? IsKeyboardTappingDetected { get; set; }
    }
}
