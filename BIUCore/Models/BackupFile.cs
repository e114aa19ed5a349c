namespace BIUCore.Models
{
    /// <summary>
    /// The index file of one backup run.
    /// </summary>
    public class BackupFile
    {
        public string NbixFilePath { get; set; }
    }
}
