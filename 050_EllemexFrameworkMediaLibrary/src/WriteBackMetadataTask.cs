/*
 * Writes metadata edited in the library database back into the media files, as a scheduled task
 * that works in small steps. Static entry points pick files whose state has the
 * MetadataNeedWriteBack bit, mark them as being written back, and queue a task; after a library
 * load, CreateTask walks the whole file-key range in blocks at idle priority. Each ProcessChunk
 * call runs one step of a state machine held in activeSubTask: QueryTagKeys reads tag-key lists
 * for a run of consecutive file keys, QueryTags resolves tag names, and StoreTags writes the
 * properties. The cycle then moves on to the next file or run, and database access goes through
 * mediaLibrary.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.MediaLibrary
{
    public partial class WriteBackMetadataTask : Task
    {
        /// <summary>
        /// Property key for the rating, built once and shared by every StoreTags call.
        /// </summary>
        private static readonly IPropertyKey ratingKey = PropertyKeyFactory.Create(PredefinedPropertyKey.Rating);

        /// <summary>
        /// Files this task writes back, walked in order by QueryTagKeys; the run grouping and the
        /// merge with FileTagsQuery results expect ascending PKFile order.
        /// </summary>
        private List<File> allFiles;
        /// <summary>
        /// Keys of files that StoreTags treats as movie or TV-show files: only the title is stored
        /// for them, and tags, rating, IPTC fields and coordinates are skipped.
        /// </summary>
        private readonly IList<long> movieOrTVShowFileKeys;

        /// <summary>
        /// Position in allFiles where the next QueryTagKeys call starts; it is left on the first
        /// file that did not fit into the previous run.
        /// </summary>
        private int currentFileIndex;
        /// <summary>
        /// Largest key span of one query run, for both file keys and tag keys; a run ends once the
        /// last key minus the first key reaches 300.
        /// </summary>
        private const int chunkSize = 300;
        /// <summary>
        /// Windows file attribute flag 0x400000 (recall on data access); files with this flag, like
        /// offline files, are not written.
        /// </summary>
        private const int FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS = 4194304;

        /// <summary>
        /// Walks the FileKeyList entries of the current run; StoreTags and QueryTags advance it,
        /// and when it is exhausted the state machine returns to QueryTagKeys.
        /// </summary>
        private IEnumerator<FileKeyList> fileKeyListIt;
        private MediaLibrary mediaLibrary;

        /// <summary>
        /// Next step for ProcessChunk to run; null means the task has finished.
        /// </summary>
        private Action activeSubTask;

        /// <summary>
        /// Set after StoreTags updates a file record, so that ProcessChunk saves the library once
        /// the task is done.
        /// </summary>
        private bool isFileChanged;
        /// <summary>
        /// When true, StoreTags reads the file's real last write time and embeds the default
        /// thumbnail into the file.
        /// </summary>
        private bool isEditingFile;

        /// <summary>
        /// Runs asynchronously on the library: each file gets IsMetadataWritingBack set and
        /// IsFileBackedUp cleared, then the changes are saved without reporting.
        /// </summary>
        private static void SetFilesState(MediaLibrary mediaLibrary, IEnumerable<File> files)
        {
            mediaLibrary.BeginInvoke(files, (library, fileList) =>
            {
                foreach (var temp in files)
                {
                    temp.IsMetadataWritingBack = true;
                    temp.IsFileBackedUp = false;
                }
                mediaLibrary.SaveNotReport();
            });
        }

        /// <summary>
        /// Keeps only files whose state has the MetadataNeedWriteBack bit, and skips keys already
        /// present, so a file that is both added and modified is taken once. The SortedList keeps
        /// them in ascending PKFile order.
        /// </summary>
        private static void AddFiles(SortedList<long, File> files, IEnumerable<File> fileToAdded)
        {
            foreach (var f in fileToAdded)
            {
                if ((f.State & FileStates.MetadataNeedWriteBack) == FileStates.MetadataNeedWriteBack && !files.ContainsKey(f.PKFile))
                {
                    files.Add(f.PKFile, f);
                }
            }
        }

        /// <summary>
        /// Entry point for a change set: gathers the qualifying added and modified files, marks
        /// them, and queues one task; if no file qualifies, nothing is queued.
        /// </summary>
        internal static void StartTask(MediaLibrary library, TaskScheduler taskScheduler, Modifications<File> modFiles)
        {
            SortedList<long, File> files = new SortedList<long, File>();
            AddFiles(files, modFiles.Added);
            AddFiles(files, modFiles.Modified);
            if (files.Any())
            {
                SetFilesState(library, files.Values);
                WriteBackMetadataTask task = new WriteBackMetadataTask(library, files.Values, false);
                taskScheduler.Add(task);
            }
        }

        /// <summary>
        /// Handles one file on the calling thread instead of the scheduler, running QueryTagKeys,
        /// QueryTags and StoreTags once each in that order; a file without the write-back bit is
        /// ignored.
        /// </summary>
        public static void StartTaskImmediately(MediaLibrary library, File file)
        {
            SortedList<long, File> files = new SortedList<long, File>();
            AddFiles(files, new List<File> { file });
            if (files.Any())
            {
                SetFilesState(library, files.Values);
                WriteBackMetadataTask task = new WriteBackMetadataTask(library, files.Values, true);
                task.QueryTagKeys();
                task.QueryTags();
                task.StoreTags();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void CreateTask(MediaLibrary mediaLibrary, TaskScheduler taskScheduler, long start, long maxKey)
        {
            if (maxKey < start)
                return;
            try
            {
                // FilesQuery uses a half-open range, so key start + 1024 belongs to the next block
                // and no key is read twice.
                var fileList = FilesQuery.Invoke(mediaLibrary.Entities, start, start + fileBlockSize);
                if (fileList != null && fileList.Any())
                {
                    SetFilesState(mediaLibrary, fileList);
                    var task = new WriteBackMetadataTask(mediaLibrary, fileList, false);
                    taskScheduler.Add(task);
                }
                
                // The next block is queued even when this block had no flagged files; only passing
                // maxKey ends the chain.
                var loadThread =
                    new CreateTaskParameter(start + fileBlockSize, maxKey, taskScheduler);

                BeginInvoke(mediaLibrary, loadThread);
            }
            catch (Exception ex)
            {
                // A failure is only traced, so any block after this one is not queued.
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
        }

        private const int fileBlockSize = 1024;

        /// <summary>
        /// Selects files with keys in [start, end) whose StateInternal has the
        /// MetadataNeedWriteBack bit, ordered by PKFile, which gives each task a sorted file list.
        /// </summary>
        private static QueryAdapter2<Entities, long, long, IQueryable<File>> FilesQuery =
            new QueryAdapter2<Entities, long, long, IQueryable<File>>((entities, start, end) => entities.File.Where(file => file.PKFile >= start && file.PKFile < end && (file.StateInternal & (int)FileStates.MetadataNeedWriteBack) != 0).OrderBy(file => file.PKFile));
        private static void BeginInvoke(MediaLibrary mediaLibrary, CreateTaskParameter parameter)
        {
            // ApplicationIdle priority defers each block until the dispatcher has nothing more
            // urgent to do.
            mediaLibrary.BeginInvoke(DispatcherPriority.ApplicationIdle, parameter, (library, arg1) =>
            {
                CreateTask(library, arg1.Scheduler, arg1.StartKey, arg1.MaxKey);
            });
        }

        /// <summary>
        /// Starts the block walk over all file keys after the library is loaded, from key 1 up to
        /// the largest PKFile. The values set inside the Invoke delegate are read right after the
        /// call returns.
        /// </summary>
        public static void StartTaskMediaLibraryLoaded(LibraryAdapter adapter)
        {
            MediaLibrary libraryTemp = null;
            if (adapter != null)
            {
                // MaxKey starts at 0, below StartKey 1, so an empty File table leaves it there and
                // the return below skips the walk.
                CreateTaskParameter parameter = new CreateTaskParameter(1, 0, adapter.TaskScheduler);
                adapter.Invoke(mediaLibray =>
                {
                    libraryTemp = mediaLibray;
                    if (mediaLibray.Entities.File.Any())
                    {
                        parameter.MaxKey = mediaLibray.Entities.File.Max(file => file.PKFile);
                    }
                }, DispatcherPriority.Normal);
                if (parameter.MaxKey < parameter.StartKey)
                    return;
                BeginInvoke(libraryTemp, parameter);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool ProcessChunk()
        {
            try
            {
                if (activeSubTask != null)
                {
                    activeSubTask();
                }

                if (activeSubTask == null && isFileChanged)
                {
                    isFileChanged = false;
                    mediaLibrary.Invoke(() =>
                    {
                        mediaLibrary.Save(true);
                    });
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return activeSubTask != null;
        }

        /// <summary>
        /// Gathers the cached Large and Default thumbnails that exist for the file's modification
        /// time, so they can be embedded or put back after the file is rewritten. Sizes whose
        /// stream comes back null are dropped; index keeps each stream paired with its size.
        /// </summary>
        private static IEnumerable<KeyValuePair<ThumbnailSize, Stream>> GetThumbnailsFromStorage(
            MediaPath path, MediaObjectId objectId,
            DateTime fileModificationTime)
        {
            List<KeyValuePair<ThumbnailSize, Stream>> result = new List<KeyValuePair<ThumbnailSize, Stream>>();
            List<ThumbnailSize> thumbnailSizes = new List<ThumbnailSize>();
            var thumbnailsProvider = MediaLibrary.GlobalThumbnailProvider;
            if (thumbnailsProvider.IsThumbnailExisting(path, ThumbnailSize.Large, fileModificationTime))
            {
                thumbnailSizes.Add(ThumbnailSize.Large);
            }

            if (thumbnailsProvider.IsThumbnailExisting(path, ThumbnailSize.Default, fileModificationTime))
            {
                thumbnailSizes.Add(ThumbnailSize.Default);
            }

            int index = 0;
            foreach (var thumbnailSize in thumbnailSizes)
            {
                ThumbnailQuery thumbnailQuery = new ThumbnailQuery(objectId, fileModificationTime, thumbnailSize,
                    GmdsUpdate.GenerateThumbnailIfInvalid, ThumbnailExtraction.OnlyUseCachedThumbnail);
                var stream = thumbnailsProvider.GetThumbnailStream(thumbnailQuery);
                if (stream != null)
                    result.Add(new KeyValuePair<ThumbnailSize, Stream>(thumbnailSizes[index], stream));
                index++;
            }
            return result;
        } 

        /// <summary>
        /// Puts each saved thumbnail stream back into the provider under the given modification
        /// time.
        /// </summary>
        private static void UpdateThumbnails(MediaObjectId objectId, DateTime fileModificationTime, IEnumerable<KeyValuePair<ThumbnailSize, Stream>> thumbnails)
        {
            var thumbnailsProvider = MediaLibrary.GlobalThumbnailProvider;
            foreach (var pair in thumbnails)
            {
                thumbnailsProvider.PutThumbnail(objectId, pair.Key, fileModificationTime, pair.Value);
            }
        }

        private static bool IsFileExisting(string file)
        {
            return System.IO.File.Exists(file);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Concat(System.String,System.String)")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void StoreTags()
        {
            // After migrating the metadata to RTM, we still throw a Exception:
            // No movie information resource for the specified media path found.
            // So we force an update here to make sure the movie resource be 
            // generated. 
            MediaLibrary.GlobalMetadataProvider.ForceGmdsUpdate();

            // Offline files and files with the recall-on-access flag are not written, but the
            // iterator still advances at the end of the method.
            var tempFile = fileKeyListIt.Current.File;
            if ((tempFile.FileAttributes & (int)System.IO.FileAttributes.Offline) == 0 && (tempFile.FileAttributes & FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS) == 0) // not Offline File
            {
                var fileModificationTime = fileKeyListIt.Current.File.FileModificationTime;
                if (isEditingFile)
                {
                    // While the file is being edited, its record may hold an older time than the
                    // disk, so the real UTC last write time is used.
                    fileModificationTime = System.IO.File.GetLastWriteTimeUtc(fileKeyListIt.Current.File.Uri.LocalPath);
                }
                IPropertyContainer properties2Save = new PropertyContainer();
                IList<IPropertyKey> properties2Delete = new List<IPropertyKey>();
                // OnlyWriteBackGmds files are stored with DontChangeState instead of
                // OnlyUpdateWhenContentChanged.
                GmdpStoreOptions storeOptions = GmdpStoreOptions.OnlyUpdateWhenContentChanged;
                if (tempFile.OnlyWriteBackGmds) 
                {
                    storeOptions = GmdpStoreOptions.DontChangeState;
                }

                if (movieOrTVShowFileKeys.Contains(fileKeyListIt.Current.File.PKFile))
                {
                    string localPath = null;
                    long changeIndex = -1;
                    MediaObjectId objectId = null;
                    // Resolves the object id and local path inside Invoke; the store call that
                    // follows runs outside it.
                    mediaLibrary.Invoke(() =>
                    {
                        var uri = tempFile.Uri;
                        var path = new MediaPath(uri, false);
                        objectId = MediaLibrary.ObjectIdPathMapper.GetObjectId(path);
                        localPath = uri.LocalPath;
                    });

                    try
                    {
                        properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.Title), tempFile.Title);
                        changeIndex = MediaLibrary.GlobalMetadataProvider.StoreMetadata(objectId, properties2Save,
                            fileModificationTime, GmdpStoreOptions.ProcessResourcesWithDataMayNotBeChanged | storeOptions);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    // The write-back flags are cleared and FileSize refreshed even when
                    // StoreMetadata threw, because that exception is caught above. A missing file
                    // gets size 0.
                    mediaLibrary.Invoke(() =>
                    {
                        FileInfo info = new FileInfo(localPath);
                        var fileSize = IsFileExisting(localPath) ? info.Length : 0;
                        // A change index of -1 means nothing was stored, so there is nothing to
                        // record.
                        if (changeIndex != -1)
                        {
                            mediaLibrary.AddToGmdsChangeIndexSetsCausedByMe(new[] { changeIndex });
                            mediaLibrary.SaveChangeIndexes();
                        }

                        fileKeyListIt.Current.File.IsMetadataNeededWriteBack = false;
                        fileKeyListIt.Current.File.IsMetadataWritingBack = false;
                        fileKeyListIt.Current.File.OnlyWriteBackGmds = false;
                        fileKeyListIt.Current.File.FileSize = fileSize;
                        isFileChanged = true;
                    });

                }
                else
                {
                    // TagNamesConvert.Join turns the tag names into a single string; without tag
                    // names an empty string is stored, and it is written only for pictures and
                    // videos.
                    string tagStr = string.Empty;
                    if (fileKeyListIt.Current.TagNames != null && fileKeyListIt.Current.TagNames.Any())
                    {
                        tagStr = TagNamesConvert.Join(fileKeyListIt.Current.TagNames);
                    }

                    if (tempFile.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Pictures || tempFile.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Videos)
                    {
                        properties2Save.SetString(Tag.fileTagKey, tagStr);
                    }

                    properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.Title), tempFile.Title);
                    properties2Save.SetDouble(ratingKey, tempFile.Rating);

                    if (tempFile.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Pictures)
                    {
                        WriteIPTCInfo(ref tempFile, ref properties2Save, ref properties2Delete);
                    }

                    // If either coordinate is null, all four GPS properties are deleted from the
                    // file instead of being written.
                    if (tempFile.Longitude == null || tempFile.Latitude == null)
                    {
                        properties2Delete.Add(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeRef));
                        properties2Delete.Add(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeValue));
                        properties2Delete.Add(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeRef));
                        properties2Delete.Add(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeValue));
                    }
                    else
                    {
                        // Longitude is split into a reference letter and a positive value. For
                        // example, -73.98 becomes "W" and 73.98, while 2.35 becomes "E" and 2.35.
                        if (tempFile.Longitude.Value < 0)
                        {
                            properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeRef), "W");
                            properties2Save.SetDouble(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeValue), -tempFile.Longitude.Value);
                        }
                        else
                        {
                            properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeRef), "E");
                            properties2Save.SetDouble(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LongitudeValue), tempFile.Longitude.Value);
                        }

                        // Latitude follows the same rule: -33.9 becomes "S" and 33.9, and 48.85
                        // becomes "N" and 48.85.
                        if (tempFile.Latitude.Value < 0)
                        {
                            properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeRef), "S");
                            properties2Save.SetDouble(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeValue), -tempFile.Latitude.Value);
                        }
                        else
                        {
                            properties2Save.SetString(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeRef), "N");
                            properties2Save.SetDouble(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.LatitudeValue), tempFile.Latitude.Value);
                        }
                    }

                    try
                    {
                        MediaObjectId objectId = null;
                        DateTime thumbnailModificationTime = DateTime.MinValue;
                        IEnumerable<KeyValuePair<ThumbnailSize, Stream>> thumbnails = null;

                        mediaLibrary.Invoke(() =>
                        {
                            var uri = tempFile.Uri;
                            var path = new MediaPath(uri, false);
                            var localPath = uri.LocalPath;
                            objectId = MediaLibrary.ObjectIdPathMapper.GetObjectId(path);
                            // Thumbnails are read before the file is rewritten, while they are
                            // still stored under the old modification time.
                            thumbnails = GetThumbnailsFromStorage(path, objectId, fileModificationTime);
                            if (isEditingFile)
                            {
                                if (thumbnails.Count() > 0)
                                {
                                    Stream stream = null;
                                    foreach (var pair in thumbnails)
                                    {
                                        if (pair.Key == ThumbnailSize.Default)
                                        {
                                            stream = pair.Value;
                                        }
                                    }

                                    // The default thumbnail is copied into ThumbnailData, and the
                                    // stream is rewound to position 0 after the copy.
                                    if (stream != null)
                                    {
                                        byte[] buffer = new byte[stream.Length];
                                        stream.Read(buffer, 0, buffer.Length);
                                        stream.Seek(0, SeekOrigin.Begin);
                                        properties2Save.SetBytes(PropertyKeyFactory.Create(Ellemex.Framework.SmmContracts.PredefinedPropertyKey.ThumbnailData), buffer);
                                    }
                                }
                            }

                            long newFileTime = 0;
                            long changeIndex = -1;
                            try
                            {
                                // If the file no longer exists, nothing is stored, and newFileTime
                                // stays 0, which becomes FileSize.
                                if (IsFileExisting(localPath))
                                {
                                    try
                                    {
                                        // Deletions run before the store, under the same
                                        // modification time and options.
                                        if (properties2Delete != null && properties2Delete.Count > 0)
                                            MediaLibrary.GlobalMetadataProvider.DeleteMetadataProperties(objectId,
                                                properties2Delete, fileModificationTime, storeOptions);
                                        if (isEditingFile)
                                        {
                                            MetadataProvider.Create(uri);
                                        }
                                        changeIndex = MediaLibrary.GlobalMetadataProvider.StoreMetadata(objectId, properties2Save,
                                            fileModificationTime,
                                            GmdpStoreOptions.ProcessResourcesWithDataMayNotBeChanged | storeOptions);
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                    // After the write, newFileTime takes the file's length in
                                    // bytes and thumbnailModificationTime its new UTC write time.
                                    FileInfo info = new FileInfo(uri.LocalPath);
                                    newFileTime = info.Length;
                                    thumbnailModificationTime = info.LastWriteTimeUtc;
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                            }
                           
                            if (changeIndex != -1)
                            {
                                mediaLibrary.AddToGmdsChangeIndexSetsCausedByMe(new[] { changeIndex });
                                mediaLibrary.SaveChangeIndexes();
                            }
                            // The flags are cleared whatever the store result, so a failed file is
                            // not tried again by this task.
                            fileKeyListIt.Current.File.IsMetadataNeededWriteBack = false;
                            fileKeyListIt.Current.File.IsMetadataWritingBack = false;
                            fileKeyListIt.Current.File.OnlyWriteBackGmds = false;
                            fileKeyListIt.Current.File.FileSize = newFileTime;
                            isFileChanged = true;
                        });

                        // thumbnailModificationTime holds the file's new write time, so whenever the
                        // file is not being edited, the thumbnails are put back under that time.
                        if (!isEditingFile)
                        {
                            if (thumbnailModificationTime != fileModificationTime)
                                UpdateThumbnails(objectId, thumbnailModificationTime, thumbnails);
                        }
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
            // After each file, the next file of the run gets its tags resolved; when the run is
            // used up, QueryTagKeys forms the next run.
            if (fileKeyListIt.MoveNext())
            {
                activeSubTask = QueryTags;
            }
            else
            {
                activeSubTask = QueryTagKeys;
            }
        }

        /// <summary>
        /// For each of the five IPTC-style fields, a null value queues the property for deletion
        /// and any other value, including an empty string, is saved.
        /// </summary>
        private void WriteIPTCInfo(ref File tempFile, ref IPropertyContainer properties2Save, ref IList<IPropertyKey> properties2Delete)
        {
            if (tempFile.Copyright == null)
            {
                properties2Delete.Add(PropertyKeyFactory.Create(ExtendedPropertyKey.Copyright));
            }
            else
            {
                properties2Save.SetString(PropertyKeyFactory.Create(ExtendedPropertyKey.Copyright), tempFile.Copyright);
            }

            if (tempFile.Creator == null)
            {
                properties2Delete.Add(PropertyKeyFactory.Create(ExtendedPropertyKey.Artist));
            }
            else
            {
                properties2Save.SetString(PropertyKeyFactory.Create(ExtendedPropertyKey.Artist), tempFile.Creator);
            }

            if (tempFile.City == null)
            {
                properties2Delete.Add(PropertyKeyFactory.Create(ExtendedPropertyKey.City));
            }
            else
            {
                properties2Save.SetString(PropertyKeyFactory.Create(ExtendedPropertyKey.City), tempFile.City);
            }

            if (tempFile.Country == null)
            {
                properties2Delete.Add(PropertyKeyFactory.Create(ExtendedPropertyKey.Country));
            }
            else
            {
                properties2Save.SetString(PropertyKeyFactory.Create(ExtendedPropertyKey.Country), tempFile.Country);
            }

            if (tempFile.CountryCode == null)
            {
                properties2Delete.Add(PropertyKeyFactory.Create(ExtendedPropertyKey.CountryCode));
            }
            else
            {
                properties2Save.SetString(PropertyKeyFactory.Create(ExtendedPropertyKey.CountryCode), tempFile.CountryCode);
            }
        }

        /// <summary>
        /// Forms the next run of consecutive file keys from allFiles, reads their FileTag2 rows in
        /// one range query, and attaches each file's decoded tag keys. For example, keys 5, 6, 7
        /// and 10 give the run 5–7, and the next call starts at 10.
        /// </summary>
        private void QueryTagKeys()
        {
            List<FileKeyList> fileKeysList = new List<FileKeyList>();
            IEnumerable<FileTag2> queryFileTagsList = null;
            mediaLibrary.Invoke(() =>
            {
                var fileLength = allFiles.Count;
                // With keys 1 to 302 in a row, key 302 ends the run because 301 - 1 reaches 300,
                // so one run holds at most 301 files.
                var canMove = currentFileIndex < fileLength;
                int prevPk = 0;
                int firstPk;
                if (canMove)
                {
                    var file = allFiles[currentFileIndex];
                    fileKeysList.Add(new FileKeyList(file, null));
                    prevPk = (int)file.PKFile;
                }
                firstPk = prevPk;
                while (canMove)
                {
                    ++currentFileIndex;
                    canMove = currentFileIndex < fileLength;
                    if (canMove)
                    {
                        var file = allFiles[currentFileIndex];
                        if (((file.PKFile - prevPk) > 1) || ((prevPk - firstPk) >= chunkSize))
                        {       // end of key sequence
                            // The range is inclusive and ends at prevPk, the last key in the run,
                            // not at the key that broke the run.
                            queryFileTagsList = FileTagsQuery.Invoke(mediaLibrary.Entities, firstPk, prevPk).ToList();
                            break;
                        }
                        else
                        {
                            fileKeysList.Add(new FileKeyList(file, null));
                            prevPk = (int)file.PKFile;
                        }
                    }
                    else
                    {
                        queryFileTagsList = FileTagsQuery.Invoke(mediaLibrary.Entities, firstPk, prevPk).ToList();
                    }
                }
            });

            // No files are left, so the task ends.
            if (fileKeysList.Count() == 0)
            {
                // no content
                activeSubTask = null;
                return;
            }

            fileKeyListIt = fileKeysList.GetEnumerator();
            fileKeyListIt.MoveNext();

            // Merge join: the file list and the tag rows both ascend by key, so one pass pairs
            // them. Rows with a smaller key are skipped, and files without a row keep PrimaryKeys
            // null.
            using (var fileTagIt = queryFileTagsList == null ? null: queryFileTagsList.GetEnumerator())
            {
                if (fileTagIt != null && fileTagIt.MoveNext())
                {
                    int fileKeyListIndex = 0;
                    while (true)
                    {
                        if (fileKeyListIndex > fileKeysList.Count)
                        {
                            break;
                        }
                        {
                            if (fileTagIt.Current.PrimaryKey == fileKeysList[fileKeyListIndex].File.PKFile)
                            {
                                fileKeysList[fileKeyListIndex].PrimaryKeys = FileTag2.GetAllPrimaryKeyFromBinary(
                                    fileTagIt.Current.KeyList, fileTagIt.Current.KeyNumber);
                                // notice the prev loop condition:
                                // fileKeyListIndex <= fileKeysList.Count();
                                // It's imposible to reach this bounder value.
                                ++fileKeyListIndex;
                                if (!fileTagIt.MoveNext())
                                {
                                    break;
                                }
                                continue;
                            }
                        }
                        {
                            if (fileTagIt.Current.PrimaryKey < fileKeysList[fileKeyListIndex].File.PKFile)
                            {
                                if (!fileTagIt.MoveNext())
                                {
                                    break;
                                }
                                continue;
                            }
                        }
                        ++fileKeyListIndex;
                    }
                }
            }
            activeSubTask = QueryTags;
        }

        /// <summary>
        /// Resolves tag names for the current file over one or more calls, reading one run of
        /// consecutive tag keys per call. The enumerator kept in tagKeysIt lets a file with many
        /// tags resume where the previous call stopped.
        /// </summary>
        private void QueryTags()
        {
            if (fileKeyListIt == null)
            {
                activeSubTask = null;
                return;
            }

            FileKeyList temp = fileKeyListIt.Current;

            mediaLibrary.Invoke(() =>
            {
                var drive = temp.File.Folder.Drive;
                // A file on a disconnected drive, an offline file or one with the recall flag is
                // skipped, and nothing is stored for it.
                if (!drive.IsConnected || (temp.File.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0 || (temp.File.FileAttributes & FILE_ATTRIBUTE_RECALL_ON_DATA_ACCESS) != 0)
                {
                    temp = null;
                }

            });

            if (temp == null)
            {
                if (fileKeyListIt.MoveNext())
                    activeSubTask = QueryTags;
                else
                {
                    activeSubTask = QueryTagKeys;
                }

                return;
            }

            // A file without tag keys goes straight to StoreTags.
            if (temp.PrimaryKeys == null || temp.PrimaryKeys.Length == 0)
            {
                activeSubTask = StoreTags;
                return;
            }

            var canMove = true;
            if (temp.tagKeysIt == null)
            {
                temp.tagKeysIt = temp.PrimaryKeys.GetEnumerator();
                canMove = temp.tagKeysIt.MoveNext();
            }

            mediaLibrary.Invoke(() =>
            {
                // When resuming, the current key is the one that broke the previous run and has
                // not been read yet, so it starts the new run.
                int firstPk = 0;
                if (canMove)
                {
                    firstPk = (int)temp.tagKeysIt.Current;
                    if (temp.TagNames == null)
                        temp.TagNames = new List<string>();
                }
                int prevPk = firstPk;
                while (canMove)
                {
                    canMove = temp.tagKeysIt.MoveNext();
                    if (canMove)
                    {
                        if (((int)temp.tagKeysIt.Current - prevPk) > 1 || ((prevPk - firstPk) >= chunkSize))
                        {       // end of key sequence
                            var tempTags = TagsQuery.Invoke(mediaLibrary.Entities, firstPk, prevPk);
                            if (tempTags != null && tempTags.Any())
                            {
                                temp.TagNames.AddRange(tempTags.Select(tag=>tag.TagName));
                            }
                            break;
                        }
                        else
                        {
                            prevPk = (int)temp.tagKeysIt.Current;
                        }
                    }
                    else
                    {
                        var tempTags = TagsQuery.Invoke(mediaLibrary.Entities, firstPk, prevPk);
                        if (tempTags != null && tempTags.Any())
                        {
                            temp.TagNames.AddRange(tempTags.Select(tag => tag.TagName));
                        }
                    }
                }

                // activeSubTask stays QueryTags until every tag key has been read, and only then
                // changes to StoreTags.
                if (!canMove)
                {
                    activeSubTask = StoreTags;
                }
            });
        }

        /// <summary>
        /// Reads FileTag2 rows of the File type with keys in the inclusive range, ordered by
        /// PrimaryKey, which the merge in QueryTagKeys needs.
        /// </summary>
        private static QueryAdapter2<Entities, long, long, IQueryable<FileTag2>> FileTagsQuery = new QueryAdapter2<Entities, long, long, IQueryable<FileTag2>>((entities, first, last) => entities.FileTag2.Where(fileTag2 => fileTag2.PrimaryKey >= first && fileTag2.PrimaryKey <= last && fileTag2.KeyType == (byte)FileTagType.File).OrderBy(fileTag2 => fileTag2.PrimaryKey));
        /// <summary>
        /// Reads tags with PKTag in the inclusive range [first, last], in key order.
        /// </summary>
        private static QueryAdapter2<Entities, long, long, IQueryable<Tag>> TagsQuery = new QueryAdapter2<Entities, long, long, IQueryable<Tag>>((entities, first, last) => entities.Tag.Where(tag => tag.PKTag >= first && tag.PKTag <= last).OrderBy(tag => tag.PKTag));

    }
}
