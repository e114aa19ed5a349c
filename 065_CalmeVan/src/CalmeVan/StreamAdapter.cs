using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CalmeVan
{
    /// <summary>
    /// This is an implementation of any CLR stream into native IStream.
    /// </summary>
    public sealed class ComStreamAdapter : Stream
    {
        private IStream stream;

        /// <summary>
        /// Holds the 8-byte count or position that the COM calls write out; it is freed only in
        /// Dispose(true), so a finalized adapter does not free it.
        /// </summary>
        IntPtr pcbData = Marshal.AllocHGlobal(8);

        /// <summary>
        /// Creates adapter for given <see cref="IStream"/>.
        /// </summary>
        /// <param name="stream">COM stream to adapt into CLR stream.</param>
        public ComStreamAdapter(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            this.stream = stream;
        }

        /// <summary>
        /// Creates adapter for given <see cref="IStream"/>.
        /// </summary>
        /// <param name="stream">COM stream to adapt into CLR stream.</param>
        public ComStreamAdapter(object stream)
            : this(stream as IStream)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG info;
                stream.Stat(out info, 1);
                // The low two bits of grfMode are 0 read-only, 1 write-only and 2 read-write;
                // the sharing and other flag bits are masked off.
                return ((info.grfMode & 3) == 0) || ((info.grfMode & 3) == 2);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking. 
        /// </summary>
        public override bool CanSeek
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG info;
                stream.Stat(out info, 1);
                return ((info.grfMode & 3) == 1) || ((info.grfMode & 3) == 2);
            }
        }

        /// <summary>
        /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream. 
        /// </summary>
        public override long Length
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG info;
                stream.Stat(out info, 1);
                return info.cbSize;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets the position within the current stream.
        /// </summary>
        public override long Position
        {
            get
            {
                return Seek(0, SeekOrigin.Current);
            }
            set
            {
                this.Seek(value, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (offset >= 0)
            {
                // IStream.Read fills from the start of its buffer, so a read at an offset goes
                // through a temporary buffer and is copied into place.
                byte[] target = (offset == 0) ? buffer : new byte[count];
                try
                {
                    stream.Read(target, count, pcbData);
                }
                catch (COMException)
                {
                    // Some IStream sources raise a COMException at end of stream instead of
                    // returning 0 bytes, so it is treated as end of data.
                    return 0; //this is insane because COM exception is EOF !!! Details: http://stackoverflow.com/questions/2398055/istream-read-com-method-does-not-respect-the-number-of-bytes-toread
                }

                // Only the low 32 bits of the 8-byte buffer are read, which fits the byte count
                // IStream.Read reports.
                int read = Marshal.ReadInt32(pcbData);
                if (target != buffer && read > 0)
                    Buffer.BlockCopy(target, 0, buffer, offset, read);
                return read;
            }
            throw new ArgumentOutOfRangeException("offset");
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            // IStream::Seek should never support seeking past the end of the file...
            stream.Seek(offset, (int)origin, pcbData);
            return Marshal.ReadInt64(pcbData);
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        public override void SetLength(long value)
        {
            stream.SetSize(value);
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (offset == 0)
            {
                stream.Write(buffer, count, pcbData);
                return;
            }
            throw new ArgumentOutOfRangeException("offset");
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.IO.Stream"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (stream != null)
                {
                    // Releases this wrapper's reference at once instead of waiting for the runtime
                    // to do it.
                    Marshal.ReleaseComObject(stream);
                    stream = null;
                }
                if (pcbData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pcbData);
                    pcbData = IntPtr.Zero;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~ComStreamAdapter()
        {
            this.Dispose(false);
        }
    }

    /// <summary>
    /// This is an implementation of IStream into managed code.
    /// </summary>
    public sealed class StreamAdapter : IStream, IDisposable
    {
        private Stream stream;
        private Func<bool> progressCallback;
        private string path;

        // A temporary buffer used for the Seek function pointer.
        IntPtr pcbData = Marshal.AllocHGlobal(8);

        /// <summary>
        /// Creates a stream from an existing sream.
        /// </summary>
        public StreamAdapter(Stream wrappedStream)
            : this(wrappedStream, null, null)
        {
        }

        public StreamAdapter(Stream wrappedStream, string path)
            : this(wrappedStream, null, path)
        {
        }

        public StreamAdapter(Stream wrappedStream, Func<bool> progressCallback)
            : this(wrappedStream, progressCallback, null)
        {
        }

        public StreamAdapter(Stream wrappedStream, Func<bool> progressCallback, string path)
        {
            if (wrappedStream == null)
                throw new ArgumentNullException("wrappedStream");

            this.path = path;
            this.progressCallback = progressCallback;
            this.stream = wrappedStream;

            // This flag is set here but never read by this class.
            IgnoreObjectNotDisposed = false;
        }

        ~StreamAdapter()
        {
        }

        /// <summary>
        /// Original stream wrapped by this adapter.
        /// </summary>
        public Stream OriginalStream
        {
            get
            {
                return this.stream;
            }
        }

        public bool IgnoreObjectNotDisposed { get; set; }

        /// <summary>
        /// Detaches the wrapped stream from this instance.
        /// </summary>
        /// <returns>Detached wrapped stream.</returns>
        public Stream DetachOriginal()
        {
            try
            {
                return this.stream;
            }
            finally
            {
                this.stream = null;
            }
        }

        private void ReportProgress()
        {
            if (this.progressCallback != null)
            {
                if (!this.progressCallback())
                    throw new OperationCanceledException("User abort");
            }
        }

        /// <summary>
        /// Clones the stream.
        /// </summary>
        public void Clone(out IStream ppstm)
        {
            Trace.Fail("NotSupportedException: Clone");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Empty implementation. This stream doesn't support committing.
        /// </summary>
        public void Commit(int grfCommitFlags)
        {
        }

        /// <summary>
        /// Not supported: throws an exception.
        /// </summary>
        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            Trace.Fail("NotSupportedException: LockRegion");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported: throws an exception.
        /// </summary>
        public void Revert()
        {
            Trace.Fail("NotSupportedException: Revert");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported: throws an exception.
        /// </summary>
        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            Trace.Fail("NotSupportedException: UnlockRegion");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies a specified number of bytes from the current seek pointer of this stream to another stream.
        /// </summary>
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            if (pstm == null)
                throw new ArgumentNullException("pstm");

            // Get the target stream size.
            pstm.Seek(0, 1, pcbData); // STREAM_SEEK_CUR
            long initialPosition = Marshal.ReadInt64(pcbData);
            // The target only grows, by no more than this stream still holds, so a count that
            // means all data gives no bogus size and a longer target keeps its data past the copy.
            System.Runtime.InteropServices.ComTypes.STATSTG targetInfo;
            pstm.Stat(out targetInfo, 1);
            long needed = initialPosition + Math.Min(cb, Math.Max(0, this.stream.Length - this.stream.Position));
            if (needed > targetInfo.cbSize)
                pstm.SetSize(needed);

            byte[] buffer = new byte[4096];
            int totalCopied = 0;
            while (cb > 0)
            {
                // Copies in 4096-byte chunks and stops early at end of source; the count is an
                // int, so copies of more than 2 GB would overflow it.
                int read = this.stream.Read(buffer, 0, (int)Math.Min(cb, buffer.Length));
                if (read <= 0)
                    break;

                pstm.Write(buffer, read, IntPtr.Zero);

                totalCopied += read;
                cb -= read;

                ReportProgress();
            }

            if (cb > 0 && needed > targetInfo.cbSize)
                pstm.SetSize(Math.Max(targetInfo.cbSize, initialPosition + totalCopied));

            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, totalCopied);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, totalCopied);
        }

        /// <summary>
        /// Reads a specified number of bytes from the stream object into memory starting at the current seek pointer.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int totalRead = 0;
            // Loops because Stream.Read may return fewer bytes than asked; it stops at end of
            // stream and reports the actual total.
            while (cb > 0)
            {
                int read = this.stream.Read(pv, totalRead, cb);
                if (read <= 0)
                    break;

                totalRead += read;
                cb -= read;
            }

            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, totalRead);

            ReportProgress();
        }

        /// <summary>
        /// Changes the seek pointer to a new location relative to the beginning of the stream, to the end of the stream, or to the current seek pointer.
        /// </summary>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // COM seek origins 0, 1 and 2 match the SeekOrigin values Begin, Current and End, so
            // the cast maps them directly.
            SeekOrigin origin = (SeekOrigin)dwOrigin;
            long newPos = this.stream.Seek(dlibMove, origin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, newPos);
        }

        /// <summary>
        /// Stream stream size supports setting.
        /// </summary>
        public void SetSize(long libNewSize)
        {
            this.stream.SetLength(libNewSize);
        }

        /// <summary>
        /// Creates new <see cref="System.Runtime.InteropServices.ComTypes.STATSTG"/> instance populated with stream information. Used mutibly to get stream size etc.
        /// </summary>
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
            pstatstg.pwcsName = this.path;
            pstatstg.type = 2; // STGTY_STREAM;
            pstatstg.cbSize = this.stream.Length;
            // Starts as 0, which is also the read-only mode, and the flags below turn it into
            // write-only or read-write.
            pstatstg.grfMode = 0; // STGM_CREATE;
            if (this.stream.CanRead && this.stream.CanWrite)
                pstatstg.grfMode |= 2; // STGM_READWRITE;
            else if (this.stream.CanWrite && !this.stream.CanRead)
                pstatstg.grfMode |= 1; // STGM_WRITE;
        }

        /// <summary>
        /// Stream data writing.
        /// </summary>
        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            this.stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);

            ReportProgress();
        }

        /// <summary>
        /// Closing and disposing the stored stream (by Close and Dispose methods) and releasing memory (about 8 bytes).
        /// </summary>
        public void Dispose()
        {
            // Closes and disposes the wrapped stream unless it was detached first.
            if (this.stream != null)
            {
                this.stream.Close();
                this.stream.Dispose();
                this.stream = null;
            }
            if (pcbData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pcbData);
                pcbData = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
