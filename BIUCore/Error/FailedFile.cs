namespace BIUCore.Error
{
    /// <summary>
    /// A file that a job could not handle.
    /// </summary>
    public class FailedFile
    {
        public string FilePath { get; set; }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(FilePath); }
        }

        /// <summary>Why the file failed.</summary>
        public string Message { get; set; }

        public override string ToString()
        {
            return FilePath;
        }
    }
}
