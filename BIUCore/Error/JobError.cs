using System.Collections.Generic;

namespace BIUCore.Error
{
    /// <summary>
    /// The result of a job's run: its error code, a message that tells more, and the files that
    /// failed.
    /// </summary>
    public class JobError
    {
        public JobError()
        {
            FailedFileList = new List<FailedFile>();
        }

        public ErrorCode ErrorCode { get; set; }

        public string ExtensionMessage { get; set; }

        public List<FailedFile> FailedFileList { get; set; }
    }
}
