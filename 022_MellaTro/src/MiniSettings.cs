/*
 * Keeps settings as name=value lines in an ini file in the same folder the logger writes to. No
 * settings are cached: every read parses the whole file again. A write reads all entries, replaces
 * or adds the one name, and rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MellaTro
{
    /// <summary>
    /// Keeps name=value lines in MellaTro.ini in the user's local application data folder.
    /// </summary>
    internal class MiniSettings
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MellaTro");

        private static MiniSettings _instance;

        public static MiniSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MiniSettings();
                }
                return _instance;
            }
        }

        private readonly string _path = Path.Combine(Folder, "MellaTro.ini");

        /// <summary>
        /// Returns an empty string for a setting that was never written.
        /// </summary>
        public string ReadSetting(string name)
        {
            string value;
            return Read().TryGetValue(name, out value) ? value : "";
        }

        public void WriteSetting(string name, string value)
        {
            var settings = Read();
            settings[name] = value;
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(_path, settings.Select(s => s.Key + "=" + s.Value));
        }

        private Dictionary<string, string> Read()
        {
            var settings = new Dictionary<string, string>();
            if (File.Exists(_path))
            {
                foreach (var line in File.ReadAllLines(_path))
                {
                    // Only the first '=' splits a line, so 'a=b=c' gives name 'a' and value 'b=c'.
                    // split > 0 skips lines with no '=' and lines that start with '=', since their
                    // name would be empty. A later line with the same name overwrites an earlier
                    // one.
                    int split = line.IndexOf('=');
                    if (split > 0)
                    {
                        settings[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            return settings;
        }
    }
}
