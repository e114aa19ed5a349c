namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// Attributes of a file on the phone (FileService.getFileAttibutes); lastModified is in milliseconds since 1970 (UTC).
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class FileAttributes
    {
        public bool isExists;

        public bool isDirectory;

        [XmlIgnore]
        public bool isDirectorySpecified;

        public long length;

        public long lastModified;
    }
}
