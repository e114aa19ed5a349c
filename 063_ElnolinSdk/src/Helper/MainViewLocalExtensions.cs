/*
 * Classifies dropped paths for drag-and-drop: the DragEventArgs extension checks for supported
 * media first and then for subtitle files, returning a number for the first kind it finds. The
 * path-list extension checks dropped files and the top level of dropped folders, and it logs any
 * exception and then returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;
using Ellemex.Framework.MediaLibrary.Helper;



namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Provides Mian View Local Extensions.
    /// </summary>
    public static class MainViewLocalExtensions
    {
        /// <summary>
        /// supportedSubtitleExtension.
        /// </summary>
        private static readonly string[] supportedSubtitleExtension = { ".srt", ".sub", ".ass", ".ssa", ".vtt", ".smi" };

        /// <summary>
        /// GetSupportedMediaFilePaths is used to get Supported Media File Paths.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns>Int value.</returns>
        public static int GetSupportedMediaFilePaths(this DragEventArgs e)
        {
            if (null != e && null != e.Data)
            {
                if (e.Data.GetData(DataFormats.FileDrop) is IEnumerable<string> draggedPaths)
                {
                    // Media takes priority: a drop containing both a movie and an .srt file
                    // returns 2, not 10002.
                    if (GetSupportedMediaFilePaths(draggedPaths))
                    {
                        return 2;
                    }
                    // Only reached when no supported media is found; the first path with a
                    // subtitle extension returns 10002, and otherwise the result is 0.
                    foreach (string path in draggedPaths)
                    {
                        string extension = Path.GetExtension(path);
                        for (int i = 0; i < supportedSubtitleExtension.Length; i++)
                        {
                            if (0 == string.Compare(extension, supportedSubtitleExtension[i], StringComparison.OrdinalIgnoreCase))
                            {
                                return 10002;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// GetSupportedMediaFilePaths is used to get Supported Media File Paths.
        /// </summary>
        /// <param name="paths">The paths.</param>
        /// <returns>Boolean value.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool GetSupportedMediaFilePaths(this IEnumerable<string> paths)
        {
            try
            {
                if (null != paths)
                {
                    // Files are the paths that are not existing directories, so a path that does
                    // not exist counts as a file here; the query is lazy and checks the disk again
                    // each time it is enumerated.
                    IEnumerable<string> files = paths.Where(path => false == Directory.Exists(path)).Select(path => path);
                    if (files.Any())
                    {
                        // A file counts only if FileOperations.Exists accepts it and its extension
                        // passes IsSupported; one such file is enough.
                        if (files.OfType<string>().Where(file => Ellemex.MediaLibrary.FileOperations.Exists(file))
                            .Select(file => new FileInfo(file)).Where(file => file.Extension.IsSupported())
                            .Select(file => file.FullName).Any())
                        {
                            return true;
                        }
                    }

                    // When no path is a directory, the directory search is skipped and false is
                    // returned.
                    if (files.Count() == paths.Count())
                    {
                        return false;
                    }

                    IEnumerable<string> directories = paths.Where(path => Directory.Exists(path)).Select(path => path);
                    if (directories.Any())
                    {
                        foreach (string dp in directories.OfType<string>())
                        {
                            // Only files directly inside each dropped folder are examined
                            // (GetFiles without subfolders); the first folder that holds a
                            // supported file ends the search with true.
                            if (new DirectoryInfo(dp).GetFiles().Where(file => file.Extension.IsSupported())
                            .Select(file => file.FullName).Any())
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a folder that cannot be read, is traced and then treated as
                // "no supported media" by falling through to false.
                MHStackTrace.Instance.Trace(ex);
            }
            return false;
        }
    }
}
