using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;

namespace Utilities
{
    /// <summary>
    /// The program's settings: stored settings are kept in a file under the user's application
    /// data and read back from there; cached settings last for the session only.
    /// </summary>
    public class AppSettings
    {
        private static readonly Lazy<AppSettings> instance = new Lazy<AppSettings>(() =>
            new AppSettings(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "BackItUp", "Settings.xml")));

        private readonly string filePath;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        public AppSettings(string filePath)
        {
            this.filePath = filePath;
            if (File.Exists(filePath))
            {
                foreach (XElement setting in XDocument.Load(filePath).Root.Elements("Setting"))
                    settings[(string)setting.Attribute("Key")] = (string)setting.Attribute("Value");
            }
        }

        public static AppSettings Instance
        {
            get { return instance.Value; }
        }

        /// <summary>Whether tooltips are shown (stored setting "IsToolTipsEnabled"; on by default).</summary>
        public bool IsToolTipsEnabled
        {
            get { return GetBoolean("IsToolTipsEnabled", true); }
        }

        /// <summary>
        /// The loopback port of the program's sign-in redirect listener: the stored setting
        /// "AvailablePort" where it is set; else a port that no one listened on when first asked,
        /// the same for the rest of the session (the listener and the redirect address must agree).
        /// </summary>
        public int AvailablePort
        {
            get
            {
                int port;
                if (int.TryParse(GetString("AvailablePort", null), NumberStyles.Integer, CultureInfo.InvariantCulture, out port) && port > 0 && port < 65536)
                    return port;
                lock (cache)
                {
                    object cached;
                    if (cache.TryGetValue("AvailablePort", out cached))
                        return (int)cached;
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    cache["AvailablePort"] = port;
                    return port;
                }
            }
        }

        /// <summary>Whether this is the free edition (stored setting "IsFreemiumVersion"; off by default).</summary>
        public bool IsFreemiumVersion
        {
            get { return GetBoolean("IsFreemiumVersion", false); }
        }

        /// <summary>Stores the setting and writes the settings file.</summary>
        public void SetSetting(string key, object value)
        {
            lock (settings)
            {
                settings[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                new XDocument(new XElement("Settings",
                    settings.Select(s => new XElement("Setting", new XAttribute("Key", s.Key), new XAttribute("Value", s.Value ?? string.Empty)))))
                    .Save(filePath);
            }
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            lock (settings)
                return settings.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>The stored setting as a boolean; the default where it is missing or no boolean.</summary>
        public bool GetBoolean(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public void SetCachedSetting(string key, object value)
        {
            lock (cache)
                cache[key] = value;
        }

        public object GetCachedSetting(string key, object defaultValue)
        {
            object value;
            lock (cache)
                return cache.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
