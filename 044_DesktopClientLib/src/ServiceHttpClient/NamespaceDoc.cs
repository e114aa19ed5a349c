namespace DesktopClientLib.ServiceHttpClient
{
    /// The service HTTP client namespace.
    internal class NamespaceDoc
    { }
}
