/*
 * Opens one log file the first time Instance is read and appends every later trace to it as a line
 * prefixed with the time of day. Trace, TraceMessage and TraceInformation each turn their input
 * into one string and hand it to Write, which is the only code that touches the writer. The writer
 * is shared state: it is set once in the constructor and cleared for good when a write throws, so
 * logging stops silently from then on.
 */
using System;
using System.Globalization;
using System.IO;

namespace CalmeVan
{
    /// <summary>
    /// Process-wide diagnostic log: one dated file under LocalApplicationData\Ellemex\CalmeVan\Log,
    /// written from any thread under a lock. When the file can't be opened nothing is written.
    /// </summary>
    public class MHStackTrace
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the constructor once, even when several threads
        /// read Instance at the same time.
        /// </summary>
        private static readonly Lazy<MHStackTrace> instance = new Lazy<MHStackTrace>(() => new MHStackTrace());
        private readonly object writeFileLock = new object();
        private TextWriter writer;

        public static MHStackTrace Instance
        {
            get { return instance.Value; }
        }

        private MHStackTrace()
        {
            try
            {
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex", "CalmeVan", "Log");
                Directory.CreateDirectory(logPath);
                // The name is the process start time to the second, so each run gets its own file.
                string logFullName = Path.Combine(logPath, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".log");
                // AutoFlush pushes each line to the file as it is written; FileShare.Read lets
                // other programs read the log while it is open.
                writer = new StreamWriter(new FileStream(logFullName, FileMode.Append, FileAccess.Write, FileShare.Read)) { AutoFlush = true };
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
            }
        }

        public void Trace(Exception exception)
        {
            if (exception != null)
            {
                Write(exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
            }
        }

        /// <summary>With arguments, the message is a composite format.</summary>
        public void TraceMessage(string message, params object[] args)
        {
            // Without arguments the message is written as is, so braces in it are not taken as
            // format items.
            Write(args != null && args.Length > 0 ? string.Format(CultureInfo.InvariantCulture, message, args) : message);
        }

        /// <summary>Information about a file (its path, then the detail).</summary>
        public void TraceInformation(string subject, string detail)
        {
            Write(subject + ": " + detail);
        }

        private void Write(string text)
        {
            lock (writeFileLock)
            {
                if (writer == null)
                {
                    return;
                }
                try
                {
                    writer.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text);
                }
                catch (Exception)
                {
                    writer = null;
                }
            }
        }
    }
}
