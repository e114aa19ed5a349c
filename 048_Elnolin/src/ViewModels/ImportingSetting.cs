using System;
using System.Linq;
using System.Globalization;
using System.Xml;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Importing entity for device settings.
    /// </summary>
    public class ImportingSetting : ISetting
    {
        /// <summary>
        /// Gets or sets a value indicating whether [add to playlist].
        /// </summary>
        /// <value><c>true</c> if [add to playlist]; otherwise, <c>false</c>.</value>
        public bool AddToPlaylist
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto import].
        /// </summary>
        /// <value><c>true</c> if [auto import]; otherwise, <c>false</c>.</value>
        public bool AutoImport
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the video media type value.
        /// </summary>
        /// <value>The video media type value.</value>
        public string VideoMediaTypeValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the playlist name for auto import.
        /// </summary>
        /// <value>The playlist name for auto import.</value>
        public string AutoImportPlaylistName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the path for auto import.
        /// </summary>
        /// <value>The path for auto import.</value>
        public string AutoImportPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [more option expanded].
        /// </summary>
        /// <value><c>true</c> if [more option expanded]; otherwise, <c>false</c>.</value>
        public bool IsMoreOptionExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [delete source].
        /// </summary>
        /// <value><c>true</c> if [delete source]; otherwise, <c>false</c>.</value>
        public bool DeleteSource
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportingSetting"/> class.
        /// </summary>
        public ImportingSetting()
        {
            // Adding to a playlist is on by default. Every other flag starts false and every
            // string starts null.
            this.AddToPlaylist = true;
        }

        /// <summary>
        /// Loads the settings from the node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Load(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Each element is optional, and a missing one keeps its current value.
            XmlNode xmlNode = node.SelectSingleNode("AddToPlaylist");
            if (xmlNode != null)
            {
                this.AddToPlaylist = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("AutoImport");
            if (xmlNode != null)
            {
                this.AutoImport = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("VideoMediaTypeValue");
            if (xmlNode != null)
            {
                // String values are taken as raw text; an empty element gives an empty string, not
                // null.
                this.VideoMediaTypeValue = xmlNode.InnerText;
            }

            xmlNode = node.SelectSingleNode("AutoImportPlaylistName");
            if (xmlNode != null)
            {
                this.AutoImportPlaylistName = xmlNode.InnerText;
            }

            xmlNode = node.SelectSingleNode("AutoImportPath");
            if (xmlNode != null)
            {
                this.AutoImportPath = xmlNode.InnerText;
            }

            xmlNode = node.SelectSingleNode("IsMoreOptionExpanded");
            if (xmlNode != null)
            {
                this.IsMoreOptionExpanded = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("DeleteSource");
            if (xmlNode != null)
            {
                this.DeleteSource = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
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
                throw new ArgumentNullException("node");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // Element names must match the ones Load looks for, or the value silently falls back
            // to its default.
            XmlNode xmlNode = document.CreateElement("AddToPlaylist");
            // bool.ToString ignores the culture, so this still writes "True" or "False".
            xmlNode.InnerText = this.AddToPlaylist.ToString(CultureInfo.CurrentCulture);
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("AutoImport");
            xmlNode.InnerText = this.AutoImport.ToString(CultureInfo.CurrentCulture);
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("VideoMediaTypeValue");
            // A null string writes an empty element, which loads back as an empty string rather
            // than null.
            xmlNode.InnerText = this.VideoMediaTypeValue;
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("AutoImportPlaylistName");
            xmlNode.InnerText = this.AutoImportPlaylistName;
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("AutoImportPath");
            xmlNode.InnerText = this.AutoImportPath;
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("IsMoreOptionExpanded");
            xmlNode.InnerText = this.IsMoreOptionExpanded.ToString(CultureInfo.CurrentCulture);
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("DeleteSource");
            xmlNode.InnerText = this.DeleteSource.ToString(CultureInfo.CurrentCulture);
            node.AppendChild(xmlNode);
        }
    }
}
