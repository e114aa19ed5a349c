/*
 * Describes where thumbnails go. ThumbnailFileAndSize is one requested size with either a target
 * file or a set of slots in a shared storage file. StorageSlot is one region of that file, and
 * StorageSlots holds the candidate regions for one size plus an end-of-file position. The static
 * FindSlot picks a region under a process-wide lock and records each claimed position per file
 * name in a static table, so within the process no position is handed out twice.
 */
using Ellemex.Framework.SmmContracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using Guid = System.Guid;

namespace Ellemex.Framework.GlobalThumbnailProvider
{

    [Serializable]
    internal class ThumbnailFileAndSize
    {
        /// <summary>
        /// A file-based request: StorageSlots stays null, and storage writes the whole file.
        /// </summary>
        public ThumbnailFileAndSize(string file, ThumbnailSize size)
        {
            ThumbnailFile = file;
            SizeInPixels = ThumbnailProvider.ConvertSize(size);
            Size = (int)size;
        }
        
        /// <summary>
        /// A slot-based request: the null ThumbnailFile routes storage into the slots.
        /// </summary>
        public ThumbnailFileAndSize(ThumbnailSize size, StorageSlots slots)
        {
            ThumbnailFile = null;
            SizeInPixels = ThumbnailProvider.ConvertSize(size);
            Size = (int)size;
            StorageSlots = slots;
        }
        
        public string ThumbnailFile { get; private set; }

        public int Size { get; private set; }

        public int SizeInPixels { get; private set; }

        /// <summary>
        /// Set after storage to the length of the rendered stream, not counting the hash prefix.
        /// </summary>
        public int StoredSize { get; set; }

        public StorageSlots StorageSlots { get; set; }
    }

    [Serializable]
    internal class StorageSlot
    {
        public StorageSlot(ThumbnailSize size)
        {
            ThumbnailSize = size;
        }

        public StorageSlot(ThumbnailSize size, long position, ushort length, bool endOfFile)
        {
            ThumbnailSize = size;
            Position = position;
            Length = length;
            IsEndOfFile = endOfFile;
        }

        /// <summary>
        /// Built from an existing entry, so IsEndOfFile stays false.
        /// </summary>
        public StorageSlot(ThumbnailSize size, ThumbnailEntry te)
        {
            ThumbnailSize = size;
            Position = te.ThumbnailPosition;
            Length = te.Size;
        }

        public StorageSlot(StorageSlot other)
        {
            ThumbnailSize = other.ThumbnailSize;
            Position = other.Position;
            Length = other.Length;
            IsEndOfFile = other.IsEndOfFile;
        }

        public long Position { get; set; }

        /// <summary>
        /// As a ushort, this limits a slot to 65535 bytes, including the four-byte hash prefix.
        /// </summary>
        public ushort Length { get; set; }

        public bool IsEndOfFile { get; set; }

        public ThumbnailSize ThumbnailSize { get; set; }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "Pos:{0} Length:{1} EOF:{2}, Size:{3}", Position, Length, IsEndOfFile, ThumbnailSize);
        }
    }

    [Serializable]
    internal class StorageSlots
    {
        private static object dictLock = new object();        
        
        /// <summary>
        /// Maps a storage file name to the positions already handed out in it and the length
        /// recorded for each. Being static, it spans all StorageSlots instances, and it is only
        /// touched under dictLock.
        /// </summary>
        private static SortedList<string, SortedList<long, ushort>> endOfFilePositionContainer = new SortedList<string, SortedList<long, ushort>>();

        private long endOfFilePosition;

        public StorageSlots(string filename, ThumbnailSize size, long endOfFilePosition)
        {
            Filename = filename;
            Size = size;
            this.endOfFilePosition = endOfFilePosition;
            Slots = new List<StorageSlot>();
        }

        public string Filename { get; set; }

        public List<StorageSlot> Slots { get; set; }

        public ThumbnailSize Size { get; private set; }

        public void Add(ThumbnailEntry te)
        {
            Slots.Add(new StorageSlot(Size, te));
        }

        /// <summary>
        /// Keeps the last slot that is long enough before the first one that is too short, so it
        /// picks the smallest fit only when Slots is sorted by descending length. Example: lengths
        /// 900, 500 and 200 with a need of 400 pick 500. The chosen slot's Length is cut to the
        /// request. With no fit, a new end-of-file slot is returned. It takes no lock and records
        /// nothing.
        /// </summary>
        public StorageSlot FindSlot(ushort targetLength)
        {
            StorageSlot target = null;
            foreach (StorageSlot slot in Slots)
            {
                if (slot.Length >= targetLength)
                {
                    target = slot;
                }

                if (slot.Length < targetLength)
                    break;
            }

            if (target == null)
            {
                // no slot found, use end of file
                target = new StorageSlot(Size, endOfFilePosition, targetLength, true);
            }
            else
            {
                target.Length = targetLength;
            }

            return target;
        }

        /// <summary>
        /// Claims slot.Position for this file. It returns null and records targetSize when the
        /// position is new, or returns the length already recorded when an earlier call claimed it.
        /// </summary>
        private static ushort? GetUsedSlot(StorageSlots slots, StorageSlot slot, ushort targetSize)
        {
            ushort? eofPos = null;
            SortedList<long, ushort> endOfFilePosition;
            if (endOfFilePositionContainer.TryGetValue(slots.Filename, out endOfFilePosition))
            {
                ushort endOfFileTargetSize;
                if (!endOfFilePosition.TryGetValue(slot.Position, out endOfFileTargetSize))
                {
                    endOfFilePosition.Add(slot.Position, targetSize);
                }
                else
                {
                    eofPos = endOfFileTargetSize;
                }
            }
            else
            {
                endOfFilePosition = new SortedList<long, ushort>();
                endOfFilePosition.Add(slot.Position, targetSize);
                endOfFilePositionContainer.Add(slots.Filename, endOfFilePosition);
            }
            
            return eofPos;
        }

        /// <summary>
        /// The first loop picks a listed slot as the instance method does; if that slot's position
        /// was already claimed, the slot is removed and the search repeats. Once no listed slot
        /// fits, the second loop uses the end of the file and steps past each claimed end-of-file
        /// position.
        /// </summary>
        public static StorageSlot FindSlot(StorageSlots slots, ushort targetLength)
        {
            lock (dictLock)
            {
                StorageSlot target = null;
                while (target == null)
                {
                    foreach (StorageSlot slot in slots.Slots)
                    {
                        if (slot.Length >= targetLength)
                        {
                            target = slot;
                        }

                        if (slot.Length < targetLength)
                            break;
                    }

                    if (target != null)
                    {
                        // The length is shortened before claiming, so GetUsedSlot records the
                        // requested size, not the slot's old length.
                        target.Length = targetLength;
                        ushort? endOfFileTargetSize = GetUsedSlot(slots, target, targetLength);
                        if (endOfFileTargetSize.HasValue)
                        {
                            // changed size of slot in endOfFilePosition-List
                            // reset slot found to use new slots
                            slots.Slots.Remove(target);
                            target = null;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                while (target == null)
                {
                    // no slot found, use end of file
                    target = new StorageSlot(slots.Size, slots.endOfFilePosition, targetLength, true);
                    ushort? endOfFileTargetSize = GetUsedSlot(slots, target, targetLength);
                    if (endOfFileTargetSize.HasValue)
                    {
                        // Example: an endOfFilePosition of 10000 already claimed with 3000 bytes
                        // moves this instance's end to 13000, which is tried next.
                        slots.endOfFilePosition += endOfFileTargetSize.Value;
                        target = null;
                    }
                }

                return target;
            }
        }
    }
}
