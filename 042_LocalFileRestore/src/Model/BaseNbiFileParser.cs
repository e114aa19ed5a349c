/*
 * Common base for the restore-file parsers. The constructor stores the file path, data folder and
 * data-file flag that the subclasses read, and the factory sets DataVer after construction.
 * IsDataFileExistedInSameFolder looks for companion data files by name prefix.
 */
using BIUCore.Models;
using Alphaleonis.Win32.Filesystem;

namespace LocalFileRestore.Model
{
    public abstract class BaseNbiFileParser
    {
        protected string _filePath;
        protected string _dataFolder;
        protected bool _isDataFile;

        public abstract Job LoadJob();
        public abstract RestoreData Parse();
        public abstract bool ValidePassword(string pwd);

        public string FilePath
        {
            get
            {
                return _filePath;
            }
        }

        public string DataFolder
        {
            get
            {
                return _dataFolder;
            }
        }

        public BaseNbiFileParser(string filePath, string dataFolder, bool isDataFile)
        {
            _filePath = filePath;
            _dataFolder = dataFolder;
            _isDataFile = isDataFile;
        }

        public DataVersion DataVer { get; set; }

        /// <summary>
        /// Builds a search pattern from the first 15 characters of the file name plus "*.*" and
        /// searches the file's own folder. For "20200101_120000_job.nbi" the pattern is
        /// "20200101_120000*.*". Returns true when at least one file matches.
        /// </summary>
        public bool IsDataFileExistedInSameFolder(string filePath)
        {
            string folderOfNbiFile = Path.GetDirectoryName(filePath);
            string nbiFileName = Path.GetFileName(filePath);

            // Names shorter than 15 characters return false here, before Substring(0, 15) could
            // throw.
            if (nbiFileName.Length < 15)
                return false;

            DirectoryInfo dataFolder = new DirectoryInfo(folderOfNbiFile);
            string backupFileNamePrefix = nbiFileName.Substring(0, 15);
            backupFileNamePrefix += "*.*";

            FileInfo[] fileInfos = dataFolder.GetFiles(backupFileNamePrefix);

            if (fileInfos != null && fileInfos.Length > 0)
            {
                return true;
            }

            return false;
        }
    }
}
