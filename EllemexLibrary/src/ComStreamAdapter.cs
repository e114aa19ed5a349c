/*
 * Each IStream call is forwarded to the wrapped stream, and any result the caller asked for is
 * written through the pointer it passed, unless that pointer is null. Cloning, copying, locking
 * and reverting throw NotSupportedException, which reaches the COM caller as a failure HRESULT.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Ellemex.Library
{
    /// <summary>
    /// Hands a .NET stream to the image engine as a COM IStream.
    /// </summary>
    public class ComStreamAdapter : IStream
    {
        private readonly Stream stream;

        public ComStreamAdapter(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            this.stream = stream;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // Stream.Read may return fewer than cb bytes, and 0 at the end, so that count is
            // reported, not cb.
            int read = stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                // Reports cb, since Stream.Write either writes every byte or throws.
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM origins 0, 1 and 2 (set, current, end) match SeekOrigin Begin, Current and
            // End, so a cast is enough.
            long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            stream.SetLength(libNewSize);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            // A stream that can't seek reports size 0; the other STATSTG fields stay at their
            // defaults, and grfStatFlag is not read.
            pstatstg = new STATSTG { type = 2, cbSize = stream.CanSeek ? stream.Length : 0 };
        }

        public void Commit(int grfCommitFlags)
        {
            stream.Flush();
        }

        public void Clone(out IStream ppstm)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            throw new NotSupportedException();
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }

        public void Revert()
        {
            throw new NotSupportedException();
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new NotSupportedException();
        }
    }
}
