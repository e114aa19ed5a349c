namespace BRWizard.Helper
{
    /// <summary>
    /// A library file to copy: where it is (drive + folder, ending in a separator) and where it goes.
    /// </summary>
    public class CopyFileInfo
    {
        public long PKFile { get; set; }

        public long FKFolder { get; set; }

        public string DriveName { get; set; }

        public string FolderName { get; set; }

        public string FileName { get; set; }

        public string FileExtension { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// PICTURE, VIDEO or MUSIC.
        /// </summary>
        public string FileType { get; set; }

        public string OriginalFilePath { get; set; }

        public string NewFilePath { get; set; }

        public string NewFileName { get; set; }
    }
}
