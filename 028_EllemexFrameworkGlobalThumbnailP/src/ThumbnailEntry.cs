/*
 * Converts catalog entries to and from fixed 32-byte records. Each record links an object hash to
 * a thumbnail's storage position, size, file time, change index and flag byte. ReadThumbnailEntry
 * and WriteThumbnailEntry use the same field order and widths, so the two must be changed
 * together. The hash lives only in the record and is returned by ReadThumbnailEntry, not kept on
 * the entry. IsDeleted and IsPoisoned are views over single bits of Flags.
 */
namespace Ellemex.Framework.GlobalThumbnailProvider
{
    using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Runtime.InteropServices;
	using Ellemex.Framework.SmmBasics;
	using Ellemex.Framework.Toolkit;

    /// <summary>
    /// A thumbnail catalog entry - links an object hash to the stored thumbnail position, size, file time, change index and flags.
    /// </summary>
    internal class ThumbnailEntry
    {
        /// <summary>
        /// Length in bytes of a serialized ThumbnailEntry.
        /// </summary>
        private const int entryLength = 32;

        /// <summary>
        /// Used by ReadThumbnailEntry, which creates an empty entry and then fills each property
        /// from the record bytes.
        /// </summary>
        public ThumbnailEntry()
        {
        }

        public ThumbnailEntry(StorageSlot slot, DateTime fileModificationTimeUtc, long changeIndex)
        {
            this.ThumbnailPosition = slot.Position;
            this.Size = slot.Length;
            
            this.FileModificationTimeUtc = fileModificationTimeUtc;
            // The cast to uint matches the four-byte field in the record; values above
            // uint.MaxValue keep only their low 32 bits.
            this.ChangeIndex = (uint)changeIndex;
        }

        public long ThumbnailPosition { get; set; }

        public ushort Size { get; set; }

        public DateTime FileModificationTimeUtc { get; set; }

        public bool IsDeleted
        {
            get { return this.Flags.HasFlag(ThumbnailEntryFlags.Deleted); }
            set
            {
                if (value)
                {
                    this.Flags |= ThumbnailEntryFlags.Deleted;
                }
                else
                {
                    // Masking with the complement clears only the Deleted bit, so a Poisoned bit
                    // that is already set stays set.
                    this.Flags &= (ThumbnailEntryFlags)~ThumbnailEntryFlags.Deleted;
                }
            }
        }

        public bool IsPoisoned
        {
            get { return this.Flags.HasFlag(ThumbnailEntryFlags.Poisoned); }
            set
            {
                if (value)
                {
                    this.Flags |= ThumbnailEntryFlags.Poisoned;
                }
                else
                {
                    this.Flags &= (ThumbnailEntryFlags)~ThumbnailEntryFlags.Poisoned;
                }
            }
        }

        public uint ChangeIndex { get; set; }

        internal ThumbnailEntryFlags Flags { get; set; }

        /// <summary>
        /// Checks position first, then size, deleted state and file time, then change index. The
        /// Poisoned flag is not compared. Times are compared by Ticks, so two times that differ
        /// only in DateTimeKind count as equal.
        /// </summary>
        public bool Equals(ThumbnailEntry other)
        {
            var result = this.ThumbnailPosition == other.ThumbnailPosition;
            if (result)
            {
                result = this.Size == other.Size && this.IsDeleted == other.IsDeleted && this.FileModificationTimeUtc.Ticks == other.FileModificationTimeUtc.Ticks;
            }

            if (result)
            {
                result = this.ChangeIndex == other.ChangeIndex;
            }

            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            else
            {
                var other = (ThumbnailEntry)obj;
                return this.Equals(other);
            }
        }

        public override int GetHashCode()
        {
            // Uses only the position, which is consistent with Equals because entries that compare
            // equal always share a position.
            return (int)this.ThumbnailPosition;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Pos:{0} Size:{1} F:{2}, Time:{3}, ChgIdx:{4}", this.ThumbnailPosition, this.Size, Flags, this.FileModificationTimeUtc, this.ChangeIndex);
        }

        /// <summary>
        /// Reads one record in this layout: hash (8 bytes), position (8), size (2), binary time
        /// (8), change index (4), flags (1) and a check byte (1). It returns the hash separately
        /// because the entry has no field for it.
        /// </summary>
        internal static long ReadThumbnailEntry(Stream s, out ThumbnailEntry te)
        {
            var bytes = new byte[entryLength];
            te = new ThumbnailEntry();
            s.Read(bytes, 0, entryLength);
            var offset = 0;
            // Hash
            var hash = BitConverter.ToInt64(bytes, offset);
            offset += Marshal.SizeOf(hash); // 8
            // Position
            te.ThumbnailPosition = BitConverter.ToInt64(bytes, offset);
            offset += Marshal.SizeOf(te.ThumbnailPosition); // 16
            // Size
            te.Size = BitConverter.ToUInt16(bytes, offset);
            offset += Marshal.SizeOf(te.Size); // 18
            // File time
            var binaryTime = BitConverter.ToInt64(bytes, offset);

            // FromBinary reverses the ToBinary call in WriteThumbnailEntry, which restores both
            // the ticks and the DateTimeKind.
            te.FileModificationTimeUtc = DateTime.FromBinary(binaryTime);
            offset += Marshal.SizeOf(binaryTime); // 26
            // Change index
            te.ChangeIndex = BitConverter.ToUInt32(bytes, offset);
            offset += Marshal.SizeOf(te.ChangeIndex); // 30
            // Flags
            te.Flags = (ThumbnailEntryFlags)bytes[offset];
            ++offset; // 31
            // One cyclic byte for extra check
            if ((byte)hash != bytes[offset])
            {
                // The last byte must equal the low byte of the hash. For example, a hash of 0x0102
                // must end its record with 0x02; any other value rejects the record.
                throw new InvalidDataException("ReadThumbnailEntry");
            }

            return hash;
        }

        /// <summary>
        /// BitConverter writes in the platform's byte order, and ReadThumbnailEntry reads it back
        /// the same way.
        /// </summary>
        internal static void WriteThumbnailEntry(Stream s, long hash, ThumbnailEntry te)
        {
            var bytesToWrite = new List<byte[]>();
            bytesToWrite.Add(BitConverter.GetBytes(hash));
            bytesToWrite.Add(BitConverter.GetBytes(te.ThumbnailPosition));
            bytesToWrite.Add(BitConverter.GetBytes(te.Size));
            var binaryTime = te.FileModificationTimeUtc.ToBinary();
            bytesToWrite.Add(BitConverter.GetBytes(binaryTime));
            bytesToWrite.Add(BitConverter.GetBytes(te.ChangeIndex));
            bytesToWrite.Add(new[] { (byte)te.Flags });
            // One cyclic byte for extra check.
            bytesToWrite.Add(new[] { (byte)hash });
            var written = 0;
            foreach (var bytes in bytesToWrite)
            {
                s.Write(bytes, 0, bytes.Length);
                written += bytes.Length;
            }

            // The field widths add up to 8+8+2+8+4+1+1 = 32. The bytes are already in the stream
            // when this check throws, so it only reports that the layout no longer matches
            // entryLength.
            if (written != entryLength)
            {
                throw new SmmException("Somebody has changed the catalog entry length.");
            }
        }
    }
}
