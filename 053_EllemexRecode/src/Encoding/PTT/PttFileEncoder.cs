using System;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// The encoder of a file output: the transcoder profile is chosen from the profile's container
    /// and its audio and video formats.
    /// </summary>
    public class PttFileEncoder : PttEncoder
    {
        public PttFileEncoder(RecodeBaseProfile baseProfile, int audioStreamCount)
            : base(PttProfileFactory.CreateProfile(baseProfile.ContainerID.ID, baseProfile.Audio.AudioFormatID.ID, baseProfile.VideoFormatID.ID), baseProfile, audioStreamCount)
        {
            if (Profile != null)
            {
                TargetSize = new PttLongProperty(Profile.PropertyContainer, "NMT.GeneralProperty.TargetSize");
            }
        }
    }
}
