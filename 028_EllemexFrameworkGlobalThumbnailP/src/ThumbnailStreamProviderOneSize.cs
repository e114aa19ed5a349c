/*
 * Stores thumbnails of one size in a shared data file, indexed by a ThumbnailCatalog that maps a
 * source id's 64-bit hash to an entry with a file position, a record size, the source modification
 * time and a poison state. GetThumbnailStream first tries GetThumb under the reader lock and, on a
 * miss, retries under the writer lock; there the thumbnail can be extracted or copied in, written
 * to a storage slot and added to the catalog with the next last change index. On every read, each
 * record's first four bytes are compared with the low 32 bits of the id hash, and a rename
 * rewrites them. An InvalidDataException from the catalog leads to RecoverCatalogFile, which
 * deletes and rebuilds the catalog, counts the corruption in the global metadata store, broadcasts
 * it and throws ThumbnailProviderException. Construction must create the lock before it opens the
 * file and loads the lazily built catalog.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts;

#endregion

namespace Ellemex.Framework.GlobalThumbnailProvider
{
   
    /// <summary>
    /// Keeps thumbnails of a single ThumbnailSize in one data file plus one catalog file, guarded
    /// by a reader/writer lock that is created under the data file's name.
    /// </summary>
    internal class ThumbnailStreamProviderOneSize : ThumbnailProviderBase, IDisposable
    {
        #region Cosntants and Static Data

        #region SettingsKeys

        // This keyvalue is used to store corruption count value in global metadata store as configuration data.
        const string keyThumbnailDatabaseCorruptionCount = "ThumbnailStreamProvider.CorruptionCount";


        #endregion // SettingsKeys

        #region ExceptionMessages

        /// <summary>
        /// Message of the ThumbnailProviderException that RecoverCatalogFile throws after
        /// rebuilding the catalog; the original InvalidDataException is attached as the inner
        /// exception.
        /// </summary>
        const string messageOperFailed = "Operation failed, recall it again later";

        #endregion // ExceptionMessages

        #endregion  // Cosntants and Static Data

        #region Construction and Destruction

        #region Construction

        /// <summary>
        /// Checks the collaborators and builds the data file name from the directory, the fixed
        /// base name and the size's property key. The catalog file name is that name plus "cat". It
        /// then opens the lock, the file and the catalog.
        /// </summary>
        public ThumbnailStreamProviderOneSize(string databaseDirectory, 
                                                IGlobalMetadataStore gmds, 
                                                IObjectIdPathMapper pathMapper, 
                                                ThumbnailSize size, 
                                                ILastChangeIndexProvider lastChangeIndexProvider, 
                                                ISimpleBroadcast ipc)
        {
            if (gmds == null)
            {
                throw new ArgumentNullException("gmds");
            }

            if (pathMapper == null)
            {
                throw new ArgumentNullException("pathMapper");
            }

            if (databaseDirectory == null)
            {
                throw new ArgumentNullException("databaseDirectory");
            }

            if (ipc == null)
            {
                throw new ArgumentNullException("ipc");
            }

            this.ipc = ipc;
            this.lastChangeIndexProvider = lastChangeIndexProvider;
            MySize = size;
            this.Gmds = gmds;
            PathMapper = pathMapper;
            GmdsWriter = gmds.GetGmdsWriter(600);

            // "thumbs" is the coded base name of the thumbnail provider database family
            thumbFileName = Path.Combine(databaseDirectory, "thumbs");
            thumbFileName += GetThumbnailPropertyKey(size).ToString();
            thumbCatFileName = thumbFileName + "cat";
            // Must run after both file names are set, because the lock is named after
            // thumbFileName and the catalog opens thumbCatFileName.
            CreateLockAndFile();
        }

        // Ctor for test purposes
        public ThumbnailStreamProviderOneSize(string thumbFileName = @"C:/temp/1024.tsp", int maxNumberOfThumbs = 1000)
        {
            // This construction leaves thumbCatFileName, ipc, Gmds and the last change index
            // provider unset. ClearCatalog tolerates the empty catalog name, and
            // RecoverCatalogFile skips ipc and Gmds when they are null.
            this.maxNumberOfThumbs = maxNumberOfThumbs;
            this.thumbFileName = thumbFileName;
            CreateLockAndFile();
        }

        #endregion // Construction

        #region Destruction

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A null catalog marks the instance as already disposed, so repeated calls do nothing. The
        /// catalog is disposed before the lock because it was built holding a reference to rwlock.
        /// </summary>
        protected virtual void Dispose(Boolean isDisposing)
        {
            if (catalog == null)
            {
                return;
            }

            thumbFile.Close();
            thumbFile = null;
            catalog.Dispose();
            catalog = null;
            rwlock.Dispose();
            rwlock = null;
        }

        #endregion // Destruction

        #endregion // Contstruction and Destruction

        #region Properties

        /// <summary>
        /// The single size this instance stores. It selects the file names, the size requested from
        /// the extractor and the starting size for ReduceThumbnail.
        /// </summary>
        ThumbnailSize MySize { get; set; }



        #endregion // Properties

        #region API providen to ThumbnailProviderBase

        /// <summary>
        /// Stores a caller-supplied thumbnail for sourceId and replaces any entry it had. A stream
        /// over 262144 bytes (256 KiB) is first shrunk by ReduceThumbnail, which throws if no
        /// smaller size fits.
        /// </summary>
        internal void PutThumbnail(IMediaObjectId sourceId, DateTime fileModificationTime, Stream thumbnail)
        {
            if (thumbnail == null)
            {
                throw new ArgumentNullException(nameof(thumbnail));
            }

            if (thumbnail.Length > 262144L)
                thumbnail = ReduceThumbnail(thumbnail, 262144);

            try
            {
                var entry = new ThumbnailEntry();
                // ThumbnailExtraction.Anyway makes ExtractAndStore copy the given stream into a
                // storage slot instead of running the extractor.
                var query = new ThumbnailQuery(sourceId, fileModificationTime, MySize, GmdsUpdate.AddIfNeeded, ThumbnailExtraction.Anyway);
                rwlock.EnterWriter();

                // Just to be sure we may have had an old file for other mediaid
                Delete(sourceId, true);

                // now store it
                ExtractAndStore(query, ref entry, thumbnail);
            }
            catch (InvalidDataException e)
            {
                // The writer lock is still held here, so recovery must not take it again.
                // RecoverCatalogFile then throws ThumbnailProviderException, and the finally block
                // still releases the lock.
                RecoverCatalogFile(e, needLock: false);
            }
            finally
            {
                rwlock.LeaveWriter();
            }

        }

        // Extracts the thumbnail again in decreasing sizes and returns the first one below maxLength
        internal Stream ReduceThumbnail(Stream source, int maxLength)
        {
            // Write source into a temp file
            string tempSource = Path.GetTempFileName();
            // The extractor reads from a path, so the incoming stream is copied, from its current
            // position, into a temporary file.
            using (FileStream fs = new FileStream(tempSource, FileMode.Create, FileAccess.ReadWrite))
                source.CopyTo(fs);

            ExtractThumbnailInvokeData invokeData = new ExtractThumbnailInvokeData( tempSource,
                                                                                    SmmContracts.MediaLibrary.MediaKind.Image,
                                                                                    null,
                                                                                    -1,
                                                                                    0);

            List<ThumbnailFileAndSize> tfaasList = new List<ThumbnailFileAndSize>();
            List<string> tempFiles = new List<string> { tempSource };

            // Builds one target per size, going down from MySize one enum step at a time and
            // stopping before S128x128. For example, a MySize two steps above S128x128 yields two
            // targets; a MySize equal to S128x128 yields none, which ends in the exception below.
            for (ThumbnailSize item = MySize; item != ThumbnailSize.S128x128; item = item - 1)
            {
                // Create a temporary path for the thumbnail of this size
                string tempBase = Path.GetTempFileName();
                // Path.GetTempFileName creates the base file on disk, so both the base file and
                // its .jpg target are tracked for deletion.
                tempFiles.Add(tempBase);
                tempFiles.Add(tempBase + ".jpg");
                ThumbnailFileAndSize tfaas = new ThumbnailFileAndSize(tempBase + ".jpg", item);
                tfaasList.Add(tfaas);
            }

            invokeData.FilesAndSizes = tfaasList;

            Stream retVal = null;
            try
            {
                // One extraction call fills every target size, and StoredSize on each entry then
                // reports the bytes written for it.
                ThumbnailExtractor.ExtractThumbnail(invokeData);

                // The targets are listed from the largest size down, so the first one strictly
                // below maxLength is the largest thumbnail that fits.
                foreach (ThumbnailFileAndSize tf in invokeData.FilesAndSizes)
                {
                    if (tf.StoredSize < (maxLength))
                    {
                        // Read fully into memory so that the returned stream outlives the deletion
                        // of the temporary files below.
                        retVal = new MemoryStream(File.ReadAllBytes(tf.ThumbnailFile));
                        break;
                    }
                }
            }
            finally
            {
                foreach (string tempFile in tempFiles)
                {
                    DeleteTempFile(tempFile);
                }
            }

            if (retVal == null)
            {
                throw new ThumbnailProviderException("Thumbnail is too big and couldn't be reduced. Maximal length is " + maxLength + " bytes.");
            }

            return retVal;
        }

        /// <summary>
        /// Cleanup is best effort: a file that is locked or denied is left behind, and neither
        /// fails the call nor hides the extraction result.
        /// </summary>
        private static void DeleteTempFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Asks only for MySize, targeting the data file's current storage slots. query.Course is
        /// passed through a local because a property cannot be passed by ref, and the updated
        /// course is copied back.
        /// </summary>
        ExtractThumbnailInvokeData GetExtractThumbnailInvokeData(IThumbnailQuery query, out IObjectMetadata metadata)
        {
            // Determine what part of the thumb we need
            List<ThumbnailFileAndSize> tfs = new List<ThumbnailFileAndSize>();
            tfs.Add(new ThumbnailFileAndSize(MySize, GetCurrentStorageSlots()));
            GtnpCourse tmpCourse = query.Course;
            ExtractThumbnailInvokeData retVal = GetExtractThumbnailInvokeData(query.SourceId as MediaObjectId, query.FileModificationTimeUtc, tfs, out metadata, ref tmpCourse);
            query.Course = tmpCourse;
            return retVal;
        }

        /// <summary>
        /// Delegates to the catalog for this data file and size. ExtractAndStore passes recycle as
        /// false, while GetExtractThumbnailInvokeData uses the default, true.
        /// </summary>
        internal StorageSlots GetCurrentStorageSlots(bool recycle = true)
        {
            return Catalog.GetCurrentStorageSlots(thumbFileName, MySize, recycle);
        }
        #region ILCI

        // get, but not set should preceed all LCI based functions as the must not change LCI of database
        // only ever reset the lci in ThumbnailCatalog after it was loacked otherwise there might be inconsistencies that we can far later recover
        public long LastChangeIndex
        {

            get
            {
                return lastChangeIndexProvider.LastChangeIndex;
            }
            // Reads and writes go straight to the shared provider, so the ++LastChangeIndex in
            // AddCatalogEntry both fetches and stores the new value.
            set
            {
                lastChangeIndexProvider.LastChangeIndex = value;
            }
        }

        #endregion // ILCI

        /// <summary>
        /// Not only extract the thumbnail, but also store it
        /// </summary>
        /// <param name="query">The query as sent from the imaging service</param>
        /// <param name="te">The thumbnail data if successfull</param>
        /// <param name="thumbnailFromElsewhere">Thumbnail data supplied by the caller</param>
        /// <returns>true if successfull</returns>
        bool ExtractAndStore(IThumbnailQuery query, ref ThumbnailEntry te, Stream thumbnailFromElsewhere)
        {
            // The course as it was on entry. ExtractThumbnail adds its flags to this copy by
            // reference, and the copy is OR-ed back into query.Course at the end so that flags set
            // before the call are kept.
            var originalCourse = query.Course;
            bool retVal = true;
            ExtractThumbnailInvokeData invokeData = null;
            ExtractionResultData erd = null;

            // Anyway path: nothing is extracted. The caller's bytes are copied into a storage
            // stream sized to their length and keyed by the id hash, and the slot written is the
            // only result.
            if (query.ExtractionMode.HasFlag(ThumbnailExtraction.Anyway))
            {
                erd = new ExtractionResultData();
                StorageSlot thumbnailSlot;
                using (Stream s = ThumbnailTarget.GetStorageStream(GetCurrentStorageSlots(false), thumbnailFromElsewhere.Length, query.SourceId.LongHash, out thumbnailSlot))
                {
                    if (thumbnailFromElsewhere != null)
                    {
                        thumbnailFromElsewhere.CopyTo(s);
                    }
                }

                erd.Add(thumbnailSlot);
            }
            else
            {
                // if we have EllemexConnectFileId, then skip the ExtractThumbnail
                if (!query.SourceId.IsEllemexConnectFileId)
                {
                    IObjectMetadata imageMetadata;
                    invokeData = GetExtractThumbnailInvokeData(query, out imageMetadata);
                    query.Course |= originalCourse;
                }

                // invokeData is null for EllemexConnectFileId sources and whenever
                // GetExtractThumbnailInvokeData yields nothing; in both cases the catalog is left
                // unchanged.
                if (invokeData == null)
                {
                    // Extractor is not responsible
                    return false;
                }

                erd = ExtractThumbnail(invokeData, query.ExtractionMode, ref originalCourse, true);
            }

            if (erd.ExtractionResult != ExtractionResult.Ok)
            {
                retVal = false;
            }

            // A poisoned result is recorded in the catalog against the source hash and its
            // modification time.
            if (erd.ExtractionResult == ExtractionResult.Poisoned)
            {
                // The file cannot be accessed at least by the extractor (probably it is for us, too)
                Catalog.Poison(query.SourceId.LongHash, query.FileModificationTimeUtc);
            }

            if (retVal)
            {
                // Every slot written gets its own catalog entry, and te ends up as the entry of
                // the last slot.
                foreach (var tef in erd.WhereStored)
                {
                    te = AddCatalogEntry(tef, query);
                }
            }

            query.Course |= originalCourse;
            return retVal;
        }


        internal ThumbnailEntry AddCatalogEntry(StorageSlot slot, IThumbnailQuery query)
        {
            // Just to be sure the entry isn't already there

            Delete(query.SourceId, false);
            // The pre-increment takes the next change index from the shared provider and stores it
            // back. For example, with the provider at 41 the entry gets 42, and the provider then
            // holds 42.
            var te = new ThumbnailEntry(slot, query.FileModificationTimeUtc, ++LastChangeIndex);

            // A slot at the end of the file is appended with Add; a slot inside the file goes
            // through Revive instead.
            if (slot.IsEndOfFile)
            {
                Catalog.Add(query.SourceId.LongHash, te);
            }
            else
            {
                Catalog.Revive(query.SourceId.LongHash, te);
            }

            return te;
        }

        #endregion // API providen to ThumbnailProviderBase


        #region API providen to ThumbnailStreamProvider

        /// <summary>
        /// Moves a catalog entry from the old id's hash to the new one under the writer lock. When
        /// an entry moved, the hash check at the start of its record is rewritten so that ReadOnce
        /// keeps accepting it.
        /// </summary>
        public void Rename(MediaObjectId oldId, MediaObjectId newId)
        {
            try
            {
                rwlock.EnterWriter();
                ThumbnailEntry te = Catalog.Rename(oldId.LongHash, newId.LongHash);
                if (te != null)
                {
                    // the stored hash has to follow the new id
                    ChangeSecurity(te, newId.LongHash);
                }
            }
            catch (InvalidDataException e)
            {
                // The writer lock is already held; recovery rebuilds the catalog and then throws
                // ThumbnailProviderException.
                RecoverCatalogFile(e, false);
            }
            finally
            {
                rwlock.LeaveWriter();
            }
        }

        /// <summary>
        /// Get the thumbnail pertaining to the passed id and of the size passed
        /// mediaId and size must match the pair of getThumbnail called
        /// </summary>
        /// <param name="query">the query</param>
        /// <returns>
        /// Returns stream with thumbnail that must be closed later. 
        /// Stream might have length 0 or negative number when the file has not thumbnail.
        /// </returns>
        public Stream GetThumbnailStream(IThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            Stream retVal;
            // The first attempt runs under the shared reader lock and can only return a thumbnail
            // that is already stored and current.
            if (!GetThumb(false, out retVal, query))
            {
                // The retry takes the exclusive writer lock and may extract and store. It is
                // skipped when the file was found poisoned and for Anyway queries; then retVal can
                // stay null.
                if (!query.Course.HasFlag(GtnpCourse.FileIsPoisoned) && !query.ExtractionMode.HasFlag(ThumbnailExtraction.Anyway))
                {
                    GetThumb(true, out retVal, query);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns one thumbnail stream per source id, each got as <see cref="GetThumbnailStream"/> gets it.
        /// </summary>
        public IEnumerable<Stream> GetThumbnailStreams(IEnumerable<MediaObjectId> sourceIds, ThumbnailQuery query)
        {
            // Because this is an iterator, the null check and every lookup run only while the
            // result is enumerated, one source id per step.
            if (sourceIds == null)
            {
                throw new ArgumentNullException("sourceIds");
            }

            foreach (MediaObjectId sourceId in sourceIds)
            {
                // Each lookup works on its own copy of query, taken at query.FirstSize with
                // SourceId replaced, so the Course that gets modified is never the caller's query.
                yield return GetThumbnailStream(new ThumbnailQuery(query, query.FirstSize) { SourceId = sourceId });
            }
        }

        /// <summary>
        /// Looks up, optionally extracts, and reads one thumbnail under the reader lock, or under
        /// the writer lock when writer is true. It returns true only if a stream was read, and
        /// records in query.Course what happened.
        /// </summary>
        bool GetThumb(bool writer, out Stream s, IThumbnailQuery query)
        {
            bool retVal = false;
            s = null;
            InvalidDataException internalException = null;
            try
            {
                if (writer)
                {
                    rwlock.EnterWriter();
                }
                else
                {
                    rwlock.EnterReader();
                }

                // check if we already have the thumbnail
                ThumbnailEntry te;
                if (Catalog.TryGetValue(query.SourceId.LongHash, out te))
                {
                    // an entry is always a thumbnail as this 
                    // variant can only extract embedded thumbnails
                    bool fmt = IsThumbnailCurrent(query, te.FileModificationTimeUtc);
                    
                    // There are four cases. Current and not poisoned is a hit. Stale and not
                    // poisoned marks ThumbnailAlreadyExists, so the writer pass deletes the old
                    // entry. Current and poisoned sets FileIsPoisoned and clears UpdatedThumbnail,
                    // so nothing is extracted. Stale and poisoned simply misses, which lets the
                    // writer pass try again.
                    if (!te.IsPoisoned && fmt)
                    {
                        query.Course |= GtnpCourse.ThumbnailAlreadyExists;
                        retVal = true;
                    }
                    else if (!te.IsPoisoned && !fmt)
                    {
                        query.Course |= GtnpCourse.ThumbnailAlreadyExists;
                        retVal = false;
                    }
                    else if (te.IsPoisoned && fmt)
                    {
                        query.Course = (query.Course | GtnpCourse.FileIsPoisoned) & ~GtnpCourse.UpdatedThumbnail;
                        retVal = false;
                    }
                    else
                    {
                        retVal = false;
                    }
                }

                // Only the writer pass stores a thumbnail, and it does not do so for a file found
                // poisoned.
                if (!retVal && writer && !query.Course.HasFlag(GtnpCourse.FileIsPoisoned))
                {
                    // Any thumbnail to old has to be removed
                    if (query.Course.HasFlag(GtnpCourse.ThumbnailAlreadyExists))
                    {
                        // Called on the catalog directly, not through Delete, because the writer
                        // lock is already held.
                        Catalog.Delete(query.SourceId.LongHash, true);
                    }

                    // no need to use Flags.IncludeGtnpMetadataKey as not media object
                    retVal = ExtractAndStore(query, ref te, null);
                }

                // With AlsoForExtractor the thumbnail is only made sure of and not read, so s
                // stays null and the method returns false.
                if (retVal && !query.ExtractionMode.HasFlag(ThumbnailExtraction.AlsoForExtractor))
                {
                    ReadOnce(te, out s, query.SourceId.LongHash);
                    if (s == null)
                    {
                        // there must be something wrong with our readonly stream, reopening could help
                        if (writer)
                        {
                            // The shared file stream is replaced only while the writer lock
                            // excludes every reader; reopening it gives one more read attempt.
                            thumbFile.Close();
                            thumbFile = new FileStream(thumbFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                            ReadOnce(te, out s, query.SourceId.LongHash);
                        }
                    }
                }
            }
            catch (InvalidDataException e)
            {
                // Recovery is deferred until the lock is released, because RecoverCatalogFile
                // takes the writer lock itself.
                internalException = e;
            }
            finally
            {
                if (writer)
                {
                    rwlock.LeaveWriter();
                }
                else
                {
                    rwlock.LeaveReader();
                }
            }

            // RecoverCatalogFile throws, so a corrupted catalog ends this call with
            // ThumbnailProviderException.
            if (internalException != null)
                RecoverCatalogFile(internalException);

            if (s == null)
            {
                retVal = false;
            }

            return retVal;
        }

        // hash is potential with LSB zero
        void ChangeSecurity(ThumbnailEntry te, long newHash)
        {
            // seek has to succeed
            if (thumbFile.Seek(te.ThumbnailPosition, SeekOrigin.Begin) != te.ThumbnailPosition)
            {
                // A seek that lands anywhere else leaves the record untouched.
                return;
            }

            var b = BitConverter.GetBytes(newHash);
            // BitConverter uses machine byte order. On little-endian hardware the first four bytes
            // are the low 32 bits of the hash, which is what ReadOnce compares.
            thumbFile.Write(b, 0, 4);
            thumbFile.Flush();
        }

        /// <summary>
        /// Reads the whole record at te.ThumbnailPosition. If its first four bytes equal the low 32
        /// bits of hash, the rest is returned as a MemoryStream; a short seek, a short read or a
        /// mismatch yields null.
        /// </summary>
        void ReadOnce(ThumbnailEntry te, out Stream s, long hash)
        {
            byte[] entryBytes = new byte[te.Size];
            s = null;

            // Readers share the reader lock, so the seek and the read on the shared stream are
            // held together under a monitor to keep them from interleaving.
            lock (thumbFile)
            {
                // seek has to succeed
                if (thumbFile.Seek(te.ThumbnailPosition, SeekOrigin.Begin) != te.ThumbnailPosition)
                {
                    return;
                }

                if (thumbFile.Read(entryBytes, 0, te.Size) != te.Size)
                {
                    return;
                }
            }

            if (BitConverter.ToInt32(entryBytes, 0) == (int)(hash & 0xffffffff))
            {
                // Example: a te.Size of 1004 gives a 1000-byte stream over the same array,
                // starting at offset 4.
                s = new MemoryStream(entryBytes, 4, te.Size - 4);
            }

        }
     
        /// <summary>
        /// Removes the catalog entry for sourceId under the writer lock. PutThumbnail passes true
        /// for allowRemoveAtEnd, and AddCatalogEntry passes false.
        /// </summary>
        internal void Delete(IMediaObjectId sourceId, bool allowRemoveAtEnd)
        {
            if (sourceId == null)
            {
                throw new ArgumentNullException(nameof(sourceId));
            }

            try
            {
                rwlock.EnterWriter();
                Catalog.Delete(sourceId.LongHash, allowRemoveAtEnd);
            }
            catch (InvalidDataException e)
            {
                RecoverCatalogFile(e, false);
            }
            finally
            {
                rwlock.LeaveWriter();
            }
        }

        /// <summary>
        /// Calls DetoxifyAll on the catalog under the writer lock, and returns false whenever it
        /// returns normally.
        /// </summary>
        public bool LicenseHasChanged()
        {
            try
            {
                rwlock.EnterWriter();
                Catalog.DetoxifyAll();
            }
            catch (InvalidDataException e)
            {
                RecoverCatalogFile(e);
            }
            finally
            {
                rwlock.LeaveWriter();
            }
            return false;
        }

        #endregion // API providen to ThumbnailStreamProvider

        /// <summary>
        /// Path of the data file; it is also the name given to the reader/writer lock.
        /// </summary>
        private string thumbFileName;
        /// <summary>
        /// Path of the catalog file, which is thumbFileName plus "cat".
        /// </summary>
        private string thumbCatFileName;

        /// <summary>
        /// The attribute applies to maxNumberOfThumbs below, a field that only the test constructor
        /// sets.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]

        #region TestVariables

        private int maxNumberOfThumbs;

        #endregion // TestVariables

        /// <summary>
        /// Shared data file stream, opened with FileShare.ReadWrite and replaced when a read fails
        /// under the writer lock.
        /// </summary>
        Stream thumbFile;
        /// <summary>
        /// Backing field of the lazily built Catalog property. It is null after ClearCatalog and
        /// after Dispose.
        /// </summary>
        ThumbnailCatalog catalog;
        /// <summary>
        /// Created with thumbFileName as its name.
        /// </summary>
        NamedMultiReaderSingleWriter rwlock;
        ILastChangeIndexProvider lastChangeIndexProvider;
        ISimpleBroadcast ipc;

        /// <summary>
        /// The lock comes first because opening the file and building the catalog both take it.
        /// Reading Catalog at the end makes the catalog load now instead of on first use.
        /// </summary>
        void CreateLockAndFile()
        {
            this.rwlock = new NamedMultiReaderSingleWriter(thumbFileName, true);
            try
            {
                rwlock.EnterWriter();
                thumbFile = new FileStream(thumbFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            finally
            {
                rwlock.LeaveWriter();
            }

            if (Catalog == null)
            {
                // Internal error that must never happen
                throw new ThumbnailProviderException("Cannot create Catalog");
            }
        }

        /// <summary>
        /// Built on first access under the writer lock. If the catalog file is invalid,
        /// RecoverCatalogFile deletes and rebuilds it and then throws ThumbnailProviderException to
        /// the caller.
        /// </summary>
        internal ThumbnailCatalog Catalog
        {
            get
            {
                if (catalog == null)
                {
                    try
                    {
                        rwlock.EnterWriter();
                        catalog = new ThumbnailCatalog(ipc, lastChangeIndexProvider, rwlock, assertLock: true, filename: thumbCatFileName, debugOutput: false);
                    }
                    catch (InvalidDataException e)
                    {
                        RecoverCatalogFile(e, false);
                        catalog = new ThumbnailCatalog(ipc, lastChangeIndexProvider, rwlock, assertLock: true, filename: thumbCatFileName, debugOutput: false);
                    }
                    finally
                    {
                        rwlock.LeaveWriter();
                    }
                }
                return catalog;
            }
        }

        internal NamedMultiReaderSingleWriter ReaderWriterLock
        {
            get
            {
                return rwlock;
            }
        }

        /// <summary>
        /// Runs only when the catalog has validation enabled. Under the writer lock it first checks
        /// the catalog itself. Then every hash changed between index 0 and the current last change
        /// index must have an entry whose record reads back with a matching hash check, with one
        /// file reopen allowed before it throws.
        /// </summary>
        internal void CheckIsValid(string message = "")
        {
            if (!Catalog.UseValidation)
            {
                return;
            }

            try
            {
                ReaderWriterLock.EnterWriter();
                Catalog.CheckIsValid("");
                
                long lastChangeIndex = Catalog.LastChangeIndex;
                var hashes = Catalog.GetChangesBetweenIndexes(0, lastChangeIndex);
                foreach (long hash in hashes)
                {
                    ThumbnailEntry te;
                    if (!Catalog.TryGetValue(hash, out te))
                    {
                        throw new ThumbnailProviderException("Can't get te for hash. Invalid catalog!");
                    }

                    Stream s;
                    ReadOnce(te, out s, hash);
                    if (s == null)
                    {
                        thumbFile.Close();
                        thumbFile = new FileStream(thumbFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                        ReadOnce(te, out s, hash);
                        if (s == null)
                        {
                            throw new ThumbnailProviderException("Catalog doesn't fit to thumbnail file. Invalid!");
                        }
                    }
                }
            }
            finally
            {
                ReaderWriterLock.LeaveWriter();
            }
        }

        #region TestSupport

        /// <summary>
        /// Reports whether the catalog holds an entry whose stored modification time is current for
        /// fileModificationTime. size only selects the returned key, and the lookup uses this
        /// instance's catalog; thumbMediaPath is null on return and course is left unchanged.
        /// </summary>
        public override bool IsThumbnailAlreadyExtracted(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, out IMediaPath thumbMediaPath, out IPropertyKey key, ref GtnpCourse course)
        {
            InvalidDataException internalException = null;
            if (sourceId == null)
            {
                throw new ArgumentNullException(nameof(sourceId));
            }

            // check if we already have the thumbnail
            bool retVal = false;
            key = GetThumbnailPropertyKey(size);
            long hash = sourceId.LongHash;
            try
            {
                rwlock.EnterReader();

                ThumbnailEntry te;
                if (Catalog.TryGetValue(hash, out te))
                {

                    // either we failed or we have an embedded thumbnail, so this is our clue
                    ThumbnailQuery query = new ThumbnailQuery(sourceId, fileModificationTime, MySize, GmdsUpdate.AddIfNeeded, ThumbnailExtraction.ShortCircuit);
                    // The flag and the ShortCircuit mode only shape the throwaway query handed to
                    // IsThumbnailCurrent.
                    query.Course |= GtnpCourse.ThumbnailAlreadyExists;
                    retVal = IsThumbnailCurrent(query, te.FileModificationTimeUtc);
                }

                thumbMediaPath = null;
            }
            catch (InvalidDataException e)
            {
                internalException = e;
            }
            finally
            {
                rwlock.LeaveReader();
            }
            // Recovery runs after the reader lock is released and throws
            // ThumbnailProviderException.
            if (internalException != null)
                RecoverCatalogFile(internalException, true);
            thumbMediaPath = null;
            return retVal;
        }

        /// <summary>
        /// Is an thumbnail of this specific size ALREADY EXTRACTED for the source file that has NOT BEEN CHANGED since then?
        /// </summary>
        /// <param name="sourceId">Source of the thumbnail</param>
        /// <param name="fileModificationTime">FileModificationType for the source of the thumbnail</param>
        /// <returns>has thumbnail already been extracted for this source path?</returns>
        public bool IsThumbnailAlreadyExtracted(IMediaObjectId sourceId, DateTime fileModificationTime)
        {
            // Performs the same check as the overload above, without producing a key or a path.
            InvalidDataException internalException = null;
            if (sourceId == null)
            {
                throw new ArgumentNullException(nameof(sourceId));
            }

            // check if we already have the thumbnail
            bool retVal = false;
            try
            {
                rwlock.EnterReader();
                long hash = sourceId.LongHash;
                ThumbnailEntry te;
                if (Catalog.TryGetValue(hash, out te))
                {

                    // either we failed or we have an embedded thumbnail, so this is our clue
                    ThumbnailQuery query = new ThumbnailQuery(sourceId, fileModificationTime, MySize, GmdsUpdate.AddIfNeeded, ThumbnailExtraction.ShortCircuit);
                    query.Course |= GtnpCourse.ThumbnailAlreadyExists;
                    retVal = IsThumbnailCurrent(query, te.FileModificationTimeUtc);
                }
            }
            catch (InvalidDataException e)
            {
                internalException = e;
            }
            finally
            {
                rwlock.LeaveReader();
            }

            if (internalException != null)
            {
                RecoverCatalogFile(internalException, true);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the field rather than Catalog, so a catalog that is not loaded gives an empty
        /// array instead of being loaded.
        /// </summary>
        public IEnumerable<long> GetChangesBetweenIndexes(long firstIndex, long lastIndex)
        {
            InvalidDataException internalException = null;
            try
            {
                rwlock.EnterReader();
                return catalog != null ? 
                    catalog.GetChangesBetweenIndexes(firstIndex, lastIndex) : 
                    new long[0];
            }
            catch (InvalidDataException e)
            {
                internalException = e;
            }
            finally
            {
                rwlock.LeaveReader();
            }

            if (internalException != null)
                RecoverCatalogFile(internalException, true);

            return null;
        }

        #endregion // TestSupport

        #region ThumblessTrick

        /// <summary>
        /// Disposes the open catalog and deletes its file, so the next Catalog access builds it
        /// anew without the old file.
        /// </summary>
        void ClearCatalog()
        {
            if (catalog != null)
            {
                catalog.Dispose();
                catalog = null;
            }

            if (!string.IsNullOrEmpty(thumbCatFileName) && File.Exists(thumbCatFileName))
                File.Delete(thumbCatFileName);
        }

        #endregion // ThumblessTrick

        /// <summary>
        /// needLock is false when the caller already holds the writer lock. The method never
        /// returns normally: after rebuilding, it throws ThumbnailProviderException wrapping
        /// exParam, and the finally block releases any lock it took.
        /// </summary>
        internal void RecoverCatalogFile(InvalidDataException exParam, bool needLock = true)
        {
            try
            {
                if (needLock)
                {
                    rwlock.EnterWriter();
                }

                // Dropping the catalog and its file first means the Catalog read just below
                // constructs a fresh one.
                ClearCatalog();

                // recover the catalogFile (in future versions: useful for catalog structural metadata changes)
                if (Catalog == null)
                {
                    Trace.Fail("Never should be reached");
                }

                if (ipc != null)
                {
                    // Tells the other parties on the broadcast channel that the thumbnail database
                    // was found corrupt.
                    ipc.Broadcast(SimpleIpcMessage.ThumbnailCorruption);
                }

                // Managed to recover. Report it back to TSP as corruption by throwing ThumbnailProviderException                
                if (Gmds != null)
                {
                    // Increase Corruption count here
                    string tmp = Gmds.GetConfiguration(keyThumbnailDatabaseCorruptionCount);
                    int corruptionCorrectedCount = 0;
                    // A missing or unparsable stored value counts as 0. For example, "3" is
                    // written back as "4", and a count not yet stored becomes "1".
                    if (!String.IsNullOrEmpty(tmp) && !Int32.TryParse(tmp, out corruptionCorrectedCount))
                    {
                        corruptionCorrectedCount = 0;
                    }

                    corruptionCorrectedCount++;
                    // The invariant culture keeps the stored number free of culture-specific
                    // formatting, so TryParse reads it back the same way.
                    string toWrite = string.Format(CultureInfo.InvariantCulture, "{0}", corruptionCorrectedCount);
                    Gmds.SetConfiguration(keyThumbnailDatabaseCorruptionCount, toWrite);
                }

                // this exception will be rethrown by the caller to inform the reporter
                // just pass the last exception
                throw new ThumbnailProviderException(messageOperFailed, exParam);
            }
            finally
            {
                if (needLock)
                {
                    rwlock.LeaveWriter();
                }
            }
        }
    }
}
