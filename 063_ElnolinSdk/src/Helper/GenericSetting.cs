/*
 * Keeps per-section lists of pinned tag names in an XML file under the local application data
 * folder, serialized as a list of SettingSection records. Load reads the file once into
 * settingSections and keeps it cached; later calls use the cache. Each save changes the cached
 * list and then rewrites the whole file. A shared instance is available through Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ellemex.Framework.Toolkit;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// One record per section; TagNames holds the tags, each followed by a semicolon.
    /// </summary>
    public class SettingSection
    {
        public string Section { get; set; }

        public string TagNames { get; set; }        
    }

    /// <summary>
    /// This is a utility class to save generic settings of the app to local user property, e.g. strings, bools, etc.
    /// </summary>
    public class GenericSetting
    {
        private string filePath;

        /// <summary>
        /// Null until the first Load; the file is not read again after that, so outside changes to
        /// it are not seen.
        /// </summary>
        private List<SettingSection> settingSections;

        public GenericSetting()
        {
            this.filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex"), "GenericSettings.xml");

        }

        /// <summary>
        /// Created eagerly; the public constructor still allows separate instances with their own
        /// caches.
        /// </summary>
        private static readonly GenericSetting instance = new GenericSetting();
        public static GenericSetting Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Sections match by exact ordinal string comparison, and a missing or empty section yields
        /// an empty list. Example: "a;b;" is trimmed to "a;b" and split into a and b; "a;;b;"
        /// yields an empty entry in the middle.
        /// </summary>
        public IList<string> GetPinnedTags(string section)
        {
            this.Load();
            List<string> tags = new List<string>();
            var settingSection = settingSections.FirstOrDefault(item => item.Section == section);
            if (settingSection != null && !string.IsNullOrEmpty(settingSection.TagNames))
            {
                var charSeperators = new char[] { ';' };
                string temp = settingSection.TagNames.TrimEnd(charSeperators);
                var arrayTags = temp.Split(charSeperators);

                foreach (string s in arrayTags)
                {
                    tags.Add(s);
                }
            }
            return tags;
        }

        /// <summary>
        /// A null list is ignored, while an empty list stores "" and reads back as no tags.
        /// Example: a and b are stored as "a;b;". A tag containing ';' reads back as separate tags.
        /// </summary>
        public void SavePinnedTags(IList<string> tags, string section)
        {
            if (tags == null)
            {
                return;
            }
            this.Load();
            var settingSection = settingSections.FirstOrDefault(item => item.Section == section);
            if (settingSection == null)
            {
                settingSection = new SettingSection();
                this.settingSections.Add(settingSection);
            }
            
            string temp = "";
            settingSection.Section = section;
            foreach (var tag in tags)
            {
                temp += tag + ';';
            }
            settingSection.TagNames = temp;
            this.Save();
        }

        /// <summary>
        /// IO errors and InvalidOperationException, which XmlSerializer raises for malformed
        /// content, are swallowed and leave an empty list; the next save then overwrites the file
        /// with that list.
        /// </summary>
        private void Load()
        {
            if (settingSections != null)
            {
                return;
            }

            if (File.Exists(this.filePath))
            {
                try
                {
                    using (FileStream fileStream = File.OpenRead(this.filePath))
                    using (XmlReader reader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        var serializer = new XmlSerializer(typeof(List<SettingSection>));
                        settingSections = serializer.Deserialize(reader) as List<SettingSection>;
                    }
                }
                catch (Exception exception)
                {
                    if (!exception.IsIORelatedException() && !(exception is InvalidOperationException))
                    {
                        throw;    
                    }
                }
            }

            if (settingSections == null)
            {
                settingSections = new List<SettingSection>();
            }
        }

        private void Save()
        {
            // FileMode here does not create missing directories, so the settings folder is
            // created first.
            Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
            // Truncate clears an existing file before writing; CreateNew is used when it does not
            // yet exist.
            FileMode fileMode = File.Exists(this.filePath) ? FileMode.Truncate : FileMode.CreateNew;
            using (var fileStream = new FileStream(this.filePath, fileMode))
            {
                var x = new XmlSerializer(typeof(List<SettingSection>));
                x.Serialize(fileStream, settingSections);
            }
        }
    }
}
