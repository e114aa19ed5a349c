/*
 * Returns ILog wrappers over NLog loggers and, on the first request, installs a default file
 * configuration when NLog has none.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;

namespace BackItUp.NLogger
{
    /// <summary>
    /// Hands out named loggers. Without an NLog configuration of the application, every logger
    /// writes Debug and above to Logs\BackItUp.log under the program's folder.
    /// </summary>
    public static class LogManager
    {
        private static readonly object syncRoot = new object();
        private static bool configured;

        public static ILog GetLogger(string name)
        {
            EnsureConfiguration();
            return new NLogLog(NLog.LogManager.GetLogger(name));
        }

        private static void EnsureConfiguration()
        {
            lock (syncRoot)
            {
                if (configured)
                    return;
                // Set before the check so the decision is made only once; an NLog configuration
                // already in place is never replaced.
                configured = true;
                if (NLog.LogManager.Configuration != null)
                    return;
                var config = new LoggingConfiguration();
                // Each line holds the time, thread, level, logger name, message and full exception
                // text.
                var file = new FileTarget("file")
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "BackItUp.log"),
                    Layout = "${longdate} [${threadid}] ${level:uppercase=true} ${logger} - ${message} ${exception:format=tostring}"
                };
                config.AddRule(LogLevel.Debug, LogLevel.Fatal, file);
                NLog.LogManager.Configuration = config;
            }
        }
    }
}
