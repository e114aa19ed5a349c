using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.IO
{
    /// <summary>
    /// some static functions that are useful when dealing with files or directories
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Max length of a path, defined in the win32 headers.
        /// </summary>
        public const int MAX_PATH = 260;

        /// <summary>
        /// a constant specifying the only directory seperator recognized in this class.
        /// </summary>
        public const string DirectorySeparator = "/";
        
        /// <summary>
        /// a constant specifying *all* directory separators
        /// </summary>
        public const string DirectorySeparators = "/\\";

        /// <summary>
        /// Win32 API constant. See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/fileio/base/getfileattributes.asp
        /// </summary>
        private const int FILE_ATTRIBUTE_DIRECTORY = 0x10;

        /// <summary>
        /// Win32 API constant. See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/fileio/base/getfileattributes.asp
        /// </summary>
        private const int FILE_ATTRIBUTE_NORMAL = 0x80;

        [DllImport("shlwapi.dll", SetLastError = true)]
        private static extern int PathRelativePathTo(
            StringBuilder pszPath,
            string pszFrom,
            int dwAttrFrom,
            string pszTo,
            int dwAttrTo);

        [Flags]
        public enum FindFilesFlags
        {
            //will not be added if there is newer version alreay in list
            //so the logic is to _replace_ older files, since we are going to open the newest one
            None = 0,
            OnlyNewest = 0x1,

            /// <summary>
            /// matches the expression against the full path instead of the file name only
            /// </summary>
            MatchFullPath = 0x2
        }

        /// <summary>
        /// A matching path is added when no entry has the same file name, or when a same-named
        /// entry is older. Names compare case-sensitively. With OnlyNewest that older entry is
        /// removed, and without it both stay.
        /// </summary>
        static void AddOrReplaceOneFile(HashSet<string> resultSet, string path, Regex matchExpression, FindFilesFlags flags)
        {
            var fileName =  Path.GetFileName(path);

            if ((flags & FindFilesFlags.MatchFullPath) != 0)
            {
                if(matchExpression.IsMatch(path)==false)
                    return;
            }
            else
            {
                // GetFileName returns null only for a null path, and in that case the name test is
                // skipped.
                if (fileName != null && matchExpression.IsMatch(fileName) == false)
                    return;
            }

            bool foundExisting=false, foundNewer = false;

            var lwt = File.GetLastWriteTime(path);

            foreach(var file in resultSet)
            {
                var fn2 = Path.GetFileName(file);

                if (fn2 == fileName)
                {
                    foundExisting = true;
                    var lwt2 = File.GetLastWriteTime(file);
                    if (lwt > lwt2)
                    {
                        foundNewer = true;
                        // The break right after Remove is required, because continuing the foreach
                        // over the modified HashSet would throw.
                        if((flags & FindFilesFlags.OnlyNewest)!=0)
                            resultSet.Remove(file);
                        break;
                    }
                }
            }
            if (foundNewer || (foundExisting==false))
            {
                resultSet.Add(path);
            }
        }

        /// <summary>
        /// recursively finds a list of files, with the specified options.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="directoryName">the name of the file or directory</param>
        /// <param name="flags"></param>
        public static void FindFiles(HashSet<string> resultSet, string directoryName, Regex matchExpression, FindFilesFlags flags)
        {
            // Anything that is not an existing directory, including a path that does not exist, is
            // handled as a single file.
            if (Directory.Exists(directoryName))
            {
                var items = Directory.GetFileSystemEntries(directoryName);

                foreach (var item in items)
                {
                    if (Directory.Exists(item))
                        FindFiles(resultSet, item, matchExpression, flags);
                    else
                        AddOrReplaceOneFile(resultSet, item, matchExpression, flags);
                }
            }
            else
                AddOrReplaceOneFile(resultSet, directoryName, matchExpression, flags);
        }

        /// <summary>
        /// recursively finds a list of files, with the specified options.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="directoryName">the name of the file or directory</param>
        /// <param name="regexMatchExpression"></param>
        /// <param name="regexOptions"></param>
        /// <param name="flags"></param>
        public static void FindFiles(HashSet<string> resultSet, string directoryName, string regexMatchExpression, RegexOptions regexOptions, FindFilesFlags flags)
        {
            Regex matchExpression = new Regex(regexMatchExpression, regexOptions);
            FindFiles(resultSet, directoryName, matchExpression, flags);
        }


        /// <summary>
        /// recursively finds a list of files, with the specified options.
        /// </summary>
        /// <param name="resultSet"></param>
        /// <param name="directoryName">the name of the file or directory</param>
        /// <param name="regexMatchExpression"></param>
        /// <param name="regexOptions"></param>
        public static void FindFiles(HashSet<string> resultSet, string directoryName, string regexMatchExpression, RegexOptions regexOptions)
        {
            Regex matchExpression = new Regex(regexMatchExpression, regexOptions);
            FindFiles(resultSet, directoryName, matchExpression, FindFilesFlags.None);
        }


        /// <summary>
        /// Normalize all directory names in a given path.
        /// 
        /// Uses only the backslash as seperator, but reads all <see cref="DirectorySeparators"/> from the passed in argument (of course).
        /// removes a trailing slash or backslash and converts to uppercase.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string NormalizePath(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            // Example: "c:/Dir//sub/../x/" gives "c:\Dir\x" here and "C:\DIR\X" after
            // upper-casing.
            String ret = NormalizePathNoToUpper(path);
            return ret.ToUpperInvariant();

        }

        public static string NormalizePathNoToUpper(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            var sb = new StringBuilder(path);
            // '/' becomes '\' first, so the collapse below and the canonicalization see only one
            // kind of separator.
            sb.Replace(DirectorySeparators[0], DirectorySeparators[1]);
            int lenPrev;
            // Repeat until the length stops changing, because one Replace pass turns three
            // backslashes into two.
            do
            {
                lenPrev = sb.Length;
                sb.Replace(@"\\", @"\");
            } while (lenPrev != sb.Length);

            PathCanonicalize(sb);
            string ret=sb.ToString();
            ret = ret.TrimEnd(@"\".ToCharArray());

            return ret;
        }
        

        /// <summary>
        /// Canonicalizes the path - i.e. removes ".." "." etc.
        /// </summary>
        /// <param name="path">The path.</param>
        public static void PathCanonicalizeNative(StringBuilder path)
        {
            // The native call writes into this buffer, which needs room for MAX_PATH chars. The
            // input is read as a string first because the buffer gets overwritten.
            path.EnsureCapacity(FileHelper.MAX_PATH);
            NativeMethods.PathCanonicalize(path, path.ToString());
        }

        public static void PathCanonicalize(StringBuilder path)
        {
            string[] parts = GetPathParts(path.ToString());

            // this means that we have at least one occurrence of "dir/../"
            // which is of course an attempt to leave the base directory
            bool isCanonicalized = false;

            List<string> newParts = new List<string>();

            // Is it an absolute path (e.g. "/..")
            bool isAbsolutePath = (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
                || (path.Length >= 3 && Path.IsPathRooted(path.ToString().Substring(0, 3)));

            // it is a UNC path (e.g. "\\test" or "\\203.0.113.13")
            bool isUNCPath = isAbsolutePath && path.Length >= 2 && (path[1] == Path.DirectorySeparatorChar);

            foreach (string part in parts)
            {
                if (part.Equals(".."))
                {
                    if (!isCanonicalized)
                        isCanonicalized = true;

                    // ".." never pops the root part: two parts stay for UNC paths and one for
                    // other absolute paths, so "c:\..\a" gives "c:\a". A ".." with nothing left to
                    // pop is dropped, so "..\a" gives "a".
                    if ((isUNCPath && newParts.Count > 2)
                        || (!isUNCPath && newParts.Count > 1)
                        || (!isAbsolutePath && newParts.Count > 0))
                    {
                        newParts.RemoveAt(newParts.Count - 1);
                    }
                }
                else if (part.Equals("."))
                {
                    if (!isCanonicalized)
                        isCanonicalized = true;
                }
                else
                {
                    newParts.Add(part);
                }
            }

            // The path is rebuilt only when "." or ".." occurred. Otherwise the text stays as
            // given, apart from the trailing separator.
            if (isCanonicalized)
            {
                path.Remove(0, path.Length);
                foreach (string part in newParts)
                {
                    path.Append(part);
                    path.Append(Path.DirectorySeparatorChar);
                }
            }

            // Remove the last path directory separator if any
            if (path.Length > 0 && path[path.Length - 1] == Path.DirectorySeparatorChar)
                path.Remove(path.Length - 1, 1);

            // An empty result becomes a single separator, so this method never leaves path empty.
            if (path.Length == 0)
                path.Append(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Gets the path parts considering both directory separator characters
        /// </summary>
        /// <param name="path">The path.</param>
        public static string[] GetPathParts(string path)
        {
            // Empty parts are kept: "a//b" gives "a", "", "b", and a leading separator gives a
            // leading "".
            string[] parts = path.Split(DirectorySeparators.ToCharArray());
            return parts;
        }

        /// <summary>
        /// Removes the passed in root path from the full Path. Includes the trailing <see cref="DirectorySeparator"/> ("/")
        /// </summary>
        /// <param name="fullPath">The full path to a file or directory</param>
        /// <param name="rootPath">A root path for it. Must be an existing path, as shall be the fullPath</param>
        /// <returns></returns>
        public static string RemoveRootPath(string fullPath, string rootPath)
        {
            // rootParts holds the parts of fullPath and pathParts those of rootPath. For
            // "C:/data/x/y.txt" and "c:/data", the prefix "C:/data" matches ignoring case, so the
            // result is "x/y.txt", always joined with "/".
            string[] rootParts = GetPathParts(fullPath);
            string[] pathParts = GetPathParts(rootPath);
            int rootLen = pathParts.Length;
            int fullLen = rootParts.Length;

            // If rootPath has more parts than fullPath, Join throws ArgumentOutOfRangeException.
            var startPath = String.Join(DirectorySeparator, rootParts, 0, rootLen);
            // this will be true if the path1 == path2 modulo capitalisation
            bool isSameDir = ArePathsEqual(startPath, rootPath);

            if (isSameDir == false)
            {
                throw new ArgumentException("Not same root path.", "fullPath");
            }

            string newPath = String.Join(DirectorySeparator, rootParts, rootLen, fullLen - rootLen);

            return newPath;
        }

        public static bool ArePathsEqual(string path1, string path2)
        {
            // Equality ignores case, separator kind, doubled and trailing separators, and "." and
            // ".." segments. A null path throws ArgumentNullException.
            string cmpPath1 = NormalizePath(path1);
            string cmpPath2 = NormalizePath(path2);
            return cmpPath1 == cmpPath2;
        }

        public static string GetRelativePath(string startingPoint, string endpoint)
        {
            // Empty strings are rejected too, with ArgumentNullException.
            if (String.IsNullOrEmpty(startingPoint)) throw new ArgumentNullException("startingPoint");
            if (String.IsNullOrEmpty(endpoint)) throw new ArgumentNullException("endpoint");
            startingPoint = NormalizePathNoToUpper(startingPoint);
            endpoint = NormalizePathNoToUpper(endpoint);
            var sb = new StringBuilder(MAX_PATH);
            // The start is treated as a directory and the end as a file, so "C:/a/b" to
            // "C:/a/c/d.txt" gives "..\c\d.txt". The buffer is sized to MAX_PATH for the native
            // call.
            // With no common root no relative path exists, so the full endpoint is returned.
            if (PathRelativePathTo(sb, startingPoint, FILE_ATTRIBUTE_DIRECTORY, endpoint, FILE_ATTRIBUTE_NORMAL) == 0)
                return endpoint;
            return sb.ToString();
        }

	    /// <summary>
        /// Creates a regular expression from a glob expression.
		/// Fully compatible to ant glob syntax.
        /// </summary>
        /// <param name="glob">Glob expression similar to ant Glob-expressions.</param>
     	/// <param name="regexOptions">The regular expression options. Default value is IgnoreCase</param>
        /// <returns>Equivalent regular expression</returns>
		public static Regex Glob2Regex(string glob, RegexOptions regexOptions = RegexOptions.IgnoreCase)
        {
            // These characters are rejected because the conversion itself produces them or uses
            // them as placeholders, so a literal one would be misread.
            int curPos = glob.IndexOfAny("()[]|\x01\x02".ToCharArray());
            if (curPos != -1)
            {
                var errMessage = "Illegal character found in glob at position:" + curPos.ToString(CultureInfo.InvariantCulture);
                throw new ArgumentException(errMessage);
            }

            // Double Star-Patterns (**/*) have to replaced by \x02! \x01 is the replacement for stars (*)
            StringBuilder sb = new StringBuilder("^" + glob);
			sb.Replace('{', '('); // convert glob to groups
			sb.Replace('}', ')');
        	sb.Replace(',', '|'); // convert comma sep to groups
            // Backslashes are unified before dots are escaped, or the "\" in "\." would become a
            // slash.
            sb.Replace(@"\", "/"); // make all slashes
			sb.Replace(".", @"\."); // escape regex dots
            sb.Replace("/**/", "\x02");
            // "**" becomes "." plus a placeholder, so the single-star step leaves it alone. Once
            // restored it reads ".*" and crosses separators.
            sb.Replace("**", ".\x01");
            sb.Replace(@"/", @"[/\\]"); // prepare for final slash convertion
            sb.Replace("*", @"[^/\\]*"); // restore all valid (regex) asterisks
            // This runs after dots are escaped, so the "." made from "?" stays a wildcard.
            sb.Replace("?", @"."); // convert glob '?' to regex '.'
            sb.Replace("\x01", "*"); // restore valid stars for regex
            sb.Replace("\x02", @"([/\\].*[/\\]|[/\\])"); // restore valid double stars for regex
            sb.Append("$");
            
            return new Regex(sb.ToString(), regexOptions);
        }

        public static bool AreEqual(string file1, string file2)
        {
            // Identical path strings count as equal without opening either file.
            if (file1 == file2) return true;
            int file1byte, file2byte;
            var fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
            var fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read);
            // Files of different lengths are unequal without reading any content.
            if (fs1.Length!=fs2.Length)
            {
                fs1.Close();
                fs2.Close();
                return false;
            }

            do
            {
                file1byte = fs1.ReadByte();
                file2byte = fs2.ReadByte();
            } while ((file1byte == file2byte) && (file1byte != -1));

            fs1.Close();
            fs2.Close();

            // The lengths are equal, so the loop stops at the first differing byte or with both
            // reads at -1, and only the latter returns true.
            return ((file1byte - file2byte) == 0);
        }

    }
}
