/*
 * Persists backup settings as XML in a given folder and mirrors each save into the application
 * data directory. The folder constructor creates the folder if needed, then either loads the
 * existing file or writes the defaults. Load deserializes a temporary instance and copies each
 * differing public instance property onto this one through reflection. Save overwrites the folder
 * file and then calls SaveSettingToLocal; failures in either step are traced and swallowed, so
 * callers never see an exception. XmlSerializer creates instances through the parameterless
 * constructor, which leaves folderPath null, so FilePath throws on such an instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;

namespace Elnolin.Sdk.Helper
{
    public class BackupSettings
    {
        /// <summary>
        /// Name of the settings file, used both in folderPath and in the application data
        /// directory.
        /// </summary>
        public const string FileName = "BackupSetting.xml";
        public const string Ellemex = "Ellemex";
        private string folderPath;
        private string backupId = string.Empty;
        private string backupDriveName = string.Empty;
        private string userDataFolder = string.Empty;
        /// <summary>
        /// Stays DateTime.MinValue until it is set or loaded.
        /// </summary>
        private DateTime backupDateTime = DateTime.MinValue;
        private bool isIncludeContents = false;
        private string backupDriveKeys = string.Empty;
        private string driveIds = string.Empty;

        public BackupSettings(string folderPath)
        {
            this.folderPath = folderPath;
            this.Initialize();
        }

        public BackupSettings()
        {
        }

        /// <summary>
        /// Combines folderPath with FileName and only works for instances built with a folder path.
        /// </summary>
        private string FilePath
        {
            get
            {
                return Path.Combine(folderPath, FileName);
            }
        }

        /// <summary>
        /// The folder is created first so the first Save can succeed; a missing file is written
        /// with the current defaults.
        /// </summary>
        private void Initialize()
        {
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            if (File.Exists(this.FilePath))
            {
                this.Load();
            }
            else
            {
                this.Save();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Load()
        {
            try
            {
                using (FileStream fs = File.OpenRead(this.FilePath))
                {
                    // The loaded copy is a separate instance made through the parameterless
                    // constructor, so only its public properties are read.
                    XmlSerializer xs = new XmlSerializer(typeof(BackupSettings));
                    // A null result would make GetValue throw, and that exception lands in the
                    // catch.
                    BackupSettings temp = xs.Deserialize(fs) as BackupSettings;
                    object[] nullArgs = new object[0];
                    // FilePath is private and so is never copied. The setters already skip equal
                    // values, so the Equals check only avoids needless SetValue calls.
                    foreach (PropertyInfo pi in typeof(BackupSettings).GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object oldValue = pi.GetValue(this, nullArgs);
                        object newValue = pi.GetValue(temp, nullArgs);
                        if (!object.Equals(oldValue, newValue))
                        {
                            pi.SetValue(this, newValue, nullArgs);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Save()
        {
            try
            {
                // Truncate for an existing file, Create otherwise; either way the file ends up
                // holding only the new XML.
                FileMode options = File.Exists(this.FilePath) ? FileMode.Truncate : FileMode.Create;
                using (FileStream fs = new FileStream(this.FilePath, options))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(BackupSettings));
                    xs.Serialize(fs, this);
                }
                // Runs only after the folder file was written, because an exception above skips
                // it.
                SaveSettingToLocal();
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void SaveSettingToLocal()
        {
            try 
            {
                // The mirror is skipped silently when the application data directory does not
                // exist; the directory is not created here.
                string aplicationFilePath = DefaultSettings.BaseDirectoryForAppData;
                if (Directory.Exists(aplicationFilePath))
                {
                    string filePath = Path.Combine(aplicationFilePath, FileName);
                    FileMode options = File.Exists(filePath) ? FileMode.Truncate : FileMode.Create;
                    using (FileStream fs = new FileStream(filePath, options))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(BackupSettings));
                        xs.Serialize(fs, this);
                    }
                }
            }
            catch(Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Like every property below, the setter assigns only when the value differs and raises no
        /// notification.
        /// </summary>
        public string BackupId
        {
            get { return this.backupId; }
            set
            {
                if (this.backupId != value)
                {
                    this.backupId = value;
                }
            }
        }

        public string BackupDriveName
        {
            get { return this.backupDriveName; }
            set
            {
                if (this.backupDriveName != value)
                {
                    this.backupDriveName = value;
                }
            }
        }

        public string UserDataFolder
        {
            get { return this.userDataFolder; }
            set
            {
                if (this.userDataFolder != value)
                {
                    this.userDataFolder = value;
                }
            }
        }

        public DateTime BackupDateTime
        {
            get { return this.backupDateTime; }
            set
            {
                if (this.backupDateTime != value)
                {
                    this.backupDateTime = value;
                }
            }
        }

        public bool IsIncludeContents
        {
            get { return this.isIncludeContents; }
            set
            {
                if (this.isIncludeContents != value)
                {
                    this.isIncludeContents = value;
                }
            }
        }

        public string BackupDriveKeys
        {
            get { return this.backupDriveKeys; }
            set
            {
                if (this.backupDriveKeys != value)
                {
                    this.backupDriveKeys = value;
                }
            }
        }

        public string DriveIds
        {
            get { return this.driveIds; }
            set
            {
                if (this.driveIds != value)
                {
                    this.driveIds = value;
                }
            }
        }
    }
}
