using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace CalmeVan.Properties
{
    /// <summary>
    /// The user's window placement, kept as XML in the program's folder under the local
    /// application data; the folder also holds the working copies and AI task files.
    /// </summary>
    public class CommonSettings
    {
        private const string FileName = "CommonSettings.xml";
        private static CommonSettings instance;

        /// <summary>
        /// The local application data folder of the maker's programs.
        /// </summary>
        public static string EllemexLocalAppDataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex"); }
        }

        /// <summary>
        /// This program's folder; the settings file is written there.
        /// </summary>
        public static string FolderPath { get; set; } = Path.Combine(EllemexLocalAppDataFolder, "CalmeVan");

        public static CommonSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Load();
                }
                return instance;
            }
        }

        /// <summary>
        /// Restored bounds of the main window, in pixels; empty until first saved.
        /// </summary>
        public Rect StarupRect { get; set; } = Rect.Empty;

        /// <summary>
        /// 0 normal, 1 minimised, 2 maximised.
        /// </summary>
        public int ShowMode { get; set; }

        public void Save()
        {
            Directory.CreateDirectory(FolderPath);
            using (var stream = File.Create(Path.Combine(FolderPath, FileName)))
            {
                new XmlSerializer(typeof(CommonSettings)).Serialize(stream, this);
            }
        }

        /// <summary>
        /// Reads the saved settings; a missing or unreadable file gives the defaults.
        /// </summary>
        public static CommonSettings Load()
        {
            string path = Path.Combine(FolderPath, FileName);
            if (File.Exists(path))
            {
                try
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (CommonSettings)new XmlSerializer(typeof(CommonSettings)).Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }
            }
            return new CommonSettings();
        }
    }
}
