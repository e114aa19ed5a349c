/*
 * Holds a profile's audio settings. Format, channels, bitrate, bitrate mode, sampling rate and
 * bits per sample are kept as attribute objects created once in the constructor. Quality,
 * compression and amplification are plain integers in thousandths. CopyFrom and IsEqualTo cover
 * every setting, and RecodeBaseProfile uses them when it copies or compares whole profiles. Change
 * notification is raised only by explicit OnPropertyChanged calls: the integer setters raise
 * nothing themselves.
 */
using System;
using System.ComponentModel;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The audio settings of a profile. Quality, compression and amplification are kept in 1/1000.
    /// </summary>
    public class ProfileAudioAttributes : INotifyPropertyChanged
    {
        /// <summary>
        /// Every attribute object is created here and only reassigned privately, so the attribute
        /// properties are never null. CopyFrom relies on this because it fills these objects in
        /// place.
        /// </summary>
        public ProfileAudioAttributes()
        {
            AudioFormatID = new ProfileAttribute<AudioEncoding>();
            AudioChannelID = new ProfileEnumAttribute<AudioChannel>();
            AudioBitRateID = new ProfileEnumAttribute<AudioBitRate>();
            AudioBitRateModeID = new ProfileAttribute<BitrateMode>();
            AudioSamplingRateID = new ProfileEnumAttribute<AudioSamplingRate>();
            BitsPerSample = new ProfileAttribute<int?>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ProfileAttribute<AudioEncoding> AudioFormatID { get; private set; }

        public ProfileEnumAttribute<AudioChannel> AudioChannelID { get; private set; }

        public ProfileEnumAttribute<AudioBitRate> AudioBitRateID { get; private set; }

        public ProfileAttribute<BitrateMode> AudioBitRateModeID { get; private set; }

        /// <summary>
        /// The sampling rate in Hz; 0 keeps the source's.
        /// </summary>
        public ProfileEnumAttribute<AudioSamplingRate> AudioSamplingRateID { get; private set; }

        /// <summary>
        /// BitsPerSample is nullable so that it can stay unset.
        /// </summary>
        public ProfileAttribute<int?> BitsPerSample { get; private set; }

        /// <summary>
        /// Stored in thousandths, so 750 stands for 0.75.
        /// </summary>
        public int AudioQuality { get; set; }

        public int CompressionLevel { get; set; }

        public int AmpFactor { get; set; }

        /// <summary>
        /// Raises PropertyChanged for the given name only when someone is subscribed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Values are copied into this object's own attribute objects rather than sharing the
        /// other's, so bindings to this object's attributes stay valid. A null argument throws,
        /// because other is dereferenced without a check.
        /// </summary>
        public void CopyFrom(ProfileAudioAttributes other)
        {
            AudioFormatID.CopyFrom(other.AudioFormatID);
            AudioChannelID.CopyFrom(other.AudioChannelID);
            AudioBitRateID.CopyFrom(other.AudioBitRateID);
            AudioBitRateModeID.CopyFrom(other.AudioBitRateModeID);
            AudioSamplingRateID.CopyFrom(other.AudioSamplingRateID);
            BitsPerSample.CopyFrom(other.BitsPerSample);
            AudioQuality = other.AudioQuality;
            CompressionLevel = other.CompressionLevel;
            AmpFactor = other.AmpFactor;
        }

        /// <summary>
        /// Returns false for null, and otherwise compares every setting that CopyFrom copies, so a
        /// copy always compares equal to its source.
        /// </summary>
        public bool IsEqualTo(ProfileAudioAttributes other)
        {
            return other != null
                && AudioFormatID.IsEqualTo(other.AudioFormatID)
                && AudioChannelID.IsEqualTo(other.AudioChannelID)
                && AudioBitRateID.IsEqualTo(other.AudioBitRateID)
                && AudioBitRateModeID.IsEqualTo(other.AudioBitRateModeID)
                && AudioSamplingRateID.IsEqualTo(other.AudioSamplingRateID)
                && BitsPerSample.IsEqualTo(other.BitsPerSample)
                && AudioQuality == other.AudioQuality
                && CompressionLevel == other.CompressionLevel
                && AmpFactor == other.AmpFactor;
        }
    }
}
