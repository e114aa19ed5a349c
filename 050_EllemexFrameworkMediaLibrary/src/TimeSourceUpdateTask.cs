/*
 * Fills in ItemCreationTimeSource for files where it is still 0, in pages of up to 2048 files
 * ordered by primary key. Each ProcessChunk call first reads a page and builds media-object ids on
 * the library dispatcher. It then fetches metadata for the whole page in one call outside the
 * dispatcher. Finally it records which source supplies each item's creation time and saves. Files
 * whose id cannot be built are traced and skipped, but the paging key still moves past them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Extentions;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.MediaLibrary
{
    public class TimeSourceUpdateTask : Task
    {
        private const int blockSize = 2048; // #695 - Don't change du increased runtime
        /// <summary>
        /// Last PKFile read; the next query starts after it.
        /// </summary>
        private long startKey = 0;
        private LibraryAdapter libraryAdapter;
        public TimeSourceUpdateTask(LibraryAdapter adapter)
            : base(TaskPriority.Low)
        {
            this.libraryAdapter = adapter;
        }


        /// <summary>
        /// A case-sensitive substring test: "video/mp4" matches and "video/MP4" does not.
        /// </summary>
        private static bool IsMp4File(string mimeType)
        {
            return mimeType.Contains("mp4") || mimeType.Contains("mpeg4");
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                // files and mediaObjectIds are filled in step, so index i in both refers to the
                // same file; a skipped file is added to neither.
                List<File> files = new List<File>();
                List <MediaObjectId> mediaObjectIds = new List <MediaObjectId>();
                libraryAdapter.Invoke
                (
                    mediaLibrary =>
                    {
                        var query =
                            from file in mediaLibrary.Entities.File
                            from folder in mediaLibrary.Entities.Folder
                            where file.ItemCreationTimeSource == 0
                            && file.FKFolder == folder.PKFolder
                            && file.PKFile > startKey
                            orderby file.PKFile
                            select new { File = file, FolderId = folder.MediaObjectFolderId };

                        var subset = query.Take(blockSize).ToList();

                        var isNamePlainInDatabase = LibraryAdapter.IsNamePlainInDatabase(libraryAdapter.SupportedFeatures);
                        foreach (var fileAndFolderId in subset)
                        {
                            try
                            {
                                var mediaObjectId = File.GetMediaObjectId(fileAndFolderId.File, fileAndFolderId.FolderId, isNamePlainInDatabase);
                                files.Add(fileAndFolderId.File);
                                mediaObjectIds.Add(mediaObjectId);
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                        }

                        // Advance to the last key of the page, including files that failed above,
                        // so they are not read again.
                        if (subset.Any())
                            startKey = subset.Last().File.PKFile;

                    }, DispatcherPriority.Normal);

                // Returns false when the page was empty or every id failed, reporting that no work
                // is left.
                if (!mediaObjectIds.Any())
                    return false;

                // Requests metadata for the whole page at once, passing each file's modification
                // time alongside its id.
                var objectMds = libraryAdapter.GlobalMetadataProvider.GetManyMetadata(mediaObjectIds, takenTimeKeys, files.Select(f => f.FileModificationTime));

                libraryAdapter.Invoke(
                    mediaLibrary =>
                    {
                        for (int i = 0; i < files.Count; i++)
                        {
                            var fileEntity = files[i];
                            // Result i is taken as the metadata of file i.
                            var imd = objectMds.ElementAt(i);
                            if (imd != null)
                            {
                                bool isMp4 = false;
                                // Index 0 is the MIME type; an MP4 file skips the timestamp keys
                                // and falls back to the file system times below.
                                if (imd.GeneralMetadata.HasProperty(takenTimeKeys[0]))
                                {
                                    var mimeType = imd.GeneralMetadata.GetString(takenTimeKeys[0]);
                                    if (IsMp4File(mimeType))
                                    {
                                        isMp4 = true;
                                    }
                                }

                                // The first timestamp key that is present with a value other than
                                // DateTime.MinValue wins, checked in the order Photo_DateTaken,
                                // ItemCreationDate, ItemModificationDate.
                                for (int j = 1; !isMp4 && j < takenTimeKeys.Length; j++)
                                {
                                    if (imd.GeneralMetadata.HasProperty(takenTimeKeys[j]))
                                    {
                                        var itemCreationTimeFromGeneralProperties = imd.GeneralMetadata.GetTimestamp(takenTimeKeys[j]);
                                        if (itemCreationTimeFromGeneralProperties != DateTime.MinValue)
                                        {
                                            // Maps key j to an offset from Extended: j=1 gives
                                            // Extended, j=2 gives Extended+1, j=3 gives
                                            // Extended+2.
                                            fileEntity.ItemCreationTimeSource = (byte)(MediaObjectSource.Extended + j - 1);
                                            break;
                                        }
                                    }
                                }
                            }

                            // Still 0 when metadata was null, the file is MP4, or no key had a
                            // usable time. The earlier OS time is chosen then, and equal times
                            // give OsFileModification.
                            if (fileEntity.ItemCreationTimeSource == 0)
                            {
                                if (fileEntity.FileCreationTime < fileEntity.FileModificationTime)
                                {
                                    fileEntity.ItemCreationTimeSource = (byte)MediaObjectSource.OsFileCreation;
                                }
                                else
                                {
                                    fileEntity.ItemCreationTimeSource = (byte)MediaObjectSource.OsFileModification;
                                }
                            }
                        }

                        // All changes for the page are saved together.
                        mediaLibrary.Save(true);

                    }, DispatcherPriority.Normal);

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the metadata request, is traced and reported
                // as no more work.
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }


        /// <summary>
        /// Index 0 must stay the MIME type and the remaining keys must stay in priority order,
        /// because ProcessChunk derives the source value from each key's position.
        /// </summary>
        private static IPropertyKey[] takenTimeKeys = new[] { 
                PropertyKeyFactory.Create(PredefinedPropertyKey.MimeType),
                PropertyKeyFactory.Create(PredefinedPropertyKey.Photo_DateTaken),
                PropertyKeyFactory.Create(PredefinedPropertyKey.ItemCreationDate),
                PropertyKeyFactory.Create(PredefinedPropertyKey.ItemModificationDate) };
    }
}
