using System;
using System.Globalization;
using System.IO;

namespace Ellemex.Recode.Helper.Logs
{
    /// <summary>
    /// The log of finished transcodings for automatic testing: one line per output file with its
    /// profile, hardware setting and duration, in AutomaticTestingTool.log beside the program's log.
    /// </summary>
    public sealed class AutomaticTestingToolLog
    {
        private static readonly AutomaticTestingToolLog _instance = new AutomaticTestingToolLog();
        private readonly object _lock = new object();

        private AutomaticTestingToolLog()
        {
        }

        public static AutomaticTestingToolLog Instanse
        {
            get { return _instance; }
        }

        public string LogFilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(Locator.Instance.SimpleLogger.LogFilePath), "AutomaticTestingTool.log"); }
        }

        public void AppendLog(string file, string profileName, string hwSetting, int duration)
        {
            var line = string.Format(CultureInfo.InvariantCulture, "{0:s}\t{1}\t{2}\t{3}\t{4}{5}", DateTime.Now, file, profileName, hwSetting, duration, Environment.NewLine);
            lock (_lock)
            {
                File.AppendAllText(LogFilePath, line);
            }
        }
    }
}
