using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Ellemex.DuplicateManager
{
    /// <summary>
    /// Collects the paths that a removal deletes and, when the "save log file" option is on,
    /// writes them to a log in the program's log folder (one file per save, named by local time).
    /// The list is emptied by each save.
    /// </summary>
    public class SaveDeletedLogFile
    {
        private static readonly SaveDeletedLogFile instance = new SaveDeletedLogFile();
        private readonly List<string> deletedFiles = new List<string>();

        public static SaveDeletedLogFile Instance
        {
            get { return instance; }
        }

        public void AddDeletedFile(string path)
        {
            lock (deletedFiles)
            {
                deletedFiles.Add(path);
            }
        }

        public void SaveDeletedFiles()
        {
            string[] files;
            lock (deletedFiles)
            {
                files = deletedFiles.ToArray();
                deletedFiles.Clear();
            }
            if (files.Length == 0 || !Ellemex.Duplicate.Properties.Settings.Default.IsSaveLogFile)
            {
                return;
            }
            try
            {
                string path = Path.Combine(MHStackTrace.Instance.GetAppLogPath(),
                    "Deleted " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".log");
                File.AppendAllLines(path, files);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }
    }
}
