/*
 * Writes timestamped log entries, either messages or exception text, to a per-run file under the
 * local application data folder through one lazily created shared instance. Creating the instance
 * builds the nested log folder, runs a 15-day cleanup gated by a marker file, and opens a file
 * named after the start time; application Exit or Close closes it. All three write methods share
 * one static counter and stop writing after 2001 entries, and Trace can also throw when
 * ShowStackTraceDialog is set.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.Globalization;

namespace Ellemex.DuplicateManager
{
    /// <summary>
    /// The generic exception handler
    /// Grab the stackTrace information
    /// </summary>
    public class MHStackTrace
    {
        
        public TextWriter writer;
        /// <summary>
        /// Shared by all three write methods; each checks it against 2000 before writing, so counts
        /// 0 through 2000 pass and at most 2001 entries are written.
        /// </summary>
        static int writeLogCount;
        static MHStackTrace instance;
        // whether to show stack trace dialog
        static bool showStackTraceDialog = false;

        public static MHStackTrace Instance
        {
            get
            {
                if (instance == null)
                {
                    // The Exit handler is added only when the instance is first created, and the
                    // counter starts again at 0.
                    Application.Current.Exit += new ExitEventHandler(Application_Exit);
                    instance = new MHStackTrace();
                    writeLogCount = 0;
                }
                return instance;
            }
        }

        /// <summary>
        /// Closes the writer and sets it to null, after which every write method does nothing;
        /// Close performs the same steps on demand.
        /// </summary>
        static void Application_Exit(object sender, ExitEventArgs e)
        {
            if (instance != null && instance.writer != null)
            {
                try
                {
                    writeLogCount = 0;
                    instance.writer.Close();
                    instance.writer = null;
                }
                catch(Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.StackTrace);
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
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Any failure while preparing the folder or opening the file is only traced, leaving
        /// writer null so later writes are skipped.
        /// </summary>
        public MHStackTrace()
        {
            try
            {
                string path = GetAppLogPath();

                DeleteOldLog(path);

                // The time part uses hyphens rather than the colons of the entry stamps, since
                // colons cannot appear in Windows file names. FileMode.Append reuses the file if
                // two instances start within the same second.
                path = Path.Combine(path, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.CurrentCulture) + ".log");
                writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.StackTrace);
            }
        }

        public string GetAppLogPath()
        {
            // Path.Combine with a single argument returns it unchanged; each level of the nested
            // folder chain below is checked, created if missing, and the deepest, the Log folder,
            // is returned.
            string appdataPath = System.IO.Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
            );

            if (!System.IO.Directory.Exists(appdataPath))
                System.IO.Directory.CreateDirectory(appdataPath);


            string ellemexPath = appdataPath + "\\Ellemex";

            if (!System.IO.Directory.Exists(ellemexPath))
                System.IO.Directory.CreateDirectory(ellemexPath);


            string ellemex2028Path = ellemexPath + "\\Ellemex 2028";

            if (!System.IO.Directory.Exists(ellemex2028Path))
                System.IO.Directory.CreateDirectory(ellemex2028Path);

            string ellemexDuplicateManagerPath = ellemex2028Path + "\\NDM";

            if (!System.IO.Directory.Exists(ellemexDuplicateManagerPath))
                System.IO.Directory.CreateDirectory(ellemexDuplicateManagerPath);

            string logPath = ellemexDuplicateManagerPath + "\\Log";

            if (!System.IO.Directory.Exists(logPath))
                System.IO.Directory.CreateDirectory(logPath);

            return logPath;
        }

        /// <summary>
        /// Cleanup runs at most once per 15 days, gated by the creation time of the marker file
        /// LogName.log in the log folder. If the marker is missing, it is only created, which
        /// starts a new period.
        /// </summary>
        public void DeleteOldLog(string filePath)
        {
            if(filePath !=null)
            {
                try
                {
                    string lastWriteFileName = filePath + "\\LogName.log";

                    if (File.Exists(lastWriteFileName))
                    {
                        DateTime dtLast = System.IO.File.GetCreationTime(lastWriteFileName);
                        // When the marker is 15 or more days old, it is deleted, every file in the
                        // folder created 15 or more days ago is deleted, and the marker is
                        // recreated. With a 20-day-old marker, a 16-day-old log goes and a
                        // 10-day-old log stays.
                        if (DateTime.Now - dtLast >= TimeSpan.FromDays(15))	// Delete 15 days.
                        {
                            File.Delete(lastWriteFileName);

                            DirectoryInfo dir = new DirectoryInfo(filePath);
                            foreach (FileInfo logFile in dir.EnumerateFiles())
                            {

                                if (DateTime.Now - logFile.CreationTime >= TimeSpan.FromDays(15))	// Delete 15 days.
                                {
                                    File.Delete(logFile.FullName);
                                }
                            }

                            TextWriter lastlogName = new StreamWriter(new FileStream(lastWriteFileName, FileMode.Create, FileAccess.Write));

                            lastlogName.Close();
                        }
                    }
                    else
                    {
                        TextWriter lastlogName = new StreamWriter(new FileStream(lastWriteFileName, FileMode.Create, FileAccess.Write));

                        lastlogName.Close();
                    }

                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.StackTrace);
                }
            }
        }

        public void TraceInformation(string message, string stack)
        {
            if (writer != null)
            {
                try
                {
                    // The counter is raised before writing, so a write that throws still uses up
                    // one of the 2001 entries.
                    if (writeLogCount <= 2000)
                    {
                        writeLogCount = writeLogCount + 1;
                        this.writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss\t\t", CultureInfo.CurrentCulture));
                        this.writer.WriteLine(message);
                        this.writer.WriteLine(stack);
                        this.writer.WriteLine();
                        this.writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.StackTrace);
                }
            }
        }

        public void Trace(Exception ex)
        {
            if (ex == null) return;
            if (writer != null)
            {
                try
                {
                    if (writeLogCount <= 2000)
                    {
                        writeLogCount = writeLogCount + 1;
                        this.writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss\t\t", CultureInfo.CurrentCulture));
                        this.writer.WriteLine(ex.Message);
                        this.writer.WriteLine(ex.StackTrace);
                        this.writer.WriteLine();
                        this.writer.Flush();
                    }
                }
                catch (Exception trace_ex)
                {
                    System.Diagnostics.Trace.TraceError(trace_ex.StackTrace);
                }
                // When ShowStackTraceDialog is on, an exception whose type is not in the list
                // below makes Trace throw InvalidOperationException to its caller after logging;
                // listed types and their subclasses return normally.
                if (showStackTraceDialog)
                {
                    // ignore some types of exceptions
                    if (ex is System.Runtime.InteropServices.COMException ||
                        ex is System.IO.IOException ||
                        ex is System.ArgumentException ||
                        ex is System.IO.PathTooLongException ||
                        ex is System.NotImplementedException ||
                        ex is System.Net.WebException ||
                        ex is System.Xml.XmlException ||
                        ex is System.UnauthorizedAccessException ||
                        ex is System.UriFormatException)
                        return;

                    throw new InvalidOperationException("not blocked");
                }
            }
        }

        static public bool ShowStackTraceDialog { get { return showStackTraceDialog; } set { showStackTraceDialog = value; } }

        public void TraceMessage(string strFormat,params object[] args)
        {
            if (writer != null)
            {
                try
                {
                    if (writeLogCount <= 2000)
                    {
                        writeLogCount = writeLogCount + 1;
                        // strFormat is used as a composite format string, so its placeholders must
                        // match args; a bad format throws FormatException, which the catch below
                        // traces in place of the message.
                        var message = string.Format(CultureInfo.CurrentCulture, strFormat, args);
                        // The time stamp is prepended with a single space, unlike the
                        // tab-separated stamps of the other two methods.
                        message = message.Insert(0, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ", CultureInfo.CurrentCulture));
                        this.writer.WriteLine(message);
                        this.writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.StackTrace);
                }
            }
        }
    }
}
