using System;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The encoding pass setting of a profile; the values are the transcoder's pass numbers.
    /// </summary>
    public enum EncodingPassValues
    {
    }
}
