/*
 * Brings the media library database up to date with changes recorded by the global metadata
 * provider, as a background task that works in chunks. Each ProcessChunk call runs inside the
 * library adapter's Invoke and, depending on chunkState, handles up to chunkSize path changes
 * (moved or renamed objects) or metadata changes, then saves. A phase first takes the index range
 * between the value stored in the library configuration and the provider's current index. It loads
 * that range's changes lazily into a list and keeps an enumerator across calls. When the list is
 * used up, the end index is stored and the range is read again for changes that arrived meanwhile;
 * only when none remain does chunkState move on to the next phase.
 */
#define CODE_ANALYSIS
using System;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Globalization;
using Ellemex.Framework.Toolkit;
using System.IO;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
    class SmmSyncTask : MutexTask
    {
        LibraryAdapter libraryAdapter = null;
        IGlobalMetadataProvider gmdProvider = null;
        IObjectIdPathMapper pathMapper = null;
        /// <summary>
        /// Null means the path phase has not loaded a change list, or found nothing to load; the
        /// paired enumerator keeps the position between chunks, so each chunk resumes where the
        /// previous one stopped.
        /// </summary>
        IEnumerable<IMediaObjectIdChange> pathChanges = null;
        IEnumerator<IMediaObjectIdChange> pathChangesIter = null;
        /// <summary>
        /// Same lazy-load scheme as the path fields, for ids of objects whose metadata changed.
        /// </summary>
        IEnumerable<IMediaObjectId> mdChanges = null;
        IEnumerator<IMediaObjectId> mdChangesIter = null;
        /// <summary>
        /// Keys requested from the provider on every metadata read; filled once in the constructor.
        /// </summary>
        IEnumerable<IPropertyKey> mdProviderRequiredKeys = null;
        /// <summary>
        /// Upper bound on the changes handled per chunk, and so on the number of changes between
        /// two database saves.
        /// </summary>
        int chunkSize = 0;
        /// <summary>
        /// Starts at the first enum value; ProcessChunk increments it, so the phases run in
        /// declaration order.
        /// </summary>
        ChunkState chunkState = ChunkState.MediaPathChanges;
        /// <summary>
        /// Int64.MinValue means no upgrade index was given; any other value replaces the provider's
        /// current index as the end of the metadata range.
        /// </summary>
        long changedIndexBeforeUpgrade = Int64.MinValue;

        /// <summary>
        /// The base task is named SmmSync and runs at AboveLowest priority over the adapter's
        /// SimpleIpc, with Timeout converted to milliseconds; the provider's required keys for
        /// MetadataProvider are copied into a list once.
        /// </summary>
        internal SmmSyncTask(LibraryAdapter adapter, IGlobalMetadataProvider provider, IObjectIdPathMapper mapper, int sizePerChunk = 100, long changedIndexBeforeUpgrade = Int64.MinValue )
            : base(Ellemex.Framework.SmmBasics.TaskPriority.AboveLowest, adapter.SimpleIpc, SimpleIpcMessage.TaskMustRefresh, SimpleIpcMessage.TaskFinished, "SmmSync", (int)Timeout.TotalMilliseconds) 
        {
            this.libraryAdapter = adapter;
            this.gmdProvider = provider;
            this.pathMapper = mapper;
            this.chunkSize = sizePerChunk;

            var requiredKeys = new List<IPropertyKey>();
            requiredKeys.AddRange(this.gmdProvider.GetRequiredMetadata(typeof(MetadataProvider)));

            this.mdProviderRequiredKeys = requiredKeys;
            this.changedIndexBeforeUpgrade = changedIndexBeforeUpgrade;
        }

        /// <summary>
        /// Collapses chains of moves into single changes: for each entry it scans the later
        /// entries, and each one whose OldValue equals the current target extends the chain.
        /// Example [A to B, X to Y, B to C]: at i=0 the target B matches entry 2, so entry 0
        /// becomes A to C and entry 2 is removed, leaving [A to C, X to Y].
        /// </summary>
        static IEnumerable<IMediaObjectIdChange> CompactChangeList(IEnumerable<IMediaObjectIdChange> fullChanges)
        {
            var compactChanges = new List<IMediaObjectIdChange>(fullChanges);
            for ( var i = 0; i < compactChanges.Count(); i++)
            {
                var iScanArrow = i;
                var removeChanges = new List<int>();
                IMediaObjectId lastTarget = compactChanges[iScanArrow].NewValue;
                
                while (++iScanArrow < compactChanges.Count())
                {
                    if (lastTarget.Equals(compactChanges[iScanArrow].OldValue))
                    {
                        lastTarget = compactChanges[iScanArrow].NewValue;
                        removeChanges.Add(iScanArrow);
                    }
                }
                if (removeChanges.Any())
                {
                    // The last index added is the end of the chain, so its NewValue is the final
                    // target.
                    compactChanges[i].NewValue = compactChanges[removeChanges.Last()].NewValue;
                    // remove from end to start
                    var sortedDesc = removeChanges.OrderByDescending(item => item).ToList();
                    sortedDesc.ForEach((iTarget) => compactChanges.RemoveAt(iTarget));
                }
            }
            return compactChanges;
        }

        /// <summary>
        /// Loads the path change list only when none is held. The stored index defaults to -1 when
        /// the configuration has no value. If the stored index is ahead of the provider's, an error
        /// is logged; if the two are equal, nothing is loaded. In both cases pathChanges stays null
        /// and the phase reports no more work.
        /// </summary>
        void GetMediaPathChanges(MediaLibrary mediaLibrary)
        {
            if (pathChanges == null)
            {
                var lastPathmapperUpdateIndex = mediaLibrary.ReadConfigurationValue("Gmds.PathMapperLastUpdate.Index", -1L);
                // Kept in a field so the same end index is stored after the last chunk, even if
                // the provider's index moves on meanwhile.
                myCurrentPathMapperUpdateIndex = gmdProvider.LastChangePathMapperIndex;
                if (lastPathmapperUpdateIndex > myCurrentPathMapperUpdateIndex)
                {
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Update mediapaths - wrong index interval: now={0}, lastUpdate={1}", myCurrentPathMapperUpdateIndex, lastPathmapperUpdateIndex));
                    return;
                }
                if (lastPathmapperUpdateIndex == myCurrentPathMapperUpdateIndex)
                    return;
                pathChanges = CompactChangeList(pathMapper.GetChangesBetweenIndexes(lastPathmapperUpdateIndex, myCurrentPathMapperUpdateIndex));
                pathChangesIter = pathChanges.GetEnumerator();
            }
        }

        /// <summary>
        /// Drops the processed list and loads again; because the end index has just been stored,
        /// this picks up only changes recorded while the previous list was being applied. Returns
        /// true only if the new list is not empty.
        /// </summary>
        bool RefreshMediaPathChanges(MediaLibrary mediaLibrary)
        {
            pathChanges = null;
            if (pathChangesIter != null)
            {
                pathChangesIter.Dispose();
                pathChangesIter = null;
            }
            GetMediaPathChanges(mediaLibrary);
            return pathChanges != null && pathChanges.Any();
        }

        /// <summary>
        /// Applies up to chunkSize path changes to File rows. Each change's old id locates a row by
        /// folder id, base name and extension. The row is moved only when the new folder row
        /// exists, the new path yields a real file name, and no row already has the target name in
        /// that folder. Otherwise the change is skipped, but it still counts toward the chunk.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        bool ProcessChunkMediaPathChanges(MediaLibrary mediaLibrary)
        {
            bool bMoreToDo = false;
            GetMediaPathChanges(mediaLibrary);
            if (pathChanges == null || pathChangesIter == null)
                return bMoreToDo;

            int count = 0;
            while (count < chunkSize)
            {
                bMoreToDo = pathChangesIter.MoveNext();
                if (!bMoreToDo)
                    break;                                                

                IMediaObjectIdChange obj = pathChangesIter.Current;

                bool plainInDatabase = LibraryAdapter.IsNamePlainInDatabase(libraryAdapter.SupportedFeatures);
                long oldFolderId = obj.OldValue.FolderId;
                string oldBaseName = Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(obj.OldValue.BaseName)); // Filenames are stored in difference string representation in different astract layers in db and code
                string oldExtension = Uri.UnescapeDataString(Path.GetExtension(obj.OldValue.BaseName));
                // When the database does not store names plainly, the unescaped parts are escaped
                // again with MediaPath.EscapePath so they match the stored form.
                if (!plainInDatabase)
                {
                    oldBaseName = MediaPath.EscapePath(oldBaseName);
                    oldExtension = MediaPath.EscapePath(oldExtension);
                }
                var file = FileQuery.Invoke(mediaLibrary.Entities, oldFolderId, oldBaseName, oldExtension).FirstOrDefault();

                if (file != null)
                {
                    IMediaPath changedPath = pathMapper.GetPathToObject(obj.NewValue);

                    long newfolderId = obj.NewValue.FolderId;
                    var folder = mediaLibrary.Entities.Folder.FirstOrDefault(item => item.MediaObjectFolderId == newfolderId);

                    if( folder != null )
                    {
                        string folderName = folder.FolderName;
                        Uri newFileName = changedPath.FindUriRealFileName();

                        if (newFileName != null)
                        {
                             string fileNameString = LibraryPathHelper.GetFileNamePart(newFileName);
                             string fileExtString = LibraryPathHelper.GetExtensionPart(newFileName); // Filenames are stored in difference string representation in different astract layers in db and code
                             if (!plainInDatabase)
                             {
                                 fileNameString = MediaPath.EscapePath(fileNameString);
                                 fileExtString = MediaPath.EscapePath(fileExtString);
                             }

                            // If a row already has the target folder, name and extension, the
                            // change is left unapplied and the old row stays where it is.
                            var fileConflict = FileQuery.Invoke(mediaLibrary.Entities, newfolderId, fileNameString, fileExtString).FirstOrDefault();
                            if (fileConflict == null)
                            {
                                file.FKFolder = folder.PKFolder;
                                file.Folder = folder; // keeps ef instances up-to-date
                                file.FileName = fileNameString;
                                file.Extension = fileExtString;
                                // EventName becomes the last segment of the new folder's name; see
                                // GetEventName.
                                file.EventName = GetEventName(folderName);
                            }
                        }                        
                    }
                }
                // Counted whether or not the change was applied, so skipped changes also use up
                // the chunk.
                count++;
            }
            // End of list: save, then record the index so the next run starts from here. The index
            // is stored only if the save succeeds.
            if (!bMoreToDo)
            {
                // An exception from saving, storing or reloading is only traced; bMoreToDo then
                // stays false, so ProcessChunk moves on to the next phase.
                try
                {
                   mediaLibrary.Save(forceSave:true);                
                    mediaLibrary.StoreLastPathmapperUpdateIndex(myCurrentPathMapperUpdateIndex);
                    bMoreToDo = RefreshMediaPathChanges(mediaLibrary);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            else
            {
                // Mid-list, every full chunk is saved. A failed save is traced, and the next chunk
                // still continues from the enumerator's position.
                try
                {
                    mediaLibrary.Save(forceSave:true);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            return bMoreToDo;
        }

        /// <summary>
        /// Lazy load as for paths, but the stored index defaults to 0. With an upgrade index, that
        /// index is the end of the range. If the stored index already equals it, the provider's
        /// latest index is written to the configuration, while this call still sees the two as
        /// equal and loads nothing.
        /// </summary>
        void GetMediaObjectChanges(MediaLibrary mediaLibrary)
        {
            if (mdChanges == null)
            {
                var lastMetadataUpdateIndex = mediaLibrary.ReadConfigurationValue("Gmds.MetadataLastUpdate.Index", 0L);
                if (changedIndexBeforeUpgrade == Int64.MinValue)
                {
                    myCurrentMetadataUpdateIndex = gmdProvider.LastChangeMetadataIndex;  
                }
                else
                {
                    myCurrentMetadataUpdateIndex = changedIndexBeforeUpgrade;
                    if (lastMetadataUpdateIndex == myCurrentMetadataUpdateIndex)
                    {
                        mediaLibrary.StoreLastMetadataUpdateIndex(gmdProvider.LastChangeMetadataIndex);
                    }
                }
                if (lastMetadataUpdateIndex > myCurrentMetadataUpdateIndex)
                {
                    Logger.Error(String.Format(CultureInfo.InvariantCulture, "Update metadata - wrong index interval: now={0}, lastUpdate={1}", myCurrentMetadataUpdateIndex, lastMetadataUpdateIndex));
                    return;
                }
                if (lastMetadataUpdateIndex == myCurrentMetadataUpdateIndex)
                    return;
                mdChanges = GetChangedObjectIdsBetween(libraryAdapter, lastMetadataUpdateIndex, myCurrentMetadataUpdateIndex);
                mdChangesIter = mdChanges.GetEnumerator();
            }
        }

        /// <summary>
        /// On the library's dispatcher, gathers every index in (start, end] that GetChangeIndexes
        /// does not contain; for example, start 10 and end 13 with 12 present give 11 and 13. For
        /// each pair the set returns, both bounds are lowered by one before the provider is asked
        /// for changed ids, so a pair (13, 13) queries (12, 12). The results of all pairs are
        /// concatenated.
        /// </summary>
        IEnumerable<IMediaObjectId> GetChangedObjectIdsBetween(LibraryAdapter library, long start, long end)
        {
            var remaining = new ChangeIndexSet();
            library.Invoke((ml) =>
                {
                    var updatedIndexes = ml.GetChangeIndexes();

                    // Runs once per index in the range, so its cost grows with end minus start.
                    for (var i = start + 1; i <= end; i++)
                        if (!updatedIndexes.Contains(i))
                            remaining.Add(i);
                }, DispatcherPriority.Normal);

            var toBeUpdated = new List<IMediaObjectId>();

            foreach (var i in remaining.GetAsPairs())
            {
                var ids = gmdProvider.GetChangedObjectIds(i.Item1 - 1, i.Item2 - 1);
                toBeUpdated.AddRange(ids);
            }

            return toBeUpdated;
        }

        /// <summary>
        /// Same as RefreshMediaPathChanges, for the metadata list; the new range starts from the
        /// index just stored.
        /// </summary>
        bool RefreshMediaObjectChanges(MediaLibrary mediaLibrary)
        {
            mdChanges = null;
            if (mdChangesIter != null)
            {
                mdChangesIter.Dispose();
                mdChangesIter = null;
            }
            GetMediaObjectChanges(mediaLibrary);
            return mdChanges != null && mdChanges.Any();
        }


        /// <summary>
        /// Applies up to chunkSize metadata changes. For each id whose File row exists and whose
        /// path resolves, fresh metadata is read with the file's last write time; tags are handled
        /// for images and videos, then the row's metadata fields are updated. Ids without a row,
        /// and objects the provider marks as deleted, are only logged, so no rows are added or
        /// removed.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        bool ProcessChunkMediaObjectChanges(MediaLibrary mediaLibrary)
        {
            bool bMoreToDo = false;
            GetMediaObjectChanges(mediaLibrary);

            if (mdChanges == null || mdChangesIter == null)
            {
                return bMoreToDo;
            }

            int count = 0;
            while (count < chunkSize)
            {
                bMoreToDo = mdChangesIter.MoveNext();
                if (!bMoreToDo)
                    break;

                IMediaObjectId obj = mdChangesIter.Current;

                bool plainInDatabase = LibraryAdapter.IsNamePlainInDatabase(libraryAdapter.SupportedFeatures);
                long folderId = obj.FolderId;

                string baseName = null;
                string extension = null;

                baseName = Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(obj.BaseName)); // Filenames are stored in difference string representation in different astract layers in db and code
                extension = Uri.UnescapeDataString(Path.GetExtension(obj.BaseName));
                if (!plainInDatabase)
                {
                    baseName = MediaPath.EscapePath(baseName);
                    extension = MediaPath.EscapePath(extension);
                }
                var file = FileQuery.Invoke(mediaLibrary.Entities, folderId, baseName, extension).FirstOrDefault();

                if (file != null)
                {
                    IMediaPath mediaPath = null;

                    // A path lookup that throws is traced and treated like a missing path, so one
                    // failing id does not stop the chunk.
                    try
                    {
                        mediaPath = pathMapper.GetPathToObject((MediaObjectId)obj);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    if (mediaPath != null)
                    {
                        DateTime dateTimeUTC = mediaPath.TryGetLastWriteTimeUtc();
                        IObjectMetadata objMetadata = gmdProvider.GetMetadata(mediaPath, mdProviderRequiredKeys, dateTimeUTC);

                        if (!objMetadata.DatabaseInfo.IsDeleted)
                        {
                            if (file.MediaKind == MediaKind.Image || file.MediaKind == MediaKind.Video)
                            {
                                // When tag handling reports true, count is set to chunkSize - 1;
                                // with chunkSize 100 it reaches 100 after the count++ below, so
                                // the loop stops and the chunk is saved right after this change.
                                if (Tag.HandleOneMetadataChange(mediaLibrary, file, objMetadata,StartWriteBack.No))
                                {
                                    count = chunkSize - 1; // Trigger database commit as soon as a full chunk was processed
                                }
                            }                            

                            // Runs for every object not marked deleted, including media kinds
                            // other than image and video.
                            var metaData = MetadataProvider.Create(dateTimeUTC, file.FileSize, objMetadata);
                            file.UpdateMetadataFrom(metaData);
                        }
                        else
                        {
                            Logger.Warn("The metadata object is deleted by other process, but the file in media library will not be deleted");
                        }
                    }
                }
                else
                {
                    Logger.Warn("The metadata object is added by other process, but it will not be added into media library");
                }
                count++;
            }
            // Same end-of-list handling as the path phase: save, store the end index, then reload.
            // Any exception is traced and ends the phase.
            if (!bMoreToDo)
            {
                try
                {
                    mediaLibrary.Save(forceSave:true);
                    mediaLibrary.StoreLastMetadataUpdateIndex(myCurrentMetadataUpdateIndex);
                    bMoreToDo = RefreshMediaObjectChanges(mediaLibrary);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            else
            {
                try
                {
                    mediaLibrary.Save(forceSave:true);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            return bMoreToDo;
        }

        /// <summary>
        /// Phases in run order. ProcessChunk relies on this order when it increments chunkState,
        /// and Finished must stay last.
        /// </summary>
        private enum ChunkState
        {
            MediaPathChanges,
            MetadataChanges,
            Finished
        }

        /// <summary>
        /// End indexes of the range being processed; each is set when a change list is loaded and
        /// stored once that list has been applied.
        /// </summary>
        long myCurrentMetadataUpdateIndex;
        long myCurrentPathMapperUpdateIndex;

        /// <summary>
        /// Backslash comes first because GetEventName searches for it before the forward slash.
        /// </summary>
        static char[] seps = new char[] { '\\', '/' };

        /// <summary>
        /// Passed to the base task in milliseconds.
        /// </summary>
        static internal TimeSpan Timeout = new TimeSpan(0, 10, 0); // 10 Min

        /// <summary>
        /// Finds File rows whose folder has the given MediaObjectFolderId and whose FileName and
        /// Extension equal the given strings exactly; callers pass names already converted to the
        /// database form.
        /// </summary>
        static QueryAdapter3<Entities, long, string, string, IQueryable<File>> FileQuery = new QueryAdapter3<Entities, long, string, string, IQueryable<File>>(
            (entities, folderId, fileName, fileExtension) => from file in entities.File
                                                             from folder in entities.Folder
                                                             where 
                                                               file.FKFolder == folder.PKFolder &&
                                                               folder.MediaObjectFolderId == folderId &&
                                                               fileName == file.FileName && fileExtension == file.Extension
                                                             select file
            );

        /// <summary>
        /// Returns the last segment of a folder name after trailing separators are removed:
        /// C:\Photos\Holiday\ gives Holiday. The last backslash is used if there is one, otherwise
        /// the last forward slash, so C:\a/b gives a/b. Null, an empty name, or a name without any
        /// separator gives an empty string.
        /// </summary>
        internal static string GetEventName(string folderName)
        {
            if (string.IsNullOrEmpty(folderName))
                return string.Empty;
            string folderString = folderName.TrimEnd(seps);
            int result = folderString.LastIndexOf(seps[0]);
            if (result == -1) result = folderString.LastIndexOf(seps[1]);
            if (result == -1)
                folderString = string.Empty;
            else
                folderString = folderString.Substring(result + 1);
            return folderString;
        }

        /// <summary>
        /// Runs one chunk of the current phase inside the adapter's Invoke at Normal priority and
        /// returns whether another call is needed. When a phase reports no more work, chunkState
        /// advances, and the result is true unless the new state is Finished, so the metadata phase
        /// starts on the next call. A call made after Finished reaches the default case and throws.
        /// </summary>
        protected override bool ProcessChunk()
        {
            var bMoreToDo = libraryAdapter.Invoke<bool>((mediaLibrary) =>
            {
                switch (chunkState)
                {
                    case ChunkState.MediaPathChanges:
                        return ProcessChunkMediaPathChanges(mediaLibrary);
                    case ChunkState.MetadataChanges:
                        return ProcessChunkMediaObjectChanges(mediaLibrary);
                    default:
                        throw new InvalidOperationException("undexpected ChunkState");
                }
            },DispatcherPriority.Normal);

            // Broadcast after every chunk, whatever the phase or result.
            Ipc.Broadcast(SimpleIpcMessage.ThumbnailsMayUpgrade);

            if (!bMoreToDo)
            {
                chunkState++;
                bMoreToDo = chunkState != ChunkState.Finished;
            }
            return bMoreToDo;
        }

        /// <summary>
        /// After the base completion handling, listeners are told to refresh.
        /// </summary>
        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();
            Ipc.Broadcast(SimpleIpcMessage.TaskMustRefresh);
        }

        /// <summary>
        /// Drains one phase by calling its chunk method until it reports no more work. It leaves
        /// chunkState unchanged and shares the same list, enumerator and index fields that
        /// ProcessChunk uses.
        /// </summary>
        internal void ProcessAllMediaObjectChanges(MediaLibrary library)
        {
            while (ProcessChunkMediaObjectChanges(library))
            {
            }
        }

        internal void ProcessAllMediaPathChanges(MediaLibrary library)
        {
            while (ProcessChunkMediaPathChanges(library))
            {
            }
        }
    }
}
