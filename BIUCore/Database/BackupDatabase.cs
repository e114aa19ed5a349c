using System;
using System.IO;

namespace BIUCore.Database
{
    /// <summary>
    /// A backup job's local record of the files its runs have stored, which the next run builds on.
    /// It is kept in one file per job under the user's application data.
    /// </summary>
    public class BackupDatabase
    {
        private readonly string filePath;

        public BackupDatabase(string jobId)
        {
            filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "Database", jobId + ".db");
        }

        /// <summary>Drops every record, so the next run starts again from a full backup.</summary>
        public void CleanDatabaseRecords()
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }
    }
}
