using System;
using System.IO;

namespace SelleVan.Common
{
    /// <summary>
    /// Formats a trace message at the format [time-only] - message
    /// Primarily used for logging in the GUI
    /// </summary>
    public class MessageOnlyLayout : ILayout
    {
        #region ILayout Members

        /// <summary>
        /// Formats a trace event displaying only the timestamp and the message
        /// </summary>
        /// <param name="writer">The TextWriter to use for outputting the date</param>
        /// <param name="traceEvent">The TraceEvent to format</param>
        public void Format(TextWriter writer, TraceEvent traceEvent)
        {
            if ( traceEvent == null )
            {
                throw new ArgumentNullException("traceEvent");
            }

            // Writes lines such as "[09:05:03.007] text". The bracketed prefix with its space is
            // always 15 characters long.
            writer.Write("[");
            DateFormatter.Format(writer, traceEvent.Timestamp);
            writer.Write("] ");
            writer.Write(traceEvent.Message);
            writer.WriteLine();
        }

        /// <summary>
        /// The header for this layout
        /// </summary>
        /// <value>"<see cref="DateTime"/> <see cref="TimeZone"/> Message"</value>
        public string Header
        {
            get
            {
                // "Time" plus 11 spaces puts "Message" at column 15, above the message text of
                // each line.
                return "Time           Message";
            }
        }

        /// <summary>
        /// The footer for this layout
        /// </summary>
        /// <value>"End of trace"</value>
        public string Footer
        {
            get
            {
                return "End of trace";
            }
        }

        #endregion
    }
}
