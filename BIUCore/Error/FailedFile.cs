namespace BIUCore.Error
{
    /// <summary>
    /// A file that a job could not handle.
    /// </summary>
    public class FailedFile
    {
        public string FilePath { get; set; }

        public override string ToString()
        {
            return FilePath;
        }
    }
}
