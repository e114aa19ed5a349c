using System;
using System.IO;
using System.Linq;

namespace NBWcfRestLib
{
    public class UtilityFunctions
    {
        #region PathStatus

        /// <summary>
        /// Predefined value to represent Path Status
        /// </summary>
        enum PathStatus
        {
            /// <summary>
            /// Invalid Path.
            /// </summary>
            Invalid = -1,

            /// <summary>
            /// Path doesn't exist.
            /// </summary>
            NotExists = 0,

            /// <summary>
            /// Path is directory.
            /// </summary>
            IsDir = 1,

            /// <summary>
            /// Path is a regular File.
            /// </summary>
            IsFile = 2,
        }

        /// <summary>
        /// Check if path is exists.
        /// </summary>
        /// <param name="path"> Path to check.</param>
        /// <returns>Path status.</returns>
        static PathStatus CheckPathStatus(string path)
        {
            // Validity is tested first, so an invalid string is never probed on disk. A directory
            // is reported before a file.
            if (!IsValidPathName(path)) { return PathStatus.Invalid; }
            if (Directory.Exists(path)) { return PathStatus.IsDir; }
            if (File.Exists(path)) { return PathStatus.IsFile; }
            return PathStatus.NotExists;
        }
        #endregion PathStatus

        
        /// <summary>
        /// Check if the path exists.
        /// </summary>
        /// <param name="path"> Path to check.</param>
        /// <returns></returns>
        static public bool PathExists(string path)
        {
            var status = CheckPathStatus(path);
            return PathStatus.IsDir == status || PathStatus.IsFile == status;
        }

        static public bool IsDir(String path)
        {
            var status = CheckPathStatus(path);

            return PathStatus.IsDir == status;
        }

        /// <summary>
        /// Judge if a path string is valid.
        /// Reference:http://windowsitpro.com/windows/q-how-can-i-validate-folder-name
        /// </summary>
        /// <param name="path">a string to judge if it is a valid path string</param>
        /// <returns>True if a string is valid path string, otherwise false.</returns>
        static public bool IsValidPathName(string path)
        {
            // Null, empty and whitespace-only strings are invalid. Otherwise only characters from
            // Path.GetInvalidPathChars are rejected. Length and reserved names are not checked.
            if (string.IsNullOrWhiteSpace(path))
                return false;

            bool valid = true;
            foreach (char c in Path.GetInvalidPathChars())
            {
                if (path.Contains(c))
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Same rule as IsValidPathName but with file-name characters, so separators such as '\'
        /// make a name invalid.
        /// </summary>
        static public bool IsValidFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return false;

            bool valid = true;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                if (name.Contains(c))
                {
                    valid = false;
                    break;
                }
            }

            return valid;
        }

        static public DirectoryInfo CreateDirectory(Uri fullPath)
        {
            // LocalPath turns a file URI into a local path before validation.
            return CreateDirectory(fullPath.LocalPath);
        }

        static public DirectoryInfo CreateDirectory(string fullPath)
        {
            // Returns null instead of throwing for an invalid path, so callers must check.
            // Directory.CreateDirectory can still throw for other failures such as access denial.
            if (IsValidPathName(fullPath))
            {
                return Directory.CreateDirectory(fullPath);
            }

            return null;
        }


        public static bool IsWindowsVistaOrNewer
        {
            get
            {
                OperatingSystem os = System.Environment.OSVersion;

                // True for major version 6 or above on the NT platform, e.g. 6.0 for Vista and 10
                // for current Windows.
                return os.Platform == PlatformID.Win32NT && !(os.Version.Major < 6);
            }
        }
    }

}
