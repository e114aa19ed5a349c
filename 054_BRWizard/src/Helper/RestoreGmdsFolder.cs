namespace BRWizard.Helper
{
    /// <summary>
    /// A restored folder whose media objects move in the path mapper and the metadata store.
    /// </summary>
    public class RestoreGmdsFolder
    {
        public long MediaObjectFolderId { get; set; }

        public string OldDrive { get; set; }

        public string OldFolderPath { get; set; }

        public string NewFolderPath { get; set; }
    }
}
