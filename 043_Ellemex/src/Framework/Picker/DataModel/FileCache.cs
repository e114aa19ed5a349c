/*
 * Collects IFile items and hands them to a PopulateCallback in lists of up to 100. A batch goes
 * out when it fills or when a periodic 300 ms timer fires. Dispose stops the timer and delivers
 * whatever is left. Every list access and every callback call happens under one lock, so the
 * callback may run on a timer thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
	internal sealed class FileCache : IDisposable
	{
		#region Fields

		private const Int32 CacheSize = 100;

		private const Int32 FlushWaitTime = 300; //ms

		private Timer flushTimer;
		private readonly PopulateCallback callback;
		private readonly Object lockObject = new Object();
		private List<IFile> files = new List<IFile>(CacheSize);

		#endregion

		#region Constructor

		internal FileCache(PopulateCallback callback)
		{
			this.callback = callback;
		}

		#endregion

		#region Methods

		private void FlusherThread(object obj)
		{
			Flush();
		}

		internal void Flush()
		{
			lock (lockObject)
			{
				if (files.Count > 0)
				{
					callback(files);
					// The callback keeps the list it was given, so a new list is allocated instead
					// of the old one being cleared.
					files = new List<IFile>(CacheSize);
				}
			}
		}

		internal void Add(IFile file)
		{
			lock (lockObject)
			{
				// The timer starts on the first Add and then ticks every 300 ms until Dispose.
				if (flushTimer == null)
					flushTimer = new Timer(FlusherThread, null, FlushWaitTime, FlushWaitTime);

				files.Add(file);

				if (files.Count == CacheSize)
				{
					callback(files);
					files = new List<IFile>(CacheSize);
				}
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			lock (lockObject)
			{
				if (flushTimer != null)
				{
					flushTimer.Dispose();
					flushTimer = null;
				}
				Flush();
			}
		}

		#endregion
	}
}
