using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// This Logger is a TraceSource-wrapper for Nfx.
    ///
    /// It can be used with ILMerge, because ala log4net isn't easy to use then.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Singleton of the application's TraceSource.
        /// </summary>
        private static readonly TraceSource Tracer = new TraceSource("Nfx");

        private const int EventId = 1104;

        /// <summary>
        /// Test output has its own event id, so listeners can tell it apart from entries logged
        /// under EventId.
        /// </summary>
        private const int TestEventId = 1105;

        private static readonly Stopwatch Sw = new Stopwatch();

        /// <summary>
        /// Total number of log calls
        /// </summary>
        private static int n;

        static Logger()
        {
            // The log file is named after the executing assembly and lives in the temp folder, so
            // "Tool.exe" gives "Tool.exe.log" there.
            string path = Path.GetTempPath();
            path = Path.Combine(path, Path.GetFileName(Assembly.GetExecutingAssembly().Location) + ".log");
            LogFile = path;
        }

        #region obj bfr
        public static void Debug(params object[] args)
        {
            Log(TraceEventType.Verbose, args);
        }

        public static void Warn(params object[] args)
        {
            Log(TraceEventType.Warning, args);
        }

        public static void Error(params object[] args)
        {
            Log(TraceEventType.Error, args);
        }

        public static void Test(params object[] args)
        {
            // we cannot use some kind of Log, because the Log only works for upper levels in the call stack
            Tracer.TraceData(TraceEventType.Information, TestEventId, args);
        }

        public static void DebugFormat(string format, params object[] args) { Debug(String.Format(CultureInfo.InvariantCulture, format, args)); }

        public static void WarnFormat(string format, params object[] args) { Warn(String.Format(CultureInfo.InvariantCulture, format, args)); }

        public static void ErrorFormat(string format, params object[] args) { Error(String.Format(CultureInfo.InvariantCulture, format, args)); }

        public static void TestFormat(string format, params object[] args) { Test(String.Format(CultureInfo.InvariantCulture, format, args)); }
	    #endregion

        /// <summary>
        /// If false, logging to the file will not be done.
        /// </summary>
        public static bool ShallLogToFile
        {
            // This defaults to false, so nothing is written to LogFile until it is set.
            get;
            set;
        }

        public static string LogFile { get; set; }

        /// <summary>
        /// Different to the TraceSource-Logging methods, this does discover the calling class for itself
        ///
        /// This is a problem for ilmerge'd assemblies because the TraceSource shall be instantiated with a name
        /// and we do not know this name on build time :-(
        ///
        /// so we also to object logging
        /// </summary>
        /// <param name="tet"></param>
        /// <param name="obj">Any object</param>
        private static void Log(TraceEventType tet, params object[] obj)
        {
            // Sw is started and stopped around every call, so it adds up the total time spent
            // logging. LogTimer reports that total with the call count n.
            Sw.Start();
            MethodBase m = null;
            // Frames 0 to 3 are checked and the first one outside Logger is used. Frame 0 is this
            // method and frame 1 is Debug, Warn or Error. If all four frames are Logger methods,
            // the method of frame 3 is kept.
            for (var i = 0; i <= 3; i++)
            {
                var stackFrame = new StackFrame(i, false);
                m = stackFrame.GetMethod();
                if (m != null && m.ReflectedType.Name != "Logger")
                {
                    break;
                }
            }
            var className = m != null ? m.ReflectedType.FullName : "??";
            var functionName = m != null ? m.Name : "??";

            n++;

            Log(className, functionName, tet, obj);
            Sw.Stop();
        }

        private static void Log(string className, string functionName, TraceEventType tet, params object[] args)
        {
            // put helper args in front
            object[] newArgs = new object[args.Length + 2];
            newArgs[0] = className;
            newArgs[1] = functionName;
            int ix = 2;
            foreach (object curArg in args)
            {
                // Null arguments become "(null)" so they stay visible in both the trace and the
                // file output. LogToFile relies on class and function being in the first two
                // slots.
                newArgs[ix++] = curArg ?? "(null)";
            }

            Tracer.TraceData(tet, EventId, newArgs);
            if (ShallLogToFile) LogToFile(newArgs);
        }

        private static void LogToFile(IList<object> data)
        {
            // The file is opened and closed on every call, and any I/O failure is swallowed, so
            // file logging never throws into the caller.
            try
            {
                using (var sw = File.AppendText(LogFile))
                {
                    sw.AutoFlush = true;
                    // This writes one line per call, e.g. "App.Program.Main; a; 5; ".
                    sw.Write(data[0].ToString() + "." + data[1] + "; ");
                    for (var i = 2; i < data.Count; i++)
                    {
                        sw.Write(data[i] + "; ");
                    }
                    sw.WriteLine();
                }
            }
            catch { }
        }

        /// <summary>
        /// Logs the timer
        /// </summary>
        internal static void LogTimer()
        {
            Tracer.TraceData(TraceEventType.Error, EventId, n, Sw.ElapsedMilliseconds);
        }
    }
}
