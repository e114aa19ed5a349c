/*
 * Deletes files in the library's storage folders whose guid, taken from the file path, matches no
 * File entity's UniqueId. It runs as a chunked task: each ProcessChunk call runs the current step
 * in activeSubTask, and the task ends once that step is null. Initialize runs first; it snapshots
 * all UniqueIds on the library dispatcher, prepares a lazy walk over every storage folder's
 * subdirectories, and then switches to Process. Process handles one directory per chunk. Count
 * reports how many files were deleted.
 */
namespace Ellemex.FileScannerLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Ellemex.Framework.SmmBasics;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Extensions;
    using Ellemex.Framework.MediaLibrary.Helper;

    using MediaHome;

    using Ellemex.Library.Extensions;
    using System.Linq.Expressions;

    public class CleanupTask : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// Projects every File entity to its UniqueId; it is used both for the initial snapshot and
        /// for the per-file re-check against the current entities.
        /// </summary>
        private static readonly QueryAdapter0<Entities, IQueryable<string>> CleanUpQuery =
            new QueryAdapter0<Entities, IQueryable<string>>(entities => entities.File.Select(file => file.UniqueId));
        private readonly LibraryAdapter libraryAdapter;
        /// <summary>
        /// Guids known to belong to library entities; it grows when a re-check finds a guid that
        /// was missing from the snapshot, so later files with that guid skip the query.
        /// </summary>
        private HashSet<string> guidLookUp;
        /// <summary>
        /// Held across chunks; each Process call advances it by exactly one directory.
        /// </summary>
        private IEnumerator<IDirectoryInfo> directoryEnumerator;
        private IFileSystem fileSystem;
        /// <summary>
        /// Step run by the next ProcessChunk call; null means the task is finished.
        /// </summary>
        private Action activeSubTask;
        private int count;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public CleanupTask(LibraryAdapter libraryAdapter, IFileSystem fileSystem)
            : base(TaskPriority.Normal)
        {
            try
            {
                this.libraryAdapter = libraryAdapter;
                this.fileSystem = fileSystem;
                this.activeSubTask = this.Initialize;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                // If a step throws, the exception is traced and activeSubTask is unchanged, so the
                // same step runs again on the next chunk; for Process that moves on to the next
                // directory.
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return this.activeSubTask != null;
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        private void Initialize()
        {
            // The guid snapshot is taken on the library's dispatcher. Entities added later are
            // missing from it, so each candidate is checked again before it is deleted.
            this.libraryAdapter.Invoke(mediaLibrary => { this.guidLookUp = new HashSet<string>(CleanUpQuery.Invoke(mediaLibrary.Entities)); }, System.Windows.Threading.DispatcherPriority.Normal);

            // SelectMany is lazy, so storage folders are walked only as Process calls MoveNext.
            var directories = this.libraryAdapter.AllFileStorageFolders.SelectMany(item => this.fileSystem.GetDirectoriesRecursive(new Uri(item)));
            this.directoryEnumerator = directories.GetEnumerator();
            this.activeSubTask = Process;
        }

        private void Process()
        {
            if (this.directoryEnumerator.MoveNext())
            {
                RemoveOrphanedFiles(this.directoryEnumerator.Current);
            }
            else
            {
                this.activeSubTask = null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RemoveOrphanedFiles(IDirectoryInfo directoryInfo)
        {
            foreach (var file in directoryInfo.GetFiles())
            {
                var fileGuid = MediaLibrary.GetGuidFromPath(file.Uri.LocalPath);
                // Files whose path yields no guid are never deleted.
                if (fileGuid != null && !this.guidLookUp.Contains(fileGuid))
                {
                    try
                    {
                        var known = false;
                        // The query runs again on the dispatcher for each candidate, so entities
                        // added after the snapshot still protect their files.
                        this.libraryAdapter.Invoke(mediaLibrary => { known = CleanUpQuery.Invoke(mediaLibrary.Entities).Contains(fileGuid); }, System.Windows.Threading.DispatcherPriority.Normal);
                        if (known)
                        {
                            this.guidLookUp.Add(fileGuid);
                            continue;
                        }

                        // Count rises only when Delete returns without throwing; a failure is
                        // traced and the loop moves to the next file.
                        file.Delete();
                        ++this.count;
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
        }
    }
}
