namespace Ellemex.FileScannerLib
{
    using System.Collections.Generic;

    using Ellemex.Framework.MediaLibrary;

    /// <summary>
    /// One directory read by <see cref="FileScannerTask"/>: the directory and its supported files,
    /// handed over in a batch to <see cref="FileScannerProcessDirectories"/>.
    /// </summary>
    public class DirectoryScanInfo
    {
        public DirectoryScanInfo(LibraryAdapter libraryAdapter, IDirectoryInfo directory, IList<IFileInfo> files)
        {
            this.LibraryAdapter = libraryAdapter;
            this.Directory = directory;
            this.Files = files;
        }

        public LibraryAdapter LibraryAdapter { get; private set; }

        public IDirectoryInfo Directory { get; private set; }

        public IList<IFileInfo> Files { get; private set; }

        /// <summary>
        /// The folder's name in the library (the path below the drive), set once the directory is
        /// processed; null while it is not.
        /// </summary>
        public string FolderName { get; set; }
    }
}
