using System;
using System.Threading;


namespace SelleVan.Common
{
	/// <summary>
	/// This class is the event information to be traced.
	/// </summary>
	public class TraceEvent
	{
		//string field to hold the event information to be traced.
		string _message;

		//exception field to hold the exception information to be traced.
		Exception _exception;

		//Level field to hold the level of trace information
		Level _level;

		//The thread Id to specfiy the thread which the event happened.
		int _threadId;

		//timestamp when event happened
		DateTime _timestamp;


		/// <summary>
		/// Constructor of TraceEvent.
		/// </summary>
		/// <param name="level">Trace level.</param>
		/// <param name="message">Event message to be traced.</param>
		/// <param name="exception">Exception information to be traced.</param>
		public TraceEvent(Level level, string message, Exception exception)
		{
			// Level, message and exception are stored as given; null message and null exception
			// are allowed.
			_level = level;
			_message = message;
			_exception = exception;
			// The thread and time are captured when the event is built, which is on the calling
			// thread before any listener sees it.
			_threadId = GetThreadId();
			// This is local time; log lines do not record the UTC offset.
			_timestamp = DateTime.Now;
		}


		/// <summary>
		/// Gets the event message.
		/// </summary>
		public string Message
		{
			get { return _message; }
		}

		/// <summary>
		/// Gets the event exception.
		/// </summary>
		public Exception Exception
		{
			get { return _exception; }
		}

		/// <summary>
		/// Gets the event level.
		/// </summary>
		public Level Level
		{
			get { return _level; }
		}

		/// <summary>
		/// Gets the thread Id.
		/// </summary>
		public int ThreadId
		{
			get { return _threadId; }
		}


		/// <summary>
		/// Gets the timestamp when the event happenned.
		/// </summary>
		public DateTime Timestamp
		{
			get { return _timestamp; }
		}


		static private int GetThreadId()
		{
			return Thread.CurrentThread.ManagedThreadId;
		}
	}
}
