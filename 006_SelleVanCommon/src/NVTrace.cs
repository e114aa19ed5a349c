using System;
using System.Diagnostics;
using System.Text;
using System.Globalization;

namespace SelleVan.Common
{
    /// <summary>
    /// Editing trace output helpers.
    /// </summary>
    public static class NVTrace
    {
        //flag for enabling TraceManager.
        static bool _isEnabled;

        public static bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        /// <summary>
        /// Constructor for NVTrace.
        /// </summary>
        static NVTrace()
		{
			//we need to set this flag, to say that a default listener is supported.
			_isEnabled = true;

            // The built path is not used anywhere below.
            string logFileName = AppData.AppDataFolder + "\\EllemexVideoLog.txt";

			foreach(TraceListener listener in Trace.Listeners)
			{
				// This applies only to listeners present when the class is first used; listeners
				// added later keep their own indent size.
				listener.IndentSize = 4;
			}
		}

		/// <summary>
		/// Trace the information without we time check up the information.
		/// </summary>
		/// <param name="format">The trace information formatter.</param>
		/// <param name="args">The trace arguments</param>
        static public void TraceOutput(string format, params object[] args)
		{
            // With IsEnabled false, the format arguments are never evaluated into a string.
            if (IsEnabled)
            {
                // Unlike ErrorOutput, an empty format is not skipped here and is traced as the
                // bare prefix.
                NVLogger.Trace(new StringBuilder("[Editing] ").AppendFormat(CultureInfo.CurrentCulture, format, args).ToString());
            }
		}

		/// <summary>
		/// This API is for error message only.
		/// </summary>
		/// <param name="format">The trace output format.</param>
		/// <param name="args">The trace arguments.</param>
        static public void ErrorOutput(string format, params object[] args)
		{
			if(String.IsNullOrEmpty(format))
			{
				return;
			}

            if (IsEnabled)
            {
                NVLogger.Trace(new StringBuilder("[Editing][ERROR] ").AppendFormat(CultureInfo.CurrentCulture, format, args).ToString());
            }
		}

        /// <summary>
        /// This API is for error message only.
        /// </summary>
        /// <param name="e">The exception to be traced.</param>
        static public void ExceptionOutput(Exception e)
        {
            // A null e throws NullReferenceException here; an exception with an empty message is
            // skipped along with its inner exceptions.
            if(String.IsNullOrEmpty(e.Message))
            {
                return;
            }

            if(IsEnabled)
            {
                NVLogger.Trace(new StringBuilder("[Editing][ERROR] ").Append(e.Message).ToString());
                NVLogger.Trace(e.StackTrace);

                Exception innerException = e.InnerException;
                // The loop walks the whole inner exception chain, from the outermost to the
                // innermost, and writes each message and stack trace.
                while (innerException != null)
                {
                    NVLogger.Trace(new StringBuilder("[Editing][ERROR][INNEREXCEPTION] ").Append(innerException.Message).ToString());
                    NVLogger.Trace(innerException.StackTrace);
                    innerException = innerException.InnerException;
                }
            }
        }

        /// <summary>
        /// This API is for debug information
        /// </summary>
        /// <param name="format">The trace output format.</param>
        /// <param name="args">The trace arguments.</param>
        static public void DebugOutput(string format, params object[] args)
        {
            if (IsEnabled)
            {
                // Can control in NVTrace.
                if (!AppSolution.Configuration.Debug.IsEditingDebugLogged)
                {
                    return;
                }

                // Frame 1 is the caller of DebugOutput, so the prefix shows, for example,
                // "(Timeline.Cut) ". Moving this call into a helper method would name the wrong
                // method.
                System.Reflection.MethodBase mth = (new StackFrame(1)).GetMethod();
                NVLogger.Trace(new StringBuilder("[Editing][DEBUG] ").AppendFormat(CultureInfo.CurrentCulture, "({0}.{1}) ", mth.DeclaringType.Name, mth.Name).AppendFormat(CultureInfo.CurrentCulture, format, args).ToString());
            }
        }

		/// <summary>
		/// Gets the trace header with time information. 
		/// </summary>
		static internal StringBuilder GetTraceHeader()
		{
			StringBuilder result = new StringBuilder();
			result.AppendFormat(CultureInfo.CurrentCulture, "[{0}]", 
				DateTime.Now.ToString("HH:mm:ss", CultureInfo.CurrentCulture));

			return result;
		}

		/// <summary>
		/// Gets the debug trace header with time and thread information.
		/// </summary>
		static internal StringBuilder GetDebugHeader()
		{
			StringBuilder result = new StringBuilder();
			// This is the thread's hash code, not its ManagedThreadId, printed as at least four
			// hexadecimal digits; for example, 10 prints as 000A.
			result.AppendFormat(CultureInfo.CurrentCulture, "[TID:0x{0:X4}][TIME:{1}]", System.Threading.Thread.CurrentThread.GetHashCode(),
				DateTime.Now.ToString("HH:mm ss.fff", CultureInfo.CurrentCulture));

			return result;
		}
	}
}
