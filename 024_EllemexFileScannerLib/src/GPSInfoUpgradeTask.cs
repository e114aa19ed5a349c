/*
 * Fills in missing GPS coordinates for library files as a scanning task that works in steps. Each
 * ProcessChunk call runs whatever step activeSubTask holds. QueryFiles loads, once, every file
 * that lacks a latitude or longitude, ordered by key, and takes the next 128 of them. ProcessFiles
 * reads those files' GPS metadata, writes the valid positions, saves, and hands back to
 * QueryFiles. The task ends when a query step finds no files left, and ProcessChunk then returns
 * false.
 */
namespace Ellemex.FileScannerLib
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Threading;

    /// <summary>
    /// Reads the GPS position of the files that have none in the library, one chunk at a time,
    /// through the library's metadata provider.
    /// </summary>
    public class GPSInfoUpgradeTask : ScanningTask
    {
        /// <summary>
        /// Next step for ProcessChunk to run; null means the task is done.
        /// </summary>
        private Action activeSubTask;
        /// <summary>
        /// Files still waiting, loaded by the first query and shortened by one chunk on each round.
        /// </summary>
        private List<File> nextItems;
        /// <summary>
        /// The chunk that QueryFiles hands to ProcessFiles.
        /// </summary>
        private List<File> filesToProcess;
        private int chunkSize = 128;

        public GPSInfoUpgradeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.Normal, libraryAdapter, null, null)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            activeSubTask = QueryFiles;
        }

        [SuppressMessage(
           "Microsoft.Design",
           "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception e)
            {
                // activeSubTask is left as it was, so the same step runs again on the next call
                // instead of the task ending.
                MHStackTrace.Instance.Trace(e);
            }
            return activeSubTask != null;
        }

        private void QueryFiles()
        {
            LibraryAdapter.Invoke(
                (mediaLibrary) =>
                {
                    // The query runs only once per task; later calls take from the remaining list.
                    if (nextItems == null)
                    {
                        // A null in either coordinate counts as missing; ordering by PKFile keeps
                        // the chunks in a fixed order.
                        nextItems = mediaLibrary.Entities.File.Where(file => file.Latitude == null || file.Longitude == null).OrderBy(file => file.PKFile).ToList();
                    }
                },
                DispatcherPriority.Normal);

            // With 300 files missing a position, the rounds take 128, 128 and 44 files; a fourth
            // query then finds the list empty and ends the task.
            filesToProcess = nextItems.Take(chunkSize).ToList();
            nextItems = nextItems.Skip(chunkSize).ToList();

            if (filesToProcess.IsNullOrEmpty())
            {
                activeSubTask = null;
                return;
            }
            activeSubTask = ProcessFiles;
        }

        protected virtual void ProcessFiles()
        {
            IList<File> files = filesToProcess;

            LibraryAdapter.Invoke(
                (mediaLibrary) =>
                {
                    foreach (File file in files)
                    {
                        IObjectMetadata metaData = GetMetaData(file);
                        // A file whose metadata can't be read is skipped, and because it is
                        // already off nextItems it isn't tried again in this run.
                        if (null == metaData)
                        {
                            continue;
                        }
                        MetadataProvider metadata = MetadataProvider.Create(file.FileModificationTime, file.FileSize, metaData);
                        // A missing position reads as NaN, and 0/0 as no position, as when the
                        // file is scanned.
                        if (!double.IsNaN(metadata.Latitude) && !double.IsNaN(metadata.Longitude) && (metadata.Latitude != 0 || metadata.Longitude != 0))
                        {
                            file.Latitude = metadata.Latitude;
                            file.Longitude = metadata.Longitude;
                        }
                    }
                    // Saves once per chunk, after all of its files are handled.
                    mediaLibrary.Save(true);
                },
                DispatcherPriority.Normal);
            activeSubTask = QueryFiles;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private IObjectMetadata GetMetaData(File file)
        {
            // Stays null when the lookup throws, and ProcessFiles then skips the file.
            IObjectMetadata md = null;
            try
            {
                var mediaPath = new MediaPath(file.Uri, false);
                IPropertyKey[] keys = {
                    PropertyKeyFactory.Create(PredefinedPropertyKey.GpsLatitude),
                    PropertyKeyFactory.Create(PredefinedPropertyKey.GpsLatitudeRef),
                    PropertyKeyFactory.Create(PredefinedPropertyKey.GpsLongitude),
                    PropertyKeyFactory.Create(PredefinedPropertyKey.GpsLongitudeRef)
                };
                md = LibraryAdapter.GlobalMetadataProvider.GetMetadata(mediaPath, keys, file.FileModificationTime, GmdsUpdate.NeverUpdate);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return md;
        }
    }
}
