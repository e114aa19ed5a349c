using System;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// Audio formats that are taken over from the source as they stand (passthrough), and the
    /// check that the source stream is in the format the profile passes through.
    /// </summary>
    public static class ProfileExtensions
    {
        public static readonly AudioEncoding[] PassThroughFormats =
        {
            AudioEncoding.AC3, AudioEncoding.DolbyDigitalAc3Dual, AudioEncoding.DTS, AudioEncoding.dts_ES_discrete6
        };

        /// <summary>
        /// A passthrough format works only for a source stream in that format; otherwise the
        /// profile takes the first format of the master profile that is encoded.
        /// </summary>
        public static void ValidateAudioPassthroughCodec(this IAudioEncoder audioEncoder, RecodeBaseProfile masterProfile, ProfileAudioAttributes audioAttributes, IAudioStream audioStream)
        {
            var format = audioAttributes.AudioFormatID.ID;
            if (audioStream == null || !PassThroughFormats.Contains(format) || audioStream.Format == format)
            {
                return;
            }
            var encoded = masterProfile != null
                ? masterProfile.Audio.AudioFormatID.SupportedIDs.Where(o => !PassThroughFormats.Contains(o)).ToList()
                : null;
            if (encoded != null && encoded.Count > 0)
            {
                audioAttributes.AudioFormatID.ID = encoded[0];
                audioAttributes.OnPropertyChanged(nameof(ProfileAudioAttributes.AudioFormatID));
            }
        }
    }
}
