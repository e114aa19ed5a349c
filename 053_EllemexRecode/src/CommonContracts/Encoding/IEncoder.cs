using System;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The encoder settings of one output: general settings, the video settings and one set of
    /// audio settings per audio stream.
    /// </summary>
    public interface IEncoder
    {
        string EncoderType { get; }

        IVideoEncoder Video { get; }

        IAudioEncoder FirstAudio { get; }

        IAudioEncoder Audio(int index);

        int MaxAudioStreamsSupported { get; }

        IEncoderProperty<long> TargetSize { get; }

        string DumpSettings(bool withValues);
    }
}
