/*
 * Writes trace events and messages to a log file under a given folder. The constructor opens the
 * file once. AddEvent writes the layout header before the first event, then formats each event and
 * flushes it. Close writes the footer and then disposes the writer and stream. If no file could be
 * opened, the writer stays null and writes are skipped.
 */
using System;
using System.IO;

namespace SelleVan.Common
{
	/// <summary>
	/// A listener that writes trace output to a log file.
	/// </summary>
	public class FileListener : ListenerImplementation, IListener, IDisposable
	{
		private string _fileName;
		private FileStream _fileStream;
		private StreamWriter _streamWriter;

		/// <summary>
		/// Set after the first AddEvent writes the header, so the header appears once per instance.
		/// </summary>
		private bool _isHeaderAdded;

        // We'll use this lock when accessing the stream
        private static readonly object s_streamLock = new object();

		#region Constructors

		public FileListener(string name, ILayout layout, string path) : base(name, layout)
		{
			OpenFile(path);
		}

		#endregion

        #region Helper Methods

        public override void Close()
		{
			AddMessage(Layout.Footer);
			Dispose();
		}

		public override void AddEvent(TraceEvent traceEvent)
		{
			if (traceEvent == null)
			{
				throw new System.ArgumentNullException("traceEvent");
			}

			if(!_isHeaderAdded)
			{
				AddMessage(Layout.Header);
				_isHeaderAdded = true;
			}

			if (_streamWriter != null)
			{
                // The lock is static, so writes from every FileListener instance, even to
                // different files, run one at a time.
                lock(s_streamLock){
				    Layout.Format(_streamWriter, traceEvent);
				    _streamWriter.Flush();
                }
			}
		}

		public override void AddMessage(string message)
		{
			if (message == null)
			{
				return;
			}

			if (_streamWriter != null)
			{
                lock (s_streamLock){
				    _streamWriter.WriteLine(message);
				    _streamWriter.Flush();
				}
			}
		}


		private void OpenFile(string path)
		{
			try
			{
				if(String.IsNullOrEmpty(_fileName))
				{
					// GetFileName can return null, which leaves both the stream and the writer
					// unopened.
					_fileName = GetFileName(path);
				}

				if(_fileStream == null && !String.IsNullOrEmpty(_fileName))
				{				
					// FileMode.Create would truncate an existing file, but GetFileName picks a
					// name that does not exist yet.
					_fileStream = new FileStream(_fileName, FileMode.Create, FileAccess.Write);
				}

				if(_streamWriter == null && _fileStream != null)
				{				
					_streamWriter = new StreamWriter(_fileStream);
				}
			}
			catch(IOException)
			{			
				//eat this exception.		
			}
		}

		private string GetFileName(string path)
		{
			string result = System.IO.Path.Combine(path, Name + ".log");
			if(!File.Exists(result))
			{
				return result;
			}

			int i;
			// With Name "app", this tries app.log, then app1.log through app99.log, and returns
			// null if all of them exist.
			for(i = 1; i < 100; i++)
			{
				result = System.IO.Path.Combine(path, Name + Convert.ToSingle(i) + ".log");
				if(!File.Exists(result))
				{
					break;
				}
			}

			if(i < 100)
			{
				return result;
			}
			return null;
		}
		#endregion

		#region Disposable support

		/// <summary>
		/// Pubilc implementation of IDisposable interface.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// protected implementation of IDisposable interface.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				// The writer is disposed before the stream it wraps.
				if(_streamWriter != null)
				{
					_streamWriter.Dispose();
					_streamWriter = null;
				}

				if(_fileStream != null)
				{
					_fileStream.Dispose();
					_fileStream = null;				
				}
			}
		}
		#endregion
	}
}
