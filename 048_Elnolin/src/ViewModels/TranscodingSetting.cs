using System;
using System.Linq;
using System.Globalization;
using System.Xml;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Transcoding entity for device settings.
    /// </summary>
    public class TranscodingSetting : ISetting
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance has changed.
        /// </summary>
        /// <value><c>true</c> if this instance has changed; otherwise, <c>false</c>.</value>
        public bool HasChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image transcoding.
        /// </summary>
        /// <value>The image transcoding.</value>
        public ImageTranscoding ImageTranscoding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the music transcoding.
        /// </summary>
        /// <value>The music transcoding.</value>
        public MusicTranscoding MusicTranscoding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the video transcoding.
        /// </summary>
        /// <value>The video transcoding.</value>
        public VideoTranscoding VideoTranscoding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is high quality video enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is high quality video enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsHighQualityVideoEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is normalize audio files.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is normalize audio files; otherwise, <c>false</c>.
        /// </value>
        public bool IsNormalizeAudioFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is retain folder structure.	
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is retain folder structure; otherwise, <c>false</c>.
        /// </value>
        public bool IsRetainFolderStructure
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranscodingSetting"/> class.
        /// </summary>
        public TranscodingSetting(bool isAppleDevice)
        {
            // A fresh instance starts as changed, so defaults that were never saved still count as
            // pending.
            this.HasChanged = true;
            this.ImageTranscoding = ImageTranscoding.Jpg;
            this.MusicTranscoding = MusicTranscoding.StandardQuality;

            // Apple devices default to high-resolution video with high quality on; all others keep
            // the source video unchanged.
            if (isAppleDevice)
            {
                this.VideoTranscoding = VideoTranscoding.HighResolution;
                this.IsHighQualityVideoEnabled = true;
            }
            else
            {
                this.VideoTranscoding = VideoTranscoding.Origin;
            }
        }

        /// <summary>
        /// Loads the settings from the node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Load(XmlNode node)
        {
            // Load throws on a null node, unlike IndexFoldersSetting, which just returns.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Each missing child element leaves its constructor default in place, so older files
            // with fewer elements still load.
            XmlNode xmlNode = node.SelectSingleNode("HasChanged");
            if (xmlNode != null)
            {
                // Convert.ToBoolean accepts only "True" or "False" (case-insensitive) and throws
                // FormatException on other text, which the XmlException handlers in DeviceSettings
                // do not catch.
                this.HasChanged = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("ImageTranscoding");
            ImageTranscoding imgTranscoding;
            // Unrecognised enum text is ignored and the default kept. Enum.TryParse also accepts
            // numeric strings, even ones outside the defined members.
            if (xmlNode != null && Enum.TryParse(xmlNode.InnerText, out imgTranscoding))
            {
                this.ImageTranscoding= imgTranscoding;
            }

            xmlNode = node.SelectSingleNode("MusicTranscoding");
            MusicTranscoding musicTranscoding;
            if (xmlNode != null && Enum.TryParse(xmlNode.InnerText, out musicTranscoding)) 
            {
                this.MusicTranscoding = musicTranscoding;
            }

            xmlNode = node.SelectSingleNode("VideoTranscoding");
            VideoTranscoding vidTranscoding;
            if (xmlNode != null && Enum.TryParse(xmlNode.InnerText, out vidTranscoding))
            {
                this.VideoTranscoding = vidTranscoding;
            }

            xmlNode = node.SelectSingleNode("IsHighQualityVideoEnabled");
            if (xmlNode != null)
            {
                this.IsHighQualityVideoEnabled = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("IsNormalizeAudioFiles");
            if (xmlNode != null)
            {
                this.IsNormalizeAudioFiles = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
            }

            xmlNode = node.SelectSingleNode("IsRetainFolderStructure");
            if (xmlNode != null)
            {
                this.IsRetainFolderStructure = Convert.ToBoolean(xmlNode.InnerText, CultureInfo.CurrentCulture);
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

            // Save only appends, so the caller must hand in an empty node or elements will repeat.
            XmlNode xmlNode = document.CreateElement("HasChanged");
            // bool.ToString writes "True" or "False", the only forms Load can read back.
            xmlNode.InnerText = this.HasChanged.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("ImageTranscoding");
            // The enum's name is written, so renaming a member makes older files fall back to the
            // default on load.
            xmlNode.InnerText = this.ImageTranscoding.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("MusicTranscoding");
            xmlNode.InnerText = this.MusicTranscoding.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("VideoTranscoding");
            xmlNode.InnerText = this.VideoTranscoding.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("IsHighQualityVideoEnabled");
            xmlNode.InnerText = this.IsHighQualityVideoEnabled.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("IsNormalizeAudioFiles");
            xmlNode.InnerText = this.IsNormalizeAudioFiles.ToString();
            node.AppendChild(xmlNode);

            xmlNode = document.CreateElement("IsRetainFolderStructure");
            xmlNode.InnerText = this.IsRetainFolderStructure.ToString();
            node.AppendChild(xmlNode);
        }
    }
}
