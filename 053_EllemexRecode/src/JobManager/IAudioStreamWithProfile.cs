using System;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// An audio stream that carries its own audio settings.
    /// </summary>
    public interface IAudioStreamWithProfile
    {
        ProfileAudioAttributes AudioAttributes { get; set; }
    }
}
