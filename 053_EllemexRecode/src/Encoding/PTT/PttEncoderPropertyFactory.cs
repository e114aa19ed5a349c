using System;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// Builds the typed properties of an audio container whose transcoder values are names.
    /// </summary>
    public static class PttEncoderPropertyFactory
    {
        public static IEncoderProperty<AudioChannel> CreateAudioChannelsProperty(INMProfilePropertyContainer container)
        {
            return new PttEnumProperty<AudioChannel>(container, "NMT.AudioProperty.Channels");
        }

        public static IEncoderProperty<AudioEncoding> CreateAudioEncodingProperty(INMProfilePropertyContainer container)
        {
            return new PttEnumProperty<AudioEncoding>(container, "NMT.AudioProperty.Encoding");
        }

        public static IEncoderProperty<BitrateMode> CreateBitrateModeProperty(INMProfilePropertyContainer container, string propertyName)
        {
            return new PttEnumProperty<BitrateMode>(container, propertyName);
        }

        public static IEncoderProperty<bool> CreatePassthroughProperty(INMProfilePropertyContainer container)
        {
            return new PttBoolProperty(container, "NMT.AudioProperty.Passthrough");
        }
    }
}
