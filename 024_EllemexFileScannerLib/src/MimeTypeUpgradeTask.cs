/*
 * Fills in missing MIME types for library files as a lowest-priority scanning task that works in
 * chunks. ProcessChunk runs whichever step activeSubTask points at, and QueryFiles and
 * ProcessFiles hand control back and forth by reassigning it. The first QueryFiles collects every
 * file whose MimeType is empty, ordered by PKFile. Each later QueryFiles takes up to chunkSize of
 * them, and ProcessFiles reads each file's MIME type metadata and saves the library once per
 * chunk. The task ends when a query step leaves activeSubTask null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Scanning task to update mime type information.
    /// </summary>
    public class MimeTypeUpgradeTask: ScanningTask
    {
        /// <summary>
        /// Step that ProcessChunk runs next; null means the task is finished, and ProcessChunk then
        /// returns false.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Enumerator over the current chunk; the previous one is disposed before it is replaced,
        /// and again in Dispose.
        /// </summary>
        private IEnumerator<File> itemEnumerator;
        /// <summary>
        /// Files still waiting after the current chunk; becomes null once a chunk comes out shorter
        /// than chunkSize, so the next QueryFiles ends the task.
        /// </summary>
        private List<File> nextItems;
        /// <summary>
        /// Computed once; being non-null is what makes later QueryFiles calls skip the query.
        /// </summary>
        private List<File> allFilesToProcess;
        private List<File> filesToProcess;
        /// <summary>
        /// Example: 300 pending files give chunks of 128, 128 and 44; with exactly 256, the third
        /// query takes from an empty list and ends the task.
        /// </summary>
        private int chunkSize = 128;

        /// <summary>
        /// CTor
        /// </summary>
        public MimeTypeUpgradeTask([NotNull] LibraryAdapter libraryAdapter)
            : base(TaskPriority.LowerMost, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            // Every run starts with the query step.
            activeSubTask = QueryFiles;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "To process unknown exceptions (because of 3)rd createe code call back to main thread")]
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
                // The exception is swallowed and activeSubTask keeps whatever value it had when it
                // was thrown, so that step runs again on the next chunk.
                MHStackTrace.Instance.Trace(ex);
            }

            // True tells the scheduler more chunks remain.
            return activeSubTask != null;
        }

        private void QueryFiles()
        {
            LibraryAdapter.Invoke(mediaLibrary =>
            {
                if (allFilesToProcess == null)
                {
                    // All file entities are loaded first, so the filter and sort below run in
                    // memory.
                    var entities = mediaLibrary.Entities.File.ToList();

                    allFilesToProcess = entities
                        .Where(file => string.IsNullOrEmpty(file.MimeType))
                        .OrderBy(f => f.PKFile)
                        .ToList();
                    nextItems = allFilesToProcess.OfType<File>().ToList();
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);

            if (nextItems != null)
            {
                filesToProcess = nextItems.Take(chunkSize).ToList();
                // A full chunk may still be the last one, in which case the skip leaves an empty
                // list rather than null.
                nextItems = (filesToProcess.Count == this.chunkSize)
                    ? nextItems.Skip(chunkSize).ToList()
                    : null;
            }
            else
            {
                filesToProcess = null;
            }

            // Nothing left to process, so the task ends here.
            if (filesToProcess.IsNullOrEmpty())
            {
                this.activeSubTask = null;
                return;
            }

            if (!filesToProcess.Any())
            {
                activeSubTask = null;
                return;
            }

            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
            }

            itemEnumerator = filesToProcess.GetEnumerator();
            activeSubTask = ProcessFiles;
        }

        protected virtual void ProcessFiles()
        {
            // The current chunk holds at most chunkSize files, so this covers all of it.
            var files = this.itemEnumerator.Take(chunkSize);

            LibraryAdapter.Invoke(mediaLibrary =>
            {
                foreach (var file in files)
                {
                    // A file that fails, e.g. on a value that is not a string, is traced and
                    // left unchanged, and the rest of the batch goes on.
                    try
                    {
                        IObjectMetadata metaData = GetMetaData(file);

                        if (metaData != null)
                        {
                            object mimeType = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.MimeType));
                            // Files without metadata or a MIME value keep their empty MimeType and
                            // are not retried during this run, because the list is built only
                            // once.
                            if (mimeType != null)
                            {
                                string s = (string)mimeType;
                                file.MimeType = s;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                }

                // One save per chunk, after every file in it has been handled.
                mediaLibrary.Save(true);

            }, System.Windows.Threading.DispatcherPriority.Normal);

            // Returns to the query step to take the next chunk.
            activeSubTask = QueryFiles;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "GetMetaData may throws exception.")]
        private static IObjectMetadata GetMetaData(File file)
        {
            IObjectMetadata metaData = null;

            try
            {
                MediaPath mediaPath = new MediaPath(file.Uri, false);
                var propertyKeys = new IPropertyKey[] { PropertyKeyFactory.Create(PredefinedPropertyKey.MimeType) };
                metaData = SmmComponents.GlobalMetadataProvider.GetMetadata(
                    mediaPath,
                    propertyKeys,
                    file.FileModificationTime,
                    GmdsUpdate.AutodetectMetadataProvider);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return metaData;
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, then the enumerator that this class owns.
            base.Dispose(disposing);

            if (this.itemEnumerator != null)
            {
                this.itemEnumerator.Dispose();
                this.itemEnumerator = null;
            }
        }
    }
}
