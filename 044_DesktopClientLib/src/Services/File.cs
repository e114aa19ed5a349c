namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// A file or folder on the phone (FileService.browse*/getFileInfo); a folder lists its children in files.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class File
    {
        public string name;

        public FileAttributes attributes;

        [XmlElement("files")]
        public File[] files;
    }
}
