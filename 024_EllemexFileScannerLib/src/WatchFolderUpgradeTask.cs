/*
 * A one-pass scanning task that moves library entries for the demo content folder beside the
 * running assembly from the old folder-name casing to the new one. ProcessChunk runs the pending
 * sub-task. That sub-task renames matching indexed folders and folder entities inside
 * LibraryAdapter.Invoke, saves the library, and clears itself so that ProcessChunk reports no
 * further work.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows.Threading;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Update file path
    /// Rename folder "Demo content" to "Demo Content" in some places
    /// </summary>
    public class WatchFolderUpgradeTask : ScanningTask
    {
        private Action activeSubTask;
        private IndexedFolderCollection watchFolders;

        const string MediaHomeDemoContent = "Demo Content";
        const string OldMediaHomeDemoContentName = "Demo content";
        const string EllemexFolderName = "Ellemex 2028";

        /// <summary>
        /// The base constructor receives libraryAdapter before this null check runs.
        /// </summary>
        public WatchFolderUpgradeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.Normal, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }
            activeSubTask = ProcessWatchFolder;
        }



        /// <summary>
        /// Exceptions are only traced. If the sub-task throws, it is not cleared, so this returns
        /// true and the same sub-task runs again on the next call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return activeSubTask != null;
        }

        private void ProcessWatchFolder()
        {
            // Builds the expected demo folder path with a trailing separator; for an assembly in
            // C:\App this gives C:\App\Demo Content\.
            String fileFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                + "\\" + MediaHomeDemoContent + Path.DirectorySeparatorChar;
            

            // Library paths are compared under the "Ellemex 2017" folder name, so the install
            // folder name is swapped before matching.
            fileFolder = fileFolder.Replace(EllemexFolderName, "Ellemex 2017");

            LibraryAdapter.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
            {
                watchFolders = mediaLibrary.IndexedFolders;
                if (watchFolders != null)
                {
                    foreach (var watchFolder in watchFolders)
                    {
                        // A watch folder matches when its path is a prefix of the demo path, which
                        // covers the demo folder itself and any folder above it. Only the
                        // old-casing text in its name is replaced.
                        if (fileFolder.StartsWith(watchFolder.FolderPath, StringComparison.OrdinalIgnoreCase))
                        {
                            watchFolder.Rename(watchFolders, watchFolder.FolderName.Replace(OldMediaHomeDemoContentName, MediaHomeDemoContent));
                        }
                    }
                }

                var folders = mediaLibrary.Entities.Folder;
                if (folders != null)
                {
                    // Drops the first two characters, which for a drive path are the letter and
                    // the colon, so Folder entities are matched by their FolderName from the root
                    // onward.
                    fileFolder = fileFolder.Substring(2);
                    foreach (var folder in folders)
                    {
                        if (folder.FolderName.StartsWith(fileFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            folder.FolderName = folder.FolderName.Replace(OldMediaHomeDemoContentName, MediaHomeDemoContent);
                        }
                    }
                }

                // Both rename passes are saved together before the sub-task is cleared.
                mediaLibrary.Save(true);


            }, DispatcherPriority.Normal);
            activeSubTask = null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
