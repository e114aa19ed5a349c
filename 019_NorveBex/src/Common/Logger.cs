using System;
using System.IO;

namespace NorveBex.Common
{
    /// <summary>
    /// The program's log: one file a day in the log folder, each line stamped with the time.
    /// </summary>
    public class Logger
    {
        private readonly object writeLock = new object();

        public Logger(string logFolder)
        {
            LogFolder = logFolder;
        }

        public string LogFolder { get; }

        public string LogFile => Path.Combine(LogFolder, "USBxCOPY_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");

        /// <summary>Writing never fails the caller: a line that can't be written is dropped.</summary>
        public void WriteLine(string message)
        {
            lock (writeLock)
            {
                try
                {
                    Directory.CreateDirectory(LogFolder);
                    File.AppendAllText(LogFile, DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Deletes the log files; one still in use stays.</summary>
        public void Remove()
        {
            lock (writeLock)
            {
                if (!Directory.Exists(LogFolder))
                {
                    return;
                }
                foreach (var file in Directory.GetFiles(LogFolder, "*.log"))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
