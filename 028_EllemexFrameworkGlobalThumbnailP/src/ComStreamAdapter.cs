namespace Ellemex.Framework.GlobalThumbnailProvider
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
    using Ellemex.Framework.SmmBasics.Extensions;

	/// <summary>
	/// Converts a COM stream to a .NET stream.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "It's an adapter")]
	public sealed class ComStreamAdapter : Stream
	{
		/// <summary>
		/// Holds the COM stream.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IStream stream;

		/// <summary>
		/// A pointer to the number of actually read bytes.
		/// </summary>
		private IntPtr pcbData = System.Runtime.InteropServices.Marshal.AllocHGlobal(8);

		/// <summary>
		/// Initializes a new instance of the <see cref="ComStreamAdapter"/> class.
		/// </summary>
		/// <param name="stream">The encapsulated COM stream.</param>
		public ComStreamAdapter(System.Runtime.InteropServices.ComTypes.IStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			this.stream = stream;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComStreamAdapter"/> class.
		/// </summary>
		/// <param name="stream">The COM stream.</param>
		public ComStreamAdapter(object stream)
			: this(stream as System.Runtime.InteropServices.ComTypes.IStream)
		{
		}

		#region Stream Members

		/// <summary>
		/// Gets a value indicating whether the encapsulated stream is readable.
		/// </summary>
		/// <value>A value indicating whether the encapsulated stream is readable.</value>
		public override bool CanRead
		{
			get
			{
				System.Runtime.InteropServices.ComTypes.STATSTG statstg;
				// Flag 1 is STATFLAG_NONAME, so Stat does not allocate the element name. Values 0,
				// 1 and 2 of grfMode's low two bits are STGM_READ, STGM_WRITE and STGM_READWRITE;
				// the sharing and other flags above them are masked off.
				this.stream.Stat(out statstg, 1);

				return (statstg.grfMode & 3) == 0 || (statstg.grfMode & 3) == 2;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the encapsulated stream is seekable.
		/// </summary>
		/// <value>A value indicating whether the encapsulated stream is seekable.</value>
		public override bool CanSeek
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the encapsulated stream is writable.
		/// </summary>
		/// <value>A value indicating whether the encapsulated stream is writable.</value>
		public override bool CanWrite
		{
			get
			{
				System.Runtime.InteropServices.ComTypes.STATSTG statstg;
				this.stream.Stat(out statstg, 1);

				return (statstg.grfMode & 3) == 1 || (statstg.grfMode & 3) == 2;
			}
		}

		/// <summary>
		/// Flushes the encapsulated stream.
		/// </summary>
		public override void Flush()
		{
			// The stream is unbuffered, so flushing is not necessary.
		}

		/// <summary>
		/// Gets the length of the encapsulated stream.
		/// </summary>
		/// <value>The length of the encapsulated stream.</value>
		public override long Length
		{
			get
			{
				System.Runtime.InteropServices.ComTypes.STATSTG statstg;
				this.stream.Stat(out statstg, 1);

				return statstg.cbSize;
			}
		}

		/// <summary>
		/// Gets or sets the position of the encapsulated stream.
		/// </summary>
		/// <value>The position of the encapsulated stream.</value>
		public override long Position
		{
			get
			{
				// Seeking 0 from Current reads the position without moving it.
				return this.Seek(0, SeekOrigin.Current);
			}

			set
			{
				this.Seek(value, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Reads a block of bytes from the encapsulated stream into the specified buffer.
		/// </summary>
		/// <param name="buffer">The buffer to write to.</param>
		/// <param name="offset">The offset into the buffer; only 0 is supported.</param>
		/// <param name="count">The number of bytes to transfer.</param>
		/// <returns>The number of bytes actually transferred.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (offset == 0)
			{
				try
				{
					// pcbData is one 8-byte buffer shared by Read, Write and Seek, so calls on one
					// instance must not overlap. Data lands at the start of buffer, which is why
					// only offset 0 is accepted.
					this.stream.Read(buffer, count, this.pcbData);
				}
				catch (COMException)
				{
					// A COM error is reported as 0 bytes, which Stream callers take as the end of
					// the stream.
					return 0;
				}

				return Marshal.ReadInt32(this.pcbData);
			}
			else
			{
				// The IStream interface cannot read into any arbitrary address.
				throw new ArgumentOutOfRangeException("offset");
			}
		}

		/// <summary>
		/// Seeks to the specified position in the encapsulated stream.
		/// </summary>
		/// <param name="offset">The offset from origin.</param>
		/// <param name="origin">The origin.</param>
		/// <returns>The new position in the stream.</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			// SeekOrigin values 0, 1 and 2 match STREAM_SEEK_SET, STREAM_SEEK_CUR and
			// STREAM_SEEK_END, so the cast passes them straight through. The new 64-bit position
			// is written into pcbData.
			this.stream.Seek(offset, (int)origin, this.pcbData);

			return Marshal.ReadInt64(this.pcbData);
		}

		/// <summary>
		/// Sets the length of the encapsulated stream.
		/// </summary>
		/// <param name="value">The desired length.</param>
		public override void SetLength(long value)
		{
			this.stream.SetSize(value);
		}

		/// <summary>
		/// Writes a block of data to the encapsulated stream.
		/// </summary>
		/// <param name="buffer">The data to write.</param>
		/// <param name="offset">The offset of the data buffer; only 0 is supported.</param>
		/// <param name="count">The number of bytes to write.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (offset == 0)
			{
				this.stream.Write(buffer, count, this.pcbData);
			}
			else
			{
				// The IStream interface cannot write from any arbitrary address.
				throw new ArgumentOutOfRangeException("offset");
			}
		}

		/// <summary>
		/// Release the unmanaged resources used by the stream.
		/// </summary>
		/// <param name="disposing">If <see langword="true"/> both managed and unmanaged resources will be released, otherwise only the unmanaged resources are released.</param>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit Dispose frees the native buffer and releases the COM object. The
			// finalizer path leaves both alone.
			if (! disposing)
			{
				this.NotDisposedError();
			}
			else
			{

				if (this.pcbData != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(this.pcbData);
					// Zeroed so that a second Dispose skips the free.
					this.pcbData = IntPtr.Zero;
				}

				if (this.stream != null)
				{
					try
					{
						// Let the last reference of the native object die. The RCW will then release the native object. (always Release() not Releaseall())
						if (Marshal.IsComObject(this.stream))
							Marshal.ReleaseComObject(this.stream);
						this.stream = null;
					}
					catch (ArgumentException)
					{
						// ReleaseComObject throws ArgumentException for an object that is not a
						// COM object. This is tolerated only for a StreamAdapter, which then stays
						// referenced.
						if (this.stream.GetType() != typeof(StreamAdapter))
						{
							throw;
						}
					}
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Finalizes the <see cref="ComStreamAdapter"/> instance.
		/// </summary>
		~ComStreamAdapter()
		{
			this.Dispose(false);
		}

		#endregion
	}
}
