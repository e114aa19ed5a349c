/*
 * Saves and loads application settings as XML in the user's roaming application-data folder. Load
 * deserializes the config file if it exists; otherwise it creates defaults and saves them at once.
 * Any failure while loading is logged and yields new defaults, so a damaged file does not stop
 * startup. Save writes the whole object through XmlSerializer, so only public fields and
 * properties, such as MainWindow, are stored.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Windows;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Main window state kept inside Options. Its fields are public so that XmlSerializer includes
    /// them.
    /// </summary>
    public class MainWindowSection
    {
        public int ShowMode;
        public Rect StarupRect;  
    }

    public class Options
    {
        /// <summary>
        /// The folder and file paths are computed once, in the static initializer.
        /// </summary>
        static public String appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Ellemex\Ellemex 2027\NDM\");
        static public String logFile = Path.Combine(appPath, "Duplicate.log");
        static public String configFile = Path.Combine(appPath, "Duplicate.xml");

        public MainWindowSection MainWindow = new MainWindowSection();

        internal static Options Load()
        {

            try
            {
                if (File.Exists(configFile))
                {
                    // Opens the file for reading only. A file that is present but cannot be
                    // deserialized ends up in the catch block, which returns defaults.
                    using (FileStream reader = new FileStream(configFile, FileMode.Open))
                    {
                        reader.Seek(0, SeekOrigin.Begin);
                        XmlSerializer ser = new XmlSerializer(typeof(Options));
                        Options ndmOptions = ser.Deserialize(reader) as Options;
                        reader.Close();
                        return ndmOptions;
                    }
                }
                else
                {
                    Options ndmOptions = new Options();
                    ndmOptions.Save();
                    return ndmOptions;
                }
            }
            catch (Exception ex)
            {
                Locator.Logger.WriteException(ex);
            }
            return new Options();
        }

        public void Save()
        {
            try
            {
                // Serializing into memory first means the config file is truncated by
                // FileMode.Create only after serialization has succeeded, so a serialization error
                // leaves the old file untouched.
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlSerializer ser = new XmlSerializer(typeof(Options));
                    ser.Serialize(stream, this);
                    stream.Seek(0, SeekOrigin.Begin);
                    // Creates the settings folder on the first save, because nothing else creates
                    // it.
                    if (!Directory.Exists(appPath))
                        Directory.CreateDirectory(appPath);

                    using (Stream fstream = new FileStream(configFile, FileMode.Create, FileAccess.ReadWrite))
                    {
                        fstream.Write(stream.ToArray(), 0, (int)stream.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                Locator.Logger.WriteException(ex);
            }
        }
    }
}
