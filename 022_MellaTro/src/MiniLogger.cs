/*
 * Appends each message as one time-stamped line to a log file in the settings folder, creating
 * that folder on every call. Any exception from the folder or file work is caught and dropped, so
 * Log never throws to its caller. The single instance is created on first use.
 */
using System;
using System.IO;

namespace MellaTro
{
    /// <summary>
    /// Appends time-stamped lines to MellaTro.log in the user's local application data folder.
    /// </summary>
    internal class MiniLogger
    {
        private static MiniLogger _instance;

        public static MiniLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MiniLogger();
                }
                return _instance;
            }
        }

        private readonly string _path = Path.Combine(MiniSettings.Folder, "MellaTro.log");

        public void Log(string text)
        {
            try
            {
                Directory.CreateDirectory(MiniSettings.Folder);
                // Uses local time, not UTC, to the second.
                File.AppendAllText(_path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
