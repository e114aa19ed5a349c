using System;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// An audio stream of a file; its values come from the file's stream metadata.
    /// </summary>
    public class PttFileAudioStream : PttFileItem, IAudioStream, IAudioStreamWithProfile
    {
        public PttFileAudioStream(IPropertyContainer metadata, INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name, int audioIndex)
            : base(metadata, configurator, parent, previous, name)
        {
            InternalIndex = audioIndex;
            AudioAttributes = new ProfileAudioAttributes();
        }

        public ProfileAudioAttributes AudioAttributes { get; set; }

        /// <summary>
        /// The audio stream's place among the file's audio streams, counting those that can't be
        /// converted.
        /// </summary>
        public int InternalIndex { get; private set; }

        public int BitRate
        {
            get { return Metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioAvgBitrate)); }
        }

        public int Channels
        {
            get { return Metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioChannelCount)); }
        }

        public int SampleRate
        {
            get { return Metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.SamplingRate)); }
        }

        /// <summary>
        /// The codec named in the metadata; a file with no codec name but samples of a known size
        /// is PCM (Wave).
        /// </summary>
        public AudioEncoding Format
        {
            get
            {
                AudioEncoding format;
                string codec = Metadata.GetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName));
                if (!string.IsNullOrEmpty(codec) && Enum.TryParse(codec, true, out format))
                {
                    return format;
                }
                return string.IsNullOrEmpty(codec) && Metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioMetadataBitsPerSample)) > 0
                    ? AudioEncoding.Wave
                    : AudioEncoding.Undefined;
            }
        }

        protected override string GetItemDisplayName()
        {
            return String.Format("{0} {1}", GetFormatDisplayString(Format), GetChannelsDisplayString(Channels));
        }
    }
}
