using System;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper.Logs
{
    /// <summary>
    /// Describes a job in one line for the program's log.
    /// </summary>
    public static class EncodingJobsLog
    {
        /// <summary>Title, source and profile of the job.</summary>
        public static string GetJobBriefInfo(RecodeJob job)
        {
            if (job == null)
            {
                return string.Empty;
            }
            var profile = job.BaseProfile != null ? job.BaseProfile.ProfileName : string.Empty;
            return string.Format("'{0}' ({1}) -> {2}", job.Title, job.MediaSourcePath, profile);
        }

        /// <summary>The brief info with the device, the target and the disc settings.</summary>
        public static string GetJobInfo(RecodeJob job)
        {
            if (job == null)
            {
                return string.Empty;
            }
            var device = job.Device != null ? job.Device.Name : string.Empty;
            return string.Format("{0}, device '{1}', type {2}, target '{3}', disc '{4}', copies {5}",
                GetJobBriefInfo(job), device, job.MediaType, job.TargetPath, job.DiscName, job.Copies);
        }
    }
}
