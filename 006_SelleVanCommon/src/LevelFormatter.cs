using System;
using System.IO;

namespace SelleVan.Common
{
    /// <summary>
    /// Trace Level Formatter
    /// </summary>
    public static class LevelFormatter
    {
        /// <summary>
        /// Format the trace level
        /// </summary>
        /// <param name="writer">The TextWriter to use for outputting the date</param>
        /// <param name="level">The Trace Level to format</param>
        public static void Format(TextWriter writer, Level level)
        {
            if ( writer == null )
            {
                throw new ArgumentNullException("writer");
            }

            switch ( level )
            {
            case Level.Error:
                writer.Write("Error");
                break;
            case Level.Warning:
                // The trailing space pads Warn and Info to the five characters of Error, so the
                // columns after the level line up.
                writer.Write("Warn ");
                break;
            case Level.Information:
                writer.Write("Info ");
                break;
            // Any other level, including undefined enum values, prints as Info.
            default:
                writer.Write("Info ");
                break;
            }
        }
    }
}
