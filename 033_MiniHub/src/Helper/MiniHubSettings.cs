using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace MiniHub.Helper
{
    /// <summary>
    /// What the browser remembers between sessions besides its user settings: the tab menu entry
    /// last selected. Save asks the parts (CollectSettings) to put in their current state, then
    /// writes MiniHubSettings.xml in the browser's application data folder.
    /// </summary>
    public class MiniHubSettings
    {
        private static readonly string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "MediaBrowser", "MiniHubSettings.xml");
        private static readonly Lazy<MiniHubSettings> instance = new Lazy<MiniHubSettings>(Load);

        public static MiniHubSettings Instance
        {
            get { return instance.Value; }
        }

        public event EventHandler CollectSettings;

        public string SelectedImageMenuItem { get; set; }

        public static void Save()
        {
            var settings = Instance;
            settings.CollectSettings?.Invoke(settings, EventArgs.Empty);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                using (var stream = File.Create(filePath))
                {
                    new XmlSerializer(typeof(MiniHubSettings)).Serialize(stream, settings);
                }
            }
            catch (IOException ex)
            {
                Trace.TraceError("MiniHubSettings not saved: " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                Trace.TraceError("MiniHubSettings not saved: " + ex.Message);
            }
        }

        private static MiniHubSettings Load()
        {
            try
            {
                if (File.Exists(filePath))
                {
                    using (var stream = File.OpenRead(filePath))
                    {
                        return (MiniHubSettings)new XmlSerializer(typeof(MiniHubSettings)).Deserialize(stream);
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Trace.TraceError("MiniHubSettings unreadable, defaults used: " + ex.Message);
            }
            catch (IOException ex)
            {
                Trace.TraceError("MiniHubSettings unreadable, defaults used: " + ex.Message);
            }

            return new MiniHubSettings();
        }
    }
}
