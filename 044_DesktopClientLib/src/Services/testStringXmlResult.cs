namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// A data type of the phone's REST services (Services), read from or sent as XML; this
    /// library reads none of its fields.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class testStringXmlResult
    {
    }
}
