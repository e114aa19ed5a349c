/*
 * Presents a COM IStream as a .NET Stream by forwarding reads, writes, seeks and resizing to the
 * COM interface. CanRead, CanWrite and Length call Stat again each time, and Position is worked
 * out through Seek. Read, Write and Seek share one 8-byte unmanaged buffer. The COM call writes a
 * byte count or a new position into it, and the method reads that value back straight after the
 * call. Dispose releases the COM object and frees the buffer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ellemex.MediaLibrary
{
    // Class to wrap an unmanaged COM stream in a managed stream.
    public sealed class ComStreamAdapter : Stream
    {
        private System.Runtime.InteropServices.ComTypes.IStream stream =
            null;

        /// <summary>
        /// Output slot for the COM calls. It is 8 bytes so it can hold the 64-bit position from
        /// Seek; the byte count from Read uses only its first 4 bytes.
        /// </summary>
        private IntPtr pcbData =
            Marshal.AllocHGlobal(8);

        public ComStreamAdapter(
            System.Runtime.InteropServices.ComTypes.IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            this.stream = stream;
        }

        /// <summary>
        /// An object that is not an IStream becomes null through the as cast, so the other
        /// constructor throws ArgumentNullException for it as well.
        /// </summary>
        public ComStreamAdapter(object stream) :
            this(stream as System.Runtime.InteropServices.ComTypes.IStream)
        {

        }

        public override bool CanRead
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG statstg;
                this.stream.Stat(out statstg, 1);
                // The low two bits of grfMode hold the access mode: 0 is read-only, 1 is
                // write-only and 2 is read-write. Reading is therefore allowed for 0 or 2.
                return (statstg.grfMode & 3) == 0 ||
                    (statstg.grfMode & 3) == 2;
            }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG statstg;
                this.stream.Stat(out statstg, 1);
                return (statstg.grfMode & 3) == 1 ||
                    (statstg.grfMode & 3) == 2;
            }
        }

        public override void Flush()
        {
            // no op because the wrapped stream doesn't support this
        }

        public override long Length
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG statstg;
                this.stream.Stat(out statstg, 1);
                return statstg.cbSize;
            }
        }

        public override long Position
        {
            get
            {
                return this.Seek(0, System.IO.SeekOrigin.Current);
            }
            set
            {
                this.Seek(value, System.IO.SeekOrigin.Begin);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Only offset 0 is accepted, because IStream.Read fills the array from its start; any
            // other offset throws. A COMException is reported as 0 bytes read, which callers take
            // as the end of the stream.
            if (0 == offset)
            {
                try
                {
                    this.stream.Read(buffer, count, this.pcbData);
                }
                catch (COMException)
                {
                    return 0;
                }
                return Marshal.ReadInt32(this.pcbData);
            }
            throw new ArgumentOutOfRangeException("offset");
        }

        public override long Seek(long offset,
            System.IO.SeekOrigin origin)
        {
            // SeekOrigin Begin, Current and End are 0, 1 and 2, the same values as the COM seek
            // origins, so the cast passes them through unchanged. The new position comes back as a
            // 64-bit value.
            this.stream.Seek(offset, (int)origin, this.pcbData);
            return Marshal.ReadInt64(this.pcbData);
        }

        public override void SetLength(long value)
        {
            this.stream.SetSize(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (0 == offset)
            {
                this.stream.Write(buffer, count, this.pcbData);
                return;
            }
            throw new ArgumentOutOfRangeException("offset");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.stream != null)
                {
                    // Only a runtime callable wrapper holds a COM reference to release; a managed
                    // IStream implementation is simply dropped.
                    if (Marshal.IsComObject(this.stream))
                        Marshal.ReleaseComObject(this.stream);
                    this.stream = null;
                }
                if (this.pcbData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.pcbData);
                    this.pcbData = IntPtr.Zero;
                }
            }
            base.Dispose(disposing);
        }

        ~ComStreamAdapter()
        {
            this.Dispose(false);
        }
    }
}
