/*
 * Stores thumbnail bytes keyed by a file id in two shared temp files: a data file of byte slots,
 * and a catalog file of fixed 84-byte records that point into it. ImageThumbnailProvider builds
 * one Catalog lazily and passes get, add and delete calls to it. After each write it raises a
 * shared changed flag, so UpdateThumbnailCatalog can later drop the cached Catalog and force a
 * reload from disk. Catalog reuses abandoned slots first-fit when new data fits and otherwise
 * appends. Named reader/writer locks, taken through the AutoReadLock and AutoWriteLock scopes,
 * guard catalog creation and each catalog file access, and DeferFlush lets callers batch writes
 * and flush both files once when the returned object is disposed.
 */
using System;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using NeMF;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.DuplicateManager
{
    public class ImageThumbnailProvider : IDisposable
    {
        #region varibles for thread safe
        /// <summary>
        /// Named lock guarding lazy creation and teardown of the cached Catalog; Dispose sets it to
        /// null, after which no new Catalog is created.
        /// </summary>
        private NamedMultiReaderSingleWriter rwlock;
        #endregion

        #region for thumbnail
        private Catalog _thumbnailCatalog;
        /// <summary>
        /// Double-checked lazy creation: the outer null test skips locking once a Catalog exists,
        /// and the second test under the write lock stops two threads from both building one. After
        /// Dispose has cleared rwlock and the cached catalog, the getter returns null, so every
        /// caller tests the result.
        /// </summary>
        private Catalog ThumbnailCatalog
        {
            get
            {
                if (_thumbnailCatalog == null)
                {
                    // A local copy is taken so a concurrent Dispose that nulls rwlock cannot
                    // change the lock between the test and the use.
                    var lk = rwlock;
                    if (lk != null)
                    {
                        using (new AutoWriteLock(lk))
                        {
                            if (_thumbnailCatalog == null)
                            {
                                _thumbnailCatalog = new Catalog();
                            }
                        }
                    }
                }
                return _thumbnailCatalog;
            }
        }
        /// <summary>
        /// Drops the cached Catalog when a write has raised the shared changed flag, then clears
        /// the flag, so the next ThumbnailCatalog access builds a new Catalog that re-reads the
        /// catalog file from disk.
        /// </summary>
        public void UpdateThumbnailCatalog()
        {
            if (DataSharedHelper.Instance.IsThumbnailChanged)
            {
                _thumbnailCatalog = null;
                DataSharedHelper.Instance.OnThumbnailChanged(false);
            }
        }
        #endregion

        #region constructor & destructor
        public ImageThumbnailProvider()
        {
            // Created before any catalog access; later code reads it through a local copy because
            // Dispose can set it to null.
            rwlock = new NamedMultiReaderSingleWriter("ImageThumbnailProvider", false);
        }
        ~ImageThumbnailProvider()
        {
            Dispose(false);
        }
        #endregion

        #region public methods for thumbnail
        /// <summary>
        /// isFound is only ever set to true, by Catalog.GetBuffer when fileID has an entry, so
        /// callers must set it to false first; a found entry with no stored bytes gives isFound
        /// true but a null stream.
        /// </summary>
        public Stream GetThumbnailStream(string fileID, ref bool isFound)
        {
            var tmpCatalog = ThumbnailCatalog;
            if (tmpCatalog == null) return null;
            byte[] buffer = tmpCatalog.GetBuffer(fileID, ref isFound);
            if (buffer == null) return null;
            // The stream wraps the buffer just read by GetBuffer, so it does not depend on the
            // catalog files staying open.
            return new MemoryStream(buffer);
        }

        /// <summary>
        /// Add the file's stream to thumbnail catalog
        /// </summary>
        public bool AddThumbnailStream(string fileID, Stream thumbnailStream)
        {
            // A null stream, or no catalog after Dispose, skips the write but still raises the
            // changed flag and returns true; only a failed UpdateStream returns false.
            if (thumbnailStream != null)
            {
                var tmpCatalog = ThumbnailCatalog;
                if (tmpCatalog != null)
                {
                    if (!tmpCatalog.UpdateStream(fileID, thumbnailStream)) return false;
                }
            }
            // Raises the shared changed flag that UpdateThumbnailCatalog checks before dropping
            // the cached catalog.
            DataSharedHelper.Instance.OnThumbnailChanged(true);
            return true;
        }
        public void DeleteThumbnailStream(string fileID)
        {
            // Unlike AddThumbnailStream, a null id throws here; an id with no entry is ignored by
            // DeleteStream, but the changed flag is still raised.
            if (fileID == null) throw new ArgumentNullException("fileID");
            var tmpCatalog = ThumbnailCatalog;
            if (tmpCatalog == null) return;
            tmpCatalog.DeleteStream(fileID);
            DataSharedHelper.Instance.OnThumbnailChanged(true);
        }
        /// <summary>
        /// deferred refresh for catalog modification
        /// </summary>
        /// <returns>return IDisposable object. Flush when call IDisposable.Dispose()</returns>
        public IDisposable DeferFlush()
        {
            // Increments the catalog's deferral counter so UpdateEntry skips its per-write flush.
            // The returned object must be disposed exactly once, since each Dispose call runs
            // DeferFlushInternal again, flushing and decrementing the counter.
            var tmpCatalog = ThumbnailCatalog;
            if (tmpCatalog != null) tmpCatalog.EnterDeferFlush();
            return new DeferRefreshHelper(DeferFlushInternal);
        }
        private void DeferFlushInternal()
        {
            var tmpCatalog = ThumbnailCatalog;
            // Flushes both catalog files and decrements the deferral counter, undoing one
            // DeferFlush.
            if (tmpCatalog != null) tmpCatalog.LeaveDeferFlush();
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Virtual Dispose method
        /// <summary>
        /// Runs for both Dispose and the finalizer; DataSharedHelper.Close is called on both paths,
        /// before the lock is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            DataSharedHelper.Close();

            // Setting rwlock to null first makes a second Dispose skip the catalog and lock
            // teardown, and stops ThumbnailCatalog from creating new catalogs.
            var lk = rwlock;
            rwlock = null;
            if (lk != null)
            {
                // Dispose all catalog data
                using (new AutoWriteLock(lk))
                {
                    // The catalog is released under the write lock, so no lazy creation can run at
                    // the same time; the lock itself is disposed only afterwards.
                    if (_thumbnailCatalog != null)
                    {
                        _thumbnailCatalog.Dispose();
                        _thumbnailCatalog = null;
                    }
                }

                lk.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// helper class for deferred refresh
        /// </summary>
        private class DeferRefreshHelper : IDisposable
        {
            /// <summary>
            /// Each Dispose call invokes this action again; nothing limits it to one call.
            /// </summary>
            private Action action;

            public DeferRefreshHelper(Action deferAction)
            {
                action = deferAction;
            }
            #region IDisposable Members

            public void Dispose()
            {
                // call the deferred operation
                action();
                GC.SuppressFinalize(this);
            }

            #endregion
        }

        /// <summary>
        /// Automatically increment and decrement ReadLock
        /// </summary>
        private class AutoReadLock : IDisposable
        {
            private NamedMultiReaderSingleWriter rwlock = null;

            /// <summary>
            /// Takes the read lock at construction. If the lock is already disposed, the
            /// ObjectDisposedException is swallowed and rwlock stays null, so Dispose releases
            /// nothing and the guarded block runs without the lock. Other exceptions, including the
            /// one from a null lk, propagate.
            /// </summary>
            public AutoReadLock(NamedMultiReaderSingleWriter lk)
            {
                try
                {
                    lk.EnterReader();
                    rwlock = lk;
                }
                catch (ObjectDisposedException)
                {
                }
            }
            ~AutoReadLock()
            {
                Dispose(false);
            }
            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only an explicit Dispose releases the lock; the finalizer path does nothing, so this
            /// type is meant for using blocks.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (rwlock != null)
                    {
                        rwlock.LeaveReader();
                    }
                }
            }
            #endregion
        }
        
        /// <summary>
        /// Automatically increment and decrement WriteLock
        /// </summary>
        private class AutoWriteLock : IDisposable
        {
            private NamedMultiReaderSingleWriter rwlock = null;

            /// <summary>
            /// Same pattern as AutoReadLock on the writer side: entering on a disposed lock fails
            /// silently, and only Dispose(true) calls LeaveWriter.
            /// </summary>
            public AutoWriteLock(NamedMultiReaderSingleWriter lk)
            {
                try
                {
                    lk.EnterWriter();
                    rwlock = lk;
                }
                catch (ObjectDisposedException)
                {
                }
            }
            ~AutoWriteLock()
            {
                Dispose(false);
            }
            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (rwlock != null)
                    {
                        rwlock.LeaveWriter();
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// thumbnail image interface
        /// </summary>
        private class Catalog : IDisposable
        {
            /// <summary>
            /// Byte size of the id field: 32 UTF-16 characters.
            /// </summary>
            private const int IdLen = 64;
            /// <summary>
            /// Record layout by byte offset: id at 0, data position at 64, slot length at 72, used
            /// byte count at 76, abandoned flag at 80. Record n starts at n * 84, so record 3
            /// starts at byte 252 and its flag sits at byte 332.
            /// </summary>
            private const int CatalogEntryLen = 84; // string(64), long(8), int(4), int(4), int(4)
            // the file stream for storage
            private Stream stream;
            // the file stream for catalog
            private Stream catalogStream;
            // lock to prevent mult-thread conflict
            private NamedMultiReaderSingleWriter rwlock;
            // dictionary of catalog entries, from file id to entry info.
            private Dictionary<string, CatalogEntry> catalog = new Dictionary<string, CatalogEntry>();
            // list of abandoned entries
            private List<CatalogEntry> abandonedCatalog = new List<CatalogEntry>();
            // number of time to flush
            private long deferFlush = 0;
            #region constructor & destructor

            /// <summary>
            /// Opens the data and catalog files in the shared temp folder with read/write sharing,
            /// then loads existing records. Any failure is only traced and can leave stream or
            /// catalogStream null; the public methods test those for null and then report failure
            /// or return nothing.
            /// </summary>
            public Catalog()
            {
                rwlock = new NamedMultiReaderSingleWriter("EllemexDuplicate", true);
                try
                {
                    string tempPath = DuplicateHelper.GetThumbnailTempFolder("EllemexDuplicate");
                    string tempCatalogPath = tempPath + "\\image.catalog";
                    string tempFilePath = tempPath + "\\image.thum";

                    stream = new FileStream(tempFilePath, FileMode.OpenOrCreate,
                        FileAccess.ReadWrite, FileShare.ReadWrite);
                    catalogStream = new FileStream(tempCatalogPath, FileMode.OpenOrCreate,
                        FileAccess.ReadWrite, FileShare.ReadWrite);

                    // read catalog
                    using (new AutoReadLock(rwlock))
                    {
                        ReadCatalogFile();
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            ~Catalog()
            {
                Dispose(false);
            }
            #endregion

            #region private methods
            /// <summary>
            /// Read the catalog file stream
            /// </summary>
            private bool ReadCatalogFile()
            {
                // Builds the in-memory maps from each complete 84-byte record in file order. A
                // record's ordinal becomes its Index, which later writes use to find its offset.
                // Returns false only when there is no catalog stream or reading throws.
                if (catalogStream != null)
                {
                    try
                    {
                        // move positon to head of catalog
                        catalogStream.Seek(0, SeekOrigin.Begin);
                        long catalogStreamLength = catalogStream.Length;

                        byte[] buffer = new byte[CatalogEntryLen];
                        int index = 0;
                        while (catalogStreamLength > 0)
                        {
                            // A trailing partial record, such as 40 leftover bytes, ends the scan
                            // without being loaded.
                            if (catalogStream.Read(buffer, 0, CatalogEntryLen) < CatalogEntryLen)
                            {
                                break;
                            }
                            string id = System.Text.Encoding.Unicode.GetString(buffer, 0, IdLen);
                            long position = BitConverter.ToInt64(buffer, IdLen);
                            int length = BitConverter.ToInt32(buffer, IdLen + 8);
                            int usage = BitConverter.ToInt32(buffer, IdLen + 12);
                            bool isAbandon = BitConverter.ToInt32(buffer, IdLen + 16) != 0 ? true : false;
                            // decrement
                            catalogStreamLength -= CatalogEntryLen;

                            // Abandoned records load with Usage 0, so they hold no readable data,
                            // but they keep Position and Length so their slots can be reused.
                            CatalogEntry entry = new CatalogEntry
                            {
                                Index = index,
                                Id = id,
                                Position = position,
                                Length = length,
                                Usage = isAbandon ? 0 : usage
                            };
                            // add to dictionary
                            if (isAbandon)
                            {
                                abandonedCatalog.Add(entry);
                            }
                            else if (!catalog.ContainsKey(entry.Id))
                            {
                                // Only the first live record for an id is kept; a later duplicate
                                // goes into neither map.
                                catalog.Add(entry.Id, entry);
                            }
                            // Advances for every full record, kept or not, so Index always matches
                            // the record's place in the file.
                            ++index;
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
                return false;
            }
            #endregion

            #region Public methods
            /// <summary>
            /// UpdateEntry reads this counter and skips flushing while it is above zero;
            /// Interlocked keeps concurrent increments and decrements consistent.
            /// </summary>
            public void EnterDeferFlush()
            {
                Interlocked.Increment(ref deferFlush);
            }
            /// <summary>
            /// Flushes both files, then decrements in finally, so the count drops even when the
            /// flush throws or the streams are already closed.
            /// </summary>
            public void LeaveDeferFlush()
            {
                try
                {
                    // flush temp file
                    var lstream = stream;
                    var lcatalogStream = catalogStream;
                    if (lstream != null && lcatalogStream != null)
                    {
                        lstream.Flush();
                        lcatalogStream.Flush();
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                finally
                {
                    Interlocked.Decrement(ref deferFlush);
                }
            }
            /// <summary>
            /// Update the file's corresponding stream
            /// </summary>
            public bool UpdateStream(string fileID, Stream inputStream)
            {
                // There are three paths. If the id exists and its slot can hold the new data, the
                // data is rewritten in place. If the id exists but the slot is too small, the old
                // record is abandoned first. If the id is new, nothing is abandoned. The last two
                // paths then reuse the first abandoned slot that is large enough, or else append a
                // new slot at the end of the data file.
                if (inputStream == null)
                {
                    throw new ArgumentNullException("inputStream");
                }
                // check whether the stream is disposed
                if (stream == null) return false;
                if (catalogStream == null) return false;

                // All file writes and changes to the in-memory maps below happen under the
                // catalog's write lock.
                using (new AutoWriteLock(rwlock))
                {
                    // The test below is true when the id is unknown or its slot Length is smaller
                    // than the new data; data of equal or smaller size is written over the same
                    // slot.
                    CatalogEntry entry = null;
                    // search catalog mapping first, that can locate the entry directly
                    if (!catalog.TryGetValue(fileID, out entry) ||
                        entry.Length < inputStream.Length)
                    {
                        // An entry here means the id exists but its slot is too small.
                        if (entry != null)
                        {
                            try
                            {
                                // update entry in catalog file first when id exists but length is invalid
                                if (catalogStream.Length < (entry.Index + 1) * CatalogEntryLen)
                                {
                                    // When the catalog file is too short to hold this record in
                                    // full, it is cut at the record's start and the whole record
                                    // is rewritten with the abandoned flag set to 1.
                                    catalogStream.SetLength(entry.Index * CatalogEntryLen);
                                    catalogStream.Seek(entry.Index * CatalogEntryLen, SeekOrigin.Begin);
                                    var abandonInfo = System.Text.Encoding.Unicode.GetBytes(entry.Id)
                                        .Concat(BitConverter.GetBytes(entry.Position))
                                        .Concat(BitConverter.GetBytes(entry.Length))
                                        .Concat(BitConverter.GetBytes(entry.Usage))
                                        .Concat(BitConverter.GetBytes(1)).ToArray();
                                    catalogStream.Write(abandonInfo, 0, abandonInfo.Length);
                                }
                                else
                                {
                                    // mark the existing entry as abandoned
                                    catalogStream.Seek(entry.Index * CatalogEntryLen + IdLen + 16, SeekOrigin.Begin);
                                    // The record is fully present, so only the 4-byte flag at
                                    // offset 80 is overwritten.
                                    var isAbandon = BitConverter.GetBytes(1);
                                    catalogStream.Write(isAbandon, 0, isAbandon.Length);
                                }
                            }
                            catch (Exception ex)
                            {
                                MHStackTrace.Instance.Trace(ex);
                                return false;
                            }
                            // remove from catalog and update abandonedCatalog
                            catalog.Remove(fileID);
                            // The entry leaves the live map with a placeholder id and joins the
                            // free list. It keeps Position and Length, so the search just below
                            // may reuse its slot.
                            entry.Id = Guid.Empty.ToString();
                            abandonedCatalog.Add(entry);
                        }
                        // if not found, find from abandoned store
                        var newEntry = abandonedCatalog.FirstOrDefault(item => item.Length >= inputStream.Length);
                        // First fit in list order, not the tightest fit: given free slots of 3000
                        // and 9000 bytes and a 2500-byte input, whichever slot comes first in the
                        // list is taken.
                        if (newEntry != null)
                        {
                            newEntry.Id = fileID;
                            if (!UpdateEntry(newEntry, inputStream))
                            {
                                // On failure the reused entry is reset to an empty placeholder and
                                // stays in the free list, and the new id gets no entry.
                                newEntry.Id = Guid.Empty.ToString();
                                newEntry.Usage = 0;
                                return false;
                            }
                            abandonedCatalog.Remove(newEntry);
                            catalog.Add(fileID, newEntry);
                        }
                        else // not found, create new one
                        {
                            // A new record goes after every known record, and its data after the
                            // current end of the data file. With 5 live and 2 abandoned entries,
                            // the new Index is 7, so its record starts at byte 588. Length equals
                            // the input size, so later, larger data for this id will abandon this
                            // slot.
                            entry = new CatalogEntry()
                            {
                                Index = abandonedCatalog.Count() + catalog.Count(),
                                Id = fileID,
                                Position = stream.Length,
                                Length = (int)inputStream.Length,
                            };
                            if (!UpdateEntry(entry, inputStream))
                            {
                                return false;
                            }
                            catalog.Add(fileID, entry);
                        }
                    }
                    else
                    {
                        // UpdateEntry sets Usage before it can fail, so the old value is saved and
                        // restored to keep the recorded size unchanged.
                        int preUsage = entry.Usage;
                        if (!UpdateEntry(entry, inputStream))
                        {
                            entry.Usage = preUsage;
                            return false;
                        }
                    }
                }
                return true;
            }
            /// <summary>
            /// Update the detail of entry
            /// </summary>
            private bool UpdateEntry(CatalogEntry entry, Stream inputStream)
            {
                // Writes the data bytes at entry.Position, then writes the full record with the
                // abandoned flag 0 at entry.Index * 84, and flushes both files unless a deferral
                // is active. Usage takes the input length even if a later step fails, so callers
                // restore it. The input is read from its current position, so it must already be
                // positioned at its start.
                try
                {
                    // update entry
                    entry.Usage = (int)inputStream.Length;
                    // build stream
                    var abandonInfo = System.Text.Encoding.Unicode.GetBytes(entry.Id)
                        .Concat(BitConverter.GetBytes(entry.Position))
                        .Concat(BitConverter.GetBytes(entry.Length))
                        .Concat(BitConverter.GetBytes(entry.Usage))
                        .Concat(BitConverter.GetBytes(0)).ToArray();
                    // Read the stream
                    byte[] buffer = new byte[inputStream.Length];
                    inputStream.Read(buffer, 0, buffer.Length);
                    // write the image to file
                    stream.Seek(entry.Position, SeekOrigin.Begin);
                    // Data is written over the slot at entry.Position; for appended entries, that
                    // position is the old end of the file, so the file grows.
                    stream.Write(buffer, 0, buffer.Length);
                    // write the stream to catalog file
                    if (catalogStream.Length < (entry.Index * CatalogEntryLen))
                    {
                        // expand stream to its natural length
                        catalogStream.SetLength(entry.Index * CatalogEntryLen);
                    }
                    // If the catalog file ended before this record's start, it was extended above,
                    // so the record lands at the offset its Index implies, e.g. Index 7 at byte
                    // 588.
                    catalogStream.Seek(entry.Index * CatalogEntryLen, SeekOrigin.Begin);
                    catalogStream.Write(abandonInfo, 0, abandonInfo.Length);
                    // The counter is read without the lock; a DeferFlush scope open on any thread
                    // suppresses this flush until LeaveDeferFlush runs.
                    if (deferFlush == 0)
                    {
                        // flush temp file
                        stream.Flush();
                        catalogStream.Flush();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
                return false;
            }
            /// <summary>
            /// remove a stream from catalog
            /// </summary>
            public bool DeleteStream(string fileID)
            {
                // check whether the stream is disposed
                if (catalogStream == null) return false;

                using (new AutoWriteLock(rwlock))
                {
                    CatalogEntry entry = null;
                    // Only the on-disk abandoned flag is written; the data bytes stay in the data
                    // file, and the entry joins the free list with Usage 0 so its slot can be
                    // reused. Returns false for an unknown id or a write error.
                    if (catalog.TryGetValue(fileID, out entry))
                    {
                        try
                        {
                            catalogStream.Seek(entry.Index * CatalogEntryLen + IdLen + 16, SeekOrigin.Begin);
                            var isAbandon = BitConverter.GetBytes(1);
                            catalogStream.Write(isAbandon, 0, isAbandon.Length);
                        }
                        catch (Exception ex)
                        {
                            MHStackTrace.Instance.Trace(ex);
                            return false;
                        }
                        catalog.Remove(fileID);
                        entry.Id = Guid.Empty.ToString();
                        entry.Usage = 0;
                        abandonedCatalog.Add(entry);
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Get image stream from Index File
            /// </summary>
            /// <returns>a stream</returns>
            public byte[] GetBuffer(string fileID, ref bool isFound)
            {
                // check whether the stream is disposed
                if (stream == null) return null;

                using (new AutoReadLock(rwlock))
                {
                    CatalogEntry entry = null;
                    if (!catalog.TryGetValue(fileID, out entry)) return null;
                    // isFound is set as soon as the id is known, before the Usage check and the
                    // read, so an entry with no bytes or a failed read still reports found.
                    isFound = true;
                    if (entry.Usage <= 0) return null;
                    try
                    {
                        stream.Seek(entry.Position, SeekOrigin.Begin);
                        // Exactly Usage bytes are read, not the slot's full Length, so leftover
                        // bytes from older, longer data in the same slot are not returned.
                        byte[] buffer = new byte[entry.Usage];
                        stream.Read(buffer, 0, entry.Usage);
                        return buffer;
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        return null;
                    }
                }
            }
            #endregion

            #region IDisposable Members
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// Only an explicit Dispose closes the files; the finalizer path does nothing. The lock
            /// is nulled first so a repeat Dispose does nothing, and both streams end up null even
            /// if closing throws, so later calls return early.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    var lk = rwlock;
                    rwlock = null;
                    if (lk != null)
                    {
                        using (new AutoWriteLock(lk))
                        {
                            try
                            {
                                // close the stream
                                if (stream != null)
                                {
                                    stream.Dispose();
                                }
                                // close the catalog
                                if (catalogStream != null)
                                {
                                    catalogStream.Dispose();
                                }
                            }
                            catch (Exception ex)
                            {
                                // error happen
                                MHStackTrace.Instance.Trace(ex);
                            }
                            finally
                            {
                                stream = null;
                                catalogStream = null;
                            }
                        }
                        lk.Dispose();
                    }
                }
            }

            /// <summary>
            /// In-memory copy of one catalog record.
            /// </summary>
            private class CatalogEntry
            {
                public CatalogEntry()
                {
                }
                /// <summary>
                /// Ordinal of the record in the catalog file; its byte offset is Index * 84.
                /// </summary>
                public int Index { get; set; }
                public string Id { get; set; }
                public long Position { get; set; }
                /// <summary>
                /// Capacity of the slot in the data file, fixed when the slot is first appended.
                /// </summary>
                public int Length { get; set; }
                /// <summary>
                /// Bytes currently stored in the slot, never more than Length; 0 after DeleteStream
                /// and for abandoned records loaded from disk.
                /// </summary>
                public int Usage { get; set; }
            }
            #endregion
        }
    }
}
