/*
 * Flags files as being deleted in background chunks: each chunk ORs IsFileDeleting, plus
 * IsFolderDeleting in folder mode, into the State of up to 2048 files and saves. In folder mode
 * the work list is reloaded with up to 4096 of the folder's files whose StateInternal lacks
 * IsFileDeleting, until a load finds none; in list mode the given files are processed once.
 * ProcessChunk returns false when the work is done or an exception is traced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary
{
    class ResetFileStateTask : Task
    {
        private LibraryAdapter libraryAdapter;
        /// <summary>
        /// Caller's files in list mode, or the current loaded batch in folder mode; starting empty
        /// makes a folder task's first call a load.
        /// </summary>
        private List<File> files2Delete = new List<File>();
        private int startIndex = 0;
        private Folder folder2Delete;
        private const int queryBlockSize = 4096;
        private const int saveBlockSize = 2048;

        public ResetFileStateTask(Folder folder, LibraryAdapter adapter)
            : base(TaskPriority.Idle)
        {
            folder2Delete = folder;
            libraryAdapter = adapter;
        }

        public ResetFileStateTask(IEnumerable<File> files, LibraryAdapter adapter)
            : base(TaskPriority.Idle)
        {
            files2Delete = new List<File>(files);
            libraryAdapter = adapter;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                // At the end of the list, list mode is finished and folder mode loads the next
                // batch; the load step itself flags nothing.
                if (startIndex >= files2Delete.Count)
                {
                    startIndex = 0;
                    if (folder2Delete == null)
                    {
                        return false;
                    }
                    else
                    {
                        libraryAdapter.Invoke(mediaLibrary =>
                        {
                            // Reloading instead of keeping an offset relies on files flagged and
                            // saved in earlier chunks no longer matching this filter.
                            var filesQuery = mediaLibrary.Entities.File
                                                    .Where(file => (file.FKFolder == folder2Delete.PKFolder)
                                                                  && ((file.StateInternal & (int)FileStates.IsFileDeleting) == 0))
                                                    .Take(queryBlockSize);
                            files2Delete = filesQuery.ToList();
                        });

                        if (!files2Delete.Any())
                        {
                            return false;
                        }
                        return true;
                    }
                }

                libraryAdapter.Invoke(mediaLibrary =>
                {
                    FileStates state = FileStates.IsFileDeleting;
                    if (folder2Delete != null)
                    {
                        state |= FileStates.IsFolderDeleting;
                    }
                    int currentIndex = startIndex;
                    for (; currentIndex < startIndex + saveBlockSize; currentIndex++)
                    {
                        if (currentIndex == files2Delete.Count)
                        {
                            break;
                        }
                        // OR keeps the file's other state bits.
                        files2Delete[currentIndex].State |= state;
                    }
                    startIndex = currentIndex;

                    // One save per block of at most 2048 files.
                    mediaLibrary.Save(true);
                });

                return true;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }
    }
}
