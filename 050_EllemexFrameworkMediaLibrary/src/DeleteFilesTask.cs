/*
 * Deletes media library files in the background, in one of two modes: every file of one folder
 * that carries IsFileDeleting and then the folder itself, or a given list of files. ProcessChunk
 * alternates two steps: when the current batch is used up it loads the next one of up to 4096
 * files, and otherwise it deletes up to 2048 files of that batch, removes their FileTag2-related
 * entries and saves. It returns false once a load finds nothing or an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary
{
    class DeleteFilesTask : Task
    {
        private LibraryAdapter libraryAdapter;
        /// <summary>
        /// Current batch; startIndex marks how far its deletion has got, and reaching its end
        /// triggers the next load.
        /// </summary>
        private List<File> files2Process = new List<File>();
        private int startIndex = 0;
        private int taskIdentity;
        private Folder folder4Del;
        /// <summary>
        /// Caller's list in list mode, handed out in slices tracked by files4DelIndex; null in
        /// folder mode, where ProcessChunk sees folder4Del set instead.
        /// </summary>
        private List<File> files4Del;
        private int files4DelIndex = 0;
        /// <summary>
        /// One loaded batch of 4096 files takes two delete chunks of 2048.
        /// </summary>
        private const int queryBlockSize = 4096;
        private const int saveBlockSize = 2048;

        public DeleteFilesTask(LibraryAdapter adapter, Folder folder, int taskId)
            : base(TaskPriority.Idle)
        {
            libraryAdapter = adapter;
            taskIdentity = taskId;
            folder4Del = folder;
        }

        public DeleteFilesTask(LibraryAdapter adapter, IEnumerable<File> files, int taskId)
            : base(TaskPriority.Idle)
        {
            libraryAdapter = adapter;
            taskIdentity = taskId;
            files4Del = new List<File>(files);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                // Load step, which deletes nothing itself. Example in list mode with 5000 files:
                // load 4096, delete 2048 and 2048, load the last 904, delete them, then a load
                // finds nothing and the task returns false.
                if (startIndex >= files2Process.Count)
                {
                    startIndex = 0;
                    libraryAdapter.Invoke(mediaLibrary =>
                    {
                        if (folder4Del != null)
                        {
                            // Folder mode reloads instead of keeping an offset, since files
                            // deleted and saved in earlier chunks are no longer returned.
                            var filesQuery = mediaLibrary.Entities.File
                                                    .Where(file => ((file.StateInternal & (int)FileStates.IsFileDeleting) != 0) &&
                                                                   (file.FKFolder == folder4Del.PKFolder))
                                                    .Take(queryBlockSize);
                            files2Process = filesQuery.ToList();
                        }
                        else
                        {
                            // With 5000 files and files4DelIndex 4096, fetchCount is 904.
                            int fetchCount = Math.Min(files4Del.Count - files4DelIndex, queryBlockSize);
                            if (fetchCount > 0)
                            {
                                files2Process = files4Del.GetRange(files4DelIndex, fetchCount);
                                files4DelIndex += fetchCount;
                            }
                            else
                            {
                                files2Process = new List<File>();
                            }
                        }
                        // Only in folder mode and once no flagged file is left is the folder row
                        // deleted and saved; a failure there is traced and the task still ends.
                        if (!files2Process.Any() && folder4Del != null)
                        {
                            try
                            {
                                mediaLibrary.Entities.DeleteObject(folder4Del);
                                mediaLibrary.Save(true);
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }
                    });

                    if (!files2Process.Any())
                    {
                        return false;
                    }
                    return true;
                }

                libraryAdapter.Invoke(mediaLibrary =>
                {
                    List<File> files = new List<File>();
                    int currentIndex = startIndex;
                    // Stops early at the end of the batch; an exception for one file is traced and
                    // the loop goes on.
                    for (; currentIndex < startIndex + saveBlockSize; currentIndex++)
                    {
                        if (currentIndex == files2Process.Count)
                        {
                            break;
                        }
                        try
                        {
                            files.Add(files2Process[currentIndex]);
                            // List mode marks each file for deletion here, before its related
                            // entries are removed; folder mode does so after them, further down.
                            if (folder4Del == null)
                            {
                                mediaLibrary.Entities.DeleteObject(files2Process[currentIndex]);
                            }
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                        }
                    }
                    startIndex = currentIndex;

                    if (!files.Any())
                    {
                        return;
                    }

                    FileTag2.DeleteFileRelatedEntriesSync(mediaLibrary, files.Select(f => f.PKFile).ToArray());

                    if (folder4Del != null)
                    {
                        foreach (var file in files)
                        {
                            mediaLibrary.Entities.DeleteObject(file);
                        }
                    }

                    mediaLibrary.Save(true);
                });

                return true;
            }
            catch (Exception ex)
            {
                // Any exception escaping a step ends the task with false.
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        public int TaskIdentity { get { return taskIdentity; } }
        /// <summary>
        /// -1 in list mode; FileEraser passes this value when a completed task's folder id is
        /// removed from its stored list.
        /// </summary>
        internal long DeletingFolderId { get { return (folder4Del != null) ? folder4Del.PKFolder : -1; } }
    }
}
