/*
 * Adapts a .NET Stream to the COM IStream interface so native code can read, write, seek and
 * resize it. Each IStream call forwards to the wrapped stream through Wrapped, which throws
 * ObjectDisposedException once the stream has been disposed or detached. Optional out pointers are
 * filled only when they are non-null. Cloning, region locking and revert are not supported.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BraveRex
{
    /// <summary>
    /// Hands a .NET stream to native code as a COM IStream. Dispose closes the wrapped stream
    /// unless DetachOriginal took it back first.
    /// </summary>
    public sealed class StreamAdapter : IStream, IDisposable
    {
        /// <summary>
        /// Null after Dispose or DetachOriginal; from then on every interface call fails.
        /// </summary>
        private Stream stream;

        public StreamAdapter(Stream wrappedStream)
        {
            if (wrappedStream == null)
            {
                throw new ArgumentNullException("wrappedStream");
            }
            stream = wrappedStream;
        }

        /// <summary>Returns the wrapped stream; the caller owns it from then on.</summary>
        public Stream DetachOriginal()
        {
            Stream original = stream;
            // Clearing the field keeps Dispose from closing a stream the caller now owns.
            stream = null;
            return original;
        }

        public void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        private Stream Wrapped
        {
            get
            {
                if (stream == null)
                {
                    throw new ObjectDisposedException("StreamAdapter");
                }
                return stream;
            }
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // A single Read call, so fewer than cb bytes may come back, and 0 at the end of the
            // stream.
            int read = Wrapped.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Wrapped.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                // Stream.Write either writes all cb bytes or throws, so cb is reported as written.
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM seek origins set, current and end use the same values 0, 1, 2 as SeekOrigin
            // Begin, Current and End, so the cast maps them directly.
            long position = Wrapped.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            Wrapped.SetLength(libNewSize);
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            // Only type, size and mode are filled; the name and time fields keep their defaults.
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { type = 2, cbSize = Wrapped.Length, grfMode = 2 };
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            var buffer = new byte[81920];
            long total = 0;
            while (total < cb)
            {
                // Reads in chunks of at most 81920 bytes: for cb 200000 the reads ask for 81920,
                // 81920, then 36160.
                int read = Wrapped.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - total));
                if (read <= 0)
                {
                    // If the source ends early, the copy stops there, and both counts report only
                    // what was copied.
                    break;
                }
                pstm.Write(buffer, read, IntPtr.Zero);
                total += read;
            }
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, total);
            }
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, total);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            Wrapped.Flush();
        }

        public void Clone(out IStream ppstm)
        {
            // Interop turns the exception into a failure HRESULT for the native caller.
            throw new NotSupportedException();
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void Revert()
        {
            throw new NotSupportedException();
        }
    }
}
