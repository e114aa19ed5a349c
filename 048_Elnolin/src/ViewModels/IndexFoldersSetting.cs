/*
 * Keeps a map from volume description to a folder string, and stores it as Volume elements with
 * VolumeDescription and Folders attributes under the node it is given.
 */
using System.Collections.Generic;
using System.Xml;

namespace Elnolin.ViewModels
{
    public class IndexFoldersSetting:ISetting
    {
        private readonly Dictionary<string, string> indexFolders = new Dictionary<string, string>();

        public Dictionary<string, string> IndexFolders
        {
            get
            {
                return indexFolders;
            }
        }

        public void Load(XmlNode node)
        {
            // A null node is ignored here, where the other setting classes throw.
            if (node == null)
            {
                return;
            }

            // GetElementsByTagName matches Volume elements at any depth below the node, not only
            // direct children.
            XmlNodeList volumeNodes = (node as XmlElement).GetElementsByTagName("Volume");
            if (volumeNodes == null)
            {
                return;
            }

            foreach (XmlNode volumeNode in volumeNodes)
            {
                string fileDescription = (volumeNode as XmlElement).GetAttribute("VolumeDescription");
                // GetAttribute returns an empty string, not null, when the attribute is missing,
                // so such a volume is stored under an empty key.
                if (fileDescription != null)
                {
                    string dirs = (volumeNode as XmlElement).GetAttribute("Folders");
                    // Add throws ArgumentException for a key already present, for example two
                    // Volume elements with the same description, or a second Load on the same
                    // instance.
                    IndexFolders.Add(fileDescription, dirs);
                }
            }
        }

        /// <summary>
        /// Saves the settings to the node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="document">The document.</param>
        public void Save(XmlNode node, XmlDocument document)
        {
            if (node == null)
            {
                return;
            }

            if (document == null)
            {
                return;
            }

            // Nothing is removed from the node first; DeviceSettings.Save passes in a newly
            // created IndexFolders element.
            foreach (var indexFolder in IndexFolders)
            {
                XmlNode volumeNode = document.CreateElement("Volume");

                (volumeNode as XmlElement).SetAttribute("VolumeDescription", indexFolder.Key);
                (volumeNode as XmlElement).SetAttribute("Folders", indexFolder.Value);
                node.AppendChild(volumeNode);
            }
        }
    }
}
