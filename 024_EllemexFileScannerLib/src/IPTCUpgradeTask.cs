namespace Ellemex.FileScannerLib
{
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library.Extensions;
    using static Ellemex.MediaLibrary.SmmComponents;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Threading;

    public class IPTCUpgradeTask : ScanningTask
    {
        /// <summary>
        /// Next step for ProcessChunk to run. Null means there is no work left.
        /// </summary>
        private Action activeSubTask;
        private IEnumerator<File> itemEnumerator;
        /// <summary>
        /// Files not yet handed out as a chunk. It is set to null once a chunk comes out shorter
        /// than chunkSize.
        /// </summary>
        private List<File> nextItems;
        /// <summary>
        /// Filtered list of all candidates, ordered by PKFile. It is built only on the first
        /// QueryFiles call, so later calls just slice nextItems.
        /// </summary>
        private List<File> allFilesToProcess;
        private List<File> filesToProcess;
        /// <summary>
        /// Largest number of files in one chunk. Each chunk is saved to the library once.
        /// </summary>
        private int chunkSize = 128;

        [SuppressMessage(
           "Microsoft.Performance",
           "CA1811:AvoidUncalledPrivateCode")]
        public IPTCUpgradeTask(LibraryAdapter libraryAdapter)
            : base(TaskPriority.Normal, libraryAdapter, null, null)
        {
            /* The MediaLibrary object should be alive as far as needed. */
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            /* After a task started (and initialised the library object)
             * we need to query the files for update */
            activeSubTask = QueryFiles;
        }

        [SuppressMessage(
           "Microsoft.Design",
           "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            // An exception from the current step is traced and swallowed. activeSubTask keeps its
            // value, so the same step runs again on the next call instead of ending the task.
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            /* If the activesubtask != null returns true (which means another iteration is needed
             * otherwise returns false.
             */
            return activeSubTask != null;
        }

        private void QueryFiles()
        {
            LibraryAdapter.Invoke(
                (mediaLibrary) =>
                {
                    // The whole file table is loaded and filtered only once. The null check keeps
                    // later calls from rebuilding the list and starting again from the first
                    // chunk.
                    if (allFilesToProcess == null)
                    {
                        List<File> allFiles = null;
                        allFiles = mediaLibrary.Entities.File.ToList();
                        // Keeps files whose StateInternal is null or shares no bit with the 0x8040
                        // mask. Ordering by PKFile gives the chunks a stable order.
                        allFilesToProcess = allFiles.Where(file => !file.StateInternal.HasValue || (file.StateInternal & 0x8040) == 0).OrderBy(file => file.PKFile).ToList();
                        nextItems = allFilesToProcess.OfType<File>().ToList();
                    }
                    /* LibraryAdapter.Invoke enforce itself to process actions on the library thread. */
                },
                DispatcherPriority.Normal);
            /* Take the next chunk of unused items. */
            if (nextItems != null)
            {
                filesToProcess = nextItems.Take(chunkSize).ToList();
                // A full chunk means more may follow, so the rest is kept; a short chunk is the
                // last one. With 300 files the chunks are 128, 128 and 44, and nextItems becomes
                // null after the 44. With 256 files the third call takes an empty list, which is
                // shorter than 128, so nextItems also becomes null.
                nextItems = (filesToProcess.Count == chunkSize) ?
                    nextItems.Skip(chunkSize).ToList() :
                    null;
            }
            else
            {
                // Reached after the last short chunk. The null filesToProcess ends the task just
                // below.
                filesToProcess = null;
            }

            /* If one of the following criteria is fulfilled, jump out of the chunk processor. */
            if (filesToProcess.IsNullOrEmpty())
            {
                // Clearing the delegate makes ProcessChunk return false, which ends the chunk
                // loop.
                activeSubTask = null;
                return;
            }
            if (!filesToProcess.Any())
            {
                activeSubTask = null;
                return;
            }
            /* Dispose the previous enumerator if it exists. */
            if (itemEnumerator != null)
            {
                // Each chunk gets a new enumerator, so the one from the previous chunk is released
                // first.
                itemEnumerator.Dispose();
            }
            itemEnumerator = filesToProcess.GetEnumerator();
            // The chunk is handled on the next ProcessChunk call, not in this one.
            activeSubTask = ProcessFiles;
        }

        protected virtual void ProcessFiles()
        {
            /* Take a chunk of IDs. */
            IList<File> files = itemEnumerator.Take(chunkSize);

            LibraryAdapter.Invoke(
                (mediaLibrary) =>
                {
                    foreach (File file in files)
                    {
                        // A file that fails, e.g. on a value that is not a string, is traced
                        // and marked like a file whose metadata could not be read, and the rest
                        // of the chunk goes on.
                        try
                        {
                            // Only images count, and of those only JPEG or TIFF. The MIME type is
                            // checked by substring when present. The extension, compared without
                            // regard to case, is checked only when the MIME type is null. So a
                            // file with a non-matching MIME type is skipped even if its extension
                            // matches.
                            if (file.MediaKind == MediaKind.Image)
                            {
                                if ((
                                    ((file.MimeType != null) && (file.MimeType.Contains("jpg") || file.MimeType.Contains("jpeg"))) ||
                                    ((file.MimeType == null) && (file.Extension != null) && (string.Compare(file.Extension, ".JPG", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(file.Extension, ".JPEG", StringComparison.OrdinalIgnoreCase) == 0))
                                    )
                                    || (
                                    ((file.MimeType != null) && (file.MimeType.Contains("tiff") || file.MimeType.Contains("tif"))) ||
                                    ((file.MimeType == null) && (file.Extension != null) && (string.Compare(file.Extension, ".TIFF", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(file.Extension, ".TIF", StringComparison.OrdinalIgnoreCase) == 0))
                                ))
                                {
                                    IObjectMetadata metaData = GetMetaData(file);
                                    if (null != metaData)
                                    {
                                        // Each field is written only when the metadata holds a
                                        // value for it, so a missing tag leaves the record's
                                        // existing value in place.
                                        object copyright = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.Copyright));
                                        if (copyright != null)
                                        {
                                            string cr = (string)copyright;
                                            file.Copyright = cr;
                                        }
                                        object creator = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.Author));
                                        if (creator != null)
                                        {
                                            string crt = (string)creator;
                                            file.Creator = crt;
                                        }
                                        object city = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.City));
                                        if (city != null)
                                        {
                                            string cit = (string)city;
                                            file.City = cit;
                                        }
                                        object country = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.Country));
                                        if (country != null)
                                        {
                                            string cnt = (string)country;
                                            file.Country = cnt;
                                        }
                                        object countryCode = metaData.GeneralMetadata.TryGetObject(PropertyKeyFactory.Create(ExtendedPropertyKey.CountryIso));
                                        if (countryCode != null)
                                        {
                                            string cntcd = (string)countryCode;
                                            file.CountryCode = cntcd;
                                        }
                                    }

                                }
                            }
                        }
                        catch (Exception e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }

                        // Set for every file in the chunk, whether it was skipped, had no metadata
                        // or failed, so each file is marked as handled.
                        file.IsIPTCInfoUpgraded = true;
                    }
                    /* Save the changed states. */
                    mediaLibrary.Save(true);
                },
                DispatcherPriority.Normal);
            // Back to QueryFiles, so the next call cuts off the following chunk.
            activeSubTask = QueryFiles;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static IObjectMetadata GetMetaData(File file)
        {
            // Returns null when the metadata can't be read. The failure is traced here, and the
            // caller then leaves the file's fields untouched.
            IObjectMetadata md = null;
            try
            {
                var mediaPath = new MediaPath(file.Uri, false);
                // These are the same five keys that ProcessFiles reads back from GeneralMetadata.
                IPropertyKey[] keys = {
                    Ellemex.Framework.SmmBasics.PropertyKeyFactory.Create(ExtendedPropertyKey.Copyright),
                    Ellemex.Framework.SmmBasics.PropertyKeyFactory.Create(ExtendedPropertyKey.Author),
                    Ellemex.Framework.SmmBasics.PropertyKeyFactory.Create(ExtendedPropertyKey.City),
                    Ellemex.Framework.SmmBasics.PropertyKeyFactory.Create(ExtendedPropertyKey.Country),
                    Ellemex.Framework.SmmBasics.PropertyKeyFactory.Create(ExtendedPropertyKey.CountryIso)
                };
                md = GlobalMetadataProvider.GetMetadata(mediaPath, keys, file.FileModificationTime, GmdsUpdate.NeverUpdate);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return md;
        }

        protected override void OnTaskCompleted()
        {
            /* First call the base class so IsAborted will have the right value. */
            base.OnTaskCompleted();

            // The configuration entry is written only when the task was not aborted, so an aborted
            // run does not set it.
            if (!IsAborted)
            {
                /* Activate the configuration value (if application shut down while processing). */
                Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(
                    (mediaLibrary) =>
                    {
                        /* First get an instance of the config object. */
                        var configItem = mediaLibrary.Entities.Configuration
                            .Where(item => item.Key == "LibraryUpgrade.IPTCUpgradeConfig.Bool")
                            .FirstOrDefault();

                        // If the entry does not exist, nothing is created or saved.
                        if (null != configItem)
                        {
                            configItem.Value = "true";
                            mediaLibrary.Save(true);
                        }
                    },
                    DispatcherPriority.Normal);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            /* Delete the nested enumerator. */
            if (itemEnumerator != null)
            {
                // Cleared after disposal, so a second Dispose call does not dispose the enumerator
                // again.
                itemEnumerator.Dispose();
                itemEnumerator = null;
            }
        }
    }
}
