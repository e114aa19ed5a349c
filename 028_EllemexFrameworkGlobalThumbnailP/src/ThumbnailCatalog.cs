/*
 * Keeps an in-memory map from long hashes to thumbnail entries, plus a DeletedCatalog of freed
 * storage blocks, and persists both as a 100-byte header followed by an append-only log of typed
 * records in a file that other processes may open too. Each public mutator first replays records
 * appended since the stream was last read (Update), then changes memory, then appends its own
 * record and broadcasts over ipc. During replay ReadEntry calls the same mutators with isReading
 * set, so they neither re-read nor re-append. nextThumbnailPosition marks the end of the used
 * thumbnail area: appends grow it, deletions at the end shrink it, and freed interior blocks are
 * kept for reuse by Revive and GetCurrentStorageSlots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Diagnostics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;



namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// Owns the FileStream that Storage opens lazily. Dispose closes it and sets the in-memory maps
    /// to null, so members that read catalog cannot be used afterwards.
    /// </summary>
    class ThumbnailCatalog : IDisposable
    {
        /// <summary>
        /// LastChangeIndex is read and written only through this provider, so the counter lives
        /// outside this object.
        /// </summary>
        ILastChangeIndexProvider lastChangeIndexProvider;
        ISimpleBroadcast ipc;

        /// <summary>
        /// Taken as writer around every replayed record in ReadEntry; assertLock turns on the
        /// DEBUG-only lock checks below.
        /// </summary>
        NamedMultiReaderSingleWriter rwlock;
        bool assertLock;

        /// <summary>
        /// Holds live and poisoned entries. Poisoned entries have size 0 and position 0, so they
        /// never count toward nextThumbnailPosition.
        /// </summary>
        Dictionary<long, ThumbnailEntry> catalog;
        DeletedCatalog deleted;
        /// <summary>
        /// Null or empty means memory only: Storage stays null, Update reads nothing, and
        /// AppendEntry only broadcasts.
        /// </summary>
        string filename;
        const int headerSize = 100;

        /// <summary>
        /// End offset of the used thumbnail area. Entries at [0,100) and [100,250) give 250, and
        /// CheckIsValid requires live and freed blocks to tile exactly up to it.
        /// </summary>
        long nextThumbnailPosition;

        /// <summary>
        /// Only the low 16 bits of the process id are kept. They are written as the two-byte
        /// trailer of every record; readProcidBytes is static and shared by all instances.
        /// </summary>
        static ushort procid = (ushort)Process.GetCurrentProcess().Id;
        static byte[] procidBytes = BitConverter.GetBytes(procid);
        static byte[] readProcidBytes = new byte[2];
        byte[] hashReadBuffer = new byte[16];
        /// <summary>
        /// changes drives the OnePercent validation schedule. replayedChangeIndex carries the
        /// change index of a Poison record while it is replayed, so the rebuilt entry gets the same
        /// index.
        /// </summary>
        int changes;
        uint replayedChangeIndex;

        FileStream storage;
        /// <summary>
        /// isReading is set while one log record is applied, and isUpdating while Update drains the
        /// log. Either flag stops a mutator from calling Update again.
        /// </summary>
        bool isReading;
        bool isUpdating;
        /// <summary>
        /// Starts at -1 so the first record read is numbered 0 in debug lines.
        /// </summary>
        int nReadEntries = -1;

        const string ellemexThumbnailCatalog = "Ellemex Thumbnail Catalog";
        const ushort ellemexThumbnailCatalogVersion = 3;

        /// <summary>
        /// Turns on continuous validation and makes ReadEntry log bad records and go on instead of
        /// throwing.
        /// </summary>
        bool debugOutput;
        

        /// <summary>
        /// A missing or empty file gets a fresh header and snapshot. An existing file is replayed
        /// completely, leaving the stream at its end so that later Update calls read only records
        /// appended afterwards. On any failure the file is closed, the maps are set to null and the
        /// exception is rethrown.
        /// </summary>
        public ThumbnailCatalog(ISimpleBroadcast ipc, ILastChangeIndexProvider lastChangeIndexProvider, NamedMultiReaderSingleWriter rwlock, bool assertLock, string filename = null, bool debugOutput = false)
        {
            this.assertLock = assertLock;
            this.rwlock = rwlock;
            try
            {
                this.lastChangeIndexProvider = lastChangeIndexProvider;
                this.ipc = ipc;
                this.debugOutput = debugOutput;
                if (debugOutput)
                {
                    Validation = Validation.Continuous;
                }
                this.filename = filename;
                catalog = new Dictionary<long, ThumbnailEntry>();
                deleted = new DeletedCatalog();
                if (!string.IsNullOrEmpty(filename))
                {
                    // A zero-length file is treated like a missing one, so a file that was created
                    // but never written still gets a header.
                    if (!File.Exists(filename) || (new FileInfo(filename)).Length == 0)
                    {
                        Write(true);
                        return;
                    }
                    else
                    {
                        Read();
                    }
                }
            }
            catch (Exception)
            {
                Clear(true);
                throw;
            }
        }

        /// <summary>
        /// Calls are removed by the compiler unless DEBUG is defined. With assertLock set, the call
        /// throws if the current thread lacks the writer lock.
        /// </summary>
        [Conditional("DEBUG")]
        void AssertWriter()
        {
            if (assertLock && !rwlock.IsCurrentThreadWriter)
            {
                throw new ThumbnailProviderException("Current thread has not the writer lock.");
            }
        }

        [Conditional("DEBUG")]
        void AssertReader()
        {
            if (assertLock && !rwlock.IsCurrentThreadReader && !rwlock.IsCurrentThreadWriter)
            {
                throw new ThumbnailProviderException("Current thread has not a reader lock.");
            }
        }

        #region Disposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            Clear(isDisposing);
        }

        /// <summary>
        /// Returns at once when catalog is already null, so repeated Dispose calls are harmless.
        /// The storage stream is closed on both the disposing and non-disposing paths.
        /// </summary>
        void Clear(bool isDisposing)
        {
            if (catalog == null)
            {
                return;
            }
            if (isDisposing)
            {
                // Wir haben hier aber kein wirkliches managed object
                catalog = null;
                deleted = null;
            }
            if (storage != null)
            {
                storage.Close();
            }
            storage = null;
            catalog = null;
        }



        #endregion

        /// <summary>
        /// Caller supplies the entry with its position and size. The map is refreshed from the log
        /// first unless a replay is running, and the record is appended afterwards, so memory
        /// matches the log in order.
        /// </summary>
        public void Add(long hash, ThumbnailEntry thumbnailEntry)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }

            // Only an entry at or past the current end moves the end. With end 250, an entry at
            // 250 of size 40 gives 290, while an entry at 100 leaves 250.
            if (nextThumbnailPosition <= thumbnailEntry.ThumbnailPosition)
            {
                nextThumbnailPosition = thumbnailEntry.ThumbnailPosition;
                nextThumbnailPosition += thumbnailEntry.Size;
            }

            ThumbnailEntry te;
            if (catalog.TryGetValue(hash, out te))
            {
                // A size-0 entry under the same hash is the poisoned placeholder and is dropped so
                // that InnerAdd's Dictionary.Add can insert. A live entry with nonzero size stays,
                // and Dictionary.Add then throws.
                if (te.Size == 0)
                {
                    // Poisoned entry
                    catalog.Remove(hash);
                }
            }

            InnerAdd(hash, thumbnailEntry);
            changes++;
            if (UseValidation)
            {
                CheckIsValid();
            }

            // During replay the record already exists in the log; AppendEntry also gives the entry
            // a change index if it still has 0.
            if (!isReading)
            {
                AppendEntry(CatalogEntry.Add, hash, thumbnailEntry);
            }
        }

        /// <summary>
        /// Marks a hash as failed for a given file modification time by storing a poisoned entry
        /// that has no storage.
        /// </summary>
        public void Poison(long hash, DateTime fileModificationTimeUtc)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }

            ThumbnailEntry te;
            bool insert = true;
            if (catalog.TryGetValue(hash, out te))
            {
                if (te.IsPoisoned)
                {
                    // Same hash and same time: nothing changes, and no record is appended or
                    // counted.
                    if (te.FileModificationTimeUtc == fileModificationTimeUtc)
                    {
                        return;
                    }
                    te.FileModificationTimeUtc = fileModificationTimeUtc;
                    // A local call takes a fresh change index; during replay the entry keeps the
                    // index it already has.
                    if (!isUpdating && !isReading)
                    {
                        te.ChangeIndex = (uint)++LastChangeIndex;
                    }
                    insert = false;
                }
                else
                {
                    // A live entry is replaced: its storage is freed first, trimming the end if it
                    // was the last block.
                    InnerDelete(hash, te, true);
                }
            }
            if (insert)
            {
                // During replay the index comes from the Poison record itself
                // (replayedChangeIndex), so every process rebuilds the entry with the same change
                // index.
                te = new ThumbnailEntry
                {
                    IsPoisoned = true,
                    FileModificationTimeUtc = fileModificationTimeUtc,
                    ChangeIndex = (isUpdating || isReading) ? replayedChangeIndex : (uint)++LastChangeIndex
                };
                InnerAdd(hash, te);
            }

            changes++;
            if (UseValidation)
            {
                CheckIsValid();
            }

            if (!isReading)
            {
                AppendEntry(CatalogEntry.Poison, hash, te);
            }
        }

        /// <summary>
        /// Moves the entry under oldHash to newHash and returns it, or null if oldHash is absent.
        /// An entry already under newHash is deleted first, and its storage is freed, so that
        /// InnerAdd does not throw.
        /// </summary>
        internal ThumbnailEntry Rename(long oldHash, long newHash)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }

            ThumbnailEntry te;
            if (catalog.TryGetValue(oldHash, out te))
            {
                ThumbnailEntry te1;
                if (catalog.TryGetValue(newHash, out te1))
                {
                    InnerDelete(newHash, te1, true);
                }

                catalog.Remove(oldHash);
                InnerAdd(newHash, te);

                if (!isReading)
                {
                    AppendEntry(CatalogEntry.Rename, oldHash, newHash);
                }
            }

            // Counted and validated even when oldHash was absent and nothing changed.
            changes++;
            if (UseValidation)
            {
                CheckIsValid();
            }

            return te;
        }

        /// <summary>
        /// Brings a previously deleted thumbnail back at the position and size given in
        /// thumbnailEntry.
        /// </summary>
        public void Revive(long hash, ThumbnailEntry thumbnailEntry)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }

            // Appended before the state change: AppendEntry gives thumbnailEntry its change index
            // if it has 0, and that same object is then handed to Revive and InnerAdd, so memory
            // and log carry the same index.
            if (!isReading)
            {
                AppendEntry(CatalogEntry.Revive, hash, thumbnailEntry);
            }

            // Reuses the freed block that starts at the entry's position, splitting it if it is
            // larger. If no freed block starts there, the entry is taken as is and may extend the
            // end.
            var te = deleted.Revive(thumbnailEntry);
            if (te == null)
            {
                te = ReviveFromNirvana(thumbnailEntry);
            }

            InnerAdd(hash, te);
            changes++;
            if (UseValidation)
            {
                CheckIsValid();
            }
        }

        /// <summary>
        /// Removes every poisoned entry so that the files they stand for can be tried again.
        /// Poisoned entries hold no storage, so nextThumbnailPosition and the deleted blocks do not
        /// change.
        /// </summary>
        public void DetoxifyAll()
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }
            // ToList copies the matches first, because removing keys while enumerating the
            // dictionary would throw.
            foreach (var kvp in catalog.Where(kvp => kvp.Value.IsPoisoned).ToList())
            {
                catalog.Remove(kvp.Key);
            }
            changes++;
            if (UseValidation)
            {
                CheckIsValid();
            }

            if (!isReading)
            {
                AppendEntry(CatalogEntry.DetoxifyAll, 0, null);
            }
        }



        /// <summary>
        /// allowRemoveAtEnd false keeps a deleted last block in DeletedCatalog instead of pulling
        /// nextThumbnailPosition back. A hash that is not present is ignored and nothing is logged.
        /// </summary>
        public void Delete(long hash, bool allowRemoveAtEnd = true)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }
            ThumbnailEntry te;
            if (catalog.TryGetValue(hash, out te))
            {
                // Must be computed before InnerDelete, because InnerDelete can move
                // nextThumbnailPosition and IsLastEntry would then give a different answer.
                bool deleteNoRemoveAtEndCom = !te.IsPoisoned && IsLastEntry(te) && !allowRemoveAtEnd;

                // wir müssen zuerst den eintrag löschen damit die nextThumbnailPosition auch stimmt. 
                // z.B: wenn der letzte thumb insert wieder gelöscht wird.
                InnerDelete(hash, te, allowRemoveAtEnd);

                changes++;
                if (UseValidation)
                {
                    CheckIsValid();
                }

                if (!isReading)
                {
                    // Replay passes allowRemoveAtEnd = (record is Delete). For a block that is not
                    // last, the flag has no effect, so a plain Delete record replays the same
                    // result.
                    if (deleteNoRemoveAtEndCom)
                    {
                        AppendEntry(CatalogEntry.DeleteNoRemoveAtEnd, hash, null);
                    }
                    else
                    {
                        AppendEntry(CatalogEntry.Delete, hash, null);
                    }

                }
            }
        }


        /// <summary>
        /// Refreshes from the log first, so a lookup also sees entries written by other processes.
        /// </summary>
        public bool TryGetValue(long hash, out ThumbnailEntry te)
        {
            if (!isUpdating && !isReading)
            {
                Update();
            }

            return catalog.TryGetValue(hash, out te); 
        }


        /// <summary>
        /// Overload resolution picks the private static two-argument comparison below.
        /// </summary>
        public bool Equals(ThumbnailCatalog other)
        {
            return Equals(this, other);
        }


        /// <summary>
        /// Writes the header and a snapshot from offset 0 and flushes; the stream is left after the
        /// snapshot.
        /// </summary>
        void Write(bool isNew)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                Storage.Seek(0, SeekOrigin.Begin);
                Write(Storage, isNew);
                Storage.Flush();
            }
        }

        /// <summary>Reads thumbnail catalog from the file.</summary>
        public void Read()
        {
            if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                Read(Storage);
            }
        }

        /// <summary>
        /// Reads from the stream's current position, which sits at the end of what this instance
        /// last read or wrote, so only records appended since then are applied. isUpdating is reset
        /// in finally, so a failed record does not leave mutators thinking an update is still
        /// running.
        /// </summary>
        public void Update()
        {
            try
            {
                isUpdating = true;
                if (!string.IsNullOrEmpty(filename))
                {
                    while (ReadEntry(Storage))
                        ;
                }
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// Includes poisoned entries; freed blocks are not counted.
        /// </summary>
        public int Count { get { return catalog.Count(); } }

        /// <summary>
        /// Half-open range: first 5 and last 8 return hashes whose index is 6, 7 or 8. Poisoned
        /// entries carry indices and are included; deleted ones are not. The result is copied to a
        /// list and does not call Update.
        /// </summary>
        public IEnumerable<long> GetChangesBetweenIndexes(long firstIndex, long lastIndex)
        {
            return (from kvp in catalog
                    where kvp.Value.ChangeIndex > firstIndex && kvp.Value.ChangeIndex <= lastIndex
                    select kvp.Key).ToList();
        }

        public long LastChangeIndex
        {
            get
            {
                return lastChangeIndexProvider.LastChangeIndex;
            }
            set
            {
                lastChangeIndexProvider.LastChangeIndex = value;
            }
        }

        /// <summary>
        /// Clears the deleted and poisoned flags. The end moves only when the entry starts exactly
        /// at the current end: end 250 with an entry at 250 of size 40 gives 290.
        /// </summary>
        ThumbnailEntry ReviveFromNirvana(ThumbnailEntry thumbnailEntry)
        {
            thumbnailEntry.Flags &= ~(ThumbnailEntryFlags.IsDeleted | ThumbnailEntryFlags.IsPoisoned);
            if (nextThumbnailPosition == thumbnailEntry.ThumbnailPosition)
            {
                nextThumbnailPosition += thumbnailEntry.Size;
            }
            return thumbnailEntry;
        }
        /// <summary>
        /// Poisoned entries only leave the map. A live entry is flagged deleted and either trims
        /// the end or becomes a freed block.
        /// </summary>
        void InnerDelete(long hash, ThumbnailEntry te, bool allowRemoveAtEnd = true)
        {
            catalog.Remove(hash);
            if (!te.IsPoisoned)
            {
                te.IsDeleted = true;
                // Example: live [0,100), freed [100,150), live [150,200), end 200. Deleting the
                // last block sets the end to 150, and RemoveAtEnd then also drops the freed block
                // ending at 150, giving 100.
                if (IsLastEntry(te) && allowRemoveAtEnd)
                {
                    nextThumbnailPosition = te.ThumbnailPosition;
                    deleted.RemoveAtEnd(ref nextThumbnailPosition);
                }
                else
                {
                    deleted.Add(te);
                }
            }
        }


        /// <summary>
        /// Throws if the hash is already present. LastChangeIndex is raised to the entry's index
        /// when that index is higher and never lowered here.
        /// </summary>
        void InnerAdd(long hash, ThumbnailEntry te)
        {
            catalog.Add(hash, te);
            if (te.ChangeIndex > LastChangeIndex)
            {
                LastChangeIndex = te.ChangeIndex;
            }
        }

        /// <summary>
        /// True when the block ends exactly at nextThumbnailPosition; poisoned entries give 0 + 0,
        /// which matches only when the end is 0.
        /// </summary>
        bool IsLastEntry(ThumbnailEntry te)
        {
            return te.ThumbnailPosition + te.Size == nextThumbnailPosition;
        }


        internal void Write(Stream s, bool isNew)
        {
            Write(s, this, isNew);
        }

        internal void Read(Stream s)
        {
            Read(this, s);
        }

        /// <summary>
        /// Always seeks to the end before writing and flushes after, so the stream position stays
        /// at the end for the next Update. The broadcast happens even without a file.
        /// </summary>
        void AppendEntry(CatalogEntry c, long hash, ThumbnailEntry te)
        {
            // An entry that still has index 0 takes the next value from the shared counter before
            // it is written.
            if (te != null && te.ChangeIndex == 0)
            {
                te.ChangeIndex = (uint)++LastChangeIndex;
            }

            if (Storage != null)
            {
                Storage.Seek(0, SeekOrigin.End);
                AppendEntry(Storage, c, hash, te);
                Storage.Flush();
            }

            if (ipc != null)
            {
                ipc.Broadcast(SimpleIpcMessage.Thumbnails);
            }
        }

        /// <summary>
        /// Rename record: kind byte, old hash, new hash, the low byte of the old hash as a check
        /// byte, and the process id trailer. No broadcast is sent on this path.
        /// </summary>
        void AppendEntry(CatalogEntry c, long oldHash, long newHash)
        {
            if (Storage != null)
            {
                Storage.Seek(0, SeekOrigin.End);
                Storage.WriteByte((byte)c);

                Storage.Write(BitConverter.GetBytes(oldHash), 0, sizeof(long));
                Storage.Write(BitConverter.GetBytes(newHash), 0, sizeof(long));
                Storage.WriteByte((byte)oldHash);
                Storage.Write(procidBytes, 0, sizeof(ushort));

                Storage.Flush();
            }   
        }

        /// <summary>
        /// Each record is a kind byte, a payload that depends on the kind, and a two-byte process
        /// id trailer. Payloads holding one long are followed by its low byte, which ReadEntry
        /// compares as a check.
        /// </summary>
        static void AppendEntry(Stream s, CatalogEntry c, long hash, ThumbnailEntry te)
        {
            s.WriteByte((byte)c);
            switch (c)
            {
                case CatalogEntry.IsExisting:
                    ThumbnailEntry.WriteThumbnailEntry(s, hash, te);
                    break;
                case CatalogEntry.IsDeleted:
                    // The hash written here is a fixed value; ReadEntry reads it and discards it,
                    // since freed blocks are keyed by position.
                    ThumbnailEntry.WriteThumbnailEntry(s, 1104, te);
                    break;
                case CatalogEntry.Poison:
                case CatalogEntry.Add:
                case CatalogEntry.Revive:
                    ThumbnailEntry.WriteThumbnailEntry(s, hash, te);
                    break;
                case CatalogEntry.DetoxifyAll:
                    // The kind byte is written again as a one-byte payload, which ReadEntry
                    // compares against a fixed value.
                    s.WriteByte((byte)c);
                    break;
                case CatalogEntry.DeleteNoRemoveAtEnd:
                case CatalogEntry.Delete:
                    s.Write(BitConverter.GetBytes(hash), 0, sizeof(long));
                    s.WriteByte((byte)hash);
                    break;
                case CatalogEntry.LastChangeIndex:
                    // For this kind the hash argument carries the change index value.
                    s.Write(BitConverter.GetBytes(hash), 0, sizeof(long));
                    s.WriteByte((byte)hash);
                    break;
                default:
                    throw new NotImplementedException("Wrong CatalogEntry");
            }
            s.Write(procidBytes, 0, sizeof(ushort));            
        }
        /// <summary>
        /// Applies one record and returns true, or returns false at end of stream. In debug mode a
        /// failing record is logged and true is still returned, so replay goes on from wherever the
        /// stream stopped.
        /// </summary>
        bool ReadEntry(Stream s)
        {
            int c = s.ReadByte();
            if (c == -1)
            {
                return false;
            }
            CatalogEntry ce = (CatalogEntry)c;
            long hash = 0;
            ThumbnailEntry te = null;
            ushort readProcId = ushort.MaxValue;
            try
            {
                // Each record takes the writer lock on its own and releases it in finally, even
                // when the record fails.
                rwlock.EnterWriter();
                isReading = true;

                nReadEntries++;

                switch (ce)
                {
                    // Snapshot records restore the map directly. The end offset already came from
                    // the header, so it is not recomputed here.
                    case CatalogEntry.IsExisting:
                        hash = ThumbnailEntry.ReadThumbnailEntry(s, out te);
                        InnerAdd(hash, te);
                        break;
                    case CatalogEntry.IsDeleted:
                        ThumbnailEntry.ReadThumbnailEntry(s, out te);
                        deleted.Add(te);
                        break;
                    // Log records go through the public mutators; isReading makes them skip Update
                    // and AppendEntry.
                    case CatalogEntry.Add:
                        hash = ThumbnailEntry.ReadThumbnailEntry(s, out te);
                        Add(hash, te);
                        break;
                    case CatalogEntry.DeleteNoRemoveAtEnd:
                    case CatalogEntry.Delete:
                        s.Read(hashReadBuffer, 0, 8);
                        hash = BitConverter.ToInt64(hashReadBuffer, 0);
                        if ((byte)s.ReadByte() != (byte)hash)
                        {
                            throw new InvalidDataException("ThumbnailCatalog.ReadEntry Delete");
                        }
                        // A Delete record allows trimming the end and a DeleteNoRemoveAtEnd record
                        // does not, reproducing the original call.
                        Delete(hash, ce == CatalogEntry.Delete);
                        break;
                    case CatalogEntry.LastChangeIndex:
                        s.Read(hashReadBuffer, 0, 8);
                        var lci = BitConverter.ToInt64(hashReadBuffer, 0);
                        if ((byte)s.ReadByte() != (byte)lci)
                        {
                            throw new InvalidDataException("ThumbnailCatalog.ReadEntry LastChangeIndex");
                        }
                        // Set outright, not raised, so the snapshot's final record fixes the
                        // counter after the IsExisting entries have raised it.
                        LastChangeIndex = lci;
                        break;
                    case CatalogEntry.Revive:
                        hash = ThumbnailEntry.ReadThumbnailEntry(s, out te);
                        Revive(hash, te);
                        break;
                    case CatalogEntry.Poison:
                        hash = ThumbnailEntry.ReadThumbnailEntry(s, out te);
                        replayedChangeIndex = te.ChangeIndex;
                        Poison(hash, te.FileModificationTimeUtc);
                        break;
                    case CatalogEntry.DetoxifyAll:
                        if ((byte)s.ReadByte() != 0xa1)
                        {
                            throw new InvalidDataException("ThumbnailCatalog.ReadEntry DetoxifyAll");
                        }
                        DetoxifyAll();
                        break;
                    case CatalogEntry.Rename:
                        s.Read(hashReadBuffer, 0, 16);
                        var oldHash = BitConverter.ToInt64(hashReadBuffer, 0);
                        var newHash = BitConverter.ToInt64(hashReadBuffer, sizeof(long));
                        if ((byte)s.ReadByte() != (byte)oldHash)
                        {
                            throw new InvalidDataException("ThumbnailCatalog.ReadEntry Rename");
                        }
                        Rename(oldHash, newHash);
                        break;
                    default:
                        throw new InvalidDataException("Wrong CatalogEntry when reading.");
                }
                // Reads the two-byte trailer so the stream lands on the next record; the value
                // appears only in debug lines.
                s.Read(readProcidBytes, 0, sizeof(ushort));
                readProcId = BitConverter.ToUInt16(readProcidBytes, 0);
            }
            catch (Exception e)
            {
                if (debugOutput)
                {
                    Console.WriteLine(GetLine(ce, hash, te, readProcId));
                    Console.WriteLine(e.ToString());
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                isReading = false;
                rwlock.LeaveWriter();
            }
            if (debugOutput)
            {
                Console.WriteLine(GetLine(ce, hash, te, readProcId));
            }
            return true;
        }

        /// <summary>
        /// Debug line: record number padded to 4, kind, process id in hex, hash in hex, then the
        /// entry or "(null)".
        /// </summary>
        string GetLine(CatalogEntry c, long hash, ThumbnailEntry te, ushort readProcId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{4,4}:{0}, {3:X02} {1:X} {2}", c, hash, 
                te == null ? "(null)" : te.ToString(), readProcId, nReadEntries);
        }

        /// <summary>
        /// Rejects a stream whose first 25 bytes are not the ASCII magic or whose version is not 3,
        /// reads the end offset from the header, and then replays every record after the 100-byte
        /// header.
        /// </summary>
        internal static void Read(ThumbnailCatalog tc, Stream s)
        {
            byte[] b = new byte[headerSize];
            s.Read(b, 0, headerSize);
            if (!Encoding.ASCII.GetString(b, 0, ellemexThumbnailCatalog.Length).Equals(ellemexThumbnailCatalog))
            {
                throw new InvalidDataException("This is not a Ellemex Thumbnail Catalog.");
            }
            int pos = ellemexThumbnailCatalog.Length;
            if (BitConverter.ToUInt16(b, pos) != ellemexThumbnailCatalogVersion)
            {
                throw new InvalidDataException("This is not a Ellemex Thumbnail Catalog version " + ellemexThumbnailCatalogVersion + ".");
            }
            pos += sizeof(ushort);
            int catalogCount = BitConverter.ToInt32(b, pos);
            pos += sizeof(int);
            tc.nextThumbnailPosition = BitConverter.ToUInt32(b, pos);

            while (tc.ReadEntry(s))
                ;
        }

        /// <summary>
        /// Snapshot layout: header, one IsExisting record per live or poisoned entry, one IsDeleted
        /// record per freed block, and a closing LastChangeIndex record.
        /// </summary>
        internal static void Write(Stream s, ThumbnailCatalog catalog, bool isNew)
        {
            WriteHeader(s, catalog);
            var cat = catalog.catalog;
            foreach (long k in cat.Keys)
            {
                AppendEntry(s, CatalogEntry.IsExisting, k, cat[k]);
            }
            foreach (ThumbnailEntry te in catalog.deleted.Items)
            {
                AppendEntry(s, CatalogEntry.IsDeleted, 0, te);  // hash is 0
            }
            // A new file starts its change index at 0; otherwise the current shared value is
            // stored.
            var lci = isNew ? 0 : catalog.LastChangeIndex;
            AppendEntry(s, CatalogEntry.LastChangeIndex, lci, null);

        }

        /// <summary>
        /// Magic (25 bytes), version (2), live plus freed count (4) and end offset (8) make 39
        /// bytes, so 61 '+' bytes pad the header to 100.
        /// </summary>
        static void WriteHeader(Stream s, ThumbnailCatalog catalog)
        {
            List<byte[]> bl = new List<byte[]>();
            bl.Add(Encoding.ASCII.GetBytes(ellemexThumbnailCatalog));
            bl.Add(BitConverter.GetBytes(ellemexThumbnailCatalogVersion));
            bl.Add(BitConverter.GetBytes(catalog.catalog.Count() + catalog.deleted.Items.Count()));
            bl.Add(BitConverter.GetBytes(catalog.nextThumbnailPosition));

            int headerLength = 0;
            foreach (byte[] ba in bl)
            {
                s.Write(ba, 0, ba.Length);
                headerLength += ba.Length;
            }
            int n = headerSize - headerLength;
            for (int i = 0; i < n; i++)
            {
                s.WriteByte((byte)'+');
            }

        }

        /// <summary>
        /// Compares counts, the end offset, every live entry by key, freed blocks and finally
        /// LastChangeIndex; the first mismatch ends the check.
        /// </summary>
        static bool Equals(ThumbnailCatalog a, ThumbnailCatalog b)
        {
            bool eq = a.catalog.Count() == b.catalog.Count() && a.nextThumbnailPosition == b.nextThumbnailPosition;
            if (eq)
            {
                foreach (long k in a.catalog.Keys)
                {
                    ThumbnailEntry teA = a.catalog[k], teB;
                    if (b.catalog.TryGetValue(k, out teB))
                    {
                        if (teA.Equals(teB))
                        {
                            continue;
                        }
                        eq = false;
                        break;
                    }
                    else
                    {
                        eq = false;
                        break;
                    }
                }
            }
            // Only freed blocks of b that are missing from a make the result unequal.
            if (eq && b.deleted.Items.Except(a.deleted.Items).Any())
            {
                eq = false;
            }
            if (eq)
            {
                eq = a.LastChangeIndex == b.LastChangeIndex;
            }
            return eq;
        }

        /// <summary>
        /// Throws SmmException with a numbered reason when live and freed blocks, sorted by
        /// position, do not tile [0, nextThumbnailPosition) without gaps or overlaps, or when
        /// DeletedCatalog is inconsistent.
        /// </summary>
        internal void CheckIsValid(string message = "")
        {
            if (message == null)
            {
                message = "";
            }
            List<ThumbnailEntry> l = catalog.Values.ToList();
            l.AddRange(deleted.Items);
            var o = new List<ThumbnailEntry>(l.OrderBy(te => te.ThumbnailPosition));
            long old = 0;
            foreach (ThumbnailEntry te in o)
            {
                // Reason 0: a poisoned entry must have size 0 at position 0, so it never affects
                // the running offset.
                if (te.IsPoisoned)
                {
                    if (te.Size != 0 || te.ThumbnailPosition != 0)
                    {
                        throw new SmmException("Catalog is not valid: 0, " + message);
                    }
                }
                else
                {
                    // Each block must start where the previous one ended: [0,100) then [100,250)
                    // passes, while a block at 120 after [0,100) throws reason 1.
                    if (old == te.ThumbnailPosition)
                    {
                        old += te.Size;
                        continue;
                    }
                    else
                    {
                        throw new SmmException("Catalog is not valid: 1, " + message);
                    }
                }
            }
            // Reason 2: the tiling must end exactly at nextThumbnailPosition.
            if (old != nextThumbnailPosition)
            {
                throw new SmmException("Catalog is not valid: 2, " + message);
            }
            deleted.CheckIsValid(message);
        }

        internal Validation Validation { get; set; }

        /// <summary>
        /// Continuous checks after every change; OnePercent checks when the change counter is a
        /// multiple of 100.
        /// </summary>
        internal bool UseValidation
        {
            get
            {
                return Validation == Validation.Continuous
                    || Validation == Validation.OnePercent && ((changes % 100) == 0);
            }
        }

        /// <summary>
        /// Returns 0 for an empty catalog, otherwise a uniformly chosen existing key.
        /// </summary>
        internal long GetRandomHash(Random r)
        {
            var ll = catalog.Keys.ToList();
            if (ll.Count == 0)
            {
                return 0;
            }
            var i = r.Next(ll.Count);
            return ll[i];
        }

        /// <summary>
        /// The slot list always starts from the current end offset; with recycle set, a sample of
        /// freed blocks is added as well.
        /// </summary>
        public StorageSlots GetCurrentStorageSlots(string thumbFileName, ThumbnailSize size, bool recycle)
        {
            StorageSlots slots = new StorageSlots(thumbFileName, size, nextThumbnailPosition);
            if (recycle)
            {
                deleted.AddCurrentStorageSlots(slots);
            }
            return slots;
        }

        /// <summary>
        /// Opens lazily with OpenOrCreate and FileShare.ReadWrite, so other processes can read and
        /// append to the same file at the same time.
        /// </summary>
        FileStream Storage
        {
            get
            {
                if (storage == null && !string.IsNullOrEmpty(filename))
                {
                    storage = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
                return storage;
            }
        }

    }

    /// <summary>
    /// Tracks freed storage blocks keyed by start position and keeps lazily sorted views by size
    /// (largest first) and by position.
    /// </summary>
    class DeletedCatalog
    {
        Dictionary<long, ThumbnailEntry> deleted;
        List<ThumbnailEntry> sortedByLength;
        List<ThumbnailEntry> sortedByPosition;
        bool byLengthDirty;
        /// <summary>
        /// Starts dirty because sortedByPosition is null until it is first built; the size list
        /// starts empty and therefore already sorted.
        /// </summary>
        bool byPositionDirty = true;


        public DeletedCatalog()
        {
            deleted = new Dictionary<long, ThumbnailEntry>();
            sortedByLength = new List<ThumbnailEntry>();
        }

        /// <summary>
        /// A block with the same start position replaces the dictionary entry, but the size list
        /// still gets the new object added.
        /// </summary>
        public void Add(ThumbnailEntry te)
        {
            deleted[te.ThumbnailPosition] = te;
            sortedByLength.Add(te);
            SetDirty();
        }

        void Remove(ThumbnailEntry te)
        {
            deleted.Remove(te.ThumbnailPosition);
            sortedByLength.Remove(te);
            SetDirty();
        }

        /// <summary>
        /// Returns null when no freed block starts at te's position. An equal size consumes the
        /// block; a larger block is split.
        /// </summary>
        public ThumbnailEntry Revive(ThumbnailEntry te)
        {
            if (deleted.ContainsKey(te.ThumbnailPosition))
            {
                var te1 = deleted[te.ThumbnailPosition];
                if (te1.Size == te.Size)
                {
                    Remove(te1);
                }
                else
                {
                    // Split example: a freed block at 1000 of size 500 and a revived size of 200
                    // leave the entry at 1000 and move the freed block to 1200 with size 300.
                    ushort s = (ushort) (te1.Size - te.Size);
                    te.ThumbnailPosition = te1.ThumbnailPosition;
                    te1.ThumbnailPosition = te.ThumbnailPosition + te.Size;
                    te1.Size = s;
                    // The freed block is re-keyed under its new start; the same object stays in
                    // sortedByLength, and SetDirty re-sorts it by its new size.
                    deleted.Remove(te.ThumbnailPosition);
                    deleted[te1.ThumbnailPosition] = te1;
                    SetDirty();
                }
            }
            else
            {
                return null;
            }
            return te;
        }

        /// <summary>
        /// Repeatedly drops the highest freed block while it ends exactly at currentEnd, pulling
        /// currentEnd back to its start each time.
        /// </summary>
        internal void RemoveAtEnd(ref long currentEnd)
        {
            for (; ; )
            {
                var te = Last;
                if (te == null || te.ThumbnailPosition + te.Size != currentEnd)
                {
                    break;
                }
                currentEnd = te.ThumbnailPosition;
                Remove(te);
            }
        }

        /// <summary>
        /// Numbered reasons: the list and dictionary differ in size (1), the first two blocks are
        /// not in descending size order (2), a listed block is missing from the dictionary (3), or
        /// the smallest block has size 0 (4).
        /// </summary>
        internal void CheckIsValid(string message = "")
        {
            if (message == null)
            {
                message = "";
            }
            if (SortedByLength.Count != deleted.Count)
            {
                throw new SmmException("DeletedCatalog is not valid: 1, " + message);
            }
            if (SortedByLength.Count > 1 && SortedByLength[0].Size < sortedByLength[1].Size)
            {
                throw new SmmException("DeletedCatalog is not valid: 2, " + message);
            }
            if (SortedByLength.Except(deleted.Values).Any())
            {
                throw new SmmException("DeletedCatalog is not valid: 3, " + message);
            }
            if (deleted.Any() && SortedByLength.Last().Size == 0)
            {
                throw new SmmException("DeletedCatalog is not valid: 4, " + message);
            }
        }

        public IEnumerable<ThumbnailEntry> Items { get { return deleted.Values; } }
        /// <summary>
        /// Sorted in place by descending size only when something changed since the last read.
        /// </summary>
        public IList<ThumbnailEntry> SortedByLength 
        { 
            get 
            {
                if (byLengthDirty)
                {
                    sortedByLength.Sort((a, b) => b.Size - a.Size);
                    byLengthDirty = false;
                }
                return sortedByLength;
            } 
        }
        public IList<ThumbnailEntry> SortedByPosition 
        { 
            get
            {
                if (byPositionDirty)
                {
                    sortedByPosition = new List<ThumbnailEntry>(deleted.Values);
                    // Compares instead of subtracting because positions are long and the comparer
                    // must return an int.
                    sortedByPosition.Sort((a, b) => a.ThumbnailPosition > b.ThumbnailPosition ? 1 : b.ThumbnailPosition > a.ThumbnailPosition ? -1 : 0);
                    byPositionDirty = false;
                }
                return sortedByPosition;
            }
        }
        /// <summary>
        /// Null when empty; otherwise the freed block with the highest start position.
        /// </summary>
        public ThumbnailEntry Last { get { return deleted.Any() ? deleted.Values.OrderBy(te => te.ThumbnailPosition).Last() : null; } }

        /// <summary>
        /// Samples the largest freed blocks first, taking every steps-th block. With 100 blocks,
        /// steps is 4 and indices 0, 4, 8 and so on are added until one block is smaller than 1000
        /// or more than 5 slots are held.
        /// </summary>
        public void AddCurrentStorageSlots(StorageSlots slots)
        {
            if (SortedByLength != null && SortedByLength.Any())
            {
                // auf 25 Fixpunkte im gesamteb Bereich der freien Slots ausgewähltn 
                int steps = SortedByLength.Count / 25;
                var count = SortedByLength.Count;
                if (steps < 1)
                {
                    steps = 1;
                }
                for (int i = 0; i < count; i += steps)
                {
                    slots.Add(SortedByLength[i]);
                    if (SortedByLength[i].Size < 1000 || slots.Slots.Count() > 5)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Both views are invalidated together, since every add, remove or split changes order by
        /// size and by position.
        /// </summary>
        void SetDirty()
        {
            if (!byLengthDirty)
            {
                byLengthDirty = true;
            }
            if (!byPositionDirty)
            {
                byPositionDirty = true;
            }
        }
    }
}
