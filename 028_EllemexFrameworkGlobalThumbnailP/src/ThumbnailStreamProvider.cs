namespace Ellemex.Framework.GlobalThumbnailProvider
{
    using System;
    using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using Ellemex.Framework.SmmBasics;
	using Ellemex.Framework.SmmContracts;
	using Ellemex.Framework.Toolkit;

    /// <summary>
    /// Retrieves thumbnails for any kind of content directly from Gmds.
    /// Thumbnails are multisize.
    /// For locking explanation and policies in place see <see cref="Ellemex.Framework.SmmBasics.StorageCatalog.StorageCatalog"/>.
    /// </summary>
    /// <remarks>
    /// Importing constructors are used, meaning that all dependencies are provided by the caller, normally MEF.
    /// </remarks>
    [Export(typeof(IGlobalStreamThumbnailProvider))]
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This rule is too strict.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Dispose() takes care of small and large.")]
    public class ThumbnailStreamProvider : ThumbnailProviderBase, IGlobalStreamThumbnailProvider, IThumbnailProviderBase, IDisposable, SmmContracts.Com.IGlobalStreamThumbnailProvider, ILastChangeIndexProvider
    {
        /// <summary>
        /// Small thumbnail provider.
        /// </summary>
        private ThumbnailStreamProviderOneSize small;

        /// <summary>
        /// Large thumbnail provider.
        /// </summary>
        private ThumbnailStreamProviderOneSize large;

        /// <summary>
        /// See base class.
        /// </summary>
        private long lastChangeIndex = -1;

        /// <summary>
        /// See base class.
        /// </summary>
        [ImportingConstructor]
        public ThumbnailStreamProvider([Import("SmmConfiguration.GmdsDatabasePath", AllowDefault = true)] string gmdsDatabasePath, IGlobalMetadataStore gmds, IObjectIdPathMapper pathMapper, ISimpleBroadcast ipc)
        {
            // One compressing broadcaster is shared by both size providers, so notifications from
            // small and large go through the same channel.
            var outputSipcDispatcher = new CompressingSimpleIpc(ipc, 500, true);

            // With no configured database path, thumbnails go under the shared default directory;
            // otherwise they sit next to the database file.
            var baseDataDirectory = string.IsNullOrEmpty(gmdsDatabasePath) ? DefaultSettings.BaseDirectoryForSharedData : Path.GetDirectoryName(gmdsDatabasePath);
            // Thumbnail file locations depend on locations chosen by GMDB.
            this.small = new ThumbnailStreamProviderOneSize(baseDataDirectory, gmds, pathMapper, ThumbnailSize.Small, this, outputSipcDispatcher);
            this.large = new ThumbnailStreamProviderOneSize(baseDataDirectory, gmds, pathMapper, ThumbnailSize.Large, this, outputSipcDispatcher);
            this.Gmds = gmds;
            this.PathMapper = pathMapper;
            // Writer is taken only after both size providers exist, so they are already
            // constructed if this call throws.
            this.GmdsWriter = this.Gmds.GetGmdsWriter(600);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // A null small provider marks the object as already disposed, so repeated Dispose
            // calls do nothing.
            if (this.small == null)
            {
                return;
            }

            // Large is released before small, the reverse of the order in which they were created.
            this.large.Dispose();
            this.large = null;
            this.small.Dispose();
            this.small = null;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public IEnumerable<Stream> GetThumbnailStreams(ThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            var result = new List<Stream>();
            foreach (var size in query.Sizes)
            {
                // Each size gets its own single-size query, so the result list has one stream per
                // requested size, in query order.
                var newQuery = new ThumbnailQuery(query, size);
                result.Add(this.GetThumbnailStream(newQuery));
            }

            return result;
        }

        /// <summary>
        /// Gets the thumbnail stream in a COM-conformal way. Normally is will return a stream opened read-write.
        /// </summary>
        /// <param name="query">query parameters</param>
        /// <returns>unknown</returns>
        public IntPtr GetComThumbnailStream(IThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // The adapter wraps the stream for COM; the returned IUnknown pointer carries a
            // reference the COM caller has to release.
            return Marshal.GetIUnknownForObject(new StreamAdapter(this.GetThumbnailStream(query), true));
        }

        /// <summary>
        /// See base class. 
        /// All sizes queried should belong to a size group acessible by this provider. 
        /// It should not have mixed support, that is, some sizes supported directly , some by plugging.
        /// Gets any of the sizes and, if not stored, invokes the stock extractor.
        /// More exactly: try to get the thumbnail stream from the provider corresponding to the first size in the query; if not found invoke the stock extractor.
        /// </summary>
        /// <param name="query">query parameters</param>
        /// <returns>the stream</returns>
        public Stream GetThumbnailStream(IThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // Only a ThumbnailQuery is supported here; any other IThumbnailQuery gives a null cast
            // and then throws on Sizes.
            var querySpecific = query as ThumbnailQuery;
            // Only the first size is used to pick the provider, so every size in the query must
            // belong to the same provider.
            return this.Provider(querySpecific.Sizes.First()).GetThumbnailStream(query);
        }

        public bool CreateThumbnails(IThumbnailQuery query)
        {
            // A query that is not a ThumbnailQuery is rejected the same way as a null one.
            var thumbnailQuery = query as ThumbnailQuery;
            if (thumbnailQuery == null)
            {
                throw new ArgumentNullException("query");
            }

            List<ThumbnailSize> sizesExtractionNeeded = null;
            foreach (var size in thumbnailQuery.Sizes)
            {
                var newQuery = new ThumbnailQuery(thumbnailQuery, size);
                // Sizes already stored for the current file time are skipped, so only the missing
                // ones are extracted.
                if (!this.IsThumbnailAlreadyExtracted(newQuery))
                {
                    if (sizesExtractionNeeded == null)
                    {
                        sizesExtractionNeeded = new List<ThumbnailSize>();
                    }

                    sizesExtractionNeeded.Add(size);
                }
            }

            var isCourseGood = false;

            // If all thumbnails already exist...
            if (sizesExtractionNeeded == null)
            {
                isCourseGood = true;
            }

            // else if only one size to generate...
            else if (sizesExtractionNeeded.Count() == 1)
            {
                // Immediate mode makes the provider extract and store now instead of deferring the
                // work.
                thumbnailQuery.ExtractionMode |= ThumbnailExtraction.Immediate;

                // Call with override extraction mode, to immediately extract and store thumbnail in the size present in the query.
                this.Provider(sizesExtractionNeeded[0]).GetThumbnailStream(thumbnailQuery);
                // A thumbnail stored as poisoned also counts as success, so the item is not
                // retried as if it had failed.
                isCourseGood = thumbnailQuery.Course.HasFlag(GtnpCourse.ThumbnailStored) || thumbnailQuery.Course.HasFlag(GtnpCourse.StoreAsPoisoned);
            }

            // else if two or more sizes to generate
            else
            {
                thumbnailQuery.ExtractionMode |= ThumbnailExtraction.Immediate;
                // With two or more missing sizes, one extraction fills all of them under the
                // combined lock.
                isCourseGood = this.CreateMultiThumbnails(thumbnailQuery);
            }

            return isCourseGood;
        }

        /// <summary>
        /// This method is layed down to avoid a reentrancy problem.
        /// GetExtractThumbnailInvokeData() needs to ask the file system about the file type. This makes .net to re-enter the C++ thumbnail extraction dll, which locks inside.
        /// Extract() calls the extraction plugin C++ dll which is locked; so the big lock is there to avoid deadlocks with the managed code.
        /// </summary>
        /// <param name="query">as in base</param>
        /// <returns>as im base</returns>
        private bool CreateMultiThumbnails(ThumbnailQuery query)
        {
            var success = false;
            IObjectMetadata metadata = null;
            ExtractThumbnailInvokeData tid = null;

            try
            {
                // Both writer locks are always taken small first, then large, and released in the
                // reverse order; the store step below uses the same order.
                small.ReaderWriterLock.EnterWriter();
                large.ReaderWriterLock.EnterWriter();
                tid = this.GetExtractThumbnailInvokeData(query, out metadata);
            }
            catch (ThumbnailProviderException e1)
            {
                Logger.Error(e1.ToString());

                // Uri prefix problem leads to Course 32768.
                if (e1.Message.Contains(cannotFindUriPrefixMessage))
                {
                    // A missing URI prefix cannot be fixed by retrying, so the query course is
                    // flagged permanently.
                    query.Course |= GtnpCourse.NonFixableProblem;
                }
            }
            finally
            {
                large.ReaderWriterLock.LeaveWriter();
                small.ReaderWriterLock.LeaveWriter();
            }

            // Extraction runs with neither lock held, so the native extractor can call back into
            // managed code without deadlocking on these locks.
            if (tid != null)
            {
                var erd = this.Extract(query, tid);

                // Only a fully successful extraction is stored; partial results are dropped and
                // the method returns false.
                if (erd.ExtractionResult == ExtractionResult.AllOk)
                {
                    success = true;
                    try
                    {
                        // The locks are taken again just for the metadata and catalog writes.
                        small.ReaderWriterLock.EnterWriter();
                        large.ReaderWriterLock.EnterWriter();
                        if (tid != null)
                        {
                            this.Store(query, tid, metadata, erd);
                        }
                    }
                    finally
                    {
                        large.ReaderWriterLock.LeaveWriter();
                        small.ReaderWriterLock.LeaveWriter();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        private ExtractThumbnailInvokeData GetExtractThumbnailInvokeData(IThumbnailQuery query, out IObjectMetadata metadata)
        {
            List<ThumbnailFileAndSize> tsSizes = new List<ThumbnailFileAndSize>();
            // One set of free storage slots is reserved for each requested size before extraction,
            // so the extractor knows where to write each thumbnail.
            foreach (var size in query.Sizes)
            {
                tsSizes.Add(new ThumbnailFileAndSize(size, this.Provider(size).GetCurrentStorageSlots(true)));
            }

            var course = query.Course;
            // The course is passed by ref through a local, because a property cannot be passed by
            // ref, and is written back afterwards.
            var res = this.GetExtractThumbnailInvokeData(query.SourceId, query.FileModificationTimeUtc, tsSizes, out metadata, ref course);
            query.Course = course;
            return res;
        }

        /// <summary>
        /// ExtractAndStore.
        /// See base class.
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="tid">tid</param>
        /// <param name="metadata">metadata</param>
        /// <returns>assume</returns>
        private bool ExtractAndStore(ThumbnailQuery query, ExtractThumbnailInvokeData tid, IObjectMetadata metadata)
        {
            var success = true;
            var course = query.Course;
            ExtractionResultData erd = null;

            erd = ExtractThumbnail(tid, query.ExtractionMode, ref course, true);

            if (erd.ExtractionResult != ExtractionResult.AllOk)
            {
                success = false;
            }
            else
            {
                foreach (var size in query.Sizes)
                {
                    var thumbnailKey = this.GetThumbnailPropertyKey(size);
                    StoreMetadataForOneThumb(null, query.FileModificationTimeUtc, metadata, thumbnailKey);
                }
            }

            if (success)
            {
                // Tell Smm to index the modified thumbnail.
                foreach (var ss in erd.WhereStored)
                {
                    this.Provider(ss.ThumbnailSize).AddCatalogEntry(ss, query);
                }
            }

            // Flags from extraction are OR-ed into the query course, so earlier flags are kept.
            query.Course |= course;
            return success;
        }

        /// <summary>
        /// Splitting allows for a big lock outside.
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="tid">tid</param>
        /// <returns>as in base class</returns>
        private ExtractionResultData Extract(ThumbnailQuery query, ExtractThumbnailInvokeData tid)
        {
            var course = query.Course;
            var erd = ExtractThumbnail(tid, query.ExtractionMode, ref course, true);

            // OR-ing keeps any course flags that were set before extraction.
            query.Course |= course;
            return erd;
        }

        /// <summary>
        /// Splitting allows for a big lock outside.
        /// </summary>
        /// <param name="query">query</param>
        /// <param name="tid">tid</param>
        /// <param name="metadata">metadata</param>
        /// <param name="erd">erd</param>
        private void Store(ThumbnailQuery query, ExtractThumbnailInvokeData tid, IObjectMetadata metadata, ExtractionResultData erd)
        {
            foreach (var size in query.Sizes)
            {
                var thumbnailKey = this.GetThumbnailPropertyKey(size);
                StoreMetadataForOneThumb(null, query.FileModificationTimeUtc, metadata, thumbnailKey);
            }

            // Tell Smm to index the modified thumbnail.
            foreach (var ss in erd.WhereStored)
            {
                // Catalog entries are added only for slots the extractor reports as actually
                // written.
                this.Provider(ss.ThumbnailSize).AddCatalogEntry(ss, query);
            }
        }

        public void Delete(IMediaObjectId sourceId)
        {
            // Both sizes are deleted, since an item may have thumbnails in either store.
            small.Delete(sourceId, true);
            large.Delete(sourceId, true);
        }

        public bool IsThumbnailAlreadyExtracted(IThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            return this.Provider(query.FirstSize).IsThumbnailAlreadyExtracted(query.SourceId, query.FileModificationTimeUtc);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public override bool IsThumbnailAlreadyExtracted(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, out IMediaPath thumbMediaPath, out IPropertyKey key, ref GtnpCourse course)
        {
            // Whichever size it is, it is found in either the small or the large.
            return this.Provider(size).IsThumbnailAlreadyExtracted(sourceId, size, fileModificationTime, out thumbMediaPath, out key, ref course);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public void StoreUserThumbnail(IMediaPath sourceFile, IMediaPath userThumbnail, DateTime fileModificationTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public IEnumerable<Stream> GetThumbnailStreams(IEnumerable<MediaObjectId> sourceIds, ThumbnailQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            return this.Provider(query.Sizes.First()).GetThumbnailStreams(sourceIds, query);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, Stream thumbnail)
        {
            this.Provider(size).PutThumbnail(sourceId, fileModificationTime, thumbnail);
        }

        public void PutThumbnail(IMediaObjectId sourceId, ThumbnailSize size, DateTime fileModificationTime, object thumbnail)
        {
            if (thumbnail == null)
            {
                throw new ArgumentNullException("thumbnail");
            }

            var comStream = thumbnail as System.Runtime.InteropServices.ComTypes.IStream;
            if (comStream == null)
            {
                throw new ArgumentException("thumbnail is not of type IStream.", "thumbnail");
            }

            using (Stream stream = new ComStreamAdapter(comStream))
            {
                this.Provider(size).PutThumbnail(sourceId, fileModificationTime, stream);
            }
        }

        public void Rename(IMediaPath oldPath, IMediaPath newPath)
        {
            if (oldPath == null)
            {
                throw new ArgumentNullException("oldPath");
            }

            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }

            // Comparisons using "IsDirectory" are certainly questionable, as only the mime type and not the local file system is used.
            if (oldPath.IsDirectory != newPath.IsDirectory)
            {
                if (oldPath.IsDirectory)
                {
                    throw new ArgumentException("Rename - cannot change folder to file.");
                }
                else
                {
                    throw new ArgumentException("Rename - cannot change file to folder.");
                }
            }

            // Folders carry no thumbnails, so a folder rename changes nothing here; only files are
            // renamed in the stores.
            if (!newPath.IsDirectory)
            {
                // Ids come back in input order: the first is for the old path, the last for the
                // new path.
                var moids = PathMapper.GetObjectIds(new[] { oldPath, newPath });
                this.small.Rename(moids.First(), moids.Last());
                this.large.Rename(moids.First(), moids.Last());
            }
        }

        public void Move(IMediaPath oldPath, IMediaPath newPath)
        {
            if (oldPath == null)
            {
                throw new ArgumentNullException("oldPath");
            }

            if (newPath == null)
            {
                throw new ArgumentNullException("newPath");
            }

            if (oldPath.IsDirectory != newPath.IsDirectory)
            {
                if (oldPath.IsDirectory)
                {
                    throw new ArgumentException("Move - cannot change folder to file.");
                }
                else
                {
                    throw new ArgumentException("Move - cannot change file to folder.");
                }
            }

            // Move is handled the same way as Rename: the thumbnails are re-keyed from the old
            // object id to the new one.
            if (!newPath.IsDirectory)
            {
                var moids = this.PathMapper.GetObjectIds(new[] { oldPath, newPath });
                this.small.Rename(moids.First(), moids.Last());
                this.large.Rename(moids.First(), moids.Last());
            }
        }

        /// <summary>
        /// See base class.
        /// </summary>
        public override void ForceGmdsUpdate()
        {
            this.small.ForceGmdsUpdate();
            this.large.ForceGmdsUpdate();
        }

        /// <summary>
        /// Reports to the main application that there is no rui.
        /// </summary>
        /// <returns>As in base.</returns>
        public bool LicenseHasChanged()
        {
            // Discard the returns.
            small.LicenseHasChanged();
            large.LicenseHasChanged();

            // Always false, whatever the size providers report.
            return false;
        }

        public long LastChangeIndex
        {
            get
            {
                // Minus one means not loaded yet; reading both catalogs loads them, and loading is
                // expected to set the index through this setter.
                if (this.lastChangeIndex == -1)
                {
                    var pre = this.small.Catalog;
                    var pre2 = this.large.Catalog;
                }

                return this.lastChangeIndex;
            }

            set
            {
                this.lastChangeIndex = value;
            }
        }

        public IEnumerable GetChangesBetweenIndexes(long firstIndex, long lastIndex)
        {
            var result = this.small.GetChangesBetweenIndexes(firstIndex, lastIndex);
            // Union removes hashes that change in both sizes, so each one is reported once.
            result = result.Union(this.large.GetChangesBetweenIndexes(firstIndex, lastIndex));
            return result;
        }

        public IEnumerable<IMediaObjectId> GetChangesBetween(long firstIndex, long lastIndex)
        {
            var res = this.small.GetChangesBetweenIndexes(firstIndex, lastIndex);
            res = res.Union(this.large.GetChangesBetweenIndexes(firstIndex, lastIndex));
            // Hashes are mapped back to object ids by scanning every change in the metadata store
            // from index 0, so the cost grows with that store's change history.
            return Gmds.GetChangedObjectIds(0, Gmds.LastChangeIndex).Where(moi => res.Contains(moi.LongHash));
        }

        internal bool UseValidation
        {
            set
            {
                if (value)
                {
                    this.Provider(ThumbnailSize.Small).Catalog.Validation = Validation.Continuous;
                    this.Provider(ThumbnailSize.Large).Catalog.Validation = Validation.Continuous;
                }
                else
                {
                    // Continuous validation can only be switched on here; switching it off throws.
                    throw new NotImplementedException();
                }
            }
        }

        internal void CheckIsValid()
        {
            this.Provider(ThumbnailSize.Small).CheckIsValid(string.Empty);
            this.Provider(ThumbnailSize.Large).CheckIsValid(string.Empty);
        }

        private ThumbnailStreamProviderOneSize Provider(ThumbnailSize size)
        {
            switch (size)
            {
                case ThumbnailSize.Mini:
                    // Mini thumbnails have no store in this provider; every lookup for them
                    // throws.
                    throw new NotImplementedException("ThumbnailSize.Mini is not supported.");
                case ThumbnailSize.Small:
                    return this.small;
                case ThumbnailSize.Large:
                    return this.large;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
