/*
 * Stores named byte blobs in one data file under the library's face root folder. It indexes them
 * in a companion file with the same name plus "cat", made of fixed 84-byte records. The
 * constructor opens both files and loads the records into a dictionary of live entries and a list
 * of abandoned slots. UpdateStream and DeleteStream change the files and these collections under
 * the named write lock, while GetBuffer and the name comparisons use the read lock. Freed or
 * outgrown slots are flagged abandoned and reused first-fit; otherwise new data is appended.
 * Flushing after each write can be postponed by pairing EnterDeferFlush with LeaveDeferFlush.
 */
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Plugin.FaceScannerLib
{
    public class Catalog : IDisposable
    {
        /// <summary>
        /// Byte width of the id field at the start of each record; in UTF-16 it holds 32
        /// characters, so a 32-character id fills it exactly.
        /// </summary>
        private const int IdLen = 64;
        /// <summary>
        /// Record size: 64 id bytes, an 8-byte position, a 4-byte reserved length, a 4-byte usage
        /// and a 4-byte abandoned flag, so the flag of record n sits at byte n * 84 + 80.
        /// </summary>
        private const int CatalogEntryLen = 84;

        /// <summary>
        /// Data file holding the blob bytes; it stays null if the constructor could not open it,
        /// and the public methods test for that.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Index file of fixed-size records, where record n starts at byte n * CatalogEntryLen.
        /// </summary>
        private Stream catalogStream;

        /// <summary>
        /// Named reader/writer lock keyed on the file name; it guards both files and both
        /// collections, and Dispose sets it to null.
        /// </summary>
        private NamedMultiReaderSingleWriter rwlock;
        /// <summary>
        /// Count of open defer-flush scopes; UpdateEntry skips flushing while it is above zero.
        /// </summary>
        private long deferFlush;

        private LibraryAdapter libraryAdapter = MediaLibraries.LocalLibrary;
        /// <summary>
        /// Live entries keyed by id; ReadCatalogFile keeps only the first record for an id that
        /// appears twice.
        /// </summary>
        private Dictionary<string, CatalogEntry> catalog = new Dictionary<string, CatalogEntry>();
        /// <summary>
        /// Records flagged abandoned, whose reserved space UpdateStream can hand to a new name.
        /// </summary>
        private List<CatalogEntry> abandonedCatalog = new List<CatalogEntry>();

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Catalog(string fileName)
        {
            // The lock is created before the try, so it exists even if opening the files fails.
            // Any exception is only traced, which can leave one or both streams null; the methods
            // below test for that before using them.
            this.rwlock = new NamedMultiReaderSingleWriter(fileName, true);

            try
            {
                var facePath = string.Concat(
                    libraryAdapter.GetFaceRootFolder(),
                    Path.DirectorySeparatorChar,
                    fileName);
                this.stream = new FileStream(facePath,
                    FileMode.OpenOrCreate,
                    FileAccess.ReadWrite,
                    FileShare.ReadWrite);

                var catalogPath = string.Concat(
                    libraryAdapter.GetFaceRootFolder(),
                    Path.DirectorySeparatorChar,
                    fileName,
                    "cat");
                this.catalogStream = new FileStream(catalogPath,
                    FileMode.OpenOrCreate,
                    FileAccess.ReadWrite,
                    FileShare.ReadWrite);

                // The records are loaded under the read lock so that no writer holding the same
                // lock changes them while they are read.
                using (new AutoReadLock(this.rwlock))
                {
                    ReadCatalogFile();
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        ~Catalog()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns stored ids that do not occur in allFaceNames. ToList runs the query while the
        /// read lock is still held; a deferred query would read the dictionary after the lock is
        /// released.
        /// </summary>
        public IEnumerable<string> GetDeletedFaceNames(IEnumerable<string> allFaceNames)
        {
            using (new AutoReadLock(this.rwlock))
            {
                return this.catalog.Keys.Where(key => !allFaceNames.Contains(key)).ToList();
            }
        }

        /// <summary>
        /// Returns names from allFaceNames that have no live entry, materialized under the read
        /// lock for the same reason as the method above.
        /// </summary>
        public IEnumerable<string> GetLostFaceNames(IEnumerable<string> allFaceNames)
        {
            using (new AutoReadLock(this.rwlock))
            {
                return allFaceNames.Where(faceName => !this.catalog.ContainsKey(faceName)).ToList();
            }
        }

        /// <summary>
        /// Reads records in order and gives each its place in the file as Index. A trailing partial
        /// record ends the loop. Abandoned records go to abandonedCatalog with Usage forced to 0.
        /// Returns false if the catalog stream is null or reading throws, and true otherwise.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ReadCatalogFile()
        {
            if (this.catalogStream != null)
            {
                try
                {
                    this.catalogStream.Seek(0, SeekOrigin.Begin);

                    // rem counts the bytes still unread and drops by one record on each pass.
                    var rem = this.catalogStream.Length;
                    var readBuf = new byte[CatalogEntryLen];

                    var index = 0;

                    while (rem > 0)
                    {
                        if (this.catalogStream.Read(readBuf, 0, CatalogEntryLen) < CatalogEntryLen)
                        {
                            break;
                        }

                        // The id is decoded from the first 64 bytes as UTF-16, giving 32
                        // characters. BitConverter reads the numeric fields at offsets 64, 72, 76
                        // and 80 in machine byte order.
                        var id = Encoding.Unicode.GetString(readBuf, 0, IdLen);
                        var position = BitConverter.ToInt64(readBuf, IdLen);
                        var length = BitConverter.ToInt32(readBuf, IdLen + 8);
                        var usage = BitConverter.ToInt32(readBuf, IdLen + 12);
                        var isAbandoned = BitConverter.ToInt32(readBuf, IdLen + 16) != 0;

                        rem -= CatalogEntryLen;

                        var catalogEntry = new CatalogEntry
                        {
                            Index = index,
                            Id = id,
                            Position = position,
                            Length = length,
                            Usage = isAbandoned
                                ? 0
                                : usage
                        };

                        if (isAbandoned)
                        {
                            this.abandonedCatalog.Add(catalogEntry);
                        }
                        else if (!this.catalog.ContainsKey(catalogEntry.Id))
                        {
                            this.catalog.Add(catalogEntry.Id, catalogEntry);
                        }

                        ++index;
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }
            return false;
        }

        /// <summary>
        /// Each call raises the counter and must be paired with one LeaveDeferFlush; UpdateEntry
        /// resumes flushing only when the counter is back at zero.
        /// </summary>
        public void EnterDeferFlush()
        {
            Interlocked.Increment(ref this.deferFlush);
        }

        /// <summary>
        /// Flushes both files on every call, even when other scopes are still open. The counter is
        /// lowered in finally, so a flush error cannot leave flushing suspended.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void LeaveDeferFlush()
        {
            try
            {
                var s = this.stream;
                var cs = this.catalogStream;
                if (s != null && cs != null)
                {
                    s.Flush();
                    cs.Flush();
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            finally
            {
                Interlocked.Decrement(ref this.deferFlush);
            }
        }

        /// <summary>
        /// Stores the bytes of inputStream under faceName while holding the write lock. An entry
        /// whose reserved Length already fits is rewritten in place. Otherwise any existing entry
        /// is flagged abandoned, and the first abandoned slot with enough Length is reused; if
        /// there is none, the data is appended at the end of the data file. Returns false if either
        /// file is unavailable or a write fails; a null inputStream throws ArgumentNullException.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UpdateStream(string faceName, Stream inputStream)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException("inputStream");
            }

            if (this.stream == null)
            {
                return false;
            }

            if (this.catalogStream == null)
            {
                return false;
            }

            using (new AutoWriteLock(this.rwlock))
            {
                CatalogEntry catalogEntry = null;

                // Example: an entry reserved at 100 bytes that receives 150 bytes takes this
                // branch. If it receives 80 bytes it goes to the in-place update below, keeping
                // Length 100 and setting Usage to 80.
                if (!this.catalog.TryGetValue(faceName, out catalogEntry) || catalogEntry.Length < inputStream.Length)
                {
                    // bisher zuwenig Platz oder kleinen platz freigeben
                    if (catalogEntry != null)
                    {
                        try
                        {
                            // If the old record is not fully present in the file, the file is cut
                            // back to the record's start and the whole record is rewritten with
                            // flag 1. Otherwise only the 4-byte flag at offset 80 is overwritten;
                            // for Index 2 that flag is at byte 248.
                            if (this.catalogStream.Length < (catalogEntry.Index + 1) * CatalogEntryLen)
                            {
                                this.catalogStream.SetLength(catalogEntry.Index * CatalogEntryLen);
                                this.catalogStream.Seek(catalogEntry.Index * CatalogEntryLen, SeekOrigin.Begin);

                                var catData = Encoding.Unicode.GetBytes(catalogEntry.Id)
                                    .Concat(BitConverter.GetBytes(catalogEntry.Position))
                                    .Concat(BitConverter.GetBytes(catalogEntry.Length))
                                    .Concat(BitConverter.GetBytes(catalogEntry.Usage))
                                    .Concat(BitConverter.GetBytes(1))
                                    .ToArray();
                                this.catalogStream.Write(catData, 0, catData.Length);
                            }
                            else
                            {
                                this.catalogStream.Seek(catalogEntry.Index * CatalogEntryLen + IdLen + 16, SeekOrigin.Begin);
                                var catData = BitConverter.GetBytes(1);
                                this.catalogStream.Write(catData, 0, catData.Length);
                            }
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                            return false;
                        }

                        // The collections change only after the flag is written, so a write
                        // failure leaves memory matching the file. The id is replaced with the
                        // empty-Guid text, and Usage keeps its old value here.
                        this.catalog.Remove(faceName);
                        catalogEntry.Id = Guid.Empty.ToString();
                        this.abandonedCatalog.Add(catalogEntry);
                    }

                    // passenden freigegebenen platz suchen
                    var abandonedEntry = this.abandonedCatalog.FirstOrDefault(item => item.Length >= inputStream.Length);
                    // First fit: the earliest abandoned slot whose reserved Length is large enough
                    // is taken, even if a closer fit comes later in the list.
                    if (abandonedEntry != null)
                    {
                        abandonedEntry.Id = faceName;
                        // If the write fails, the slot stays in abandonedCatalog with its id and
                        // Usage reset, so it can be offered again.
                        if (!UpdateEntry(abandonedEntry, inputStream))
                        {
                            abandonedEntry.Id = Guid.Empty.ToString();
                            abandonedEntry.Usage = 0;
                            return false;
                        }
                        // The entry moves between the collections only after a successful write.
                        this.abandonedCatalog.Remove(abandonedEntry);
                        this.catalog.Add(faceName, abandonedEntry);
                    }
                    else
                    {
                        // A new record goes after every entry held in memory. With 3 live and 1
                        // abandoned entries it gets Index 4 and is written at catalog byte 336.
                        // Its data starts at the current end of the data file, and Length equals
                        // the input size.
                        catalogEntry = new CatalogEntry
                        {
                            Index = this.abandonedCatalog.Count() + this.catalog.Count(),
                            Id = faceName,
                            Position = this.stream.Length,
                            Length = (int)inputStream.Length
                        };
                        // On failure nothing is added to the collections, but bytes already
                        // written to either file stay there.
                        if (!UpdateEntry(catalogEntry, inputStream))
                        {
                            return false;
                        }
                        this.catalog.Add(faceName, catalogEntry);
                    }
                }
                else
                {
                    // Usage is saved because UpdateEntry overwrites it before writing; on failure
                    // it is restored so GetBuffer keeps returning the previous size.
                    var beforeUpdateUsage = catalogEntry.Usage;
                    if (!UpdateEntry(catalogEntry, inputStream))
                    {
                        catalogEntry.Usage = beforeUpdateUsage;
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Writes the input at entry.Position in the data file and the entry's record, flagged
        /// live, at entry.Index in the catalog. Usage becomes the input length while Length keeps
        /// the reserved size, so a reused 100-byte slot given 60 bytes records Usage 60. Callers
        /// hold the write lock and restore fields when this returns false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool UpdateEntry(CatalogEntry entry, Stream inputStream)
        {
            try
            {
                entry.Usage = (int)inputStream.Length;
                var catData = Encoding.Unicode.GetBytes(entry.Id)
                    .Concat(BitConverter.GetBytes(entry.Position))
                    .Concat(BitConverter.GetBytes(entry.Length))
                    .Concat(BitConverter.GetBytes(entry.Usage))
                    .Concat(BitConverter.GetBytes(0))
                    .ToArray();

                // The whole input is read into memory with a single Read call, starting at the
                // stream's current position.
                var buffer = new byte[inputStream.Length];
                inputStream.Read(buffer, 0, buffer.Length);

                this.stream.Seek(entry.Position, SeekOrigin.Begin);
                this.stream.Write(buffer, 0, buffer.Length);
                // If the catalog file ends before this record's slot, it is extended to the slot
                // start so the record lands at Index * CatalogEntryLen.
                if (this.catalogStream.Length < entry.Index * CatalogEntryLen)
                {
                    this.catalogStream.SetLength(entry.Index * CatalogEntryLen);
                }
                this.catalogStream.Seek(entry.Index * CatalogEntryLen, SeekOrigin.Begin);
                this.catalogStream.Write(catData, 0, catData.Length);

                // Both files are flushed after each write unless a defer-flush scope is open.
                if (this.deferFlush == 0)
                {
                    this.stream.Flush();
                    this.catalogStream.Flush();
                }
                return true;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
            return false;
        }

        /// <summary>
        /// Flags faceName's record abandoned by writing 1 at its flag offset. The entry then moves
        /// to abandonedCatalog with Usage 0, so GetBuffer no longer finds it and UpdateStream can
        /// reuse its bytes. The data bytes stay in place and nothing is flushed here. Returns false
        /// for an unknown name, an unopened catalog file or a failed write.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool DeleteStream(string faceName)
        {
            if (this.catalogStream == null)
            {
                return false;
            }

            using (new AutoWriteLock(this.rwlock))
            {
                CatalogEntry catalogEntry = null;

                if (this.catalog.TryGetValue(faceName, out catalogEntry))
                {
                    try
                    {
                        this.catalogStream.Seek(catalogEntry.Index * CatalogEntryLen + IdLen + 16, SeekOrigin.Begin);
                        var catData = BitConverter.GetBytes(1);
                        this.catalogStream.Write(catData, 0, catData.Length);
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.Trace(exception);
                        return false;
                    }

                    this.catalog.Remove(faceName);
                    catalogEntry.Id = Guid.Empty.ToString();
                    catalogEntry.Usage = 0;
                    this.abandonedCatalog.Add(catalogEntry);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new array holding the Usage bytes stored at the entry's Position. Returns null
        /// for an unknown name, zero Usage, an unopened data file or a read error.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public byte[] GetBuffer(string faceName)
        {
            if (this.stream == null)
            {
                return null;
            }

            using (new AutoReadLock(this.rwlock))
            {
                CatalogEntry catalogEntry = null;

                if (!this.catalog.TryGetValue(faceName, out catalogEntry))
                {
                    return null;
                }

                if (catalogEntry.Usage <= 0)
                {
                    return null;
                }

                try
                {
                    var s = this.stream;
                    // The read lock lets several readers in at once, so the Seek and Read on the
                    // shared stream are also locked on the stream itself to keep them from
                    // interleaving.
                    lock (s)
                    {
                        s.Seek(catalogEntry.Position, SeekOrigin.Begin);
                        var buf = new byte[catalogEntry.Usage];
                        s.Read(buf, 0, catalogEntry.Usage);
                        return buf;
                    }
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
                return null;
            }
        }

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes and clears the lock field first, then closes both files under the write lock so no
        /// reader or writer is using them, and finally disposes the lock. The finalizer path
        /// touches neither the files nor the lock and only calls ObjectNotDisposedError.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                var lockObj = this.rwlock;
                this.rwlock = null;
                if (lockObj != null)
                {
                    using (new AutoWriteLock(lockObj))
                    {
                        try
                        {
                            if (this.stream != null)
                            {
                                this.stream.Dispose();
                            }
                            if (this.catalogStream != null)
                            {
                                this.catalogStream.Dispose();
                            }
                        }
                        catch (Exception exception)
                        {
                            MHStackTrace.Instance.Trace(exception);
                        }
                        finally
                        {
                            this.stream = null;
                            this.catalogStream = null;
                        }
                    }
                    lockObj.Dispose();
                }
            }
            else
            {
                this.ObjectNotDisposedError();
            }
        }
        #endregion
        /// <summary>
        /// In-memory copy of one catalog record. Index is its record number in the catalog file,
        /// Position its byte offset in the data file, Length the bytes reserved there, and Usage
        /// the bytes currently holding data.
        /// </summary>
        private class CatalogEntry
        {
            public CatalogEntry()
            {
            }
            public int Index { get; set; }
            public string Id { get; set; }
            public long Position { get; set; }
            public int Length { get; set; }
            public int Usage { get; set; }
        }

    }
}
