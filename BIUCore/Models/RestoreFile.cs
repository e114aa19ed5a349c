namespace BIUCore.Models
{
    /// <summary>
    /// An item chosen for restore, by its original path.
    /// </summary>
    public class RestoreFile
    {
        public string FilePath { get; set; }
    }
}
