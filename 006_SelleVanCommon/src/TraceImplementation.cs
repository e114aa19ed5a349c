using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Globalization;
using Microsoft.Win32;

namespace SelleVan.Common
{
	/// <summary>
	/// This is the implement class of ITrace
	/// </summary>
	class TraceImplementation : ITrace
	{
		//private instance of IListener
		IListener _listener;

		//Stop watch to check time for trace
		Stopwatch	_stopwatch = new Stopwatch();

		#region Constructors
		/// <summary>
		/// Constructor of ITrace implementation.
		/// </summary>
		/// <param name="listener">An instance of IListener.</param>
		/// <exception cref="System.ArgumentNullException"> Throws ArgumentNullException for a null listener.</exception>
		public TraceImplementation(IListener listener)
		{
			if(listener == null)
			{
				throw new System.ArgumentNullException("listener");
			}

			_listener = listener;
		}

		#endregion

		#region Helper methods
		#region write information
		/// <summary>
		/// Trace the information with the Level.Information
		/// </summary>
		/// <param name="message">The information to be traced.</param>
		public void TraceInformation(string message)
		{
			// The stopwatch only adds up time spent inside trace calls, and Close reports the
			// total. It is not thread-safe, so concurrent calls can distort it.
			_stopwatch.Start();

			if(_listener != null)
			{
				NotifyEvent(Level.Information, message, null);
			}

			_stopwatch.Stop();
		}

		/// <summary>
		/// Trace the information with the Level.Information
		/// </summary>
		/// <param name="format">The information format to be traced.</param>
		/// <param name="args">The information arguments to be traced.</param>
		public void TraceInformation(string format, params Object[] args)
		{
			_stopwatch.Start();

			if(_listener != null)
			{
				// The text is formatted with the invariant culture, so numbers and dates read the
				// same on every machine.
				string message = String.Format(CultureInfo.InvariantCulture, format, args);
				NotifyEvent(Level.Information, message, null);
			}

			_stopwatch.Stop();
		}

		/// <summary>
		/// Trace the information with the Level.Warning
		/// </summary>
		/// <param name="message">The information to be traced.</param>
		public void TraceWarning(string message)
		{
			_stopwatch.Start();

			if(_listener != null)
			{
				NotifyEvent(Level.Warning, message, null);
			}

			_stopwatch.Stop();
		}

		/// <summary>
		/// Trace the information with the Level.Warning
		/// </summary>
		/// <param name="format">The information format to be traced.</param>
		/// <param name="args">The information arguments to be traced.</param>
		public void TraceWarning(string format, params Object[] args)
		{
			_stopwatch.Start();

			if(_listener != null)
			{
				string message = String.Format(CultureInfo.InvariantCulture, format, args);
				NotifyEvent(Level.Warning, message, null);
			}

			_stopwatch.Stop();
		}


		/// <summary>
		/// Trace the information with the Level.Error
		/// </summary>
		/// <param name="message">The information to be traced.</param>
		public void TraceError(string message)
		{
			_stopwatch.Start();

			if(_listener != null)
			{
				NotifyEvent(Level.Error, message, null);
			}

			_stopwatch.Stop();
		}

		/// <summary>
		/// Trace the information with the Level.Error
		/// </summary>
		/// <param name="format">The information format to be traced.</param>
		/// <param name="args">The information arguments to be traced.</param>
		public void TraceError(string format, params Object[] args)
		{
			_stopwatch.Start();

			if(_listener != null)
			{
				string message = String.Format(CultureInfo.InvariantCulture, format, args);
				NotifyEvent(Level.Error, message, null);
			}

			_stopwatch.Stop();
		}

		#endregion

		#region Close
		/// <summary>
		/// Close the trace. Once we close the trace, we can nolonger use this trace.
		/// </summary>
		public void Close()
		{		
			// This message is sent while the listener is still set, so it is the last event before
			// the footer is written.
			TraceInformation("{0} milliseconds used for tracing.", _stopwatch.ElapsedMilliseconds);
			if (_listener != null)
			{
				_listener.Close();         
				// After Close, every trace call skips the listener but still runs the stopwatch; a
				// second Close closes nothing.
				_listener = null;
			}         
		}

		#endregion
		private void NotifyEvent(Level level, string message, Exception exception)
		{
			TraceEvent traceEvent = new TraceEvent(level, message, exception);
			// This is called only after a null check on _listener.
			_listener.AddEvent(traceEvent);
		}

		#endregion	
	}
}
