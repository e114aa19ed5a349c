namespace BRWizard.Helper
{
    /// <summary>
    /// A library folder and the name it has (or gets) in the backup.
    /// </summary>
    public class FolderInfo
    {
        public long PKFolder { get; set; }

        public string DriveName { get; set; }

        public string FolderName { get; set; }

        public string NewFolderName { get; set; }
    }
}
