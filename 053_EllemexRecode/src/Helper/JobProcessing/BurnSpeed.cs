using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// The burn speeds as the job stores them (RecodeJob.RecorderSpeed holds the number of the
    /// speed chosen in the options, ViewModels.BurnSpeed).
    /// </summary>
    internal static class BurnSpeed
    {
        public const int Fastest = (int)ViewModels.BurnSpeed.Maximum;
        public const int Medium = (int)ViewModels.BurnSpeed.SafeMode;
        public const int Slow = (int)ViewModels.BurnSpeed.Minimum;
    }
}
