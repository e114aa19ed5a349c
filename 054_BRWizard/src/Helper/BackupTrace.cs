/*
 * Logs each message to the trace listeners and appends it, with a timestamp, to a file in the
 * temporary folder. File writes are serialised by a lock that belongs to the single shared
 * instance.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace BRWizard.Helper
{
    /// <summary>
    /// The backup and restore log: each line goes to the trace listeners and to BRWizard.log in the
    /// temporary folder.
    /// </summary>
    public class BackupTrace
    {
        private static readonly BackupTrace instance = new BackupTrace();
        private readonly object syncObject = new object();
        private readonly string logFilePath = Path.Combine(Path.GetTempPath(), "BRWizard.log");

        public static BackupTrace Instance
        {
            get { return instance; }
        }

        public void TraceInformation(string message)
        {
            Trace.TraceInformation("BRWizard: {0}", message);
            lock (syncObject)
            {
                try
                {
                    // Each line reads "yyyy-MM-dd HH:mm:ss message" in local time. IO and access
                    // errors are swallowed, so a failure to log never breaks a backup or restore.
                    System.IO.File.AppendAllText(logFilePath, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
