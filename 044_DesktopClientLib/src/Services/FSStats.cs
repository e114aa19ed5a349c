namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// File system figures of a path on the phone (FileService.getFSStats), in blocks of blockSize bytes.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class FSStats
    {
        public long blockCount;

        public long blockSize;

        public long freeBlocks;
    }
}
