/*
 * Lets COM code read a phone file as an IStream. Read opens a FileService.read stream lazily at
 * offset plus the current position. Seek only moves the position and drops any open stream. Stat
 * and end-relative seeks ask FileService for the file's length on every call. The position is
 * relative to offset and, when count is not negative, bounded by it. Writing, resizing, copying
 * and locking throw COMException with STG_E_INVALIDFUNCTION, while Commit and Revert do nothing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using DesktopClientLib.ServiceHttpClient;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// A read-only COM IStream over a file on the phone, or over count bytes of it from offset. The
    /// file is read through FileService.read when the first byte is asked for; a seek forward skips
    /// bytes, a seek back opens the file again from the new position.
    /// </summary>
    [ComVisible(true)]
    public class ComStreamWrapper : IStream, IStreamWrapperDisposable
    {
        private const int STG_E_INVALIDFUNCTION = unchecked((int)0x80030001);
        private const int STGTY_STREAM = 2;

        private readonly ServiceClient client;
        private readonly String filePath;
        private readonly long offset;
        /// <summary>
        /// Negative means no bound; otherwise it is the most bytes the stream exposes past offset.
        /// </summary>
        private readonly long limit;
        /// <summary>
        /// Null until the first Read after construction, after a change of position or after
        /// Dispose; whenever it is open it stands at offset + position, because Read advances both
        /// together.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Relative to offset, not to the start of the file; Read advances it by the bytes actually
        /// read, not by the bytes asked for.
        /// </summary>
        private long position;

        public ComStreamWrapper(ServiceClient client, String filePath)
            : this(client, filePath, 0, -1)
        {
        }

        /// A negative count reads to the end of the file.
        public ComStreamWrapper(ServiceClient client, String filePath, long offset, long count)
        {
            this.client = client;
            this.filePath = filePath;
            this.offset = offset;
            this.limit = count;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // Example: offset 100, count 50 and position 20 open the file at byte 120 for at most
            // 30 bytes.
            if (stream == null)
                stream = FileService.read(client, filePath, offset + position, limit < 0 ? -1 : limit - position, null);
            int total = 0;
            int read;
            // One Read of the underlying stream may return fewer bytes than asked, so this loops
            // until cb bytes arrive or the stream returns 0; a short count at the end is reported
            // through pcbRead and is not an error.
            while (total < cb && (read = stream.Read(pv, total, cb - total)) > 0)
                total += read;
            position += total;
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, total);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long target;
            // End and any other origin value count from GetLength, which asks the phone for the
            // file's attributes.
            switch ((SeekOrigin)dwOrigin)
            {
                case SeekOrigin.Begin:
                    target = dlibMove;
                    break;
                case SeekOrigin.Current:
                    target = position + dlibMove;
                    break;
                default:
                    target = GetLength() + dlibMove;
                    break;
            }
            if (target < 0)
                throw new COMException("Seek before the start of the stream", STG_E_INVALIDFUNCTION);
            // Seeking to the current position keeps the open stream; any other target closes it,
            // and the next Read reopens the file there. A target past the length is accepted.
            if (target != position)
            {
                CloseStream();
                position = target;
            }
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = STGTY_STREAM;
            pstatstg.cbSize = GetLength();
            pstatstg.pwcsName = filePath;
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            throw new COMException("The stream is read-only", STG_E_INVALIDFUNCTION);
        }

        public void SetSize(long libNewSize)
        {
            throw new COMException("The stream is read-only", STG_E_INVALIDFUNCTION);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            throw new COMException("CopyTo is not supported", STG_E_INVALIDFUNCTION);
        }

        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("LockRegion is not supported", STG_E_INVALIDFUNCTION);
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("UnlockRegion is not supported", STG_E_INVALIDFUNCTION);
        }

        public void Clone(out IStream ppstm)
        {
            ComStreamWrapper clone = new ComStreamWrapper(client, filePath, offset, limit);
            // The clone shares no stream: it starts at the same position and opens its own on its
            // first Read.
            clone.position = position;
            ppstm = clone;
        }

        public void Dispose()
        {
            CloseStream();
        }

        private long GetLength()
        {
            FileAttributes attributes = FileService.getFileAttibutes(client, filePath, null);
            // Example: a 1000-byte file with offset 900 and count 500 gives min(100, 500) = 100;
            // an offset past the end gives 0.
            long length = Math.Max(0, attributes.length - offset);
            return limit < 0 ? length : Math.Min(length, limit);
        }

        private void CloseStream()
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
        }
    }
}
