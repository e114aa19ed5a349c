/*
 * Copies a file or a whole directory tree between two paths, both resolved under the device root.
 * CanPerform gates the work, and PerformOperation picks a folder or file copy by whether the
 * source is a directory.
 */
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class CopyFileOperator : FileOperator
    {
        public string FromFullPath { get; private set; }
        public string ToFullPath { get; private set; }

        public bool IsSourceExist
        {
            get
            {
                return UtilityFunctions.PathExists(FromFullPath);
            }
        }
        public bool IsTargetExist
        {
            get
            {
                return UtilityFunctions.PathExists(ToFullPath);
            }
        }
        public bool IsDir
        {
            get
            {
                return Directory.Exists(FromFullPath);
            }
        }

        public CopyFileOperator(TwoPathOpParams theParams)
            : base(theParams)
        {            
            FromFullPath = Path.Combine(DeviceRootFullPath, theParams.FromPath);
            ToFullPath = Path.Combine(DeviceRootFullPath, theParams.ToPath);

        }

        public override bool CanPerform
        {
            get
            {
                // Paths differing only in letter case count as the same, so copying onto itself is
                // refused; otherwise the source must exist and the target must not.
                if (string.Compare(FromFullPath, ToFullPath, true) == 0)
                {
                    return false;
                }
                return IsSourceExist && !IsTargetExist;
            }
        }

        public override bool PerformOperation()
        {
            if (IsDir)
            {
                return CopyFolder(FromFullPath, ToFullPath);
            }
            return CopyFile(FromFullPath, ToFullPath);
        }

        /// <summary>
        /// CopyTo is told not to overwrite, so an existing target raises IOException and yields
        /// false; other exception types reach the caller.
        /// </summary>
        public static bool CopyFile(string fromPath, string toPath)
        {
            FileInfo fileInfoFrom = new FileInfo(fromPath);
            try
            {
                fileInfoFrom.CopyTo(toPath, false);
            }
            catch (IOException)
            {
                //copying file is fail, not need to copy other file and exit.
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Creates the target folder, recurses into subfolders, then copies files; the first
        /// failure returns false at once and leaves what was already copied in place.
        /// </summary>
        private bool CopyFolder(string fromPath, string toPath)
        {
            DirectoryInfo directoryToCopy = new DirectoryInfo(fromPath);
            string newFolderPath = UtilityFunctions.CreateDirectory(toPath).FullName;

            string targetRootPath = new DirectoryInfo(ToFullPath).FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            foreach (DirectoryInfo childDirectory in directoryToCopy.GetDirectories())
            {
                // Skips the top-level target when it lies inside the source, e.g. copying A to
                // A\B: without this the walk would descend into the copy it is creating.
                if (string.Compare(childDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), targetRootPath, true) == 0)
                {
                    continue;
                }
                if (!CopyFolder(childDirectory.FullName, Path.Combine(newFolderPath, childDirectory.Name)))
                {
                    return false;
                }
            }

            foreach (FileInfo file in directoryToCopy.GetFiles())
            {
                if (!CopyFile(file.FullName, Path.Combine(newFolderPath, file.Name)))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
