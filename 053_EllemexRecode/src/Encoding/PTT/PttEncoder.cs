using System;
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
    }
}
