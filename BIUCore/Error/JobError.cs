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

        /// <summary>The text of the error: the message that tells more, else the error code's name.</summary>
        public string Message
        {
            get { return string.IsNullOrEmpty(ExtensionMessage) ? ErrorCode.ToString() : ExtensionMessage; }
        }

        public List<FailedFile> FailedFileList { get; set; }
    }
}
