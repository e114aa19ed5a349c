namespace Ellemex.FileScannerLib
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Library.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Threading;

    /// <summary>
    /// Background job that tags files with the name of their folder, one chunk of files whose
    /// folder tag is not yet parsed at a time, and marks them parsed.
    /// </summary>
    public class FolderTagParserTask : ScanningTask
    {
        private readonly int chunkSize = 128;
        private Action activeSubTask;
        private List<long> nextItems;
        private List<long> filesToProcess;

        public FolderTagParserTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.VeryLow, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            this.activeSubTask = this.QueryFiles;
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

        private void QueryFiles()
        {
            LibraryAdapter.Invoke((mediaLibrary) =>
            {
                // The work list is built once per task; later calls page through nextItems.
                if (this.nextItems == null)
                {
                    // KeyType 0 is the file key type in FileTag2; a file row starts unparsed.
                    this.nextItems = mediaLibrary.Entities.FileTag2.Where(fileTag => fileTag.KeyType == 0 && fileTag.IsFolderTagParsed != true)
                        .Select(fileTag => fileTag.PrimaryKey).OrderBy(key => key).ToList();
                }
            }, DispatcherPriority.Normal);

            this.filesToProcess = this.nextItems.Take(this.chunkSize).ToList();
            this.nextItems = this.nextItems.Skip(this.chunkSize).ToList();

            if (this.filesToProcess.IsNullOrEmpty())
            {
                this.activeSubTask = null;
                return;
            }

            this.activeSubTask = this.ProcessFiles;
        }

        protected virtual void ProcessFiles()
        {
            var keys = this.filesToProcess;
            LibraryAdapter.Invoke((mediaLibrary) =>
            {
                var files = mediaLibrary.Entities.File.Where(file => keys.Contains(file.PKFile)).ToList();
                mediaLibrary.AddFolderTagToFiles(files);

                // Files whose folder gives no tag are marked too, so they are not taken again.
                mediaLibrary.Entities.FileTag2.Where(fileTag => fileTag.KeyType == 0 && keys.Contains(fileTag.PrimaryKey) && fileTag.IsFolderTagParsed != true).ToList().ForEach(fileTag =>
                {
                    fileTag.IsFolderTagParsed = true;
                });
                mediaLibrary.Save(true);
            }, DispatcherPriority.Normal);

            this.activeSubTask = this.QueryFiles;
        }
    }
}
