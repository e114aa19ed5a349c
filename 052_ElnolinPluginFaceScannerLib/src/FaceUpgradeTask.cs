/*
 * Moves face data kept one file each in nested folders under the face root into the face thumbnail
 * provider's storage, then deletes the migrated files and their folders. The class runs as an
 * idle-priority Task. Each ProcessChunk call runs the current sub-task, which converts at most
 * chunkSize files before returning. ProcessChunk returns true until a full pass clears that
 * sub-task. Files that fail to convert or delete are remembered, so later passes skip them and
 * keep their folders. A completed, unaborted run with no failures sets a library configuration
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Windows.Threading;

namespace Elnolin.Plugin.FaceScannerLib
{
    public class FaceUpgradeTask : Task
    {
        /// <summary>
        /// Length of the hex name that GetFaceName builds from the last three path parts.
        /// </summary>
        private const int guid_string_length = 32;
        /// <summary>
        /// Maximum number of files converted in one call of UpdateFaceFiles.
        /// </summary>
        private const int chunkSize = 256;
        private LibraryAdapter libraryAdapter = MediaLibraries.LocalLibrary;
        /// <summary>
        /// Files that failed to convert or to delete. They are not retried, their folders are kept,
        /// and any entry here blocks the completion flag.
        /// </summary>
        private HashSet<string> failedFiles = new HashSet<string>();
        /// <summary>
        /// Work run by ProcessChunk; it becomes null once a full pass has completed.
        /// </summary>
        private Action activeSubTask;
        private string faceFolderPath;
        private IEnumerable<string> subDirectories;

        /// <summary>
        /// A failure reading the root folder is only traced; faceFolderPath then stays null, and
        /// Directory.Exists returns false for it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public FaceUpgradeTask()
            : base(TaskPriority.Idle)
        {
            try
            {
                this.activeSubTask = UpdateFaceFiles;
                this.faceFolderPath = libraryAdapter.GetFaceRootFolder();
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }
        /// <summary>
        /// Runs the sub-task and traces any exception, then returns true while a sub-task is still
        /// set.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (this.activeSubTask != null)
                {
                    this.activeSubTask();
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }

            return (this.activeSubTask != null);
        }

        /// <summary>
        /// Walks the face directories, their subfolders and their files, converting each file that
        /// has not already failed. After chunkSize files it returns from inside the try. The
        /// finally still closes the defer-flush scope and deletes what was migrated, but
        /// activeSubTask stays set, so the next call rescans a tree without those files. Only a
        /// pass that reaches the end clears activeSubTask.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void UpdateFaceFiles()
        {
            List<string> dirToRemove = new List<string>();
            List<string> filesToRemove = new List<string>();
            IDisposable disposable = null;
            int count = 0;
            try
            {
                // If the root is missing, subDirectories keeps its earlier value.
                if (Directory.Exists(this.faceFolderPath))
                {
                    this.subDirectories = Directory.GetDirectories(this.faceFolderPath);
                }

                if (!this.subDirectories.IsNullOrEmpty())
                {
                    foreach (var faceDir in this.subDirectories)
                    {
                        if (faceDir.IsNullOrEmpty())
                        {
                            continue;
                        }

                        var lastFolders = Directory.GetDirectories(faceDir);
                        bool keepFaceDir = false;

                        if (!lastFolders.IsNullOrEmpty())
                        {
                            foreach (var folder in lastFolders)
                            {
                                if (folder.IsNullOrEmpty())
                                {
                                    continue;
                                }

                                var facesInFolder = Directory.GetFiles(folder);
                                if (!facesInFolder.IsNullOrEmpty())
                                {
                                    foreach (var @file in facesInFolder)
                                    {
                                        if (!this.failedFiles.Contains(@file))
                                        {
                                            ++count;
                                            if (disposable == null)
                                            {
                                                // The scope is opened on the first file converted in
                                                // this call and disposed in finally, so a call that
                                                // converts nothing opens none.
                                                disposable = FaceThumbnailProvider.Instance.DeferFlush();
                                            }

                                            bool? result;
                                            try
                                            {
                                                result = WriteFaceToNewFile(@file);
                                            }
                                            catch (Exception exception)
                                            {
                                                MHStackTrace.Instance.Trace(exception);
                                                result = false;
                                            }
                                            // A null result, returned for files that are neither
                                            // face nor fir files or whose name is invalid, counts
                                            // as done, so those files are deleted too; only false
                                            // marks a failure.
                                            if (result != false)
                                            {
                                                filesToRemove.Add(@file);
                                            }
                                            else
                                            {
                                                this.failedFiles.Add(@file);
                                            }

                                            if (count >= chunkSize)
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }
                                // A folder is listed for removal only after all its files were
                                // visited and none of them failed. On an early return, or when one
                                // of its files failed, the folder being worked on is kept.
                                if (facesInFolder.Any(f => this.failedFiles.Contains(f)))
                                {
                                    keepFaceDir = true;
                                }
                                else
                                {
                                    dirToRemove.Add(folder);
                                }
                            }
                        }
                        // The face directory is deleted recursively unless one of its subfolders
                        // kept a failed file.
                        if (!keepFaceDir)
                        {
                            dirToRemove.Add(faceDir);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            finally
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                    disposable = null;
                }
                // This also runs after the early return, so converted files are deleted chunk by
                // chunk.
                DeleteUnnecessaryFiles(filesToRemove, dirToRemove);
            }

            this.activeSubTask = null;
        }

        /// <summary>
        /// Deletes files first, then directories recursively. A file that cannot be deleted is
        /// added to failedFiles, which keeps it out of later passes and blocks the completion flag.
        /// A directory that cannot be deleted is only traced.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DeleteUnnecessaryFiles(IEnumerable<string> files, IEnumerable<string> dirs)
        {
            foreach (var file in files)
            {
                try
                {
                    System.IO.File.Delete(file);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                    this.failedFiles.Add(file);
                }
            }
            foreach (var dir in dirs)
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }
        }

        /// <summary>
        /// Passes a file ending in "face" as AddFaceStream's first stream and one ending in "fir"
        /// as its second, under the name from GetFaceName, and returns the result. Returns null for
        /// other endings or an invalid name. The ending test compares only trailing characters,
        /// with no dot.
        /// </summary>
        private static bool? WriteFaceToNewFile(string file)
        {
            if (file.EndsWith("face", StringComparison.OrdinalIgnoreCase))
            {
                string faceName = GetFaceName(file);
                if (string.IsNullOrEmpty(faceName))
                {
                    return null;
                }

                using (FileStream inputStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return FaceThumbnailProvider.Instance.AddFaceStream(faceName, inputStream, null);
                }
            }
            else if (file.EndsWith("fir", StringComparison.OrdinalIgnoreCase))
            {
                var faceName = GetFaceName(file);
                if (!string.IsNullOrEmpty(faceName))
                {
                    using (FileStream inputStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return FaceThumbnailProvider.Instance.AddFaceStream(faceName, null, inputStream);
                    }
                }
            }
            return default(bool?);
        }

        /// <summary>
        /// Drops everything from the last dot, splits the rest on backslashes and joins the last
        /// three parts: two folder names and the file's base name. The result must be 32 hex digits
        /// in either case, or the empty string is returned. Example: a path ending in \3f\a2\ plus
        /// 28 hex digits and .face yields 3fa2 followed by those 28 digits.
        /// </summary>
        private static string GetFaceName(string filePath)
        {
            string[] pathParts = filePath.Substring(0, filePath.LastIndexOf(".", filePath.Length - 1, StringComparison.OrdinalIgnoreCase)).Split('\\');
            if (pathParts.Count() < 3)
            {
                return String.Empty;
            }
            string guidstr = pathParts[pathParts.Count() - 3] + pathParts[pathParts.Count() - 2] + pathParts[pathParts.Count() - 1];
            if (guidstr.Length != guid_string_length)
            {
                return String.Empty;
            }
            if (!guidstr.All(c => ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))))
            {
                return String.Empty;
            }

            return guidstr;
        }

        /// <summary>
        /// Only when the task was not aborted and nothing failed is the
        /// LibraryUpgrade.FaceUpgradeConfig.Bool value set to "true" and saved. This runs through
        /// the library's Invoke at Normal dispatcher priority, and nothing is written if the key
        /// does not exist.
        /// </summary>
        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            if (!this.IsAborted && !this.failedFiles.Any())
            {
                MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    var configs = mediaLibrary.Entities.Configuration.Where(item => item.Key == "LibraryUpgrade.FaceUpgradeConfig.Bool").FirstOrDefault();
                    if (configs != null)
                    {
                        configs.Value = "true";
                        mediaLibrary.Save(true);
                    }
                }, DispatcherPriority.Normal);
            }
        }
    }
}
