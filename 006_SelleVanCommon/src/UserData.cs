/*
 * Keeps a small per-user record, the last data-collection time and a client id, in an XML file in
 * the application data folder. UserDataConfig.Load reads the file, or writes a default one when
 * absent, and ReLoad and Reset build on it. Every write goes through Save, which does nothing
 * while the analytics helper says data may not be collected.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SelleVan.Common
{
    /// <summary>
    /// project user data
    /// </summary>
    public class ProjectUserData
    {
        /// <summary>
        /// Public fields are serialized by XmlSerializer as elements; DateTime.MinValue marks that
        /// no collection time has been recorded.
        /// </summary>
        public DateTime LastDataCollectTime = DateTime.MinValue;
        public string ClientId = string.Empty;
    }

    /// <summary>
    /// Class for loading and saving the user data configuration file
    /// </summary>
    public class UserDataConfig
    {
        static object saveLock = new object();
        /// <summary>
        /// Built once when the type is first used, from AppData.AppDataFolder; later changes to
        /// that folder are not seen.
        /// </summary>
        static string configFilePath = AppData.AppDataFolder + @"\UserData.config";

        internal static UserDataConfig Load()
        {
            try
            {
                if (File.Exists(configFilePath))
                {
                    // FileMode.Open with no FileShare argument shares for reading only, so a
                    // concurrent writer can make this throw, and the catch below then hands back
                    // defaults.
                    using (FileStream inputStream = new FileStream(configFilePath, FileMode.Open))
                    {
                        inputStream.Seek(0, SeekOrigin.Begin);
                        XmlSerializer serializer = new XmlSerializer(typeof(UserDataConfig));
                        UserDataConfig outputOption = serializer.Deserialize(inputStream) as UserDataConfig;
                        inputStream.Close();
                        return outputOption;
                    }
                }
                else
                {
                    // The default is written right away so the next Load finds a file, unless Save
                    // skips the write because data collection is off.
                    UserDataConfig config = new UserDataConfig();
                    config.Save();
                    return config;
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }

            // Any read or parse failure ends here with fresh defaults; the broken file is left as
            // it is until the next Save replaces it.
            return new UserDataConfig();
        }
        
        public void ReLoad()
        {
            UserDataConfig config = Load();
            // Only UserData is taken from the loaded copy; this instance keeps its identity, so
            // references held elsewhere see the new values.
            UserData = config.UserData;
        }

        public void Reset()
        {
            // Stamps local time and persists it; if Save skips, the new time lives only in memory.
            UserData.LastDataCollectTime = DateTime.Now;
            Save();
        }

        public void Save()
        {
            try
            {
                if (!GAnalyticsHelper.Instance.CanCollectData)
                {
                    return;
                }

                // The lock is static, so saves from any instance in this process never write the
                // file at the same time; other processes are not covered.
                lock (saveLock)
                {
                    // Serializing into memory first means an exception during serialization leaves
                    // the existing file untouched, since the file is truncated only after this
                    // succeeds.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(UserDataConfig));
                        serializer.Serialize(ms, this);
                        ms.Seek(0, SeekOrigin.Begin);

                        using (Stream saveStream = new FileStream(configFilePath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            // FileMode.Create truncates any old file, so the written bytes replace
                            // the earlier content rather than overlaying it.
                            saveStream.Write(ms.ToArray(), 0, (int)ms.Length);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public ProjectUserData UserData = new ProjectUserData();
    }
}
