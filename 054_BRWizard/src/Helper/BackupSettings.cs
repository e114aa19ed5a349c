using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace BRWizard.Helper
{
    /// <summary>
    /// What a backup folder records about the last backup into it, kept in BackupSettings.xml in
    /// that folder.
    /// </summary>
    public class BackupSettings
    {
        private const string FileName = "BackupSettings.xml";
        private readonly string filePath;

        public BackupSettings(string backupPath)
        {
            filePath = Path.Combine(backupPath, FileName);
            if (!System.IO.File.Exists(filePath))
            {
                return;
            }

            var root = XDocument.Load(filePath).Root;
            BackupId = (string)root.Element("BackupId");
            BackupDriveName = (string)root.Element("BackupDriveName");
            UserDataFolder = (string)root.Element("UserDataFolder");
            BackupDateTime = ((DateTime?)root.Element("BackupDateTime")) ?? DateTime.MinValue;
            IsIncludeContents = ((bool?)root.Element("IsIncludeContents")) ?? false;
            BackupDriveKeys = (string)root.Element("BackupDriveKeys");
            DriveIds = (string)root.Element("DriveIds");
        }

        public string BackupId { get; set; }

        public string BackupDriveName { get; set; }

        public string UserDataFolder { get; set; }

        public DateTime BackupDateTime { get; set; }

        public bool IsIncludeContents { get; set; }

        public string BackupDriveKeys { get; set; }

        public string DriveIds { get; set; }

        public void Save()
        {
            new XDocument(new XElement("BackupSettings",
                new XElement("BackupId", BackupId ?? string.Empty),
                new XElement("BackupDriveName", BackupDriveName ?? string.Empty),
                new XElement("UserDataFolder", UserDataFolder ?? string.Empty),
                new XElement("BackupDateTime", BackupDateTime),
                new XElement("IsIncludeContents", IsIncludeContents),
                new XElement("BackupDriveKeys", BackupDriveKeys ?? string.Empty),
                new XElement("DriveIds", DriveIds ?? string.Empty))).Save(filePath);
        }
    }
}
