/*
 * Uploads a local file's bytes with PUT to the File's Upload URI. The constructor reads the file
 * length up front. Start copies the file into the request stream in 1024-byte chunks, flushing and
 * raising ProgressChanged after each chunk. Retry resets UploadedSize and allows two retries
 * unless the call was canceled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class UploadFileCall : CloudCall
	{
		private const string UploadFileUri = "/files/upload?fileid={0}";
		private int retryCount;
		private long start;
		private string contentType;

		public string Path { get; set; }

		public File File { get; private set; }

		public long UploadedSize { get; private set; }

		public long FileLength { get; private set; }

		public event EventHandler ProgressChanged;

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public UploadFileCall(File file, string path, string contentType, long start)
		{
			this.File = file;
			this.Path = path;
			this.contentType = contentType;
			this.start = start;

			// A file that cannot be opened is only traced, which leaves FileLength at 0; the same
			// failure surfaces again in Start.
			try
			{
				using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read))
				{
					FileLength = stream.Length;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
			}
		}

		public override bool Retry()
		{
			// Start reopens the file from its beginning, so the count of sent bytes must restart
			// at zero.
			this.UploadedSize = 0;
			retryCount++;
			return !IsCanceled && retryCount <= 2;
		}

		public override string GetMethod()
		{
			return MethodPut;
		}

		public override bool IsPutMethod()
		{
			return true;
		}

		public override Uri GetUri()
		{
			return this.File.Upload;
		}

		public override string GetContentType()
		{
			return this.contentType;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public override void Start(Stream stream)
		{
			base.Start(stream);

			try
			{
				byte[] buffer = new byte[1024];
				using (FileStream file = new FileStream(Path, FileMode.Open, FileAccess.Read))
				{
					while (!IsCanceled)
					{
						int read = file.Read(buffer, 0, 1024);

						if (read <= 0)
							break;

						this.UploadedSize += read;
						stream.Write(buffer, 0, read);
						// Flushing after each chunk pushes the bytes into the request as they are
						// read, so the progress events follow the data actually sent.
						stream.Flush();

						EventHandler handler = ProgressChanged;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any error while reading or writing, including a missing file, ends the copy and
				// sets Result to NotFound.
				this.Result = CallResult.NotFound;
				System.Diagnostics.Trace.TraceError(ex.Message);
			}
		}
	}
}
