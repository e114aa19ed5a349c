/*
 * Defines the object model that XmlSerializer maps to a device list document rooted at deviceroot.
 * The root holds repeated device and otherdevice elements, and each device carries ids, pid
 * ranges, labels, an icon name, memory card settings and nested memorycards and slots lists. The
 * collection properties create their collection on first read, so reading them returns an empty
 * collection rather than null. The two feature dictionaries are excluded from the XML and start
 * empty.
 */
using BackItUp.NLogger;
using HidLibrary;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeviceManage
{
    [System.Xml.Serialization.XmlRoot("deviceroot")]
    public class DeviceXmlItems
    {

        /// <summary>
        /// XmlElement on a collection flattens it: each item becomes a sibling device element
        /// directly under deviceroot, with no wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("device")]
        public ObservableCollection<device> device
        {
            get
            {
                if (_device == null)
                {
                    _device = new ObservableCollection<device>();
                }
                return _device;
            }
            set { _device = value; }
        }
        [System.Xml.Serialization.XmlIgnore]
        private ObservableCollection<device> _device;

        [System.Xml.Serialization.XmlElement("otherdevice")]
        public ObservableCollection<device> otherdevice
        {
            get
            {
                if (_otherDevice == null)
                {
                    _otherDevice = new ObservableCollection<device>();
                }
                return _otherDevice;
            }
            set { _otherDevice = value; }
        }
        private ObservableCollection<device> _otherDevice;

        /// <summary>
        /// version has no attribute, so XmlSerializer maps it to an element named version.
        /// </summary>
        public string version { get; set; }
    }
    public class device
    {
        [System.Xml.Serialization.XmlElement("vid")]
        public string vid { get; set; }
        [System.Xml.Serialization.XmlElement("pid")]
        public string pid { get; set; }
        [System.Xml.Serialization.XmlElement("pidrange")]
        public string pidrange { get; set; }
        [System.Xml.Serialization.XmlElement("excludepid")]
        public string excludepid { get; set; }
        [System.Xml.Serialization.XmlElement("label")]
        public string label { get; set; }
        [System.Xml.Serialization.XmlElement("iconname")]
        public string iconName { get; set; }
        [System.Xml.Serialization.XmlElement("memorycard")]
        public bool ismemorycard { get; set; }
        [System.Xml.Serialization.XmlElement("cardtype")]
        public string cardtype { get; set; }
        [System.Xml.Serialization.XmlElement("min_win_os")]
        public string minOsVersion { get; set; }
        /// <summary>
        /// UsbLevel is an int, so a missing usbportlevel element leaves it at 0, and non-numeric
        /// text makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElement("usbportlevel")]
        public int UsbLevel { get; set; }
        /// <summary>
        /// XmlSerializer cannot serialize dictionaries, so both are ignored and always start empty
        /// after deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, bool> features = new Dictionary<string, bool>();
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, bool> win_features = new Dictionary<string, bool>();

        /// <summary>
        /// Public fields marked XmlElement are flattened like the collection properties: each
        /// MemoryCard or Slot is written as a repeated memorycards or slots element inside device,
        /// not as items under a single wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElement("memorycards")]
        public List<MemoryCard> MemoryCards = new List<MemoryCard>();
        [System.Xml.Serialization.XmlElement("slots")]
        public List<Slot> Slots = new List<Slot>();

    }
    public class MemoryCard
    {
        [System.Xml.Serialization.XmlElement("vid")]
        public string vid { get; set; }
        [System.Xml.Serialization.XmlElement("pid")]
        public string pid { get; set; }
        [System.Xml.Serialization.XmlElement("type")]
        public string type { get; set; }
        [System.Xml.Serialization.XmlElement("index")]
        public int index { get; set; }

    }
    public class Slot
    {
        [System.Xml.Serialization.XmlElement("vid")]
        public string vid { get; set; }
        [System.Xml.Serialization.XmlElement("pid")]
        public string pid { get; set; }
        [System.Xml.Serialization.XmlElement("type")]
        public string type { get; set; }
        /// <summary>
        /// scsi_lun and display_index default to 0 when their elements are absent.
        /// </summary>
        [System.Xml.Serialization.XmlElement("scsi_lun")]
        public int scsi_lun { get; set; }
        [System.Xml.Serialization.XmlElement("display_index")]
        public int display_index { get; set; }
        [System.Xml.Serialization.XmlElement("label")]
        public string label { get; set; }
        [System.Xml.Serialization.XmlElement("caption")]
        public string caption { get; set; }
    }
}
