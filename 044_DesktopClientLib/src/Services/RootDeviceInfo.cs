namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// The phone's identity (DiverseService.getRootDeviceInfo), read when a USB device is first reached.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class RootDeviceInfo
    {
        public string uuid;

        public string friendlyName;

        public string manufacturer;

        public string modelName;

        public string modelDescription;

        public string modelNumber;

        public string serialNumber;

        public string iconUrl;

        public string product;

        public string brand;
    }
}
