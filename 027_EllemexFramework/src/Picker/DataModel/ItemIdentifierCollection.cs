/*
 * Wraps a shell item identifier list pointer and compares lists by their content. The pointer is
 * kept as given. Free releases it once with the COM task allocator and zeroes it, so a second Free
 * does nothing. Two wrappers must not share one pointer if either is freed. Equals and GetHashCode
 * both walk the list's bytes through GetBytes, so equal lists hash alike and instances can serve
 * as dictionary keys.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// Owns a shell item identifier list (PIDL). Two lists are equal when their bytes are equal.
    /// </summary>
    internal class ItemIdentifierCollection
    {
        private IntPtr ptr;

        public ItemIdentifierCollection()
        {
        }

        public ItemIdentifierCollection(IntPtr pidl)
        {
            ptr = pidl;
        }

        public IntPtr Ptr
        {
            get { return ptr; }
        }

        public void Free()
        {
            if (ptr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(ptr);
                ptr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// A null pointer or a list that starts with its terminator is the desktop.
        /// </summary>
        public static bool IsEmpty(IntPtr pidl)
        {
            // The first two bytes are the size of the first item, so zero there means the
            // terminator comes first.
            return pidl == IntPtr.Zero || Marshal.ReadInt16(pidl) == 0;
        }

        [DllImport("shell32.dll")]
        public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

        /// <summary>
        /// Bytes of the list without its two-byte terminator.
        /// </summary>
        private static byte[] GetBytes(IntPtr pidl)
        {
            int size = 0;
            if (pidl != IntPtr.Zero)
            {
                // Each item starts with its own byte size as an unsigned 16-bit value, so adding
                // it jumps to the next item. For items of 14 and 20 bytes, size becomes 14, then
                // 34, where the zero terminator stops the loop.
                for (int cb; (cb = (ushort)Marshal.ReadInt16(pidl, size)) != 0; size += cb)
                {
                }
            }
            var bytes = new byte[size];
            if (size > 0)
            {
                Marshal.Copy(pidl, bytes, 0, size);
            }
            return bytes;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ItemIdentifierCollection;
            if (other == null)
            {
                return false;
            }
            var a = GetBytes(ptr);
            var b = GetBytes(other.ptr);
            // Different lengths can never match, and this check also keeps the loop below inside
            // both arrays.
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var b in GetBytes(ptr))
            {
                // unchecked lets the hash wrap on overflow; the first byte b gives 17 * 31 + b =
                // 527 + b.
                hash = unchecked(hash * 31 + b);
            }
            return hash;
        }
    }
}
