using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Globalization;
using System.ComponentModel.Composition;
using System.Diagnostics;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Library;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Setting entity for device.
    /// </summary>
    public class DeviceSettings : ISetting
    {
        #region Properties

        /// <summary>
        /// Id prefix string.
        /// </summary>
        private const string IdPrefix = "Id";
        
        /// <summary>
        /// Gets or sets the devices settings file path.
        /// </summary>
        /// <value>The devices settings file path.</value>
        public static string DevicesSettingsFilePath { get; set; }

        /// <summary>
        /// Gets the device item.
        /// </summary>
        /// <value>The device item.</value>
        public DeviceItem DeviceItem
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the fallback name.
        /// </summary>
        /// <value>The fallback name.</value>
        public string FallbackName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Name))
                {
                    return this.Name;
                }
                else
                {
                    // Falls back to the device's own name when no custom name is stored or it is
                    // empty.
                    return this.DeviceItem.Name;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is portable device.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is portable device; otherwise, <c>false</c>.
        /// </value>
        public bool IsPortableDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the current volume.
        /// </summary>
        /// <value>The current volume.</value>
        public string CurrentVolume
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the total space.
        /// </summary>
        /// <value>The total space.</value>
        public long TotalSpace
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the importing music setting.
        /// </summary>
        /// <value>The importing music setting.</value>
        public ImportingSetting ImportingMusicSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the importing photo setting.
        /// </summary>
        /// <value>The importing photo setting.</value>
        public ImportingSetting ImportingPhotoSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the importing video setting.
        /// </summary>
        /// <value>The importing video setting.</value>
        public ImportingSetting ImportingVideoSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the transcoding setting.
        /// </summary>
        /// <value>The transcoding setting.</value>
        public TranscodingSetting TranscodingSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [suppress add to library info].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [suppress add to library info]; otherwise, <c>false</c>.
        /// </value>
        public bool SuppressAddToLibraryInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is high quality enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is high quality enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsHighQualityEnabled
        {
            get
            {
                WifiDeviceItem wifiDevice = this.DeviceItem as WifiDeviceItem;
                // High quality is off only for Wi-Fi devices that are Apple or whose WebDAV device
                // reports an iPhone. Every non-Wi-Fi device counts as enabled.
                return wifiDevice == null || !(wifiDevice.IsApple
                    || (wifiDevice.WebdavDevice != null && wifiDevice.WebdavDevice.IsIPhone));
            }
        }

        /// <summary>
        /// Gets the standard resolution.
        /// </summary>
        /// <value>The standard resolution.</value>
        public string StandardResolution
        {
            get
            {
                // The two branches use different sizes: 640x368 when high quality is disabled and
                // 352x288 when it is enabled.
                if (!this.IsHighQualityEnabled)
                {
                    return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION, 640, 368);
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION, 352, 288);
                }
            }
        }

        /// <summary>
        /// Gets the medium resolution.
        /// </summary>
        /// <value>The medium resolution.</value>
        public string MediumResolution
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION, 480, 360);
            }
        }

        /// <summary>
        /// Gets the high resolution.
        /// </summary>
        /// <value>The high resolution.</value>
        public string HighResolution
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION, 1280, 720);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is mpeg4 enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is mpeg4 enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool IsMpeg4Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is normalize audio files enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is normalize audio files enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsNormalizeAudioFilesEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is retain folder structure enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is retain folder structure enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsRetainFolderStructureEnabled
        {
            get;
            set;
        }

        public IndexFoldersSetting IndexFoldersSetting
        {
            get;
            set;
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettings"/> class.
        /// </summary>
        /// <param name="deviceItem">The device item.</param>
        public DeviceSettings(DeviceItem deviceItem)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException("deviceItem");
            }

            this.DeviceItem = deviceItem;

            this.ImportingMusicSetting = new ImportingSetting();
            this.ImportingVideoSetting = new ImportingSetting();
            this.ImportingPhotoSetting = new ImportingSetting();
            
            WifiDeviceItem wifiDevice = this.DeviceItem as WifiDeviceItem;
            // Either an Apple Wi-Fi device or a device typed AppleDevice gets the Apple
            // transcoding defaults.
            if (wifiDevice != null && wifiDevice.IsApple)
            {
                this.TranscodingSetting = new TranscodingSetting(true);
            }
            else if (deviceItem.DeviceType == DeviceType.AppleDevice)
            {
                this.TranscodingSetting = new TranscodingSetting(true);
            }
            else
            {
                this.TranscodingSetting = new TranscodingSetting(false);
            }

            this.IndexFoldersSetting = new IndexFoldersSetting();
        }

        #endregion

        #region Functions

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

            // Each device's settings sit under Settings/Id{DeviceId}; for example, DeviceId 42
            // gives the element Id42. The id must produce a valid XML name and XPath step.
            XmlNode deviceNode = node.SelectSingleNode("Settings/Id" + this.DeviceItem.DeviceId);
            if (deviceNode == null)
            {
                // With no stored entry, the constructor defaults stay in place.
                return;
            }

            XmlNode optionNode = deviceNode.SelectSingleNode("Name");
            if (optionNode != null)
            {
                this.Name = optionNode.InnerText;
            }

            optionNode = deviceNode.SelectSingleNode("IsPortableDevice");
            if (optionNode != null)
            {
                this.IsPortableDevice = Convert.ToBoolean(optionNode.InnerText, CultureInfo.CurrentCulture);
            }

            optionNode = deviceNode.SelectSingleNode("CurrentVolume");
            if (optionNode != null)
            {
                this.CurrentVolume = optionNode.InnerText;
            }

            optionNode = deviceNode.SelectSingleNode("TotalSpace");
            if (optionNode != null)
            {
                // Uses the invariant culture so the number reads the same way it was written. Text
                // that is not a number throws FormatException.
                this.TotalSpace = Convert.ToInt64(optionNode.InnerText, CultureInfo.InvariantCulture);
            }

            optionNode = deviceNode.SelectSingleNode("ImportingMusic");
            if (optionNode != null)
            {
                this.ImportingMusicSetting.Load(optionNode);
            }

            optionNode = deviceNode.SelectSingleNode("ImportingPhoto");
            if (optionNode != null)
            {
                this.ImportingPhotoSetting.Load(optionNode);
            }

            optionNode = deviceNode.SelectSingleNode("ImportingVideo");
            if (optionNode != null)
            {
                this.ImportingVideoSetting.Load(optionNode);
            }

            optionNode = deviceNode.SelectSingleNode("Transcoding");
            if (optionNode != null)
            {
                this.TranscodingSetting.Load(optionNode);
            }

            optionNode = deviceNode.SelectSingleNode("SuppressAddToLibraryInfo");
            if (optionNode != null)
            {
                this.SuppressAddToLibraryInfo = Convert.ToBoolean(optionNode.InnerText, CultureInfo.CurrentCulture);
            }

            optionNode = deviceNode.SelectSingleNode("IndexFolders");
            if (optionNode != null)
            {
                this.IndexFoldersSetting.Load(optionNode);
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

            // The lookup path must build the same Id{DeviceId} name that IdPrefix produces below.
            XmlNode deviceNode = node.SelectSingleNode("Settings/Id" + this.DeviceItem.DeviceId);
            if (deviceNode == null)
            {
                // If the root has no Settings element, deviceNode stays null and nothing is saved.
                XmlNode settingsNode = node.SelectSingleNode("Settings");
                if (settingsNode != null)
                {
                    deviceNode = document.CreateElement(IdPrefix + this.DeviceItem.DeviceId);
                    settingsNode.AppendChild(deviceNode);
                }
            }
            else
            {
                // RemoveAll clears the old children so the writes below do not duplicate elements.
                deviceNode.RemoveAll();
            }

            if (deviceNode == null)
            {
                return;
            }

            XmlNode optionNode = document.CreateElement("Name");
            optionNode.InnerText = this.Name;
            deviceNode.AppendChild(optionNode);

            optionNode = document.CreateElement("IsPortableDevice");
            optionNode.InnerText = this.IsPortableDevice.ToString();
            deviceNode.AppendChild(optionNode);

            optionNode = document.CreateElement("CurrentVolume");
            optionNode.InnerText = this.CurrentVolume;
            deviceNode.AppendChild(optionNode);

            optionNode = document.CreateElement("TotalSpace");
            // Invariant culture pairs with the ToInt64 parse in Load.
            optionNode.InnerText = this.TotalSpace.ToString(CultureInfo.InvariantCulture);
            deviceNode.AppendChild(optionNode);

            XmlElement importingMusicNode = document.CreateElement("ImportingMusic");
            // Each child element is attached before its setting writes into it; the setting itself
            // only appends.
            deviceNode.AppendChild(importingMusicNode);
            this.ImportingMusicSetting.Save(importingMusicNode, document);

            XmlElement importingVideoNode = document.CreateElement("ImportingVideo");
            deviceNode.AppendChild(importingVideoNode);
            this.ImportingVideoSetting.Save(importingVideoNode, document);

            XmlElement importingPhotoNode = document.CreateElement("ImportingPhoto");
            deviceNode.AppendChild(importingPhotoNode);
            this.ImportingPhotoSetting.Save(importingPhotoNode, document);

            XmlElement transcodingNode = document.CreateElement("Transcoding");
            deviceNode.AppendChild(transcodingNode);
            this.TranscodingSetting.Save(transcodingNode, document);

            optionNode = document.CreateElement("SuppressAddToLibraryInfo");
            optionNode.InnerText = this.SuppressAddToLibraryInfo.ToString();
            deviceNode.AppendChild(optionNode);

            XmlNode IndexFoldersNode = document.CreateElement("IndexFolders");
            deviceNode.AppendChild(IndexFoldersNode);
            this.IndexFoldersSetting.Save(IndexFoldersNode, document);
        }

        /// <summary>
        /// Loads the device settings.
        /// </summary>
        /// <param name="deviceItem">The device item.</param>
        /// <returns>Return device settings.</returns>
        public static DeviceSettings LoadDeviceSettings(DeviceItem deviceItem)
        {
            if (DeviceSettings.DevicesSettingsFilePath == null)
            {
                return null;
            }

            try
            {
                // A missing file is first created holding only an empty Settings root.
                if (!File.Exists(DeviceSettings.DevicesSettingsFilePath))
                {
                    CreateDeviceSettings();
                }

                XmlDocument document = new XmlDocument();
                document.Load(DeviceSettings.DevicesSettingsFilePath);

                DeviceSettings deviceSetting = new DeviceSettings(deviceItem);
                // The whole document is passed, so Load's relative path resolves from the document
                // root.
                deviceSetting.Load(document);
                return deviceSetting;
            }
            catch (XmlException exception)
            {
                Trace.TraceInformation(exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Saves the device settings.
        /// </summary>
        /// <param name="deviceSetting">The device setting.</param>
        public static void SaveDeviceSettings(DeviceSettings deviceSetting)
        {
            if (deviceSetting == null)
            {
                throw new ArgumentNullException("deviceSetting");
            }

            try
            {
                if (DeviceSettings.DevicesSettingsFilePath == null)
                {
                    return;
                }

                if (!File.Exists(DeviceSettings.DevicesSettingsFilePath))
                {
                    CreateDeviceSettings();
                }

                XmlDocument document = new XmlDocument();
                document.Load(DeviceSettings.DevicesSettingsFilePath);

                // The document acts as both the parent node and the element factory. The full file
                // is rewritten on each save, so every device is saved with a separate load and
                // write.
                deviceSetting.Save(document, document);
                document.Save(DeviceSettings.DevicesSettingsFilePath);
            }
            catch (XmlException exception)
            {
                Trace.TraceInformation(exception.Message);
            }
        }

        /// <summary>
        /// Creates the device settings.
        /// </summary>
        private static void CreateDeviceSettings()
        {
            if (DeviceSettings.DevicesSettingsFilePath == null)
            {
                return;
            }

            // Creates a bare Settings root, the element Save expects to find.
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("Settings"));
            document.Save(DeviceSettings.DevicesSettingsFilePath);
        }

        /// <summary>
        /// Gets the I tunes command.
        /// </summary>
        /// <value>The I tunes command.</value>
        public static System.Windows.Input.ICommand GetITunesCommand
        {
            get
            {
                // Each read of this property returns a new command, and each execution starts a
                // new process for the configured download path.
                return new GenericCommand() { ExecuteCallback = (x) => new Process { StartInfo = { FileName = Elnolin.Properties.Settings.Default.iTunesDownloadPath } }.Start() };
            }
        }

        #endregion
    }
}
