/*
 * Deletes, at idle priority, the File entities that the scanner settings report as excluded. The
 * task runs in chunks through activeSubTask: Initialize obtains the excluded-file enumerator on
 * the library dispatcher, and DeleteChunk then deletes up to chunkSize entities per call, saving
 * once per chunk. When the enumerator is used up it is disposed and activeSubTask becomes null, so
 * ProcessChunk returns false. Count counts every entity taken from the enumerator, including
 * detached ones that are skipped.
 */
namespace Ellemex.FileScannerLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Ellemex.Framework.SmmBasics;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;

    using Ellemex.Library.Extensions;

    using Debug = System.Diagnostics.Trace;

    using MediaHome;

    public class DeleteSmallFilesTask : Ellemex.Framework.SmmBasics.Task
    {
        private const int chunkSize = 512;
        private readonly LibraryAdapter libraryAdapter;
        private readonly FileScannerSettings settings;
        /// <summary>
        /// Built on the dispatcher in Initialize, read across chunks, and disposed in DeleteChunk
        /// after the last chunk.
        /// </summary>
        private IEnumerator<File> fileEnumerator;
        private Action activeSubTask;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public DeleteSmallFilesTask(LibraryAdapter libraryAdapter, FileScannerSettings settings)
            : base(TaskPriority.Idle)
        {
            try
            {
                this.libraryAdapter = libraryAdapter;
                this.settings = settings;
                // The first ProcessChunk call runs Initialize; if a step throws, it stays active
                // and is retried on the next chunk.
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
                if (this.activeSubTask != null)
                {
                    this.activeSubTask();
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return this.activeSubTask != null;
        }

        public int Count { get; private set; }

        private void Initialize()
        {
            // GetExcludedFiles runs inside the dispatcher call, and only its enumerator is kept
            // for later chunks.
            this.fileEnumerator = this.libraryAdapter.Invoke(
                mediaLibrary =>
            {
                var excluded = this.settings.GetExcludedFiles(mediaLibrary);
                return excluded.GetEnumerator();
            }, System.Windows.Threading.DispatcherPriority.Normal);

            this.activeSubTask = this.DeleteChunk;
        }

        private void DeleteChunk()
        {
            var chunk = this.fileEnumerator.Take(chunkSize);
            if (chunk.Any())
            {
                this.libraryAdapter.Invoke(
                    mediaLibrary =>
                    {
                        foreach (var file in chunk)
                        {
                            // A detached entity is not tracked by the context, so it is logged and
                            // skipped instead of passed to DeleteObject.
                            if (file.EntityState == System.Data.Entity.EntityState.Detached)
                            {
                                Debug.TraceError("cannot delete detached entity");
                            }
                            else
                            {
                                mediaLibrary.Entities.DeleteObject(file);
                            }

                            // Incremented for detached entities as well, so Count is the number
                            // processed rather than the number deleted.
                            ++this.Count;
                        }

                        // One save per chunk, e.g. 1,200 excluded files give saves after 512,
                        // 1,024 and 1,200 entities.
                        mediaLibrary.Save(true);
                    }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            else
            {
                // An empty chunk ends the task; the enumerator is disposed before activeSubTask is
                // cleared.
                this.fileEnumerator.Dispose();
                this.activeSubTask = null;
            }
        }
    }
}
