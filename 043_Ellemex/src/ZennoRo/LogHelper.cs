/*
 * Builds log text from an object or from a format string with arguments, and passes that text to
 * WriteLog.
 */
using System;
using System.Linq;

namespace ZennoRo
{
    public static class LogHelper
    {
        private static void WriteLog(string str)
        {
            try
            {
            }
            catch (Exception)
            {
                
            }
        }
        public static void Log(object logObj = null)
        {
            WriteLog(logObj == null ? "Null" : logObj.ToString());
        }
        public static void Log(string format, params object[] args)
        {
            // A null argument array ends the call without logging. Null entries in a non-null
            // array are replaced with "Null" in the caller's array itself.
            if (args == null) return;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == null)
                {
                    args[i] = "Null";
                }
            }
            string s = string.Empty;
            // Formatting runs only when the text contains {0}. A format error is swallowed and
            // leaves s empty, so an empty string is passed on.
            if (format.Contains("{0}"))
            {
                try
                {
                    s = string.Format(format, args);
                }
                catch { }
            }
            else
            {
                s = format;
            }
            WriteLog(s);
        }
    }
}
