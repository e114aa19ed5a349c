/*
 * Describes the settings of one audio stream of an encoder. Each setting is an encoder property
 * typed by its value: integer rates and sizes, channel layout, encoding, bitrate mode,
 * passthrough, and quality, compression and amplification as doubles.
 */
using System;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The settings of one audio stream of an encoder.
    /// </summary>
    public interface IAudioEncoder
    {
        IEncoderProperty<int> Bitrate { get; }
        IEncoderProperty<int> SampleRate { get; }
        IEncoderProperty<int> BitsPerSample { get; }
        IEncoderProperty<AudioChannel> Channels { get; }
        IEncoderProperty<AudioEncoding> Encoding { get; }
        IEncoderProperty<double> Quality { get; }
        IEncoderProperty<double> Compression { get; }
        IEncoderProperty<BitrateMode> BitrateMode { get; }
        IEncoderProperty<bool> Passthrough { get; }
        IEncoderProperty<double> AmpFactor { get; }
    }
}
