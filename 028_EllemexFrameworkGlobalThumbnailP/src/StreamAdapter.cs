/*
 * Exposes a .NET Stream to COM as an IStream. Read, Write, Seek, SetSize, Stat and CopyTo forward
 * to the wrapped stream, while Clone, LockRegion, UnlockRegion and Revert log an error and throw
 * NotSupportedException. An optional progress callback is polled after every read, write and copy
 * chunk, and it cancels by throwing. Dispose closes the wrapped stream only when closeWrapped is
 * set and DetachOriginal has not taken the stream first. Dispose also frees the unmanaged scratch
 * buffer that CopyTo uses.
 */
using Ellemex.Framework.Toolkit;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics.CodeAnalysis;
using Ellemex.Framework.SmmBasics.Deploy;
using Ellemex.Framework.SmmBasics.Extensions;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    public sealed class StreamAdapter : IStream, IDisposable
    {
        /// <summary>
        /// This wraps the stream with no progress callback and no name, so Stat reports a null
        /// pwcsName.
        /// </summary>
        public StreamAdapter(Stream wrappedStream, bool closeWrapped=true)
            :this(wrappedStream, null, null, closeWrapped)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamAdapter"/> class.
        /// </summary>
        /// <param name="wrappedStream">Wrapped stream. Can not be null.</param>
        /// <param name="path">The path of the original stormed object.</param>
        public StreamAdapter(Stream wrappedStream, string path)
            :this(wrappedStream, null, path, true)
        {}

        public StreamAdapter(Stream wrappedStream, Func<bool> progressCallback)
            :this(wrappedStream, progressCallback, null, true)
        {}

        /// <summary>
        /// An eight-byte unmanaged buffer that CopyTo passes to the destination's Seek to receive
        /// its 64-bit position. Each instance allocates its own, and only Dispose frees it.
        /// </summary>
        private IntPtr pcbData = Marshal.AllocHGlobal(8);

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamAdapter"/> class.
        /// </summary>
        /// <param name="wrappedStream">Wrapped stream. Can not be null.</param>
        /// <param name="progressCallback">Callback that is called during progress transfer. Return false to cancel the operation.</param>
        /// <param name="path">The path of the original stormed object.</param>
        public StreamAdapter(Stream wrappedStream, Func<bool> progressCallback, string path, bool closeWrapped=true)
        {
            if (wrappedStream == null)
                throw new ArgumentNullException("wrappedStream");

            this.path = path;
            this.progressCallback = progressCallback;
            stream = wrappedStream;
            this.closeWrapped = closeWrapped;
        }

        /// <summary>
        /// This runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~StreamAdapter()
        {
            this.NotDisposedError();
        }

        private Stream stream;

        private Func<bool> progressCallback;

        private string path;

        /// <summary>
        /// When false, Dispose leaves the wrapped stream open and referenced, so its owner must
        /// close it.
        /// </summary>
        private bool closeWrapped;

        #region IDisposable

        /// <summary>
        /// Gets the original stream.
        /// </summary>
        public Stream OriginalStream
        {
            get
            {
                return stream;
            }
        }

        /// <summary>
        /// Detaches the original stream from this StreamAdapter.
        /// </summary>
        public Stream DetachOriginal()
        {
            // The finally clears the field after the return value has been taken, so the caller
            // gets the stream and a later Dispose no longer closes it.
            try
            {
                return stream;
            }
            finally
            {
                stream = null;
            }
        }
        
        #endregion IDisposable

        /// <summary>
        /// A callback that returns false aborts the current COM call with
        /// OperationCanceledException. A null callback never cancels.
        /// </summary>
        private void ReportProgress()
        {
            if (progressCallback != null)
            {
                if (!progressCallback())
                {
                    throw new OperationCanceledException("User abort");
                }
            }
        }
        
        public void Clone(out IStream ppstm)
        {
            Logger.Error("NotSupportedException: Clone");
            throw new NotSupportedException();
        }

        /// <summary>
        /// Accepted as a no-op, because writes are passed to the wrapped stream as they happen.
        /// </summary>
        public void Commit(int grfCommitFlags)
        { }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            Logger.Error("NotSupportedException: LockRegion");
            throw new NotSupportedException();
        }

        public void Revert()
        {
            Logger.Error("NotSupportedException: Revert");
            throw new NotSupportedException();
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            Logger.Error("NotSupportedException: UnlockRegion");
            throw new NotSupportedException();
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            if (pstm == null)
            {
                throw new ArgumentNullException("pstm");
            }

            // Seeking by zero from the current position leaves the destination where it is and
            // writes that position into pcbData; the copied bytes will start there.
            pstm.Seek(0, (int)SeekOrigin.Current, pcbData);
            long originalPosition = Marshal.ReadInt64(pcbData);
            // Example: at position 100 with cb 5000 and 5000 bytes left here, a shorter destination
            // is set to 5100 bytes before any data is written. It only grows, by no more than this
            // stream still holds, so a count that means all data gives no bogus size and a longer
            // destination keeps its data past the copy.
            System.Runtime.InteropServices.ComTypes.STATSTG targetInfo;
            pstm.Stat(out targetInfo, 1);
            long needed = originalPosition + Math.Min(cb, Math.Max(0, stream.Length - stream.Position));
            if (needed > targetInfo.cbSize)
            {
                pstm.SetSize(needed);
            }

            // Data is copied in chunks of at most 4096 bytes. The loop ends when cb is used up or
            // the wrapped stream returns no data, so cb may exceed what is left.
            byte[] buffer = new byte[4096];
            int cnt = 0;
            while(cb > 0)
            {
                int bytesRead = stream.Read(buffer, 0, (int)Math.Min(cb, buffer.Length));
                if (bytesRead <= 0)
                    break;

                // No count pointer is passed here, so every byte read is treated as written and
                // cnt serves as both counts.
                pstm.Write(buffer, bytesRead, IntPtr.Zero);
                cnt += bytesRead;
                cb -= bytesRead;
                ReportProgress();
            }

            // Example: from position 100 with cb = long.MaxValue and 300 bytes left, needed is
            // 400. The loop stops with cb still positive, and the size becomes the larger of the
            // old size and 400, which is the end of the written data.
            if (cb > 0 && needed > targetInfo.cbSize)
            {
                pstm.SetSize(Math.Max(targetInfo.cbSize, originalPosition + cnt));
            }

            // Both counts are written as 64-bit values here, whereas Read and Write report 32-bit
            // counts.
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, cnt);
            }

            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, cnt);
            }
        }

        /// <summary>
        /// A single read fills pv from index 0. A short count, including 0 at the end of the
        /// stream, goes back through pcbRead and is not raised as an error.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int bytesRead = stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, bytesRead);
            }
            ReportProgress();
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM origin values 0, 1 and 2 map by cast to SeekOrigin Begin, Current and End.
            var seekOrigin = (SeekOrigin)dwOrigin;
            long newPosition = stream.Seek(dlibMove, seekOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, newPosition);
            }
        }

        public void SetSize(long libNewSize)
        {
            stream.SetLength(libNewSize);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            // Starting from default leaves timestamps, clsid and the other fields zero.
            // grfStatFlag is ignored, and the name is always the constructor's path, which may be
            // null.
            pstatstg = default(System.Runtime.InteropServices.ComTypes.STATSTG);
            pstatstg.pwcsName = path;
            // 2 is STGTY_STREAM.
            pstatstg.type = 0x2;
            pstatstg.cbSize = stream.Length;
            pstatstg.grfMode = 0;

            // grfMode follows the STGM access bits: 2 for read-write, 1 for write-only, and it
            // stays 0 (read) for a read-only stream or one that can do neither.
            if (stream.CanRead && stream.CanWrite)
            {
                pstatstg.grfMode |= 2;
            }
            else if (stream.CanWrite && !stream.CanRead)
            {
                pstatstg.grfMode |= 1;
            }
        }

        /// <summary>
        /// pcbWritten receives cb, because Stream.Write either writes every byte or throws.
        /// </summary>
        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
            ReportProgress();
        }

        #region IDisposable Members

        /// <summary>
        /// A second call does nothing, because both fields are cleared after release.
        /// </summary>
        public void Dispose()
        {
            if (stream != null && closeWrapped)
            {
                stream.Close();
                stream.Dispose();
                stream = null;
            }

            if (pcbData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pcbData);
                pcbData = IntPtr.Zero;
            }

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
