using System;
using System.IO;
using System.Globalization;

namespace SelleVan.Common
{
	/// <summary>
     /// A text layout for a listener.
	/// </summary>
	public class SimpleLayout : ILayout
	{
		#region Constructors

        public SimpleLayout()
		{
		}



        #endregion
        #region ILayout Members

		/// <summary>
		/// Writes a formatted string of a trace event to the specified writer.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="System.IO.TextWriter"/> used to record formatted output.
		/// </param>
		/// <param name="traceEvent">
		/// An event to be traced.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="traceEvent"/> is null.
		/// </exception>
		/// <remarks>
        /// This class outputs a TraceEvent in the next format: 
		/// [Time] [thread id] [Level] event message
		/// </remarks>
		public void Format(TextWriter writer, TraceEvent traceEvent)
		{
			if (traceEvent == null)
			{
				throw new ArgumentNullException("traceEvent");
			}

			//write time
			writer.Write("[");
			// The timestamp is bracketed first so every line starts with its time, and the closing
			// bracket and space keep the columns apart.
			DateFormatter.Format(writer, traceEvent.Timestamp);
			writer.Write("] ");

            //write thread id
			string threadId = String.Format(CultureInfo.InvariantCulture, "{0,4}", traceEvent.ThreadId);
            // The id is right-aligned in four columns, so thread 7 prints as "   7" and lines up
            // under the "Id" header column.
            writer.Write(threadId);
			writer.Write(" ");

			//write level
			LevelFormatter.Format(writer, traceEvent.Level);
			writer.Write(" ");

			//write event message
			writer.Write(traceEvent.Message);
			writer.WriteLine();
		}

		/// <summary>
		/// Sets or gets the header string. 
		/// </summary>
		public string Header
		{
			get
			{
				// The widths 14, 4 and 5 make the header line up over the time, thread id and
				// level columns that Format writes.
				return String.Format(CultureInfo.InvariantCulture, "{0,14} {1,4} {2,5} {3}",
					"Time", "Id", "Level", "Message");
			}
		}

		/// <summary>
		/// Sets or gets the footer string.
		/// </summary>
		public string Footer
		{
			// Close writes this line last, after all events.
			get { return "End of trace"; }
		}

		#endregion		
	}
}
