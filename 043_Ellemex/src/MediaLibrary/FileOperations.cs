using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using Ellemex.DuplicateManager;

namespace Ellemex.MediaLibrary
{
	/// <summary>
	/// Provides static methods for common file operations
	/// </summary>
	public static class FileOperations
	{
		/// <summary>
		/// Manual reset: once the application exits it stays signalled, so every later wait in
		/// WithReadLock returns at once.
		/// </summary>
		private static EventWaitHandle terminating;
		private static TimeSpan timeout;

		public static TimeSpan Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}

		static FileOperations()
		{
			terminating = new EventWaitHandle(false, EventResetMode.ManualReset);
			// Default deadline for WithReadLock.
			timeout = TimeSpan.FromSeconds(5);
			
			// Without a WPF application nothing sets the handle, and read-lock waits run only
			// until Timeout.
			var app = Application.Current;
			if (app != null)
			{
				// The Exit handler is attached later through the dispatcher queue, not in this
				// constructor.
				app.Dispatcher.BeginInvoke((Action) (() => { app.Exit += (sender, e) => terminating.Set(); }));
			}			
		}

		#region Public methods

		public static FileStream OpenRead(string fileName)
		{
			return FileOperations.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
		}

		/// <summary>
		/// This method we use to protect re-try logic for most file operations.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="mode"></param>
		/// <param name="access"></param>
		/// <param name="share"></param>
		/// <returns></returns>
		public static FileStream Open(string fileName, FileMode mode, FileAccess access, FileShare share)
		{
			// Three attempts with 100 ms between them; after the third failure null is returned
			// instead of throwing, so callers must check for null.
			var retry = 0;
			var result = (FileStream)null;
			while (true)
			{
				try
				{
					result = OpenFile(fileName, mode, access, share);
					break;
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
					if (++retry >= 3)
					{
						result = null;
						break;
					}
					Thread.Sleep(100);
				}
			}
			return result;
		}

		private static FileStream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(fileName, mode, access, share);
		}

		/// <summary>
		/// This method we use to protect re-try logic for most file operations. 
		/// </summary>
		/// <param name="sourceFileName"></param>
		/// <param name="destFileName"></param>
		public static void Copy(string sourceFileName, string destFileName)
		{
			Copy(sourceFileName, destFileName, false);
		}

		public static void Copy(string sourceFileName, string destFileName, bool overwrite)
		{
			// Same three-attempt policy; the last exception is traced and thrown on, so the
			// caller learns that the copy did not happen.
			var retry = 0;
			while (true)
			{
				try
				{
					File.Copy(sourceFileName, destFileName, overwrite);
					break;
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
					if (++retry >= 3)
					{
						throw;
					}
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Copies the content of one stream to another.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="destination"></param>
		public static void Copy(Stream source, Stream destination)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}
			
			// Copies from each stream's current position to the end of source; neither stream is
			// rewound, flushed or closed.
			var buffer = new byte[4096];
			int count;
			while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				destination.Write(buffer, 0, count);
			}
		}

		public static void Delete(string path)
		{
			// Three attempts as in Copy, but failure after the third is only traced, not thrown.
			var retry = 0;
			while (true)
			{
				try
				{
					File.Delete(path);
					break;
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
					if (++retry >= 3)
					{
						break;
					}
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Checks whether the specified file exists.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Checks whether the item at the URI is a local file marked read-only or system.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public static bool IsReadOnly(Uri uri)
		{
			return uri != null && uri.IsFile && IsLocalFileReadOnly(uri.LocalPath);
		}

		private static bool IsLocalFileReadOnly(string fileName)
		{
			try
			{
				var fileAttribute = FileAttributes.System | FileAttributes.ReadOnly;
				return (File.GetAttributes(fileName) & fileAttribute) != 0;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
			}
			return false;
		}

		/// <summary>
		/// Waits until the file can be opened for reading, then runs the action while holding the read stream.
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="action"></param>
		/// <returns></returns>
		public static bool WithReadLock(FileInfo fileInfo, Action action)
		{
			if (fileInfo == null)
			{
				throw new ArgumentNullException("fileInfo");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			
			Stream stream = null;
			try
			{
				var readLockEndTime = DateTime.Now + Timeout;
				var readStreamTryOpen = true;
				while (readStreamTryOpen)
				{
					try
					{
						stream = fileInfo.OpenRead();
						readStreamTryOpen = false;
					}
					catch (IOException ex)
					{
						// Only a plain IOException, such as a sharing violation, is retried; any
						// subclass, for example FileNotFoundException, ends the wait at once.
						if (ex.GetType().IsSubclassOf(typeof(IOException)))
						{
							// we may have other types of exception. to that has general entry.
							return false;
						}
						// wait till abort
						if (DateTime.Now > readLockEndTime)
						{
							return false;
						}
						// Doubles as the 100 ms pause between attempts and wakes early when the
						// application is exiting.
						if (FileOperations.terminating.WaitOne(100))
						{
							return false;
						}
					}
					catch (UnauthorizedAccessException)
					{
						return false;
					}
				}
				// The read stream stays open while the action runs, so other processes cannot open
				// the file for writing meanwhile. Exceptions from the action propagate, but the
				// stream is still closed.
				action();
				return true;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		/// <summary> 
		/// Determines if the device is ready if it is a drive. 
		/// </summary> 
		/// <param name="path">Path to the drive or device</param> 
		/// <returns>True if ready. False if not ready or not a drive</returns> 
		public static bool IsDriveReady(string path) 
		{ 
			try 
			{
				// Only ArgumentException counts as not a drive; other exceptions reach the caller.
				DriveInfo driveInfo = new DriveInfo(path);
				return driveInfo.IsReady;
			} 
			catch (ArgumentException) { } // Not a drive 

			return false; 
		}

		/// <summary>
		/// This method may fail reasons could be: access right issue, available free space. file name contains at least invalid char (from list InvalidPathChars) or combination of them and etc.
		/// 
		/// any plugins may have different extensions: mscr or mhmt or something like that.
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="prefix"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		public static string CreateTempFilePath(string folder, string prefix, string extension)
		{
			// E.g. folder C:\Temp, prefix mh, extension tmp gives C:\Temp\mh_<guid>.tmp; the
			// extension is passed without its dot.
			return Path.Combine(folder, prefix + "_" + Guid.NewGuid() + "." + extension);
		}
		
		/// <summary>
		/// This method checks file name is available to create in specified folder. Name generated by guid  with specified prefix and extension.
		/// Also it creates corresponding empty file.
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="prefix"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		public static string CreateUniqueTempFile(string folder, string prefix, string extension)
		{
			try
			{
				var path = CreateTempFilePath(folder, prefix, extension);
				// CreateNew fails if the name already exists, so a returned path always names a
				// file this call created; disposing the stream leaves it empty on disk.
				using (var stream = File.Open(path, FileMode.CreateNew, FileAccess.ReadWrite))
				{
					return path;
				}
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				// An empty string, not null, signals failure.
				return string.Empty;
			}
		}
		
		/// <summary>
		/// This method we need to check user has write permission of specified folder.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public static bool CheckFolderReadWriteAccess(string folder)
		{
			var tempFilePath = string.Empty;
			try
			{
				tempFilePath = FileOperations.CreateUniqueTempFile(folder, "mh", "tmp");
				if (string.IsNullOrWhiteSpace(tempFilePath))
				{
					return false;
				}
				// If the delete throws, the folder is reported as not writable and the empty temp
				// file remains.
				File.Delete(tempFilePath);
				return true;
			}
			catch (Exception ex)
			{
				MHStackTrace.Instance.Trace(ex);
				return false;
			}
		}

		#endregion
	}
}
