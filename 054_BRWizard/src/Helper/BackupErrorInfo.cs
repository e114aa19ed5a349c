using System.Collections.Generic;

namespace BRWizard.Helper
{
    /// <summary>
    /// The error state of a backup or restore run.
    /// </summary>
    public class BackupErrorInfo
    {
        public BackupErrorInfo()
        {
            FailedFiles = new List<FailedFiles>();
        }

        public BackupError ErrorType { get; set; }

        public string Message { get; set; }

        public List<FailedFiles> FailedFiles { get; private set; }
    }
}
