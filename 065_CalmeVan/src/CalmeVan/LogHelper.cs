/*
 * Writes formatted log lines through System.Diagnostics.Trace, so output goes wherever the Trace
 * listeners point. Init should run first. It reads the destination and minimum level from
 * application settings, decides whether to clear existing listeners, and may attach a file
 * listener in a configured folder. Write then drops messages below that level, formats the content
 * and emits one pipe-separated line with time, level and tag. The stack helpers walk frames to
 * find the first caller outside this class.
 */
using CalmeVan.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace CalmeVan
{
    public static class LogHelper
    {
        //[product]|[time]|[level]|[tag]|[content]
        private const string _logLineFormat = "CalmeVan|{0}|{1}|{2}|{3}";

        //yyyyMMdd HH:mm:ss fff
        private const string formatTimeWithMilliSecond = "yyyyMMdd HH:mm:ss fff";

        //yyyyMMddHHmm
        private const string fileNameFormat = "yyyyMMddHHmm";

        //minimum log level
        private static CalmeVan.LogLevels _Loglevel;

        /// <summary>
        /// Walks the stack from the innermost frame and returns the type and method of the first
        /// frame not declared in LogHelper, or Unknown if no such frame is found.
        /// </summary>
        private static string GetExecutingMethodName()
        {
            var result = "Unknown";

            var trace = new StackTrace(false);
            for (var index = 0; index < trace.FrameCount; index++)
            {
                var methodBase = trace.GetFrame(index).GetMethod();
                if (methodBase.DeclaringType != typeof(LogHelper))
                {
                    result = methodBase.DeclaringType.FullName + "." + methodBase.Name;
                    break;
                }
            }

            return result;
        }

        private static string GetExecutingInfo()
        {
            var result = "Unknown";

            var info = new StringBuilder();
            // File and line information is requested so the result reads like a file path, a line
            // number in parentheses, then the type and method.
            var trace = new StackTrace(true);
            for (var index = 0; index < trace.FrameCount; index++)
            {
                var frame = trace.GetFrame(index);
                var methodBase = frame.GetMethod();
                if (methodBase.DeclaringType != typeof(LogHelper))
                {
                    info.AppendFormat("{0}", frame.GetFileName());
                    info.AppendFormat("({0}) ", frame.GetFileLineNumber());
                    info.AppendFormat("| {0}.{1}", methodBase.DeclaringType.FullName, methodBase.Name);

                    result = info.ToString();
                    break;
                }
            }

            return result;
        }

        public static void Init()
        {
            string logName = string.Empty;
            string logPath = string.Empty;
            FileMode mode;

            //get log destination from settings
            string logDestination = Properties.Settings.Default.LogDestination.Trim();
            int logType = 0;
            // A destination that does not parse as a number leaves logType at 0, which clears all
            // listeners and turns output off.
            int.TryParse(logDestination, out logType);

            //get log level
            _Loglevel = (LogLevels)(Properties.Settings.Default.LogLevel);

            //the cached data is written to the file when the trace buffer is flushed
            Trace.AutoFlush = true;

            // Types 2 and 3 drop existing listeners so only the file receives output, and differ
            // in whether an existing file is overwritten or extended. Type 4 appends to a file
            // while keeping the current listeners. Type 1 keeps the listeners and adds no file.
            switch (logType)
            {
                case 0: //Nothing
                    Trace.Listeners.Clear();
                    return;
                case 1: //Debug
                    return;
                case 2: //IO, override
                    Trace.Listeners.Clear();
                    mode = FileMode.Create;
                    break;
                case 3: //IO, append
                    Trace.Listeners.Clear();
                    mode = FileMode.Append;
                    break;
                case 4: //IO, append
                    mode = FileMode.Append;
                    break;
                default:
                    return;
            }

            // For types 2 and 3 the listeners are already cleared, so any early return below
            // leaves no output at all.
            logPath = Properties.Settings.Default.LogPath.Trim();
            if (string.IsNullOrEmpty(logPath))
            {
                return;
            }
            if (logPath.ToCharArray().Any(o => Path.GetInvalidPathChars().Contains(o)))
            {
                return;
            }
            if (Path.GetFileName(logPath).ToCharArray().Any(o => Path.GetInvalidFileNameChars().Contains(o)))
            {
                return;
            }

            // Environment variables are expanded only after the character checks, so those checks
            // see the unexpanded text.
            if (logPath.Contains('%'))
            {
                logPath = Environment.ExpandEnvironmentVariables(logPath);
            }
            // A path without a root is taken relative to the application base directory.
            if (string.IsNullOrEmpty(Path.GetPathRoot(logPath)))
            {
                logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logPath);
            }

            try
            {
                // The setting names a folder, and the file inside it is named from the current
                // time to the minute, so calls to Init within the same minute open the same file.
                // FileShare.ReadWrite lets others read it while the listener holds it open.
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                //date
                var dateTimeString = DateTime.Now.ToString(fileNameFormat);

                //file name
                var fileName = dateTimeString + ".txt";
                //log outputs to the file
                var fileListener = new TextWriterTraceListener(File.Open(Path.Combine(logPath, fileName), mode, FileAccess.Write, FileShare.ReadWrite));
                Trace.Listeners.Add(fileListener);
            }
            catch (Exception ex)
            {
                // Failures go to whatever Trace listeners remain instead of being thrown to the
                // caller.
                Trace.Write(ex);
            }
        }

        /// <summary>
        /// Until Init runs, _Loglevel holds the enum's zero value. For example, tag UI, level Info,
        /// format "x={0}" and argument 5 produce a line of CalmeVan, the millisecond time, Info, UI
        /// and x=5, joined by pipes.
        /// </summary>
        public static void Write(string tag, LogLevels logLevel, string format, params object[] args)
        {
            //check log level
            if (logLevel < _Loglevel)
            {
                return;
            }

            try
            {
                // An explicit null argument array logs nothing, while null elements are replaced
                // with the text Null.
                if (args == null)
                {
                    return;
                }

                for (var i = 0; i < args.Length; i++)
                {
                    if (args[i] == null)
                        args[i] = "Null";
                }

                string strLogContent = string.Empty;

                // Content goes through String.Format only when it contains {0}. If formatting
                // throws, the content stays empty, but the line is still written.
                if (format.Contains("{0}"))
                {
                    try
                    {
                        strLogContent = String.Format(format, args).ToString() ;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    strLogContent = format;
                }

                //trim
                strLogContent = strLogContent.Trim();

                Trace.WriteLine(string.Format(_logLineFormat, DateTime.Now.ToString(formatTimeWithMilliSecond), logLevel, tag, strLogContent));
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }
        }

        public static void Write(Exception ex)
        {
            // Exceptions logged this way use the tag Unknown and warning level, unlike Log.E,
            // which uses error.
            Write("Unknown", LogLevels.Warn, ex.ToString());
        }

        public static void Write(string content)
        {
            Write("Unknown", LogLevels.Info, content);
        }

     }
}
