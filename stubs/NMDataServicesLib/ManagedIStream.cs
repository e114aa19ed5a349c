// Stand-in helper of NMDataServicesLib: the COM IStream that the engine hands out, over a .NET stream.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace NMDataServicesLib
{
    public sealed class ManagedIStream : IStream
    {
        private readonly Stream stream;

        public ManagedIStream(Stream stream)
        {
            this.stream = stream;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void SetSize(long libNewSize)
        {
            stream.SetLength(libNewSize);
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { type = 2, cbSize = stream.Length, grfMode = stream.CanWrite ? (stream.CanRead ? 2 : 1) : 0 };
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            var buffer = new byte[cb > 0 && cb < 65536 ? cb : 65536];
            long total = 0;
            while (total < cb)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - total));
                if (read == 0)
                    break;
                pstm.Write(buffer, read, IntPtr.Zero);
                total += read;
            }
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, total);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, total);
        }

        public void Commit(int grfCommitFlags)
        {
            stream.Flush();
        }

        public void Clone(out IStream ppstm)
        {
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
