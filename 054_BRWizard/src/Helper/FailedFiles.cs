namespace BRWizard.Helper
{
    /// <summary>
    /// A file or folder that could not be copied.
    /// </summary>
    public class FailedFiles
    {
        public bool IsFile { get; set; }

        public string FilePath { get; set; }

        public string ErrorMessage { get; set; }
    }
}
