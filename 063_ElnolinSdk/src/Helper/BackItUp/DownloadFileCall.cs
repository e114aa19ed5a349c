/*
 * Downloads a file's content from its Download URI into a local directory. End picks the local
 * name, numbers it to avoid a clash when Overwrite is false, and streams the body into a .tmp file
 * in 1024-byte chunks, raising ProgressChanged after each. The .tmp file is moved into place only
 * when every byte arrived and the call was not canceled. The Directory getter swaps in a default
 * folder when the given drive is missing. Retry allows two retries per instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class DownloadFileCall : CloudCall
	{
		private int retryCount;
		private bool isDefaultDirectory;
		private string directory;
		private long start;

		public string Directory
		{
			get
			{
				// The drive check runs only until a default folder is chosen. The first three
				// characters are upper-cased and matched against drive names, so d:\backup is
				// looked up as D:\.
				if (!isDefaultDirectory)
				{
					if (DriveInfo.GetDrives().FirstOrDefault(drive => drive.Name == directory.Substring(0, 3).ToUpper(CultureInfo.InvariantCulture)) == null)
					{
						// The fallback is the temp folder when downloading to temporary, otherwise
						// the user's Personal folder. In both cases a folder name from the
						// resources is appended.
						if(IsDownloadToTemporary)
						{
							directory = Path.GetTempPath() + Resources.Strings.IDS_ELLEMEX_BACKITUP;
						}
						else
						{
							directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
										@"\" + Resources.Strings.IDS_ELLEMEX_BACKITUP;
						}

						isDefaultDirectory = true;
					}
				}
				return directory;
			}
		}

		public string FileName { get; set; }

		public File File { get; private set; }

		public string FilePath { get; set; }

		public long DownloadedSize { get; private set; }

		public long FileLength { get; private set; }

		public bool Overwrite { get; set; }

		public bool IsDownloadToTemporary { get; set; }

		public event EventHandler ProgressChanged;

		public DownloadFileCall(File file, string directory, long start)
		{
			this.File = file;
			this.directory = directory;
			this.start = start;
		}

		public override bool IsGetMethod
		{
			get { return true; }
		}

		public override bool Retry()
		{
			this.retryCount++;
			return this.retryCount <= 2;
		}

		public override string GetMethod()
		{
			return MethodGet;
		}

		public override Uri GetUri()
		{
			return this.File.Download;
		}

		public override void End(Stream stream, long length)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			try
			{
				if (!System.IO.Directory.Exists(this.Directory))
				{
					System.IO.Directory.CreateDirectory(this.Directory);
				}

				string filename = null;
				// A temporary download is named by the file id plus the extension of the server
				// name, so id 42 and name song.mp3 give 42.mp3. Otherwise FileName is used when
				// set, and the server name when it is not.
				if(IsDownloadToTemporary)
				{
					filename = Path.GetFileName(this.File.Id + Path.GetExtension( this.File.Name ));
				}
				else if (string.IsNullOrEmpty(this.FileName))
				{
					filename = Path.GetFileName(this.File.Name);
				}
				else
				{
					filename = this.FileName;
				}
				this.FilePath = this.Directory + @"\" + filename;

				// For a.txt this tries a(1).txt, a(2).txt and so on until it finds a path that
				// does not exist.
				if (System.IO.File.Exists(this.FilePath) && !Overwrite)
				{
					//Rename file if local file name is same with download file name.
					string extension = Path.GetExtension(filename);
					string nameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
					int i = 1;

					do
					{
						this.FilePath = string.Format( CultureInfo.InvariantCulture, "{0}\\{1}({2}){3}", this.Directory, nameWithoutExtension, i++, extension );
					} while (System.IO.File.Exists(this.FilePath));
				}

				// Bytes land in FilePath plus .tmp, so an incomplete download never takes the
				// final name.
				string filePath = this.FilePath + ".tmp";

				FileLength = length;
				byte[] buffer = new byte[1024];
				using (FileStream file = new FileStream(filePath, FileMode.Create))
				{
					while (!IsCanceled)
					{
						int read = stream.Read(buffer, 0, 1024);

						if (read <= 0)
							break;

						file.Write(buffer, 0, read);
						this.DownloadedSize += read;

						EventHandler handler = ProgressChanged;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}
					}
				}

				// Success needs the byte count to equal length exactly. The existing FilePath is
				// deleted first because File.Move does not overwrite, so with Overwrite true the
				// old file is replaced.
				if (DownloadedSize == length && !IsCanceled)
				{
					System.IO.File.Delete(FilePath);
					System.IO.File.Move(filePath, FilePath);

					this.Result = CallResult.Ok;
				}
				else
				{
					// A short, long or canceled download discards the .tmp file and reports
					// Unknown.
					System.IO.File.Delete(filePath);
					this.Result = CallResult.Unknown;
				}
			}
			catch (System.IO.IOException ex)
			{
				// An IOException is only traced, so Result keeps its earlier value and base.End
				// still runs.
				System.Diagnostics.Trace.TraceError(ex.Message);
			}

			base.End(stream, length);
		}
	}
}
