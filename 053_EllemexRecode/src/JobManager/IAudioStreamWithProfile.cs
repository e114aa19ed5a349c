using System;

namespace Ellemex.Recode.JobManager
{
    public interface IAudioStreamWithProfile
    {
    }
}
