using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Translates the names of a content pack through its localization file: an XML file whose
    /// elements carry the name (id, key or name attribute) and the translated text. A name with no
    /// entry stays as it is.
    /// </summary>
    public class NlotLocalizer
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string _localizationFile;

        public string LocalizationFile
        {
            get { return _localizationFile; }
            set
            {
                _localizationFile = value;
                _texts.Clear();
                if (!string.IsNullOrEmpty(value) && File.Exists(value))
                {
                    Load(value);
                }
            }
        }

        private void Load(string file)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(file);
            foreach (XmlElement element in document.GetElementsByTagName("*"))
            {
                string key = element.GetAttribute("id");
                if (string.IsNullOrEmpty(key))
                {
                    key = element.GetAttribute("key");
                }
                if (string.IsNullOrEmpty(key))
                {
                    key = element.GetAttribute("name");
                }
                if (!string.IsNullOrEmpty(key) && element.ChildNodes.Count == 1 && element.FirstChild is XmlText)
                {
                    _texts[key] = element.InnerText;
                }
            }
        }

        public string GetLocalText(string input)
        {
            string text;
            if (input != null && _texts.TryGetValue(input, out text))
            {
                return text;
            }
            return input;
        }
    }
}
