namespace BRWizard.Helper
{
    /// <summary>
    /// A watch folder of the library and the folder it is copied to.
    /// </summary>
    public class FolderConfigurationInfo
    {
        public long PKFolderConfiguration { get; set; }

        public string FolderName { get; set; }

        public string FullPath { get; set; }

        public string NewFolderName { get; set; }

        public string NewFullPath { get; set; }
    }
}
