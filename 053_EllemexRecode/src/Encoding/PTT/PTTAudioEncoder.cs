/*
 * Exposes the settings of one audio stream of a PttEncoder's profile as typed encoder properties.
 * The constructor fetches the property container for the given stream index once. Each property
 * getter then builds a new wrapper over that container and a fixed property name, so no wrapper or
 * cached restriction data survives between calls. Encoding alone falls back to a value derived
 * from the base profile's container and audio format when the container cannot report it.
 */
using System;

using Ellemex.Framework.Toolkit;

using Ellemex.Recode.JobManager;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    internal class PttAudioEncoder : IAudioEncoder
    {
        private INMProfilePropertyContainer _audioPropertyContainer = null;
        /// <summary>
        /// Kept for its base profile, which Encoding reads when the container lacks the encoding
        /// property.
        /// </summary>
        private PttEncoder _encoder;

        public PttAudioEncoder(PttEncoder encoder, int index)
        {
            _encoder = encoder;

            // If the container for this index cannot be fetched, a substitute container that
            // supports no property stands in for it.
            try
            {
                _audioPropertyContainer = encoder.Profile.get_AudioPropertyContainer(index);
            }
            catch (Exception)
            {
                _audioPropertyContainer = new PttFakeProfilePropertyContainer();
            }
        }

        public override string ToString()
        {
            // Gives the text of the Encoding property object, so its result follows the same
            // fallback as that getter.
            return Encoding.ToString();
        }

        #region Implementation (IAudioEncoder)
        public IEncoderProperty<int> Bitrate
        {
            get
            {
                // Each access returns a new wrapper, whose constructor reads the supported and
                // read-only flags at that moment.
                return new PttIntProperty(
                                _audioPropertyContainer,
                                "NMT.AudioProperty.Bitrate");
            }
        }

        public IEncoderProperty<int> SampleRate
        {
            get
            {
                return new PttIntProperty(
                                _audioPropertyContainer,
                                "NMT.AudioProperty.SampleRate");
            }
        }

        public IEncoderProperty<int> BitsPerSample
        {
            get
            {
                return new PttIntProperty(
                                _audioPropertyContainer,
                                 "NMT.AudioProperty.BitsPerSample");
            }
        }

        public IEncoderProperty<AudioChannel> Channels
        {
            get
            {
                return PttEncoderPropertyFactory.CreateAudioChannelsProperty(_audioPropertyContainer);
            }
        }

        public IEncoderProperty<AudioEncoding> Encoding
        {
            get
            {
                IEncoderProperty<AudioEncoding> audioEncoding = PttEncoderPropertyFactory.CreateAudioEncodingProperty(_audioPropertyContainer);
                if (!audioEncoding.IsSupported)
                {
                    // Starts from the base profile's own audio format; the container checks below
                    // override it, and containers they do not name keep it. For example, AVI or
                    // ASF gives AC3. MPEG2 gives MPEG4 when the profile's audio is MPEG4 and MPEG
                    // otherwise, and M2TS gives LPCM.
                    AudioEncoding encoding = _encoder.BaseProfile.Audio.AudioFormatID.ID;
                    ContainerFormats container = _encoder.BaseProfile.ContainerID.ID;

                    if (container == ContainerFormats.AVI || container == ContainerFormats.ASF)
                        encoding = AudioEncoding.AC3;

                    // for mpeg-ts
                    if (container == ContainerFormats.MPEG2)
                        if (_encoder.BaseProfile.Audio.AudioFormatID.ID == AudioEncoding.MPEG4)
                            encoding = AudioEncoding.MPEG4;
                        else
                            encoding = AudioEncoding.MPEG;

                    if (container == ContainerFormats.M2TS)
                        encoding = AudioEncoding.LPCM;

                    // The derived value is returned in place of the unsupported property.
                    audioEncoding = new PttEncodingPropertyFake<AudioEncoding>(encoding);
                }

                return audioEncoding;
            }
        }

        public IEncoderProperty<double> Quality
        {
            get
            {
                // Passes a fresh BitrateMode wrapper, tying quality to the same container's
                // bitrate mode.
                return new PttAudioQualityProperty(
                                _audioPropertyContainer,
                                BitrateMode);
            }
        }

        public IEncoderProperty<double> Compression
        {
            get
            {
                return new PttDoubleProperty(
                                _audioPropertyContainer,
                                "NMT.AudioProperty.CompressionLevel");
            }
        }

        public IEncoderProperty<BitrateMode> BitrateMode
        {
            get
            {
                return PttEncoderPropertyFactory.CreateBitrateModeProperty(_audioPropertyContainer, "NMT.AudioProperty.BitrateMode");
            }
        }

        public IEncoderProperty<bool> Passthrough
        {
            get
            {
                return PttEncoderPropertyFactory.CreatePassthroughProperty(_audioPropertyContainer);
            }
        }

        public IEncoderProperty<double> AmpFactor
        {
            get
            {
                return new PttDoubleProperty(
                                _audioPropertyContainer,
                                "NMT.AudioProperty.AmpFactor");
            }
        }

        #endregion
    }
}
