namespace BIUCore.Models
{
    /// <summary>
    /// How a backup job writes its backup: compression and password.
    /// </summary>
    public class BackupOption
    {
        public CompressLevel CompressLevel { get; set; }

        public bool IsNeedPassword { get; set; }

        public string Password { get; set; }
    }
}
