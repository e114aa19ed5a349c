using System;
using System.Globalization;
using System.IO;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.JobProcessing
{
    /// <summary>
    /// The log of one job (when job logging is on): Job_&lt;job GUID&gt;.log beside the program's
    /// log, to which the steps of the job append their information.
    /// </summary>
    internal class JobLoggingTask
    {
        private static readonly object _lock = new object();

        public JobLoggingTask(MediaContentJobVM job)
        {
            LogFilePath = Path.Combine(Path.GetDirectoryName(Locator.Instance.SimpleLogger.LogFilePath), "Job_" + job.Job.GUID + ".log");
        }

        public string LogFilePath { get; private set; }

        public void AppendInfo(string text)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, string.Format(CultureInfo.InvariantCulture, "{0:s} {1}{2}", DateTime.Now, text, Environment.NewLine));
            }
        }
    }
}
