/*
 * Adapts NLog's Logger to the ILog interface. Each level method forwards to one of two helpers:
 * one for a message with an optional exception, and one for a format string. Both helpers format
 * with the invariant culture.
 */
using System;
using System.Globalization;
using NLog;

namespace BackItUp.NLogger
{
    /// <summary>
    /// ILog over an NLog logger.
    /// </summary>
    internal class NLogLog : ILog
    {
        private readonly Logger logger;

        public NLogLog(Logger logger)
        {
            this.logger = logger;
        }

        public void Debug(object message) { Write(LogLevel.Debug, message, null); }
        public void Debug(object message, Exception exception) { Write(LogLevel.Debug, message, exception); }
        public void DebugFormat(string format, params object[] args) { WriteFormat(LogLevel.Debug, format, args); }
        public void Info(object message) { Write(LogLevel.Info, message, null); }
        public void Info(object message, Exception exception) { Write(LogLevel.Info, message, exception); }
        public void InfoFormat(string format, params object[] args) { WriteFormat(LogLevel.Info, format, args); }
        public void Warn(object message) { Write(LogLevel.Warn, message, null); }
        public void Warn(object message, Exception exception) { Write(LogLevel.Warn, message, exception); }
        public void WarnFormat(string format, params object[] args) { WriteFormat(LogLevel.Warn, format, args); }
        public void Error(object message) { Write(LogLevel.Error, message, null); }
        public void Error(object message, Exception exception) { Write(LogLevel.Error, message, exception); }
        public void ErrorFormat(string format, params object[] args) { WriteFormat(LogLevel.Error, format, args); }

        private void Write(LogLevel level, object message, Exception exception)
        {
            // Disabled levels return before any conversion or formatting is done.
            if (!logger.IsEnabled(level))
                return;
            // An exception passed as the message is logged as the exception.
            if (exception == null && message is Exception)
                exception = (Exception)message;
            // Convert.ToString with the invariant culture turns numbers and dates into
            // culture-independent text and a null message into an empty string.
            logger.Log(level, exception, Convert.ToString(message, CultureInfo.InvariantCulture));
        }

        private void WriteFormat(LogLevel level, string format, object[] args)
        {
            if (!logger.IsEnabled(level))
                return;
            // Formatting happens only for enabled levels; a format string that doesn't match its
            // arguments throws FormatException here, to the caller.
            logger.Log(level, string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
