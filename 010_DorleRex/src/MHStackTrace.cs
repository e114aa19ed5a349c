/*
 * Writes timestamped log entries to a per-session file in a per-user log folder, shared through a
 * lazily created singleton. Creating the instance runs a marker-based cleanup of old files, opens
 * a file named after the start time and hooks application exit to close it. TraceInformation,
 * Trace and TraceMessage serialize writes on one lock, flush after each entry and stop writing
 * once the shared counter passes 2000, which Close and exit reset to 0. Write failures go to
 * System.Diagnostics.Trace instead of being thrown. When ShowStackTraceDialog is set, Trace throws
 * for exception types outside a fixed list.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;

namespace DorleRex
{
    public class MHStackTrace
    {
        public TextWriter writer;
        private static MHStackTrace instance;
        private static int writeLogCount;
        private static bool showStackTraceDialog;

        public static MHStackTrace Instance
        {
            get
            {
                if (instance == null)
                {
                    // Instance must first be read while Application.Current is set, because the
                    // Exit handler is attached here before the instance exists.
                    Application.Current.Exit += Application_Exit;
                    instance = new MHStackTrace();
                    // writeLogCount is static, so resetting it here restarts the entry cap for the
                    // new file.
                    writeLogCount = 0;
                }
                return instance;
            }
        }

        public object WriteFileLock
        {
            get
            {
                return writeFileLock;
            }
        }

        /// <summary>
        /// All three writing methods lock on this object, and the WriteFileLock property exposes it
        /// so other code can serialize with them.
        /// </summary>
        private object writeFileLock = new object();

        private static void Application_Exit(object sender, ExitEventArgs e)
        {
            if (instance != null && instance.writer != null)
            {
                try
                {
                    writeLogCount = 0;
                    instance.writer.Close();
                    // Nulling writer after Close turns every later write into a no-op instead of a
                    // write to a closed stream.
                    instance.writer = null;
                }
                catch (Exception ee)
                {
                    System.Diagnostics.Trace.TraceError(ee.StackTrace);
                }
            }
        }

        public static void Close()
        {
            if (instance != null && instance.writer != null)
            {
                try
                {
                    writeLogCount = 0;
                    instance.writer.Close();
                    instance.writer = null;
                }
                catch (Exception ee)
                {
                    System.Diagnostics.Trace.TraceError(ee.StackTrace);
                }
            }
        }

        public MHStackTrace()
        {
            try
            {
                string logPath = GetAppLogPath();

                DeleteOldLog(logPath);

                string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.CurrentCulture);
                string logFullName = Path.Combine(logPath, currentTime + ".log");
                // The name has one-second resolution, and Append mode means an existing file with
                // the same name is added to rather than truncated.
                writer = new StreamWriter(new FileStream(logFullName, FileMode.Append, FileAccess.Write));
            }
            catch (Exception e)
            {
                // If any step fails, writer stays null and every write method silently skips.
                System.Diagnostics.Trace.TraceError(e.StackTrace);
            }
        }

        /// <summary>
        /// The folder the log files are written to (created when missing).
        /// </summary>
        public string LogPath
        {
            get { return GetAppLogPath(); }
        }

        /// <summary>
        /// Creates each level of LocalApplicationData\Ellemex\DorleRex\Log as needed and returns
        /// the Log folder path.
        /// </summary>
        public string GetAppLogPath()
        {
            string appdata = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            if (!Directory.Exists(appdata))
                Directory.CreateDirectory(appdata);

            string ellemexFolderPath = Path.Combine(appdata, "Ellemex");
            if (!Directory.Exists(ellemexFolderPath))
                Directory.CreateDirectory(ellemexFolderPath);

            string nsrFolderPath = Path.Combine(ellemexFolderPath, "DorleRex");
            if (!Directory.Exists(nsrFolderPath))
                Directory.CreateDirectory(nsrFolderPath);

            string logFolderPath = Path.Combine(nsrFolderPath, "Log");
            if (!Directory.Exists(logFolderPath))
                Directory.CreateDirectory(logFolderPath);

            return logFolderPath;
        }

        /// <summary>
        /// LogName.log is a marker whose creation time records when cleanup last ran. If the marker
        /// is missing, it is created and nothing is deleted. If it is at least 15 days old, it is
        /// deleted, then every file in the folder created at least 15 days ago is deleted, and a
        /// fresh marker is written. For example, with the marker from day 0, a log made on day 1 is
        /// only 14 days old at the day-15 cleanup. It stays until the next cleanup, on the first
        /// start on or after day 30.
        /// </summary>
        public void DeleteOldLog(string filePath)
        {
            if (filePath == null)
            {
                return;
            }

            try
            {
                string logNameFullPath = Path.Combine(filePath, "LogName.log");

                if (File.Exists(logNameFullPath))
                {
                    DateTime createTime = File.GetCreationTime(logNameFullPath);
                    if (DateTime.Now - createTime >= TimeSpan.FromDays(15))
                    {
                        File.Delete(logNameFullPath);

                        DirectoryInfo info = new DirectoryInfo(filePath);
                        foreach (FileInfo fileInfo in info.EnumerateFiles())
                        {
                            if (DateTime.Now - fileInfo.CreationTime >= TimeSpan.FromDays(15))
                            {
                                File.Delete(fileInfo.FullName);
                            }
                        }
                        TextWriter writer = new StreamWriter(new FileStream(logNameFullPath, FileMode.Create, FileAccess.Write));
                        writer.Close();
                    }
                }
                else
                {
                    TextWriter writer = new StreamWriter(new FileStream(logNameFullPath, FileMode.Create, FileAccess.Write));
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.StackTrace);
            }
        }

        public void TraceInformation(string message, string stack)
        {
            lock (writeFileLock)
            {
                if (writer != null)
                {
                    try
                    {
                        // The check runs before the increment, so counts 0 through 2000 each allow
                        // a write: at most 2001 entries per file until Close resets the counter.
                        if (writeLogCount <= 2000)
                        {
                            writeLogCount++;

                            // An entry is the local time and two tabs, then the message line, the
                            // stack text line and a blank separator line. Flush sends each entry
                            // to the file at once instead of leaving it buffered.
                            writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss\t\t", CultureInfo.CurrentCulture));
                            writer.WriteLine(message);
                            writer.WriteLine(stack);
                            writer.WriteLine();
                            writer.Flush();
                        }
	                }
	                catch (Exception e)
	                {
	                    System.Diagnostics.Trace.TraceError(e.StackTrace);
	                }
                }
            }
        }

        public void Trace(Exception ex)
        {
            if (ex == null)
                return;
            lock (writeFileLock)
            {
                if (writer != null)
                {
                    try
                    {
                        if (writeLogCount <= 2000)
                        {
                            writeLogCount++;

                            writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss\t\t", CultureInfo.CurrentCulture));
                            writer.WriteLine(ex.Message);
                            writer.WriteLine(ex.StackTrace);
                            writer.WriteLine();
                            writer.Flush();
                        }
	                }
	                catch (Exception e)
	                {
	                    System.Diagnostics.Trace.TraceError(e.StackTrace);
	                }

                    // This is checked after the entry is written, so the exception is logged
                    // either way. COM, IO, argument, path-length, not-implemented, web, XML,
                    // access and URI-format exceptions return quietly. Any other type makes Trace
                    // throw InvalidOperationException to its caller, and the lock is released as
                    // the exception unwinds.
                    if (showStackTraceDialog)
                    {
                        if (ex is System.Runtime.InteropServices.COMException ||
                            ex is System.IO.IOException ||
                            ex is System.ArgumentException ||
                            ex is System.IO.PathTooLongException ||
                            ex is System.NotImplementedException ||
                            ex is System.Net.WebException ||
                            ex is System.Xml.XmlException ||
                            ex is System.UnauthorizedAccessException ||
                            ex is System.UriFormatException)
                        {
                            return;
                        }

                        throw new InvalidOperationException("not blocked");
                    }
                }
            }
        }

        /// <summary>
        /// The flag is static, so it affects every caller of Trace; the inequality check only skips
        /// assigning an equal value.
        /// </summary>
        public static bool ShowStackTraceDialog
        {
            get { return showStackTraceDialog; }
            set
            {
                if (showStackTraceDialog != value)
                {
                    showStackTraceDialog = value;
                }
            }
        }

        public void TraceMessage(string strFormat, params object[] args)
        {
            // Unlike the other two writers, this one checks writer before taking the lock.
            if (writer != null)
            {
                lock (writeFileLock)
                {
                    try
                    {
                        if (writeLogCount <= 2000)
                        {
                            writeLogCount++;

                            // args fill strFormat under the current culture, and a mismatch throws
                            // FormatException, which the catch below reports. The timestamp and
                            // one space are then prefixed, giving a single line per entry with no
                            // stack or blank line.
                            string strContent = string.Format(CultureInfo.CurrentCulture, strFormat, args);
                            strContent = strContent.Insert(0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ", CultureInfo.CurrentCulture));

                            writer.WriteLine(strContent);
                            writer.Flush();
                        }
	                }
	                catch (Exception e)
	                {
	                    System.Diagnostics.Trace.TraceError(e.StackTrace);
	                }
                }
            }
        }
    }
}
