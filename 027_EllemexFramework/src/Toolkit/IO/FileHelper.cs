/*
 * Finds files by regular expression across a directory tree, normalizes and compares Windows-style
 * paths, converts globs to regexes, computes relative paths and compares two files byte by byte.
 * FindFiles walks directories recursively and passes every file to AddOrReplaceOneFile, which
 * filters and de-duplicates by file name into a set the caller owns. NormalizePath and
 * NormalizePathNoToUpper turn both separators into backslashes, collapse repeated separators, and
 * then call PathCanonicalize to resolve "." and ".." parts. ArePathsEqual, RemoveRootPath and
 * GetRelativePath all build on that normalization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Security;
using System.Globalization;

namespace Ellemex.Framework.Toolkit.IO
{
    public static class FileHelper
    {
        #region Constants

        /// <summary>
        /// Buffer size in characters for the native path calls; PathRelativePathTo writes its
        /// result into a StringBuilder of this capacity.
        /// </summary>
        public const int MAX_PATH = 260;
        public const string DirectorySeparator = "/";
        /// <summary>
        /// Index 0 is the forward slash and index 1 the backslash; NormalizePathNoToUpper relies on
        /// that order to turn every forward slash into a backslash, and GetPathParts splits on
        /// both.
        /// </summary>
        public const string DirectorySeparators = "/\\";
        /// <summary>
        /// Attribute values passed to PathRelativePathTo: the starting point is treated as a
        /// directory and the endpoint as a file.
        /// </summary>
        private const int FILE_ATTRIBUTE_DIRECTORY = 0x10;
        private const int FILE_ATTRIBUTE_NORMAL = 0x80;

        #endregion

        #region Inner Enums

        [Flags]
        public enum FindFilesFlags
        {
            None = 0,
            OnlyNewest = 1,
            MatchFullPath = 2
        }
        #endregion

        #region Private Win32 Imports

        /// <summary>
        /// Returns nonzero when a relative path from pszFrom to pszTo exists and was written into
        /// pszPath, and zero otherwise.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "PathRelativePathTo", SetLastError = true)]
        private static extern int PathRelativePathTo(StringBuilder pszPath,
                                             string pszFrom,
                                             int dwAttrFrom,
                                             string pszTo,
                                             int dwAttrTo);
        #endregion

        #region Private Methids

        /// <summary>
        /// Adds path if it matches the expression and either no entry in the set has the same file
        /// name or one such entry is strictly older. Example: the set holds a\x.txt written at
        /// 10:00 and b\x.txt written at 11:00 arrives; b\x.txt is added, and with OnlyNewest
        /// a\x.txt is removed. If b\x.txt had been written at 09:00, it would be skipped under
        /// either flag.
        /// </summary>
        private static void AddOrReplaceOneFile(HashSet<string> resultSet, string path,
            Regex matchExpression, FindFilesFlags flags)
        {
            string fName = Path.GetFileName(path);

            // check if file match expression
            if ((flags & FindFilesFlags.MatchFullPath) != 0)
            {
                // With MatchFullPath the whole path must match, so the expression can also test
                // directory names.
                if (!matchExpression.IsMatch(path))
                    return;
            }
            else
            {
                // Path.GetFileName returns null only for a null path, and in that case the name
                // test is skipped.
                if (fName != null)
                    if (!matchExpression.IsMatch(fName))
                        return;
            }

            // check if same file name alredy in the set
            bool bIsNotDup = false, bIsNewFile = false;
            DateTime dtNewFileModifyTime = File.GetLastWriteTime(path);
            foreach (string sOldFile in resultSet)
            {
                // The == operator compares ordinally and case-sensitively, so x.txt and X.TXT
                // count as different names.
                if (Path.GetFileName(sOldFile) == fName)
                {
                    // Set when an entry with the same name is found; it then blocks the add unless
                    // the newer-than test below succeeds for one of those entries.
                    bIsNotDup = true;
                    DateTime dtOldFileModifyTime = File.GetLastWriteTime(sOldFile);
                    // Only a strictly newer write time counts; equal times keep the existing entry
                    // and do not add the new path.
                    if (dtNewFileModifyTime > dtOldFileModifyTime)
                    {
                        bIsNewFile = true;
                        // Removing from the set while enumerating it works only because the loop
                        // breaks right after, before the enumerator advances again.
                        if ((flags & FindFilesFlags.OnlyNewest) != 0)
                        {
                            // Remove the old file name from result but don't remove the new file name
                            resultSet.Remove(sOldFile);
                        }
                        break;
                    }
                }
            }

            // if the file didn't found in results, or if the file is newer the the file in results
            if (bIsNewFile || !bIsNotDup)
            {
                resultSet.Add(path);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Recurses depth first into every subdirectory. A path that is not an existing directory
        /// is treated as a single file, so a file path or a path that does not exist goes straight
        /// to AddOrReplaceOneFile.
        /// </summary>
        public static void FindFiles(HashSet<string> resultSet, string directoryName, Regex matchExpression, FindFilesFlags flags)
        {
            if (Directory.Exists(directoryName))
            {
                string[] FilesAndFolders = Directory.GetFileSystemEntries(directoryName);
                foreach (string path in FilesAndFolders)
                {
                    if (Directory.Exists(path))
                    {
                        FindFiles(resultSet, path, matchExpression, flags);
                    }
                    else
                    {
                        AddOrReplaceOneFile(resultSet, path, matchExpression, flags);
                    }
                }
            }
            else
            {
                AddOrReplaceOneFile(resultSet, directoryName, matchExpression, flags);
            }
        }

        /// <summary>
        /// Compiles the pattern once and reuses it for the whole tree walk.
        /// </summary>
        public static void FindFiles(HashSet<string> resultSet, string directoryName, string regexMatchExpression, RegexOptions regexOptions, FindFilesFlags flags)
        {
            Regex matchExpression = new Regex(regexMatchExpression, regexOptions);
            FindFiles(resultSet, directoryName, matchExpression, flags);
        }

        public static void FindFiles(HashSet<string> resultSet, string directoryName, string regexMatchExpression, RegexOptions regexOptions)
        {
            Regex matchExpression = new Regex(regexMatchExpression, regexOptions);
            FindFiles(resultSet, directoryName, matchExpression, FindFilesFlags.None);
        }

        /// <summary>
        /// Uppercases with the invariant culture so comparisons of normalized paths ignore case.
        /// </summary>
        public static string NormalizePath(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            return NormalizePathNoToUpper(path).ToUpperInvariant();
        }

        public static string NormalizePathNoToUpper(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            var target = new StringBuilder(path);
            // Turns every forward slash into a backslash first, so the later steps see only one
            // kind of separator.
            target.Replace(DirectorySeparators[0], DirectorySeparators[1]);
            int oldLen;
            // Repeats the replacement until the length stops changing: one pass turns three
            // backslashes into two, and the next pass turns two into one.
            do
            {
                oldLen = target.Length;
                target.Replace(@"\\", @"\");
            } while (oldLen != target.Length);
            PathCanonicalize(target);
            // Trailing backslashes are trimmed, so "C:\" comes back as "C:" and a lone "\" comes
            // back empty.
            return target.ToString().TrimEnd(@"\".ToCharArray());
        }

        /// <summary>
        /// Raises the capacity to MAX_PATH before the native call writes its result back into the
        /// same buffer, using the buffer's current text as the source.
        /// </summary>
        public static void PathCanonicalizeNative(StringBuilder path)
        {
            path.EnsureCapacity(MAX_PATH);
            NativeMethods.PathCanonicalize(path, path.ToString());
        }

        /// <summary>
        /// Resolves "." and ".." parts in place, using the platform separator. Example: "C:\a\..\b"
        /// splits into C:, a, .., b; the path is rooted, so ".." drops a but never C:, and the kept
        /// parts rebuild as "C:\b". The leading empty part of a path such as "\a" is kept as its
        /// root, so "\a\..\.." ends as "\".
        /// </summary>
        public static void PathCanonicalize(StringBuilder path)
        {
            var pathArray = GetPathParts(path.ToString());
            bool modified = false;
            var left = new List<string>();

            // A path is rooted if it starts with a separator or if its first three characters form
            // a rooted path such as "C:\".
            bool isRooted = path.Length > 0 && path[0] == Path.DirectorySeparatorChar ||
                            (path.Length >= 3 && Path.IsPathRooted(path.ToString().Substring(0, 3)));
            // A UNC path starts with two separators; only its two leading empty parts are then
            // protected from "..".
            bool isUncPath = isRooted && path.Length >= 2 && path[1] == Path.DirectorySeparatorChar;

            foreach (string s in pathArray)
            {
                if (s.Equals(".."))
                {
                    if (!modified)
                    {
                        modified = true;
                    }
                    // Pops the last kept part only while something above the root remains: always
                    // when more than two parts are kept, when more than one is kept for a rooted
                    // non-UNC path, and when any is kept for a relative path. Otherwise the ".."
                    // is dropped, so "..\a" becomes "a".
                    if (left.Count > 2 ||
                        (!isUncPath && left.Count > 1 || !isRooted && left.Count > 0))
                    {
                        left.RemoveAt(left.Count - 1);
                    }
                    continue;
                }
                if (s.Equals("."))
                {
                    if (!modified)
                    {
                        modified = true;
                    }
                    continue;
                }
                left.Add(s);
            }

            // A path with no "." or ".." keeps its original text; only a modified path is rebuilt
            // from the kept parts, each followed by a separator.
            if (modified)
            {
                path.Remove(0, path.Length);
                foreach (string s in left)
                {
                    path.Append(s);
                    path.Append(Path.DirectorySeparatorChar);
                }
            }

            // Get rid of trailing \ because notmalizePath() call us to do that automaticaly.
            if (path.Length > 0 && path[path.Length - 1] == Path.DirectorySeparatorChar)
                path.Remove(path.Length - 1, 1);
            // If "" then convert to "\"
            if (path.Length == 0)
                path.Append(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Splits on both separators and keeps empty parts, so "\a\b\" gives "", a, b, "".
        /// </summary>
        public static string[] GetPathParts(string path)
        {
            return path.Split(DirectorySeparators.ToCharArray());
        }

        /// <summary>
        /// Strips the leading parts of rootPath from fullPath and joins the rest with "/". Example:
        /// "C:\a\b\c.txt" with root "C:\a" compares "C:/a" against the root, finds them equal once
        /// both are normalized (case and separator style ignored), and returns "b/c.txt".
        /// </summary>
        public static string RemoveRootPath(string fullPath, string rootPath)
        {
            string[] fullPathParts = GetPathParts(fullPath);
            int rootPathLength = GetPathParts(rootPath).Length;
            int wholeLength = fullPathParts.Length;
            // check if rootPath match fullPath
            if (!ArePathsEqual(String.Join("/", fullPathParts, 0, rootPathLength), rootPath))
            {
                throw new ArgumentException("Not same root path.", fullPath);
            }
            return string.Join("/", fullPathParts, rootPathLength, wholeLength - rootPathLength);
        }

        public static bool ArePathsEqual(string path1, string path2)
        {
            // Both sides are normalized and uppercased, so "c:/A/" equals "C:\a".
            return NormalizePath(path1) == NormalizePath(path2);
        }

        /// <summary>
        /// Returns a relative path string from a full path based on a base path provided.
        /// </summary>
        /// <param name="startingPoint">The path that at which to start relative resolution.</param>
        /// <param name="endpoint">The path at which to end relative resolution.</param>
        /// <returns>The relative path from startingPoint to endpoint.</returns>
        public static string GetRelativePath(string startingPoint, string endpoint)
        {
            if (string.IsNullOrEmpty(startingPoint))
                throw new ArgumentNullException("startingPoint");
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentNullException("endpoint");

            // Both paths are normalized with their case kept, so the returned path keeps the
            // caller's spelling.
            startingPoint = NormalizePathNoToUpper(startingPoint);
            endpoint = NormalizePathNoToUpper(endpoint);

            StringBuilder sb = new StringBuilder(MAX_PATH);
            // With no common root no relative path exists, so the full endpoint is returned.
            if (PathRelativePathTo(sb, startingPoint, FILE_ATTRIBUTE_DIRECTORY, endpoint, FILE_ATTRIBUTE_NORMAL) == 0)
                return endpoint;

            // Example: from "C:\a\b" to "C:\a\c\d.txt" the result is "..\c\d.txt".
            return sb.ToString();
        }

        public static Regex Glob2Regex(string glob,
            RegexOptions regexOptions = RegexOptions.IgnoreCase)
        {
            // Rejects regex grouping characters and the two control characters that the steps
            // below use as placeholders.
            int pos = glob.IndexOfAny("()[]|\x01\x02".ToCharArray());
            if (pos != -1)
                throw new ArgumentException("Illegal character found in glob at position:" + pos.ToString(CultureInfo.InvariantCulture));
            var sb = new StringBuilder("^" + glob);
            sb.Replace('{', '(');
            sb.Replace('}', ')');
            sb.Replace(',', '|');
            sb.Replace(@"\", "/");
            // Dots are escaped before "**" inserts its own unescaped dot and before "?" becomes a
            // dot.
            sb.Replace(".", @"\.");
            sb.Replace("/**/", "\x02"); // Turn "/**/" into single char so any preceding '*' expression won't match 0 separators
            sb.Replace("**", ".\x01"); // Turn "**" into two chars so expression "*" won't pick it up

            sb.Replace("/", @"[/\\]"); // Allow either "/" or "\" chars in pathnames!
            sb.Replace("*", @"[^/\\]*"); // "*" like usual, but don't allow separators
            sb.Replace("?", "."); // "?" like usual
            sb.Replace("\x01", "*"); // Bring back "**" as ".*" - i.e. look for anything
            sb.Replace("\x02", @"([/\\].*[/\\]|[/\\])"); // Convert "/**/" thingy so it matches 0 (or many) subdirectories.
            sb.Append("$");
            return new Regex(sb.ToString(), regexOptions);
        }

        /// <summary>
        /// Identical path strings count as equal without opening anything; otherwise both files are
        /// opened for reading, which throws if either one is missing.
        /// </summary>
        public static bool AreEqual(string file1, string file2)
        {
            if (file1 == file2)
                return true;

            FileStream fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
            FileStream fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read);
            // When the lengths differ, the files are unequal and no content is read.
            if (fs1.Length != fs2.Length)
            {
                fs1.Close();
                fs2.Close();
                return false;
            }

            int byteFs1, byteFs2;
            // Reads one byte from each file until the bytes differ or both files end. The lengths
            // are equal, so both reads reach -1 together, and matching -1 values mean the files
            // are equal.
            do
            {
                byteFs1 = fs1.ReadByte();
                byteFs2 = fs2.ReadByte();
            }
            while((byteFs1 == byteFs2) && byteFs1 != -1);

            fs1.Close();
            fs2.Close();

            return (byteFs1 == byteFs2);
        }

        #endregion
    }
}
