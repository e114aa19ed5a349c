/*
 * Sends log entries to a TraceSource named "Nfx", prefixing each entry with the calling class and
 * method found by walking the stack, and can also append the entries to a text file. Debug, Warn
 * and Error differ only in trace level; the Format variants format with the invariant culture and
 * pass a single string. A static stopwatch and counter total the time spent in Log, and LogTimer
 * reports that total.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Resources;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Globalization;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// This static class is just used for all logging purposes
    /// </summary>
    public static class Logger
    {
        private static readonly TraceSource Tracer = new TraceSource("Nfx");
        private const int EventId = 1104;
        private const int TestEventId = 1105;
        /// <summary>
        /// The default log file is the executing assembly's file name plus ".log" in the temp
        /// folder, so Foo.dll gives Foo.dll.log; nothing is written to it until ShallLogToFile is
        /// set.
        /// </summary>
        static Logger()
        {
            LogFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(Assembly.GetExecutingAssembly().Location) + ".log");
        }

        #region Logging functions

        // Note: the first two parameters will be added by the logging code:
        // - ClassName
        // - Method name
        //
        // example usage:
        //    Logger.Debug (path, isvalid, ...);
        // output:
        //    ::ClassName, MethodName, path, isvalid, ...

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
        /// <summary>
        /// Traced at Information level with its own event id, without the class and method prefix,
        /// and never written to the log file.
        /// </summary>
        public static void Test(params object[] args)
        {
            Tracer.TraceData(TraceEventType.Information, TestEventId, args);
        }

        public static void DebugFormat(string format, params object[] args)
        {
            Debug(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void WarnFormat(string format, params object[] args)
        {
            Warn(string.Format(CultureInfo.InvariantCulture, format, args));
        }
        
        public static void ErrorFormat(string format, params object[] args)
        {
            Error(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void TestFormat(string format, params object[] args)
        {
            Test(string.Format(CultureInfo.InvariantCulture, format, args));
        }
        #endregion

        public static bool ShallLogToFile
        {
            get; 
            set;
        }

        public static string LogFile
        {
            get;
            set;
        }

        /// <summary>
        /// Start and Stop are called without a reset, so the stopwatch adds up the time of all Log
        /// calls; n counts those calls.
        /// </summary>
        private static readonly Stopwatch Sw = new Stopwatch();
        private static int n;

        private static void Log(TraceEventType tet, params object[] obj)
        {
            Sw.Start();
            MethodBase method = null;
            // Internal Log functions: level0, Debug/Error functions: level 1, Format functions or calling function: level 2, calling function of Format functions: level 3
            for (uint level = 0; level <= 3; level++)
            {
                method = new StackFrame((int) level, false).GetMethod();
                if (method != null && method.ReflectedType.Name != "Logger")
                {
                    break;
                }
            }

            string className = method != null ? method.ReflectedType.FullName : "??";
            string functionName = method != null ? method.Name : "??";
            n++;
            Log(className, functionName, tet, obj);
            Sw.Stop();
        }

        private static void Log(string className, string functionName, TraceEventType tet, params object[] args)
        {
            var logObj = new object[args.Length + 2];
            logObj[0] = className;
            logObj[1] = functionName;
            var index = 2;
            foreach (var obj in args)
            {
                // Null arguments become "(null)", so trace output and the file line show a
                // placeholder.
                logObj[index++] = obj ?? "(null)";
            }

            Tracer.TraceData(tet, EventId, logObj);

            if (ShallLogToFile)
            {
                LogToFile(logObj);
            }
        }

        /// <summary>
        /// Appends one line per entry in the form "Class.Method; arg1; arg2; " and swallows every
        /// exception, so a bad path or an unwritable file never makes logging throw.
        /// </summary>
        private static void LogToFile(IList<object> data)
        {
            try
            {
                using (var writer = File.AppendText(LogFile))
                {
                    writer.AutoFlush = true;
                    writer.Write(data[0] + "." + data[1] + "; ");
                    for (var i = 2; i < data.Count; i++)
                    {
                        writer.Write(data[i] + "; ");
                    }
                    writer.WriteLine();
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Reports the call count and the total milliseconds at Error level with the normal event
        /// id.
        /// </summary>
        internal static void LogTimer()
        {
            Tracer.TraceData(TraceEventType.Error, EventId, new object[] { n, Sw.ElapsedMilliseconds });
        }
    }
}
