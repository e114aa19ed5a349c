/*
 * Supplies the default output and temporary folders, plus string helpers that strip or reject the
 * characters .NET reports as invalid in paths or file names. Every length check reads the single
 * static _maxPathLength, so changing that field moves all limits together. GetUniqueFilePath and
 * GetUniqueFilePathForChapter probe the disk with File.Exists and return the first candidate name
 * that is not taken.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Properties;
using System.Windows;

namespace Ellemex.Recode.Helper
{
    internal class DefaultPaths
    {
        #region EllemexRecode Directory
        /// <summary>
        /// Upper bound used by MakePathValid, ReplaceInvalidChar and both PreCheck methods. It is a
        /// public mutable field, so one write changes all of them, while MaxPathLength only reads
        /// it.
        /// </summary>
        public static int _maxPathLength = 246;
        public static int MaxPathLength { get { return _maxPathLength; } }

        public static string UserOutputPath()
        {
            // Falls back to the Personal folder when Videos is not defined. If both are empty,
            // AddTrailingSlash returns the empty string and the result is only the relative
            // subfolder name.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return AddTrailingSlash(path) + "Ellemex Recode\\";
        }

        public static string RecodeTempPath()
        {
            // Path.GetTempPath already ends with a separator, so plain concatenation gives a
            // well-formed folder path.
            return Path.GetTempPath() + "Ellemex Recode\\";
        }

        #endregion

        public static string AddTrailingSlash(string path)
        {
            // Null and empty pass through unchanged rather than becoming a lone backslash.
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            if (!path.EndsWith("\\"))
            {
                path += "\\";
            }
            return path;
        }

        public static string RemoveTrailingSlash(string path)
        {
            // Only one trailing backslash is removed, so a path ending in two keeps one. The input
            // must not be null.
            if (path.EndsWith("\\"))
            {
                path = path.Remove(path.Length - 1);
            }

            return path;
        }

        public static string MakePathValid(String pathStr, int additionalCharacter = 0)
        {
            // Invalid path characters are deleted, not substituted. The truncation then leaves
            // room for additionalCharacter more characters: a 300-character path with
            // additionalCharacter 10 is cut to 236.
            foreach (char c in Path.GetInvalidPathChars())
            {
                pathStr = pathStr.Replace(c.ToString(), "");
            }

            if (pathStr.Length > _maxPathLength - additionalCharacter)
            {
                pathStr = pathStr.Remove(_maxPathLength - additionalCharacter);
            }

            return pathStr;
        }

        public static string ReplaceInvalidChar(String pathStr)
        {
            if (string.IsNullOrEmpty(pathStr))
                return pathStr;

            // Truncation happens before invalid characters are removed, so the result can end up
            // shorter than the limit.
            if (pathStr.Length > _maxPathLength)
                pathStr = pathStr.Substring(0, _maxPathLength);

            foreach (char c in Path.GetInvalidFileNameChars())
            {
                if (pathStr.Contains(c))
                {
                    pathStr = pathStr.Replace(c.ToString() ?? "", "");
                }
            }

            return pathStr;
        }

        public static bool PreCheckFileNameValid(String pathStr)
        {
            // Null, empty, over-long input, and anything Path.GetDirectoryName rejects with an
            // exception all give false.
            if (string.IsNullOrEmpty(pathStr) || pathStr.Length > _maxPathLength)
            {
                return false;
            }

            try
            {
                Path.GetDirectoryName(pathStr);
            }
            catch(Exception)
            {
                return false;
            }

            // The invalid file-name set includes the directory separators and the colon, so a
            // string with folders in it fails here. This method accepts bare names only, while
            // PreCheckPathValid uses the looser path set.
            foreach (var item in Path.GetInvalidFileNameChars())
            {
                if (pathStr.Contains(item))
                    return false;
            }

            return true;
        }

        public static bool PreCheckPathValid(String pathStr)
        {
            if (string.IsNullOrEmpty(pathStr) || pathStr.Length > _maxPathLength)
            {
                return false;
            }

            try
            {
                Path.GetDirectoryName(pathStr);
            }
            catch (Exception)
            {
                return false;
            }

            foreach (var item in Path.GetInvalidPathChars())
            {
                if (pathStr.Contains(item))
                    return false;
            }

            return true;
        }

        public static bool GetUniqueFilePath(String filePath, out string uniquePath, int numTries = 200)
        {
            var path = filePath;
            // The counter goes before the extension: for C:\out\clip.mp4 the candidates are
            // clip.mp4, clip (1).mp4, clip (2).mp4 and so on.
            var parentPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));
            var extension = Path.GetExtension(filePath);

            // The bound is inclusive, so the original name plus (1) through (numTries) are tested,
            // 201 names with the default. The name built on the last pass is never tested.
            for (var i = 0; i <= numTries; i++)
            {
                if (!File.Exists(path))
                {
                    uniquePath = path;
                    return true;
                }

                path = parentPath + " (" + (i + 1).ToString() + ")" + extension;
            }

            uniquePath = string.Empty;
            return false;
        }
        /// <summary>
        /// GetUniqueFilePathForChapter
        /// </summary>
        /// <param name="filePath">given path</param>
        /// <param name="uniquePath">path returned</param>
        /// <param name="chapterIndex">new chapter index returned</param>
        /// <param name="startIndex">chapterIndex in given path (filePath)</param>
        /// <param name="numTries">number of seeking</param>
        /// <returns>flag</returns>
        public static bool GetUniqueFilePathForChapter(String filePath, out string uniquePath, out int chapterIndex, int startIndex = 1, int numTries = 9999)
        {
            // Unlike GetUniqueFilePath, the unsuffixed name itself is never tried; every candidate
            // carries a chapter suffix.
            var parentPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));
            var extension = Path.GetExtension(filePath);

            // On failure chapterIndex stays at startIndex, so it is meaningful only when the
            // method returns true.
            chapterIndex = startIndex;

            // numTries is the highest index tried, not a count: with startIndex 5 and the default,
            // indexes 5 through 9999 are probed.
            for (var i = startIndex; i <= numTries; i++)
            {
                // Zero-pads to four digits: 7 gives _0007, 42 gives _0042, 1234 gives _1234.
                // Indexes of 10000 or more keep all their digits.
                var addString = "_" + (i < 10 ? "000" + i : (i < 100 ? "00" + i : (i < 1000 ? "0" + i : "" + i)));
                var path = parentPath + addString + extension;
                if (!File.Exists(path))
                {
                    chapterIndex = i;
                    uniquePath = path;
                    return true;
                }
            }

            uniquePath = string.Empty;
            return false;
        }
    }
}
