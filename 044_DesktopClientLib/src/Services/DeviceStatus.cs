namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// The answer to DiverseService.keepAliveEx: the phone's uuid and whether its SD card is mounted on the PC.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class DeviceStatus
    {
        public string uuid;

        public bool sdCardMounted;
    }
}
