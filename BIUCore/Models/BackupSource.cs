namespace BIUCore.Models
{
    /// <summary>
    /// A file or folder that a backup job backs up.
    /// </summary>
    public class BackupSource
    {
        public string SourcePath { get; set; }
    }
}
