namespace DesktopClientLib.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// The phone's platform (PlatformService.getPlatformInfo); the Android release is android.os.Build.VERSION.RELEASE.
    /// </summary>
    [XmlType(Namespace = "urn:android.ellemex.com:xsd")]
    [XmlRoot(Namespace = "urn:android.ellemex.com:xsd", IsNullable = false)]
    public class PSPlatformInfo
    {
        public string androidosBuildVERSIONRELEASE;
    }
}
