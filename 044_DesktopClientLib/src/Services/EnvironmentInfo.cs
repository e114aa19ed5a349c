/*
 * Holds the two strings the phone reports about its external storage, read from XML in the
 * namespace set on the class.
 */
namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// The phone's storage environment (FileService.getEnvironmentInfo).
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class EnvironmentInfo
    {
        public string externalStorageDirectory;

        public string storageState;
    }
}
