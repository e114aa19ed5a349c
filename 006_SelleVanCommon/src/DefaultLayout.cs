using System;
using System.Globalization;
using System.IO;

namespace SelleVan.Common
{
    /// <summary>
    /// The standard layout that contains the basic trace event information
    /// </summary>
    public class DefaultLayout : ILayout
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DefaultLayout()
        {
        }

        #region ILayout Members

        /// <summary>
        /// Formats a trace event
        /// </summary>
        /// <param name="writer">The TextWriter to use for outputting the date</param>
        /// <param name="traceEvent">The TraceEvent to format</param>
        public void Format(TextWriter writer, TraceEvent traceEvent)
        {
            if ( traceEvent == null )
            {
                throw new ArgumentNullException("traceEvent");
            }
            // Timestamp uses the invariant DateTime default, with date and seconds but no
            // milliseconds, not DateFormatter. Level shows as its enum name, not LevelFormatter's
            // padded text.
            string result = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", traceEvent.Timestamp, traceEvent.ThreadId, traceEvent.Level, traceEvent.Message);
            writer.WriteLine(result);
        }

        /// <summary>
        /// The header for this layout
        /// </summary>
        /// <value>The header for this layout</value>
        public string Header
        {
            get
            {
                // Fixed header and footer text, the same for every trace.
                return "Begin of trace";
            }
        }

        /// <summary>
        /// The footer for this layout
        /// </summary>
        /// <value>The footer for this layout</value>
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
