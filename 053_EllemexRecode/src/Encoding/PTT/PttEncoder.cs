using System;
using System.Text;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// Encoder settings of one title over a transcoder profile: the general properties sit on the
    /// profile's property container, the video and audio ones on its stream containers.
    /// </summary>
    public class PttEncoder : IEncoder
    {
        public PttEncoder(INMTranscoderProfileGeneric profile, RecodeBaseProfile baseProfile, int audioStreamCount)
        {
            Profile = profile;
            BaseProfile = baseProfile;
            AudioStreamCount = audioStreamCount;
        }

        public INMTranscoderProfileGeneric Profile { get; private set; }

        public RecodeBaseProfile BaseProfile { get; private set; }

        public int AudioStreamCount { get; private set; }

        public IEncoderProperty<long> TargetSize { get; protected set; }

        public string EncoderType
        {
            get { return Profile.ProfileType; }
        }

        public IVideoEncoder Video
        {
            get { return this is PttDvdEncoder ? new PttDvdVideoEncoder(this) : new PttVideoEncoder(this); }
        }

        public IAudioEncoder FirstAudio
        {
            get { return Audio(0); }
        }

        /// <summary>
        /// The settings of the audio stream at index; null past the streams the encoder was made for.
        /// </summary>
        public IAudioEncoder Audio(int index)
        {
            return index >= 0 && index < Math.Max(1, AudioStreamCount) ? new PttAudioEncoder(this, index) : null;
        }

        public int MaxAudioStreamsSupported
        {
            get { return new PttIntProperty(Profile.PropertyContainer, "NMT.GeneralProperty.MaxAudioStreams").Value; }
        }

        public string DumpSettings(bool withValues)
        {
            var text = new StringBuilder();
            text.AppendLine("Type: " + EncoderType);
            var video = Video;
            text.AppendLine(String.Format("Video: {0} {1}x{2} {3} fps {4} bit/s", video.Encoding.Value, video.Width.Value, video.Height.Value, video.Framerate.Value, video.Bitrate.Value));
            for (int i = 0; Audio(i) != null; i++)
            {
                var audio = Audio(i);
                text.AppendLine(String.Format("Audio {0}: {1} {2} {3} Hz {4} bit/s", i, audio.Encoding.Value, audio.Channels.Value, audio.SampleRate.Value, audio.Bitrate.Value));
            }
            return text.ToString();
        }
    }
}
